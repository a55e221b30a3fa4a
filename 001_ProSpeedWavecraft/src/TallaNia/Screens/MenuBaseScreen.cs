/*
 * Provides the shared look and behaviour of the menu screens: a dimmer, an optional wallpaper, a
 * rotated title, two textured polygons framing the top and bottom, and a slanted menu line along
 * which derived screens place their items. Construction adds these elements and wires the screen
 * events. Scene initialization then textures the polygons, lays out the queued menu line items and
 * snapshots every control's properties. On enabling, or when the game is reactivated, the snapshot
 * is restored and the shared appearance animator runs with false; closing and disabling run it
 * with true.
 */
#region Using Statements

using System;
using System.Linq;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.LoadingParameters;
using Dalderel.Entities.ScreenSpace;
using Dalderel.Core.Interfaces;
using TallaNia.UI.Controls;
using Dalderel.Input;
using TallaNia.UI;
using Microsoft.Xna.Framework.Input;
using Dalderel.Animation;
using Dalderel.ScreenManagement;
using Dalderel.Animation.Listeners;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Helper;
using Dalderel.XFrame.Container;
using Dalderel;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Advertising.Mobile.Xna;
using Microsoft.Xna.Framework.Media;
#endregion

namespace TallaNia.Screens
{
    /// <summary>
    /// This is the base class for all main menu screens.
    /// It loads all elements that are included in each screen.
    /// To make your own screen from here, use:
    /// <code>
    /// public class MyScreenName : MenuBaseScreen
    /// {
    ///     public MyScreenName(string title) : base(title, false)
    ///     {
    ///     }
    /// [etc...]
    /// </code>
    /// </summary>
    /// <seealso cref="Dalderel.ScreenManagement.XGameScreen">XGameScreen</seealso>
    /// <seealso cref="IXScreenManager">IXScreenManager</seealso>
    /// <seealso cref="IXScreenControl">IXScreenControl</seealso>
    /// <seealso cref="XScreenManager">XScreenManager</seealso>
    /// <seealso cref="XGameScreenContainer">XGameScreenContainer</seealso>
    public class MenuBaseScreen : XScene
    {
        #region Sounds
        /// <summary>
        /// Static and reloaded by every construction, so all menu screens share the most recently
        /// loaded sounds.
        /// </summary>
        public static SoundEffect MenuSound01;
        public static SoundEffect MenuSound02;
        #endregion Sounds

        #region elements
        private TitleItem _title;
        #endregion

        /// <summary>
        /// The game this screen belongs to, under its own type.
        /// </summary>
        public new Game Game { get { return (Game)base.Game; } }

        /// <summary>
        /// The game's theme.
        /// </summary>
        public Theme Theme { get { return Game.Theme; } }

        #region Graphic 
        /// <summary>
        /// Minus five degrees in radians, used for the title, the input areas, the menu line slope
        /// and the help texts.
        /// </summary>
        public static float Rotation = MathHelper.ToRadians(-5);
        #endregion

        #region Game Elements
        XSpriteBatchTexture _Wallpaper;
        /// <summary>
        /// Chosen once per process by the static initializer, so every menu screen in a run shows
        /// the same wallpaper.
        /// </summary>
        public static readonly string WallpaperName = Game.Random.Next(2) == 0 ? "UI//wallpaper_01" : "UI//wallpaper_02";
        #endregion
        #region Game Elements 2d 
        /// <summary>
        /// Both polygons use draw order 100, above the dimmer at 99 and below the title at 200.
        /// </summary>
        private XPrimitive2D _lowerPolygon = new XPrimitive2D() { DrawOderIndex = 100 };
        private XPrimitive2D _upperPolygon = new XPrimitive2D() { DrawOderIndex = 100 };
        #endregion

        #region Animator
        /// <summary>
        /// One animator drives the polygon movement, the title fade and, after initialization, the
        /// polygon alpha, so all of them stay in step.
        /// </summary>
        protected XMultiAnimator AppearanceAnimator = new XMultiAnimator();
        #endregion

        /// <summary>
        /// Filled once at scene initialization and written back onto the controls before each
        /// appearance animation.
        /// </summary>
        public Dictionary<IXFrameControl, XFrameInitialProperties> InitialProperties = new Dictionary<IXFrameControl, XFrameInitialProperties>();

        /// <summary>
        /// Holds items only until scene initialization, which lays them out and then sets the list
        /// to null.
        /// </summary>
        private List<XFrameText> _menuLineItems = new List<XFrameText>();

