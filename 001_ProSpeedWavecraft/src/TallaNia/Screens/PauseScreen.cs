/*
 * Shows a popup pause menu over a running GameScene, with resume, restart and quit items plus
 * labels for the owner's credits and XP. Resume and the Back button close the popup. Restart
 * reloads a GameScene through the loading screen, using the owner's level and boat data. Quit
 * loads the main screen. The label texts are built once in the constructor. The labels animate in
 * when the screen starts enabling and out when it starts closing. In dev mode, two extra buttons
 * are added.
 */
using System;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using TallaNia.UI.Controls;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.Input;
using Dalderel.XFrame.Helper;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework.Input;
using System.Linq.Expressions;

namespace TallaNia.Screens
{
    public class PauseScreen : XScene
    {
        /// <summary>
        /// The game this screen belongs to, under its own type.
        /// </summary>
        public new Game Game { get { return (Game)base.Game; } }

        private readonly GameLabel _creditItem;
        /// <summary>
        /// Stored as XScene but always assigned a GameScene, so the later "as GameScene" casts
        /// yield that same instance.
        /// </summary>
        private readonly XScene _ownerScene;
        private readonly GameLabel _xpItem;

        public PauseScreen(XContentManager content, GameScene ownerScene) : base(content)
        {
            _ownerScene = ownerScene;
            // Marks the screen as a popup, so it overlays the game scene it pauses.
            IsPopup = true;

            // Minus five degrees, about -0.087 radians, shared by every menu item so the column
            // reads as tilted.
            var angle = MathHelper.ToRadians(-5);
            // Items are spaced 65 pixels apart vertically: 207, 272, 337.
            var resumeItem = new MenuItem(Strings.RESUME, new Vector2(400, 207), 1) {Rotation = angle};
            resumeItem.OnSelected += resume_OnMenuItemSelected;
            Add(resumeItem, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            var restartItem = new MenuItem(Strings.RESTART, new Vector2(400, 272), -2) {Rotation = angle};
            restartItem.OnSelected += restartItem_OnMenuItemSelected;
            Add(restartItem, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            var quitItem = new MenuItem(Strings.QUIT, new Vector2(400, 337), 3) {Rotation = angle};
            quitItem.OnSelected += quit_OnMenuItemSelected;
            Add(quitItem, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            // The text is captured here, so credits or XP that change while the menu is open are
            // not reflected.
            _creditItem = new GameLabel(ownerScene.Credits + " $", new Vector2(25, 455),
                                        new Vector2(-25, 505))
                              {
                                  Alignment = XFrameAlignment.Left,
                                  Color = Color.White*0.75f
                              };
            Add(_creditItem, new XSpriteBatchTextLoadingParameters("UI//minifont"));

            _xpItem = new GameLabel(ownerScene.XP + " XP", new Vector2(775, 455),
                                    new Vector2(825, 505))
                          {
                              Alignment = XFrameAlignment.Right,
                              Color = Color.White*0.75f
                          };
            Add(_xpItem, new XSpriteBatchTextLoadingParameters("UI//minifont"));


            // The two dev buttons exist only when DEV_MODE is set; otherwise the menu has just the
            // three items.
            if (Game.DEV_MODE)
            {
                var changesItem = new AnimatedTextButton("DEV MODE", new Vector2(200, 402), -4) {Rotation = angle};
                changesItem.OnSelected += devItem_OnSelected;
                Add(changesItem, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

                var changesItem2 = new AnimatedTextButton("ENV. MAP", new Vector2(600, 402), -4) {Rotation = angle};
                changesItem2.OnSelected += devItem2_OnSelected;
                Add(changesItem2, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            }
            // Hooking these lets the labels run their own appear and disappear animations
            // alongside the screen's transition.
            OnScreenStartedEnabling += PauseScreen_OnScreenStartedEnabling;
            OnScreenStartedClosing += PauseScreen_OnScreenStartedClosing;
        }

        private void devItem2_OnSelected(AnimatedTextButton button)
        {
        }

        private void PauseScreen_OnScreenStartedClosing(XGameScreen screen)
        {
            _creditItem.StartDisappearAnimation();
            _xpItem.StartDisappearAnimation();
        }

        private void PauseScreen_OnScreenStartedEnabling(XGameScreen screen)
        {
            _creditItem.StartAppearAnimation();
            _xpItem.StartAppearAnimation();
        }

        private void devItem_OnSelected(AnimatedTextButton button)
        {
            // The pause popup closes first, so the settings screen replaces it rather than
            // stacking above it.
            this.Close();
            Game.AddScreen(new test.IngameSettings(Content,_ownerScene as GameScene  ));
        }

        private void restartItem_OnMenuItemSelected(AnimatedTextButton text)
        {
            // Restarts by building a fresh GameScene from the owner's level data and its boat's
            // data, so the same level and boat are replayed.
            LoadingScreen.Load(Game, true,
                               new InstanceParameters
                                   {
                                       Type = typeof (GameScene),
                                       Parameters =
                                           new object[]
                                               {
                                                   (_ownerScene as GameScene).Data,
                                                   (_ownerScene as GameScene).Boat.Data
                                               }
                                   });
        }


        private void resume_OnMenuItemSelected(AnimatedTextButton text)
        {
            Close();
        }

        private void quit_OnMenuItemSelected(AnimatedTextButton text)
        {
            // Quitting goes through the same loading screen, targeting MainScreen with no extra
            // parameters.
            LoadingScreen.Load(Game, true, new InstanceParameters {Type = typeof (MainScreen)});
        }

        public override void HandleInput(XInputState input)
        {
            // Base handling runs first, so the menu items still get input before Back is checked.
            base.HandleInput(input);
            // The hardware Back button acts like Resume and simply closes the popup.
            if (input.IsButtonPressed(Buttons.Back))
            {
                Close();   
            }
        }
    }
}
