/*
 * Lists the store items the profile can buy right now in a scroll panel, with the credit balance
 * shown in the menu line. The constructor keeps only items that are not yet unlocked, whose
 * required XP the profile has reached and whose cost its credits cover. For each one it builds a
 * GameItemContainer with a background, icon, name, description and info button. Tapping a row
 * opens a purchase popup unless the item is already unlocked, and every container is updated once
 * that popup finishes closing. The info button opens a message with the item's wrapped
 * description. The credits label is refreshed each time the screen starts enabling or uncovering.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProSpeed_Wavecraft.UI;
using ProSpeed_Wavecraft.UI.Controls;
using Dalderel.Animation;
using Dalderel.Animation.Animators;
using Dalderel.Core;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;

namespace ProSpeed_Wavecraft.Screens
{
    public class StoreScreen : MenuBaseScreen
    {
        /// <summary>
        /// One container per listed item, in row order; the tap handlers search it by control
        /// reference to find the tapped item.
        /// </summary>
        private readonly List<GameItemContainer> _gameItemContainers = new List<GameItemContainer>();
        /// <summary>
        /// Credits label in the menu line; its text is rebuilt from the profile whenever the screen
        /// enables or uncovers.
        /// </summary>
        private readonly MenuLineItem _creditsTextSmall;
        private readonly XFrameScrollPanel _scrollPanel;
        private readonly List<ListItem> _items = new List<ListItem>();

        public StoreScreen() : base(Strings.STORE, true)
        {
            _scrollPanel = new XFrameScrollPanel
                {
                        ScrollbarColor = Theme.FordergroundColor*0.65f,
                        DrawOderIndex = 30
                };
            Add(_scrollPanel, new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner"));

            // Row y inside the scroll panel: the first row sits at 153 and each next one 85 lower.
            var scrollPanelPosition = (float) 153;

            var items = Store.GetStore().GetAllItems();

            var availableItems = new List<GameItem>();

            foreach (var item in items)
            {
                // All three tests must pass: with 400 credits, an item costing 500 is left out
                // even if its XP need is met, and an unlocked item is never listed. The list is
                // built once, so it does not change while the screen is open.
                if (!Profile.GetProfile().IsItemUnlocked(item.ID) && Profile.GetProfile().XP >= item.RequiredXP && Profile.GetProfile().Credits >= item.Cost)
                {
                    availableItems.Add(item);
                }
            }

            for (int i = 0; i < availableItems.Count; i++)
            {
                var gameItem = availableItems[i];

                var container = new GameItemContainer {GameItem = gameItem};

                // Row backgrounds alternate between the two theme colors by index, and each one
                // registers the shared tap handler.
                container.Background = new XFrameTextureButton(new Vector2(400, scrollPanelPosition),
                                                               new Vector2(820, 84))
                    {
                        Rotation = Rotation,
                        DrawOderIndex = -100,
                        InputUpdateOderIndex = 100,
                        Color = (i%2 == 0) ? Theme.ListItemColor1 : Theme.ListItemColor2,
                        PixelPerfect = true
                    };
                _scrollPanel.Add(container.Background, new XTextureLoadingParameters("UI//ListItem"));

                container.Background.OnTapped += GameItem_Background_OnTapped;

                container.BackgroundAnimator = new XFrameControlAnimator(container.Background);
                Theme.SetAnimationStyle(container.BackgroundAnimator, UI.Theme.AnimationStyle.QuickSelect);
                Add(container.BackgroundAnimator);

                // Icon, name, description and info button sit at fixed fractions (0.0525, 0.105,
                // 0.1575, 0.935) of the way from Game.P1 to Game.P2, shifted by the row's y; the
                // name is 15 above the row's middle and the description 15 below it.
                container.Icon = new XFrameTexture(Vector2.Lerp(Game.P1 + new Vector2(0, scrollPanelPosition),
                                                                Game.P2 + new Vector2(0, scrollPanelPosition), 0.0525f)) {Rotation = Rotation};
                _scrollPanel.Add(container.Icon, new XTextureLoadingParameters(gameItem.IconTextureName));

                var name = gameItem.Name;
                container.NameText = new XFrameText(name,
                                                    Vector2.Lerp(
                                                        Game.P1 + new Vector2(0, scrollPanelPosition - 15),
                                                        Game.P2 + new Vector2(0, scrollPanelPosition - 15), 0.105f))
                    {
                        Alignment = XFrameAlignment.Left,
                        Rotation = Rotation
                    };
                _scrollPanel.Add(container.NameText, new XSpriteBatchTextLoadingParameters("UI//minifont"));

                container.DescriptionText = new XFrameText("-",
                                                           Vector2.Lerp(
                                                               Game.P1 + new Vector2(0, scrollPanelPosition + 15),
                                                               Game.P2 + new Vector2(0, scrollPanelPosition + 15), 0.1575f))
                    {
                        Alignment = XFrameAlignment.Left,
                        Rotation = Rotation,
                        Color = Color.White*0.85f
                    };
                _scrollPanel.Add(container.DescriptionText, new XSpriteBatchTextLoadingParameters("welmevia//menufont"));

                container.InformationButton = new XFrameTextureButton(Vector2.Lerp(Game.P1 + new Vector2(0, scrollPanelPosition),
                                                                                   Game.P2 + new Vector2(0, scrollPanelPosition), 0.935f))
                    {
                        Rotation = Rotation,
                        StopFurtherInputHandling = true,
                        PixelPerfect = true
                    };
                _scrollPanel.Add(container.InformationButton, new XTextureLoadingParameters("UI//Slots//Info"));
                container.InformationButton.OnTapped += InformationButton_OnButtonTaped;

                _gameItemContainers.Add(container);

                scrollPanelPosition += 85;
            }

            // Counted before the placeholder is added, so it is 0 exactly when no item passed the
            // filter; the notice is added to the screen, not to the panel.
            if (_scrollPanel.ItemCount == 0)
            {
                var noItemsAvailable = new XFrameText(Strings.no_items_available, new Vector2(400, 240)) {Rotation = Rotation};
                Add(noItemsAvailable, new XSpriteBatchTextLoadingParameters("ui//minifont"));
            }

            scrollPanelPosition += 20;

            // The placeholder height sets the scroll extent: with two items the position is 153 +
            // 2 × 85 + 20 = 343, giving a height of 406; with no items the height is 236.
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int) scrollPanelPosition + 63)));

            //Back
            var back = new MenuLineItem(Strings.BACK, 1) {Rotation = Rotation};
            back.OnSelected += back_OnSelected;
            Add(back, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(back);


            // Shown dimmed at half the back item's color and not selectable.
            _creditsTextSmall = new MenuLineItem(Profile.GetProfile().Credits + " $", -2)
                {
                    Rotation = Rotation,
                    InputActive = false,
                    DefaultColor = back.Color*0.5f,
                    Alignment = XFrameAlignment.Left
                };
            Add(_creditsTextSmall, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(_creditsTextSmall);

            OnSceneInitialized += StoreScreen_OnSceneInitialized;
            OnScreenStartedEnabling += StoreScreen_OnScreenStartedEnabling;
            OnScreenStartedUncovering += StoreScreen_OnScreenStartedUncovering;
        }

        private void back_OnSelected(AnimatedTextButton button)
        {
            Close();
        }

        /// <summary>
        /// Returning from a covering screen, such as the purchase popup, reloads the credit text
        /// the same way enabling does.
        /// </summary>
        private void StoreScreen_OnScreenStartedUncovering(XGameScreen screen)
        {
            StoreScreen_OnScreenStartedEnabling(screen);
        }

        private void StoreScreen_OnScreenStartedEnabling(XGameScreen screen)
        {
            _creditsTextSmall.Text = Profile.GetProfile().Credits + " $";
        }

        /// <summary>
        /// Finds the container whose background was tapped; its animator runs even for an unlocked
        /// item, but no popup opens then.
        /// </summary>
        private void GameItem_Background_OnTapped(IXFrameInteractiveControl sender)
        {
            foreach (var container in _gameItemContainers)
            {
                if (container.Background == sender)
                {
                    container.BackgroundAnimator.Activate();

                    if (Profile.GetProfile().IsItemUnlocked(container.GameItem.ID)) break;

                    var font = Content.Load<SpriteFont>("UI//MiniFont");

                    // The popup gets the item and the mini font; the store refreshes its rows only
                    // after the popup has finished closing.
                    var popupscreen = new PopupPurchaseScreen(Content, container.GameItem, font);
                    popupscreen.OnScreenFinishedClosing += purchaseScreen_OnScreenFinishedClosing;

                    Game.AddScreen(popupscreen);

                    break;
                }
            }
        }

        private void purchaseScreen_OnScreenFinishedClosing(XGameScreen screen)
        {
            UpdateGameItemContainers();
        }

        /// <summary>
        /// Matches the tapped info button to its container and shows that item's description,
        /// wrapped to the message screen's maximum line width, with a single OK choice.
        /// </summary>
        private void InformationButton_OnButtonTaped(IXFrameInteractiveControl sender)
        {
            foreach (var container in _gameItemContainers)
            {
                if (container.InformationButton == sender)
                {
                    var font = Content.Load<SpriteFont>("UI//MiniFont");

                    Game.AddScreen(new SimpleMessageScreen(Content,
                                                           Dalderel.Tools.WrapText(font, container.GameItem.Description,
                                                                          SimpleMessageScreen.GetMaxLineWidth()),
                                                           font,
                                                           new[] {Strings.OK}));
                    break;
                }
            }
        }

        private void StoreScreen_OnSceneInitialized(XScene scene)
        {
            // Both the default and the current position are set, so the label starts and rests 5%
            // of the way along the menu line from its left end.
            _creditsTextSmall.DefaultPosition = Vector2.Lerp(MenuLineLeft, MenuLineRight, 0.05f);
            _creditsTextSmall.Position = Vector2.Lerp(MenuLineLeft, MenuLineRight, 0.05f);
            _creditsTextSmall.Color = _creditsTextSmall.DefaultColor;


            _scrollPanel.ScrollHorizontal = false;

            // Takes every row control out of InitialProperties before the first update of the
            // containers.
            foreach (var container in _gameItemContainers)
            {
                InitialProperties.Remove(container.Background);
                InitialProperties.Remove(container.DescriptionText);
                InitialProperties.Remove(container.Icon);
                InitialProperties.Remove(container.InformationButton);
                InitialProperties.Remove(container.NameText);
            }

            UpdateGameItemContainers();

        }

        /// <summary>
        /// Lets each container update itself; called once after initialization and again each time
        /// a purchase popup finishes closing.
        /// </summary>
        private void UpdateGameItemContainers()
        {
            foreach (var container in _gameItemContainers)
            {
                container.Update();
            }
        }
    }
}