        public MenuBaseScreen(string title, bool devtools)
            : base(Game.MenuContent)
        {
            Construct(title, devtools);
        }

        /// <summary>
        /// Leaves devtools on; the developer renderer still appears only when Game.DEV_MODE is set.
        /// </summary>
        public MenuBaseScreen(string title)
            : this(title, true)
        {
        }

        /// <summary>
        /// The line passes through (400, 430) with the slope of Rotation. Since tan(-5°) is about
        /// -0.0875, the left end is near (0, 465) and the right end near (800, 395), so the line
        /// rises to the right.
        /// </summary>
        Vector2 _menuLineLeft = new Vector2(0f, 430f - (float)Math.Tan((double)Rotation) * 400f);
        Vector2 _menuLineRight = new Vector2(800f, 430f + (float)Math.Tan((double)Rotation) * 400f);

        public Vector2 MenuLineLeft
        {
            get { return _menuLineLeft; }
            private set { _menuLineLeft = value; }
        }
        public Vector2 MenuLineRight
        {
            get { return _menuLineRight; }
            private set { _menuLineRight = value; }
        }

        private void Construct(string title, bool devtools)
        {
            // The master effect volume follows the saved SFX setting each time a menu screen is
            // built.
            SoundEffect.MasterVolume = Settings.GetSettings().AudioSettings.SFXVolume;

            Add(new XDimmer() { DrawOderIndex = 99 });

            if (Game.DEV_MODE)
            {
                if (devtools)
                {
                    Add(new XDevelopementEnvironmentRenderer(new Vector2(20, 240)) { DrawOderIndex = Int32.MaxValue - 50 });
                }
            }

            // These must be set before AppearanceAnimator.AnimationTime copies TransitionOnTime
            // below, or the animator would take the earlier value.
            TransitionOffTime = TimeSpan.FromSeconds(0.55f);
            TransitionOnTime = TimeSpan.FromSeconds(0.55f);
            DelayedTransitioning = true;

            // Two rotated input areas cover the bottom band from y 380 and the top band from y
            // -53, each 850 wide and 150 high, matching the slanted polygon edges.
            Add(new XFrameInputAbsorber(new RotatedRectangle(new Rectangle(0, 480 - 100, 850, 150), Rotation)) { InputUpdateOderIndex = -100 });
            Add(new XFrameInputAbsorber(new RotatedRectangle(new Rectangle(0, -53, 850, 150), Rotation)) { InputUpdateOderIndex = -100 });

            // Each quad is 801 by 291 pixels and is drawn as two triangles from the index list
            // 2,1,0 and 0,3,2. The upper quad lists its corners and texture coordinates in a
            // different order from the lower one.
            Add(_lowerPolygon, new XPrimitive2DLoadingParameters(
                Matrix.Identity,
                new ushort[] { 2, 1, 0, 0, 3, 2 },
                new Vector2[] {
                                                                             new Vector2(0, 0),
                                                                             new Vector2(801, 0),
                                                                             new Vector2(801, 480-189),
                                                                             new Vector2(0, 480-189)
                                                                         },
                new Vector2[] { new Vector2(1, 0), new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1) })
                );

            Add(_upperPolygon, new XPrimitive2DLoadingParameters(
                Matrix.Identity,
                new ushort[] { 2, 1, 0, 0, 3, 2 },
                new Vector2[] {
                                                                             new Vector2(0, 480-189),
                                                                             new Vector2(0, 0),
                                                                             new Vector2(801, 0),
                                                                             new Vector2(801, 480-189)
                                                                         },
                                                                       new Vector2[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 1), new Vector2(1, 0) })
                                                                       );

            //Animators
            AppearanceAnimator.AddListener(new XTransformableAnimationListener(_lowerPolygon, Matrix.CreateTranslation(-401f, -(480 - 238), 0f), Matrix.CreateTranslation(-401f, -380f, 0f)));
            // While the animator runs, each polygon is moved between a start and an end
            // translation. Both keep an x offset of -401 and change only in y, so the bands slide
            // vertically.
            AppearanceAnimator.AddListener(new XTransformableAnimationListener(_upperPolygon, Matrix.CreateTranslation(-401f, -480 + 432, 0f), Matrix.CreateTranslation(-401f, 92f, 0f)));
            AppearanceAnimator.AnimationTime = TransitionOnTime;
            AppearanceAnimator.AnimationPositionExponent = 3;
            Add(AppearanceAnimator);

