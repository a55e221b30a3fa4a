/*
 * Shows one boat as a page of a tabbed panel. An unlocked boat gets its name and its speed,
 * acceleration and handling bars. A locked boat gets the player's XP and credits measured against
 * the boat's required XP and cost, plus a button that opens a purchase popup. The constructor lays
 * out every control along a sloped line and registers the bars with one shared multi-animator that
 * grows them from zero. Build then adds that animator, the 3D model and a spinning ModelAnimator
 * to the scene and subscribes to scene events. Each enable or uncover of the screen swaps which
 * control set is visible and rebuilds the model's effect, while page-flip events restart the
 * animation and show the model only on this tab's page.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ProSpeed_Wavecraft.Elements;
using ProSpeed_Wavecraft.Screens;
using ProSpeed_Wavecraft.UI.Theme;
using Dalderel;
using Dalderel.Animation;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Entities;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;
using System;
using System.Collections.Generic;
using Dalderel.Animation.Animators;
using Dalderel.Animation.Listeners;

using Strings = ProSpeed_Wavecraft.Resources.Strings;

namespace ProSpeed_Wavecraft.UI.Controls
{
    public class BoatTab : XFrameControlPanel, IXEntityFactory
    {
        private readonly XFrameProgressIndicator _accelerationSlider;
        private readonly XFrameText _accelerationText;
        private readonly XAlphaAnimatorListener _alphaAnimator;
        private readonly XMultiAnimator _animator;
        private readonly XFrameProgressIndicator _creditSlider;
        private readonly XFrameText _creditText;
        private readonly XFrameProgressIndicator _handlingSlider;
        private readonly XFrameText _handlingText;
        private readonly XFrameText _nameText;
        private readonly AnimatedTextButton _purchaseText;
        private readonly XFrameProgressIndicator _speedSlider;
        private readonly XFrameText _speedText;
        private readonly XFrameProgressIndicator _xpSlider;
        private readonly XFrameText _xpText;
        /// <summary>
        /// Backing field for BoatData, whose setter also refreshes the model once Owner is known.
        /// </summary>
        private BoatData _boatData;
        /// <summary>
        /// Created in Build, so SetModel, which dereferences _model.Model, needs Build to have run
        /// and the model to be loaded first.
        /// </summary>
        private XModel _model;
        /// <summary>
        /// Holds the effect last given to the model so that ReplaceEffect can dispose it when a
        /// newer one takes its place.
        /// </summary>
        private BasicEffect _effect;

        public BoatTab(int width, int height, BoatData data, float rotation, XFrameTabbedPanel owner)
            : base(width, height)
        {
            // BoatData is assigned before Owner, so the setter's Owner check skips SetModel here,
            // which matters because _model does not exist yet.
            BoatData = data;
            Owner = owner;

            // Builds the purchase button when the owner's scene reports its factories are built.
            Owner.Scene.OnSceneFactoriesBuilt += Scene_OnSceneFactoriesBuilt;

            // This single animator drives every listener added below, easing positions with
            // exponent 5 over 0.55 seconds.
            _animator = new XMultiAnimator {AnimationPositionExponent = 5, AnimationTime = TimeSpan.FromSeconds(0.55)};
            // Controls are placed by Lerp fractions along the line from (0,275) to (800,205). For
            // example, 0.75 gives (600, 222.5), 0.58 gives (464, 234.4) and 0.5 gives (400, 240),
            // and Y offsets then stack rows on top of that.
            Vector2 topEdge = new Vector2(0, 275);
            Vector2 bottomEdge = new Vector2(800, 205);

            _nameText = new XFrameText(data.Name, Vector2.Lerp(topEdge, bottomEdge, 0.75f) + new Vector2(0, -100))
                        {Rotation = rotation};

            Add(_nameText, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            // Bars sit at fraction 0.75 with right-aligned labels at 0.58, so each label ends to
            // the left of its bar; the three rows use Y offsets -30, 40 and 110.
            _speedSlider = new XFrameProgressIndicator(Vector2.Lerp(topEdge, bottomEdge, 0.75f) + new Vector2(0, -30))
                           {
                               SliderPosition = data.SpeedIndicatorValue,
                               Rotation = rotation,
                               RightMargin = 35,
                               FillColor = Game.Theme.HighlightColor * 0.5f,
                               FillHeight = 25
                           };

            Add(_speedSlider, new XTextureLoadingParameters("UI//scroller2", "UI//toggle2", "UI//ListItem"));

            _speedText = new XFrameText(Strings.SPEED, Vector2.Lerp(topEdge, bottomEdge, 0.58f) + new Vector2(0, -30))
                         {Rotation = rotation, Alignment = XFrameAlignment.Right};

            Add(_speedText, new XSpriteBatchTextLoadingParameters("UI//minifont"));

            _accelerationSlider =
                new XFrameProgressIndicator(Vector2.Lerp(topEdge, bottomEdge, 0.75f) + new Vector2(0, 40))
                {
                    SliderPosition = data.AcceleratorIndicatorValue,
                    Rotation = rotation,
                    RightMargin = 35,
                    FillColor = Game.Theme.HighlightColor * 0.5f,
                    FillHeight = 25
                };

            Add(_accelerationSlider, new XTextureLoadingParameters("UI//scroller2", "UI//toggle2", "UI//ListItem"));

            _accelerationText =
                new XFrameText(Strings.ACCELERATION, Vector2.Lerp(topEdge, bottomEdge, 0.58f) + new Vector2(0, 40))
                {Rotation = rotation, Alignment = XFrameAlignment.Right};

            Add(_accelerationText, new XSpriteBatchTextLoadingParameters("UI//minifont"));

            _handlingSlider = new XFrameProgressIndicator(Vector2.Lerp(topEdge, bottomEdge, 0.75f) + new Vector2(0, 110))
                              {
                                  SliderPosition = data.HandlingIndicatorValue,
                                  Rotation = rotation,
                                  RightMargin = 35,
                                  FillColor = Game.Theme.HighlightColor * 0.5f,
                                  FillHeight = 25
                              };

            Add(_handlingSlider, new XTextureLoadingParameters("UI//scroller2", "UI//toggle2", "UI//ListItem"));

            _handlingText =
                new XFrameText(Strings.HANDLING, Vector2.Lerp(topEdge, bottomEdge, 0.58f) + new Vector2(0, 110))
                {Rotation = rotation, Alignment = XFrameAlignment.Right};

            Add(_handlingText, new XSpriteBatchTextLoadingParameters("UI//minifont"));

            // Each listener animates its bar from 0 up to the SliderPosition captured at this
            // moment, so positions must already be set before the listener is added.
            _animator.AddListener(new XFrameProgressIndicatorAnimationListener(_speedSlider, 0, _speedSlider.SliderPosition));
            _animator.AddListener(new XFrameProgressIndicatorAnimationListener(_handlingSlider, 0, _handlingSlider.SliderPosition));
            _animator.AddListener(new XFrameProgressIndicatorAnimationListener(_accelerationSlider, 0, _accelerationSlider.SliderPosition));

            _xpSlider = new XFrameProgressIndicator(Vector2.Lerp(topEdge, bottomEdge, 0.5f) + new Vector2(0, -100))
            {
              Rotation = rotation
            };

            // GetGameItem returns a nullable, and reading .Value throws InvalidOperationException
            // if the store has no item for this ID.
            float maxXP = Store.GetStore().GetGameItem(data.ItemID).Value.RequiredXP+1;

            // The fill is XP divided by RequiredXP+1. For example, with RequiredXP 99 and XP 50
            // the fill is 1/100*50 = 0.5.
            _xpSlider.SliderPosition = 1f / maxXP * Profile.GetProfile().XP;

            _xpSlider.RightMargin = 35;
            _xpSlider.FillColor = Game.Theme.HighlightColor * 0.5f;
            _xpSlider.FillHeight = 25;

            Add(_xpSlider, new XTextureLoadingParameters("UI//scroller2", "UI//toggle2","UI//ListITem"));

            _animator.AddListener(new XFrameProgressIndicatorAnimationListener(_xpSlider, 0,
                                                                               _xpSlider.SliderPosition));
            _creditSlider = new XFrameProgressIndicator(Vector2.Lerp(topEdge, bottomEdge, 0.5f))
            {
               Rotation = rotation
            };

            // The +1 keeps the divisor above zero for a boat whose cost is 0.
            float maxCredit = Store.GetStore().GetGameItem(data.ItemID).Value.Cost + 1;

            // The same scaling as the XP bar: with Cost 499 and 250 credits the fill is 250/500 =
            // 0.5.
            _creditSlider.SliderPosition = 1f / maxCredit * Profile.GetProfile().Credits;

            _creditSlider.RightMargin = 35;
            _creditSlider.FillColor = Game.Theme.HighlightColor * 0.5f;
            _creditSlider.FillHeight = 25;

            Add(_creditSlider, new XTextureLoadingParameters("UI//scroller2", "UI//toggle2", "UI//ListItem"));

            _animator.AddListener(new XFrameProgressIndicatorAnimationListener(_creditSlider, 0,
                                                                               _creditSlider.SliderPosition));

            // The label shows the raw RequiredXP and Cost, not the +1 divisors used for the bars.
            _xpText = new XFrameText(Profile.GetProfile().XP + "/" + Store.GetStore().GetGameItem(data.ItemID).Value.RequiredXP + " XP", Vector2.Lerp(topEdge, bottomEdge, 0.5f) + new Vector2(0, -50))
            {
                Rotation = rotation,
                Alignment = XFrameAlignment.Left,
                Color = Color.White * 0.5f
            };

            Add(_xpText, new XSpriteBatchTextLoadingParameters("UI//minifont"));

            _creditText =
                new XFrameText(Profile.GetProfile().Credits + "/" + Store.GetStore().GetGameItem(data.ItemID).Value.Cost + " $",
                                 Vector2.Lerp(topEdge, bottomEdge, 0.5f) + new Vector2(0, 50))
                {
                    Rotation = rotation,
                    Alignment = XFrameAlignment.Left,
                    Color = Color.White * 0.5f
                };

            Add(_creditText, new XSpriteBatchTextLoadingParameters("UI//minifont"));

            _purchaseText = new AnimatedTextButton(Strings.GET + " '" + data.Name + "'", Vector2.Lerp(topEdge, bottomEdge, 0.5f) + new Vector2(0, 100))
            {
                Rotation = rotation,
                SelectionAnimationStyle = AnimationStyle.QuickSelect,
            };

            // Finds this boat's position in the full boat list by ItemID; if it is not found,
            // index stays 0.
            var boats = Constants.GetAllBoats();
            int index = 0;
            for (int i = 0; i < boats.Count; i++)
            {
                if (boats[i].ItemID == data.ItemID)
                {
                    index = i;
                    break;
                }
            }

            // A hint is only considered when another boat follows this one in the list.
            if (index < boats.Count - 1)
            {
                GameItem? nextItem = Store.GetStore().GetGameItem(boats[index + 1].ItemID);

                // The hint needs the next boat to exist in the store, with its XP requirement and
                // its cost both already met by the profile.
                if (index < boats.Count - 1 && nextItem.HasValue && nextItem.Value.RequiredXP <= Profile.GetProfile().XP &&
                    nextItem.Value.Cost <= Profile.GetProfile().Credits)
                {
                    // It also needs the next boat never to have been played, meaning it has no
                    // PlayedBoats entry or a count of 0.
                    if (!Profile.GetProfile().PlayedBoats.ContainsKey(nextItem.Value.ID) ||  Profile.GetProfile().PlayedBoats[nextItem.Value.ID] == 0)
                {
                    // The hint sits near the end of the layout line, turned a quarter turn from
                    // the tab's rotation and drawn behind other controls.
                    var hintTexture = new XFrameTexture(Vector2.Lerp(topEdge, bottomEdge, 0.98f))
                                    {
                                        Rotation = rotation - (float) (Math.PI/2),
                                        DrawOderIndex = -10,
                                        Color = Color.Yellow*0.65f,
                                    };

                    Add(hintTexture, new XTextureLoadingParameters("Environment//Hint"));

                    // Moves the hint from fraction 0.35 to 0.85 of the line while scaling it from
                    // 0.5 to 1 and fading it from transparent to half black over 1.5 seconds.
                    var hintAnimator = new XFrameControlAnimator(hintTexture);
                    // The end handler reactivates the animator, so the hint loops for as long as
                    // the panel updates it.
                    hintAnimator.OnAnimationEnded += hintAnimator_OnAnimationEnded;
                    hintAnimator.StartScale = 0.5f;
                    hintAnimator.EndScale = 1f;
                    hintAnimator.AnimateScale = true;
                    hintAnimator.StartPosition = Vector2.Lerp(topEdge, bottomEdge, 0.35f) + new Vector2(0,-105);
                    hintAnimator.EndPosition = Vector2.Lerp(topEdge, bottomEdge, 0.85f) + new Vector2(0,-105);
                    hintAnimator.AnimatePosition = true;
                    hintAnimator.StartColor = Color.Transparent;
                    hintAnimator.EndColor = Color.Black*0.5f;
                    hintAnimator.AnimateColor = true;
                    hintAnimator.AnimationPositionExponent = 1.0f/3.0f;
                    hintAnimator.AnimationTime = TimeSpan.FromSeconds(1.5);
                    hintAnimator.Activate();
                    // Registered with this panel as an updateable rather than with the scene.
                    AddUpdateable(hintAnimator);
                }
                }
            }

            _purchaseText.OnSelected += _purchaseText_OnSelected;
            
            Add(_purchaseText, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

            // Starts with no effect; SetModel assigns each new effect to it so the model's alpha
            // animates from 0 to 1 along with the bars.
            _alphaAnimator = new XAlphaAnimatorListener(null, 0, 1);
            _animator.AddListener(_alphaAnimator);
        }

        #region IXEntityFactory Members

        /// <summary>
        /// Called by the scene as an entity factory. It adds the shared animator, the model loaded
        /// from BoatData.ModelName with draw order 10, and a ModelAnimator that spins it, and then
        /// hooks the scene's lifecycle events.
        /// </summary>
        public void Build(XScene scene)
        {
            scene.Add(_animator);
            
            _model = new XModel {DrawOderIndex = 10};

            scene.Add(_model, new XModelLoadingParameters(BoatData.ModelName));
            scene.Add(new ModelAnimator(_model));

            scene.OnSceneInitialized += scene_OnSceneInitialized;
            scene.OnScreenStartedEnabling += scene_OnScreenStartedEnabling;
            scene.OnScreenStartedUncovering += scene_OnScreenStartedUncovering;

            _purchaseText.Build(scene);
        }

        /// <summary>
        /// Uncovering is handled exactly like enabling, so the screen rereads the unlock state
        /// whenever it returns to view after being covered.
        /// </summary>
        private void scene_OnScreenStartedUncovering(XGameScreen screen)
        {
            scene_OnScreenStartedEnabling(screen);
        }

        /// <summary>
        /// Loads MiniFont from the owner's scene content and pushes a popup for this boat's store
        /// item onto the game's screens.
        /// </summary>
        private void _purchaseText_OnSelected(AnimatedTextButton button)
        {
            SpriteFont headerFont;
            headerFont = Owner.Scene.Content.Load<SpriteFont>("UI//MiniFont");

            PopupPurchaseScreen dialog =
                        new PopupPurchaseScreen(Owner.Scene.Content,
                                    Store.GetStore().GetGameItem(BoatData.ItemID).Value,
                                                headerFont);
            Owner.Scene.Game.AddScreen(dialog);
        }

        private void Scene_OnSceneFactoriesBuilt(XScene scene)
        {
            if(_purchaseText!=null)
            {
                _purchaseText.Build(scene);
            }
        }

        /// <summary>
        /// Restarting the finished animator makes the hint animation repeat.
        /// </summary>
        private void hintAnimator_OnAnimationEnded(IXAnimator animator)
        {
            animator.Activate();
        }

        #endregion

        /// <summary>
        /// The setter rebuilds the model effect only once Owner is set, using the owner's scene.
        /// </summary>
        public BoatData BoatData
        {
            get { return _boatData; }
            set
            {
                _boatData = value;
                if (Owner != null)
                {
                    SetModel(Owner.Scene);
                }
            }
        }

        public XFrameTabbedPanel Owner { get; private set; }

        /// <summary>
        /// Set in Initialize from the owner; the model is visible only when the tracker's
        /// CurrentPage equals this value.
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// The stats set and the purchase set are always opposite: unlocked shows the name and stat
        /// bars, locked shows the XP and credit bars, their texts and the purchase button. The
        /// button accepts input only while it is visible.
        /// </summary>
        private void scene_OnScreenStartedEnabling(XGameScreen screen)
        {
            bool unlocked = Profile.GetProfile().IsItemUnlocked(BoatData.ItemID);

            _accelerationSlider.Visible = unlocked;
            _handlingSlider.Visible = unlocked;
            _speedSlider.Visible = unlocked;
            _nameText.Visible = unlocked;
            _speedText.Visible = unlocked;
            _accelerationText.Visible = unlocked;
            _handlingText.Visible = unlocked;
            _purchaseText.Visible = !unlocked;
            _purchaseText.InputActive = _purchaseText.Visible;
            _purchaseText.Rotation = _creditText.Rotation;

            _creditSlider.Visible = !unlocked;
            _creditText.Visible = !unlocked;
            _xpSlider.Visible = !unlocked;
            _xpText.Visible = !unlocked;

            SetModel(Owner.Scene);
        }

        /// <summary>
        /// The incoming Y is replaced by one derived from X along the layout line's slope of -70
        /// per 800. For example, offset.X 400 gives Y = 400/800*-70 = -35.
        /// </summary>
        public override void Draw(Vector2 offset)
        {
            base.Draw(new Vector2(offset.X, offset.X/800.0f * -70));
        }

        /// <summary>
        /// Needs Owner from the constructor and the model from Build. It hooks page flips, records
        /// this tab's index and applies the current effect.
        /// </summary>
        public override void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            base.Initialize(scene, loadingParameters);
            Owner.Tracker.OnFlipStarted += Tracker_OnFlipStarted;
            Owner.Tracker.OnFlipEnded += Tracker_OnFlipEnded;
            Index = Owner.GetIndex(this);

            SetModel(scene);
        }

        /// <summary>
        /// Builds a new BasicEffect on each call. An unlocked boat is lit with white diffuse, the
        /// boat's specular exponent, per-pixel lighting from settings and the selected skin
        /// texture. A locked boat gets black diffuse, showing only a silhouette. Either effect goes
        /// to the model and the alpha listener, and the previous effect is released.
        /// </summary>
        private void SetModel(XScene scene)
        {
            if (Profile.GetProfile().IsItemUnlocked(BoatData.ItemID))
            {
                BasicEffect effect = new BasicEffect(scene.Game.GraphicsDevice);
                effect.EnableDefaultLighting();

                effect.DiffuseColor = new Vector3(1);
                effect.SpecularPower = BoatData.SpecularExponent;
                effect.PreferPerPixelLighting = Settings.GetSettings().VideoSettings.PerPixelLighting;
                effect.Texture = scene.Content.Load<Texture2D>(BoatData.SkinNames[BoatData.SkinIndex]);
                effect.TextureEnabled = true;
                _model.Model.SetEffect(effect);
                _alphaAnimator.Effect = effect;
                ReplaceEffect(effect);
            }
            else
            {
                BasicEffect effect = new BasicEffect(scene.Game.GraphicsDevice);
                effect.DiffuseColor = new Vector3(0);
                _model.Model.SetEffect(effect);
                _alphaAnimator.Effect = effect;
                ReplaceEffect(effect);
            }
        }

        /// <summary>
        /// Disposes the previous effect unless it is the same instance being set again.
        /// </summary>
        private void ReplaceEffect(BasicEffect effect)
        {
            if (_effect != null && _effect != effect)
            {
                _effect.Dispose();
            }
            _effect = effect;
        }

        /// <summary>
        /// When a flip ends, the model stays visible only on this tab's page.
        /// </summary>
        private void Tracker_OnFlipEnded(PageFlipTracker tracker)
        {
            _model.Visible = (tracker.CurrentPage == Index);
        }

        /// <summary>
        /// Each flip replays the bar and alpha animation from zero.
        /// </summary>
        private void Tracker_OnFlipStarted(PageFlipTracker tracker)
        {
            _animator.Activate();
            _model.Visible = (tracker.CurrentPage == Index);
        }

        /// <summary>
        /// Starts the animation, sets model visibility for the current page, and removes every tab
        /// control from the screen's InitialProperties. The scene is cast with as, so a scene that
        /// is not a MenuBaseScreen causes a NullReferenceException.
        /// </summary>
        private void scene_OnSceneInitialized(XScene scene)
        {
            _animator.Activate();
            _model.Visible = (Owner.Tracker.CurrentPage == Index);

            (scene as MenuBaseScreen).InitialProperties.Remove(_accelerationSlider);
            (scene as MenuBaseScreen).InitialProperties.Remove(_handlingSlider);
            (scene as MenuBaseScreen).InitialProperties.Remove(_speedSlider);
            (scene as MenuBaseScreen).InitialProperties.Remove(_accelerationText);
            (scene as MenuBaseScreen).InitialProperties.Remove(_handlingText);
            (scene as MenuBaseScreen).InitialProperties.Remove(_nameText);
            (scene as MenuBaseScreen).InitialProperties.Remove(_purchaseText);
            (scene as MenuBaseScreen).InitialProperties.Remove(_speedText);

            (scene as MenuBaseScreen).InitialProperties.Remove(_creditSlider);
            (scene as MenuBaseScreen).InitialProperties.Remove(_creditText);
            (scene as MenuBaseScreen).InitialProperties.Remove(_xpSlider);
            (scene as MenuBaseScreen).InitialProperties.Remove(_xpText);
        }

        /// <summary>
        /// The tab's text is the boat's name.
        /// </summary>
        public override string ToString()
        {
            return BoatData.Name;
        }
    }
}
