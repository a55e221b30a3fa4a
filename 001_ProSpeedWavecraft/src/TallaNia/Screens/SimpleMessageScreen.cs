/*
 * Shows a tilted popup window with message lines in a scroll panel and a row of choice buttons,
 * and records which button closed it. The constructor builds each piece and registers it with one
 * XMultiAnimator, so a single animation run slides and fades everything in together. The screen's
 * enabling, uncovering, disabling and closing events rerun that animator with different flags.
 * Button input is switched off while the animator runs. Picking a button stores its index in
 * Result and closes the screen; PopupPurchaseScreen reads that index in Close to unlock a store
 * item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TallaNia.UI.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Dalderel;
using Dalderel.Animation;
using Dalderel.Animation.Listeners;
using Dalderel.Core;
using Dalderel.Entities.ScreenSpace;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Helper;

namespace TallaNia.Screens
{
    public class SimpleMessageScreen : XScene
    {
        /// <summary>
        /// The game this screen belongs to, under its own type.
        /// </summary>
        public new Game Game { get { return (Game)base.Game; } }


        /// <summary>
        /// Shared tilt of -5 degrees. Its sine (about -0.087) shifts points vertically in
        /// proportion to their horizontal offset, so the window, text and buttons all follow the
        /// same slant.
        /// </summary>
        public static float Rotation = MathHelper.ToRadians(-5);
        public const int WINDOW_HEIGHT = 240;
        public const int WINDOW_WIDTH = 400;
        public const int SCROLLPANEL_MARGIN = 20;
        public const int BUTTON_WIDTH = 150;
        public const int BUTTON_HEIGHT = 75;
        /// <summary>
        /// Window background quad. Its effect and texture are assigned in
        /// SimpleMessageScreen_OnSceneInitialized, not in the constructor.
        /// </summary>
        private readonly XPrimitive2D _windowPolygon = new XPrimitive2D() {DrawOderIndex = -100};
        protected readonly XFrameScrollPanel ScrollPanel;
        
        /// <summary>
        /// Keyed by the clickable glow button, so the selection handler can find the shape, text
        /// and result index from the sender alone.
        /// </summary>
        protected readonly Dictionary<AnimatedTextureButton, SimpleMessageButton> Buttons = new Dictionary<AnimatedTextureButton, SimpleMessageButton>();

        protected XMultiAnimator AppearanceAnimator = new XMultiAnimator();

        public SimpleMessageScreen(XContentManager contentManager, string text, SpriteFont font, string[] buttons)
            : base(contentManager)
        {

            // -1 means no button was chosen. It stays -1 when the screen is closed with Back.
            Result = -1;

            IsPopup = true;
            TransitionOffTime = TimeSpan.FromSeconds(0.55f);
            TransitionOnTime = TimeSpan.FromSeconds(0.55f);

            DelayedTransitioning = false;
            AppearanceAnimator.AnimationTime = this.TransitionOnTime;
            AppearanceAnimator.AnimationPositionExponent = 2f;
            
            Add(AppearanceAnimator);

            var screenbounds = new Vector2(WINDOW_WIDTH, WINDOW_HEIGHT);

            // Corners are shifted by sin(Rotation)*width/2, about 17.4. The right corners move up
            // to y=137.4 and y=-102.6, the left ones to y=102.6 and y=-137.4, giving a slanted
            // quad. The indices split it into two triangles.
            Add(_windowPolygon, new XPrimitive2DLoadingParameters(Matrix.Identity, new ushort[] { 2, 1, 0, 0, 3, 2 }, new [] {  new Vector2(screenbounds.X / 2, (screenbounds.Y / 2) - (float)((Math.Sin(Rotation) * screenbounds.X) / 2)),
                                                                   new Vector2((-screenbounds.X) / 2, (screenbounds.Y / 2) - (float)((Math.Sin(Rotation) * screenbounds.X) / -2)),
                                                                   new Vector2((-screenbounds.X) / 2, (-screenbounds.Y / 2) - (float)((Math.Sin(Rotation) * screenbounds.X) / -2)),
                                                                   new Vector2(screenbounds.X / 2, (-screenbounds.Y / 2) - (float)((Math.Sin(Rotation) * screenbounds.X) / 2))  

                }, new[] {new Vector2(1, 0), new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1)}));
            
            // The window starts half a window width to the left, raised along the tilt, and moves
            // to its final place as the animation runs.
            AppearanceAnimator.AddListener(new XTransformableAnimationListener(_windowPolygon, Matrix.CreateTranslation(-WINDOW_WIDTH / 2f, (float)(Math.Sin(Rotation) * WINDOW_WIDTH / 2), 0f), Matrix.Identity));
            AppearanceAnimator.OnAnimationStarted += AppearanceAnimator_OnAnimationStarted;
            AppearanceAnimator.OnAnimationEnded += AppearanceAnimator_OnAnimationEnded;

            // Because screenbounds equals the window size, this yields a 360x200 panel at
            // (220,140): a 20-pixel margin on each side.
            ScrollPanel = new XFrameScrollPanel(new Rectangle((int)(screenbounds.X - WINDOW_WIDTH / 2 + SCROLLPANEL_MARGIN), (int)(screenbounds.Y - WINDOW_HEIGHT / 2) + SCROLLPANEL_MARGIN, (int)screenbounds.X - SCROLLPANEL_MARGIN * 2, (int)screenbounds.Y - SCROLLPANEL_MARGIN * 2))
            {
                ScrollbarColor = Game.Theme.FordergroundColor * 0.65f
            };

            Add(ScrollPanel, new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner"));

            // Split always returns at least one part, so parts[0] exists even for empty text.
            var parts = text.Split('\n');
            // k starts one line height down and grows by each line's measured height, stacking the
            // labels vertically.
            var k = font.MeasureString(parts[0]).Y;
            for (var i = 0; i < parts.Length; i++)
            {
                var part = parts[i];
                // X is the middle of the 360-pixel panel width; with center alignment, each line
                // is centered in the panel.
                var label = new XFrameText(part, new Vector2((WINDOW_WIDTH - SCROLLPANEL_MARGIN * 2) / 2f, k))
                                {
                                    Alignment = XFrameAlignment.Center,
                                    Rotation = Rotation

                                };

                ScrollPanel.Add(label, new XSpriteBatchTextLoadingParameters() {SpriteFont = font});

                k += font.MeasureString(part).Y;

                AppearanceAnimator.AddListener(new XFrameControlAnimationListener(label, label.Position + new Vector2(-(WINDOW_HEIGHT + 50*i), (float) Math.Sin(Rotation)*-(WINDOW_HEIGHT + 50*i)), label.Position)
                                                   {EndColor = Color.White, StartColor = Color.Transparent, AnimateColor = true});
            }

            for (var i = 0; i < buttons.Count(); i++)
            {
                // With i=0 this gives X=125 and with i=1 X=-24, so buttons run right to left and
                // index 0 is rightmost. Y is -120-37=-157 before the tilt shift.
                var buttonPos = new Vector2(125 - BUTTON_WIDTH * i + (i > 0 ? 1 : 0), WINDOW_HEIGHT / -2f - BUTTON_HEIGHT / 2);
                // Applies the tilt. For X=125, Y becomes about -157+10.9=-146.1.
                buttonPos -= new Vector2(0, (float)Math.Sin(Rotation) * buttonPos.X);

                var buttonArea = new XPrimitive2D() { DrawOderIndex = -200};
                Add(buttonArea, new XPrimitive2DLoadingParameters(Matrix.Identity, new ushort[] { 2, 1, 0, 0, 3, 2 }, new [] {  buttonPos + new Vector2(BUTTON_WIDTH / 2, (BUTTON_HEIGHT / 2) - (float)((Math.Sin(Rotation) * BUTTON_HEIGHT * 2) / 2)),
                                                                  buttonPos + new Vector2((-BUTTON_WIDTH) / 2, (BUTTON_HEIGHT / 2) - (float)((Math.Sin(Rotation) * BUTTON_HEIGHT * 2) / -2)),
                                                                  buttonPos + new Vector2((-BUTTON_WIDTH) / 2, (-BUTTON_HEIGHT / 2) - (float)((Math.Sin(Rotation) * BUTTON_HEIGHT * 2) / -2)),
                                                                  buttonPos + new Vector2(BUTTON_WIDTH / 2, (-BUTTON_HEIGHT / 2) - (float)((Math.Sin(Rotation) * BUTTON_HEIGHT * 2) / 2))  

                                                              }, new[] { new Vector2(1, 0), new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1) }));

                // The glow button below is placed at this same position, so it lines up with its
                // label.
                var buttonText = new XFrameText(buttons[i], new Vector2(buttonPos.X + WINDOW_WIDTH, (float)(397 + Math.Sin(Rotation) * buttonPos.X)))
                                     {Rotation = Rotation, DrawOderIndex = -150, Alignment = XFrameAlignment.Left};
                Add(buttonText, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));

                // Input on this glow is toggled by the appearance animator's start and end
                // handlers.
                var buttonArea2 = new AnimatedTextureButton(buttonText.Position) {DefaultColor = Color.Transparent, DrawOderIndex = -155, Rotation = Rotation, AppereanceAnimationStyle = AnimationStyle.SlideIn, DisappereanceAnimationStyle = AnimationStyle.SlideOut, SelectionAnimationStyle = AnimationStyle.QuickSelect};
                buttonArea2.OnSelected += buttonAreaDummy_OnSelected;
                Add(buttonArea2, new XTextureLoadingParameters("Environment//Glow"));


                // The shape starts 100 pixels per button remaining from this index onward. With
                // two buttons, index 0 starts 200 away and index 1 starts 100 away, so they arrive
                // staggered.
                AppearanceAnimator.AddListener(new XTransformableAnimationListener(buttonArea, Matrix.CreateTranslation(100f * (buttons.Count() - i), (float)Math.Sin(Rotation) * -(100f) * (buttons.Count() - i), 0f), Matrix.Identity));
                AppearanceAnimator.AddListener(new XFrameControlAnimationListener(buttonText, (buttonText.Position - new Vector2((-100 * (buttons.Count() - i)), (float)System.Math.Sin(Rotation) * -(100) * (buttons.Count() - i))), buttonText.Position)
                                                   { EndColor = Game.Theme.HighlightColor, StartColor = Color.Transparent, AnimateColor = true});
                // Result is the button's index in the buttons array. This is the value exposed
                // through the screen's Result property.
                Buttons.Add(buttonArea2, new SimpleMessageButton() { Shape = buttonArea, Text = buttonText, Result = i, Glow = buttonArea2});
            }

            OnSceneInitialized += SimpleMessageScreen_OnSceneInitialized;
            OnScreenStartedEnabling += BaseUIScreen_OnScreenStartedEnabling;
            OnScreenStartedDisabling += BaseUIScreen_OnScreenStartedDisabling;
            OnScreenStartedClosing += BaseUIScreen_OnScreenStartedClosing;
            OnScreenStartedUncovering += BaseScreen_OnScreenStartedUncovering;
            
        }

        public object Tag { get; set; }
        
        public int Result { get; private set; }

        static public float GetMaxLineWidth()
        {
            // 400 - 36 - 40 = 324. This is passed to Tools.WrapText so message lines fit the
            // panel.
            return WINDOW_WIDTH - 36 - SCROLLPANEL_MARGIN*2;
        }

        /// <summary>
        /// A sender that is not in the map leaves Result unchanged, but the screen still closes.
        /// </summary>
        void buttonAreaDummy_OnSelected(AnimatedTextureButton button)
        {
            if (Buttons.ContainsKey(button))
            {
                Result = Buttons[button].Result;
            }
            Close();
        }

        /// <summary>
        /// Buttons only accept input after the animation has finished.
        /// </summary>
        void AppearanceAnimator_OnAnimationEnded(IXAnimator animator)
        {
            foreach (var b in Buttons)
            {
                b.Value.Glow.InputActive = true;
            }
        }

        /// <summary>
        /// Hides the scrollbar and blocks button presses for as long as the animation runs.
        /// </summary>
        void AppearanceAnimator_OnAnimationStarted(IXAnimator animator)
        {
            ScrollPanel.ScrollbarAlpha = 0;

            foreach (var b in Buttons)
            {
                b.Value.Glow.InputActive = false;
            }
        }

        /// <summary>
        /// Closing and disabling pass true to Activate, while enabling and uncovering pass false.
        /// The exponent is reset to 2 before each run.
        /// </summary>
        void BaseUIScreen_OnScreenStartedClosing(XGameScreen screen)
        {
            AppearanceAnimator.AnimationPositionExponent = 2f;
            AppearanceAnimator.Activate(true);
        }

        void BaseUIScreen_OnScreenStartedDisabling(XGameScreen screen)
        {
            AppearanceAnimator.AnimationPositionExponent = 2f;
            AppearanceAnimator.Activate(true);
        }

        void BaseUIScreen_OnScreenStartedEnabling(XGameScreen screen)
        {
            AppearanceAnimator.AnimationPositionExponent = 2f;
            AppearanceAnimator.Activate(false);
        }

        void BaseScreen_OnScreenStartedUncovering(XGameScreen screen)
        {
            AppearanceAnimator.AnimationPositionExponent = 2f;
            AppearanceAnimator.Activate(false);
        }

        void SimpleMessageScreen_OnSceneInitialized(XScene scene)
        {

            // Built from the scene's graphics device and content manager once the scene is
            // initialized. The alpha listener is added here because it needs this effect.
            _windowPolygon.Effect = new BasicEffect(scene.Game.GraphicsDevice);
            _windowPolygon.Effect.DiffuseColor = new Vector3(1f);
            _windowPolygon.Effect.Texture = Content.Load<Texture2D>("UI//Popup");
            _windowPolygon.Effect.TextureEnabled = true;
            AppearanceAnimator.AddListener(new XAlphaColorAnimatorListener(_windowPolygon.Effect, 0f, 1f, new Vector3(1f, 1f, 1f), new Vector3(1f, 1f, 1f)));

            foreach (var e in Buttons)
            {
                var b = e.Value;
                b.Shape.Effect = new BasicEffect(scene.Game.GraphicsDevice);
                e.Value.Shape.Effect.DiffuseColor = new Vector3(1f);
                e.Value.Shape.Effect.Texture = Content.Load<Texture2D>("UI//PopupButton");
                e.Value.Shape.Effect.TextureEnabled = true;
                // One pixel smaller than the shape in each direction.
                e.Value.Glow.Size = new Vector2(BUTTON_WIDTH-1, BUTTON_HEIGHT-1);
                AppearanceAnimator.AddListener(new XAlphaColorAnimatorListener(e.Value.Shape.Effect, 0f, 1f, new Vector3(1f, 1f, 1f), new Vector3(1f, 1f, 1f)));
            }
        }

        public override void HandleInput(XInputState input)
        {
            // Closes without setting Result, so a purchase screen sees -1 and does nothing.
            if (input.IsNewButtonPress(Microsoft.Xna.Framework.Input.Buttons.Back)) Close();

            base.HandleInput(input);
        }

        public override void Draw(GameTime gameTime)
        {
            Game.SpriteBatch.Begin();
            // Dims the whole viewport behind the popup, scaled by TransitionAlpha so the dimming
            // fades with the transition.
            Game.SpriteBatch.Draw(Game.BlankTexture, Game.GraphicsDevice.Viewport.Bounds, Color.Black * TransitionAlpha * 0.65f);
            Game.SpriteBatch.End();
            base.Draw(gameTime);
        }
    }

    public class PopupPurchaseScreen : SimpleMessageScreen
    {
        public readonly GameItem GameItem;

        /// <summary>
        /// CanPurchaseItem selects both the message and the button set. When the item is
        /// purchasable, OK is index 0 and CANCEL is index 1; otherwise only OK is shown.
        /// </summary>
        public PopupPurchaseScreen(XContentManager contentManager, GameItem gameItem, SpriteFont font)
            : base(contentManager, Tools.WrapText(font, Store.GetStore().CanPurchaseItem(gameItem) ? Strings.Do_you_want_to_purchase.Replace("[ITEM]", gameItem.Name).Replace("[COST]", gameItem.Cost + " " + Strings.CREDITS_LOWER_CASE + "?") : Strings.Sorry_you_need_more_credits_or_xp_to_purchase_this_item, SimpleMessageScreen.GetMaxLineWidth()),
                   font, 
                   Store.GetStore().CanPurchaseItem(gameItem) ? new[] { Strings.OK, Strings.CANCEL } : new[] { Strings.OK })
        {
            GameItem = gameItem;
        }

        public override void Close()
        {
            // Result is 0 only when OK was chosen. Purchasability is checked again here, so the
            // item is unlocked only if it can still be bought at close time.
            if (Store.GetStore().CanPurchaseItem(GameItem) && Result == 0)
            {
                Profile.GetProfile().UnlockItem(GameItem);
            }

            base.Close();
        }
    }
}