            OnScreenStartedEnabling += new ScreenStartedEnabling(BaseUIScreen_OnScreenStartedEnabling);
            OnScreenStartedDisabling += new ScreenStartedDisabling(BaseUIScreen_OnScreenStartedDisabling);
            OnScreenStartedClosing += new ScreenStartedClosing(BaseUIScreen_OnScreenStartedClosing);
            OnScreenStartedUncovering += new ScreenStartedUncovering(BaseScreen_OnScreenStartedUncovering);

            OnSceneInitialized += new SceneInitialized(BaseUIScreen_OnSceneInitialized);

            #region Wallpaper
            // IsPopup here reflects only what was set before this base constructor ran; a derived
            // constructor body runs later, so its setting does not affect the wallpaper.
            if (!IsPopup&&!Game.LowMemoryDevice)
            {
                _Wallpaper = new XSpriteBatchTexture() { DrawOderIndex = -100 };

                Add(_Wallpaper, new XTextureLoadingParameters(WallpaperName));
            }
            #endregion

            #region Title

            _title = new TitleItem(title)
            {
                Rotation = Rotation,
                DrawOderIndex = 200
            };

            // The title animates from transparent to 80% white while it moves from 140 above its
            // place down to its place.
            Add(_title, new XSpriteBatchTextLoadingParameters("UI//Titlefont"));

            //Title effect
            AppearanceAnimator.AddListener(new XFrameControlAnimationListener(_title, Color.Transparent, Color.White*0.8f)
                                                                                            {
                                                                                                StartPosition = new Vector2(0,-140),
                                                                                                EndPosition = new Vector2(0,0)
                                                                                            });

            #endregion

            MenuSound01 = Content.Load<SoundEffect>("SFX//Menu_01");
            MenuSound02 = Content.Load<SoundEffect>("SFX//Menu_02");
        }

        /// <summary>
        /// Removes the Game.Activated handler that scene initialization attached, before the base
        /// unload runs.
        /// </summary>
        public override void Unload()
        {
            this.Game.Activated -= Game_Activated;
            base.Unload();
        }

        /// <summary>
        /// Runs after construction, so IsPopup and any items queued by derived constructors are
        /// visible here.
        /// </summary>
        private void BaseUIScreen_OnSceneInitialized(XScene scene)
        {
            ((Game)((XGameScreen)scene).Game).SetAdPosition(0, 0);

            // Each initialization adds this handler; Unload is where it is removed.
            this.Game.Activated += new EventHandler<EventArgs>(Game_Activated);

            _upperPolygon.Effect.Texture = scene.Content.Load<Texture2D>("UI//poly");
            _upperPolygon.Effect.TextureEnabled = true;
            _upperPolygon.Effect.LightingEnabled = false;

            _lowerPolygon.Effect.Texture = scene.Content.Load<Texture2D>("UI//poly");
            _lowerPolygon.Effect.TextureEnabled = true;
            _lowerPolygon.Effect.LightingEnabled = false;

            // Popups animate the polygons' alpha between 0 and 0.5; other screens animate it
            // between 1 and the theme's PolygonTransparency.
            if (IsPopup)
            {
                AppearanceAnimator.AddListener(new XAlphaColorAnimatorListener(this._upperPolygon.Effect, 0f, 0.5f, new Vector3(1f, 1f, 1f), new Vector3(1f, 1f, 1f)));
                AppearanceAnimator.AddListener(new XAlphaColorAnimatorListener(this._lowerPolygon.Effect, 0f, 0.5f, new Vector3(1f, 1f, 1f), new Vector3(1f, 1f, 1f)));
            }
            else
            {
                AppearanceAnimator.AddListener(new XAlphaColorAnimatorListener(this._upperPolygon.Effect, 1f, (float)Game.Theme.PolygonTransparency, new Vector3(1f, 1f, 1f), new Vector3(1f, 1f, 1f)));
                AppearanceAnimator.AddListener(new XAlphaColorAnimatorListener(this._lowerPolygon.Effect, 1f, (float)Game.Theme.PolygonTransparency, new Vector3(1f, 1f, 1f), new Vector3(1f, 1f, 1f)));
            }

            if (_Wallpaper != null)
            {
                _Wallpaper.Position = new Vector2(0f, 0f);
                _Wallpaper.Size = new Vector2(800f, 480f);
            }

            // Items are laid out right to left along the menu line, starting at 31/32 of its
            // length. Each item takes its width over 800 as a fraction, split in half before and
            // after its centre point, and a gap of 1/32 follows it. A 160-wide item moves position
            // by 0.1 to 0.86875, sits at x 695, then moves on to 0.7375 after its other half and
            // the gap.
            float position = 0.96875f;

            for (int i = 0; i < this._menuLineItems.Count; i++)
            {
                XFrameText item = this._menuLineItems[i];
                position -= ((item.Size.X / 2f) / 800f) * (480f / 480f);
                if (_menuLineItems[i] is MenuLineItem)
                    (this._menuLineItems[i] as MenuLineItem).DefaultPosition = Vector2.Lerp(this.MenuLineLeft, this.MenuLineRight, position);
                item.Position = Vector2.Lerp(this.MenuLineLeft, this.MenuLineRight, position);
                position -= ((item.Size.X / 2f) / 800f) * (480f / 480f);
                position -= 0.03125f * (480f / 480f);
            }
            // After this, the list is null, so AddMenuLineItem must be called before the scene
            // initializes.
            this._menuLineItems.Clear();
            this._menuLineItems = null;

            // Snapshots every drawable and, recursively, the controls inside panels and
            // containers.
            var enumerator = Drawables;
            while (enumerator.MoveNext())
            {
                AddInitialProperties(enumerator.Current);
            }
        }

        /// <summary>
        /// When the game is reactivated, the screen replays the same reset and animation as on
        /// enabling.
        /// </summary>
        void Game_Activated(object sender, EventArgs e)
        {
            InputState.Active = true;
            foreach (KeyValuePair<IXFrameControl, XFrameInitialProperties> item in InitialProperties)
            {
                item.Value.SetProperties(item.Key);
            }
            AppearanceAnimator.Activate(false);
        }


        /// <summary>
        /// Dictionary.Add throws on a repeated key, so each control must be reached only once by
        /// this recursion. A control that is both a panel and a container would have its children
        /// visited twice.
        /// </summary>
        private void AddInitialProperties(object control)
        {
            if (control is IXFrameControl)
            {
                InitialProperties.Add((control as IXFrameControl), XFrameInitialProperties.CreateFromInstance((control as IXFrameControl)));
                if (control is XFrameControlPanel)
                {
                    var enumerator = (control as XFrameControlPanel).Controls;
                    while (enumerator.MoveNext())
                    {
                        AddInitialProperties(enumerator.Current);
                    }
                }
            }
            if (control is XFrameContainer)
            {
                var enumerator = (control as XFrameContainer).Controls;
                while (enumerator.MoveNext())
                {
                    AddInitialProperties(enumerator.Current);
                }
            }
        }

        void BaseUIScreen_OnScreenStartedClosing(XGameScreen screen)
        {
            // Closing and disabling both run the animator with the true flag, while enabling runs
            // it with false.
            AppearanceAnimator.Activate(true);
        }

        void BaseUIScreen_OnScreenStartedDisabling(XGameScreen screen)
        {
            AppearanceAnimator.Activate(true);
        }

        /// <summary>
        /// Restoring the snapshot first puts every control back to its initialized state, so the
        /// animation never starts from where a previous run left it.
        /// </summary>
        void BaseUIScreen_OnScreenStartedEnabling(XGameScreen screen)
        {
            InputState.Active = true;
            foreach (KeyValuePair<IXFrameControl, XFrameInitialProperties> item in InitialProperties)
            {
                item.Value.SetProperties(item.Key);
            }
            AppearanceAnimator.Activate(false);
        }

        void BaseScreen_OnScreenStartedUncovering(XGameScreen screen)
        {
        }
        /// <summary>
        /// Handles the user input; the back button closes the screen.
        /// </summary>
        /// <param name="input">the current input state.</param>
        public override void HandleInput(XInputState input)
        {
            // Base input handling runs first; the back button then closes the screen.
            base.HandleInput(input);

            if (input.IsNewButtonPress(Buttons.Back))
            {
                this.Close();
                // The sound plays only when the saved SFX volume is above zero, after Close has
                // been called.
                if (Settings.GetSettings().AudioSettings.SFXVolume>0f)
                    MenuSound01.Play();
            }
        }

        /// <summary>
        /// Only items queued before scene initialization are placed on the menu line.
        /// </summary>
        protected void AddMenuLineItem(XFrameText item)
        {
            this._menuLineItems.Add(item);
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            this.Game.SpriteBatch.Begin();
            // Drawn in its own sprite batch after the scene, so the label sits above all scene
            // elements.
            this.Game.SpriteBatch.DrawString(this.Game.Font,"BETA",new Vector2(10,445), Game.Theme.HighlightColor);
            this.Game.SpriteBatch.End();
        }
    }
}
