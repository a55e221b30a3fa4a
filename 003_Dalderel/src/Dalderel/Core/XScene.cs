/*
 * Holds one game screen's entities and drives their lifecycle through load, input, update, draw
 * and unload. Entities are registered with Add, and factories and loading parameters are collected
 * alongside them. Load then runs in a fixed order: it initializes the pre-load parameters, builds
 * the factories, initializes the per-entity parameters, and initializes the sorted entities. It
 * also sorts each entity into role lists for drawing, offscreen drawing, updating and input.
 * Per-frame calls walk those role lists in their sorted order. A BEPUphysics Space is stepped
 * alongside the updates whenever physics is flagged as in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Camera;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;

namespace  Dalderel.Core
{
    public class XScene : XGameScreen
    {
        #region Delegates

        /// <summary>
        /// Raised from the Active setter on every assignment, even when the value does not change.
        /// </summary>
        public delegate void SceneActiveStateChanged(XScene scene);
        /// <summary>
        /// Raised once in Load after all factories have built, before any entity is initialized.
        /// </summary>
        public delegate void SceneFactoriesBuilt(XScene scene);
        /// <summary>
        /// Raised once in Load after every entity is initialized and the role lists are sorted.
        /// </summary>
        public delegate void SceneInitialized(XScene scene);

        #endregion

        #region Events

        public event SceneActiveStateChanged OnSceneActiveStateChanged;
        public event SceneFactoriesBuilt OnSceneFactoriesBuilt;

        public event SceneInitialized OnSceneInitialized;

        #endregion

        #region Fields

        /// <summary>
        /// Every registered entity, including the camera. Add writes only to this list; the role
        /// lists below are filled from it during Load.
        /// </summary>
        protected internal readonly List<IXEntity> AllEntites = new List<IXEntity>();
        protected internal readonly List<IXDrawable> DrawableEntities = new List<IXDrawable>();
        protected internal readonly List<IXInputHandler> InputHanlderEntities = new List<IXInputHandler>();
        protected internal readonly List<IXOffscreenDrawable> OffscreenDrawableEntities = new List<IXOffscreenDrawable>();
        protected internal readonly List<IXUpdateable> UpdateableEntities = new List<IXUpdateable>();
        /// <summary>
        /// Set to null at the end of factory building in Load, so it only collects factories before
        /// loading.
        /// </summary>
        protected internal List<IXEntityFactory> Factories = new List<IXEntityFactory>();

        /// <summary>
        /// Per-entity parameters handed to each entity's Initialize; disposed and set to null in
        /// Load, after which new parameters are ignored.
        /// </summary>
        private Dictionary<IXEntity, IXLoadingParameters> _loadingParameters =
            new Dictionary<IXEntity, IXLoadingParameters>();

        /// <summary>
        /// Parameters initialized first in Load, before any factory builds; the list is set to null
        /// afterwards.
        /// </summary>
        private List<IXLoadingParameters> _preLoadLoadingParameters = new List<IXLoadingParameters>();

        private bool _active = true;

        private IXCamera _camera;

        private Color _color = Color.Black;

        private SamplerState _defaultSamplerState1 = SamplerState.AnisotropicWrap;

        private SamplerState _defaultSamplerState2 = SamplerState.AnisotropicWrap;

        private XContentManager _contentManager;

        /// <summary>
        /// Camera saved by SwitchCamera so SwitchCameraBack can restore it.
        /// </summary>
        private IXCamera _originalCamera;

        #endregion

        /// <summary>
        /// The Camera setter already adds the new camera to the entity list, so the explicit Add
        /// that follows returns early on the duplicate check.
        /// </summary>
        public XScene(XContentManager contentManager)
        {
            _contentManager = contentManager;
            Space = new BEPUphysics.Space();
            // Earth gravity along negative Y, in units per second squared.
            Space.ForceUpdater.Gravity = new Vector3(0f, -9.81f, 0f);
            Camera = new XTargetCamera();
            Add((IXEntity) Camera);
        }

        #region Virtual, Overrides

        /// <summary>
        /// The order matters: factories may add entities and parameters, so factory building must
        /// finish before parameters and entities are initialized.
        /// </summary>
        public override void Load()
        {
            XConsole.GetConsoleInstance().WriteLine("loading XScene...", Color.White);
            XConsole.GetConsoleInstance().WriteLine("building " + Factories.Count + " factories", Color.LimeGreen);
            foreach (IXLoadingParameters p in _preLoadLoadingParameters)
            {
                p.Initialize(this);
            }

            // The list is cleared and then nulled; AddPreLoadingParameters is only meaningful
            // before Load.
            _preLoadLoadingParameters.Clear();
            _preLoadLoadingParameters = null;
            foreach (IXEntityFactory factory in Factories)
            {
                factory.Build(this);
            }

            if (OnSceneFactoriesBuilt != null)
            {
                OnSceneFactoriesBuilt(this);
            }

            Factories = null;
            // Parameters are initialized after the factories, so parameters those factories
            // registered through Add(entity, parameters) are included.
            foreach (KeyValuePair<IXEntity, IXLoadingParameters> s in _loadingParameters)
            {
                (s.Value).Initialize(this);
            }

            // Initialization follows the comparer's order. An entity can therefore rely on
            // entities that sort earlier already being initialized.
            AllEntites.Sort(new XEntityComparer());
            XConsole.GetConsoleInstance().WriteLine("initializing " + AllEntites.Count + " entities",
                                                    Color.LimeGreen);
            foreach (IXEntity entity in AllEntites)
            {
                // Scene is assigned right before Initialize, so an entity's Initialize can already
                // use its Scene property.
                entity.Scene = this;
                entity.Initialize(this, _loadingParameters);
                // One entity can implement several roles and then lands in several lists.
                if (entity is IXDrawable)
                {
                    DrawableEntities.Add(entity as IXDrawable);
                }

                if (entity is IXOffscreenDrawable)
                {
                    OffscreenDrawableEntities.Add(entity as IXOffscreenDrawable);
                }

                if (entity is IXUpdateable)
                {
                    UpdateableEntities.Add(entity as IXUpdateable);
                }

                if (entity is IXInputHandler)
                {
                    InputHanlderEntities.Add(entity as IXInputHandler);
                }
            }

            XConsole.GetConsoleInstance().WriteLine("registered " + DrawableEntities.Count + " drawables, " +
                                                    UpdateableEntities.Count + " updateables, " +
                                                    OffscreenDrawableEntities.Count + " rendertargets",
                                                    Color.LimeGreen);
            DrawableEntities.Sort(new XDrawableComparer());
            UpdateableEntities.Sort(new XUpdateableComparer());
            InputHanlderEntities.Sort(new XInputHandlerComparer());
            OffscreenDrawableEntities.Sort(new XOffscreenDrawableComparer());
            // Gestures are ORed in as they are, so any handler's needs stay enabled and none are
            // removed.
            foreach (IXInputHandler e in InputHanlderEntities)
            {
                EnabledGestures |= e.GesturesNeeded;
            }

            if (OnSceneInitialized != null)
            {
                OnSceneInitialized(this);
            }

            // Extended model attributes stored in a model's Tag are disposed once all entities are
            // initialized, so Initialize is their last point of use.
            foreach (IXDrawable e in DrawableEntities)
            {
                if (e is IXModel && ((IXModel) e).Model != null && ((IXModel) e).Model.Tag != null &&
                    ((IXModel) e).Model.Tag is Dalderel.XTend.XModelExtendedAttributes)
                {
                    ((Dalderel.XTend.XModelExtendedAttributes) ((IXModel) e).Model.Tag).Dispose();
                }
            }

            foreach (KeyValuePair<IXEntity, IXLoadingParameters> loadingParameters in _loadingParameters)
            {
                loadingParameters.Value.Dispose();
            }

            // From here on, ContainsLoadingParameter returns false and Add(entity, parameters)
            // keeps no parameters.
            _loadingParameters = null;
            // Physics stays on if Add already turned it on, or if any body in the space is awake.
            // Example: two bodies, one asleep and one active, give a count of 1 and set it true.
            SpaceActive = SpaceActive ||
                          Space.Entities.Where(n => n.ActivityInformation.IsActive).Count() > 0;
            // Orthographic projection the size of the viewport, with depth from -20 to 20. On an
            // 800x480 viewport, x spans -400..400 and y spans -240..240 around the screen centre.
            Projection2D = Matrix.CreateOrthographic(Game.GraphicsDevice.Viewport.Width,
                                                     Game.GraphicsDevice.Viewport.Height, -20, 20);
            // The 2D view looks from z=10 toward the origin with Y up.
            View2D = Matrix.CreateLookAt(new Vector3(0, 0, 10), Vector3.Zero, Vector3.Up);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            base.Load();
        }

        /// <summary>
        /// The offscreen list is not re-sorted here; it keeps the order set in Load.
        /// </summary>
        public void SortEntities()
        {
            AllEntites.Sort(new XEntityComparer());
            UpdateableEntities.Sort(new XUpdateableComparer());
            DrawableEntities.Sort(new XDrawableComparer());
            InputHanlderEntities.Sort(new XInputHandlerComparer());
        }

        /// <summary>
        /// Handlers are asked in sorted order. The first active handler that returns true consumes
        /// the input, and later handlers do not see it.
        /// </summary>
        public override void HandleInput(XInputState input)
        {
            if (Active)
            {
                for (int i = 0; i < InputHanlderEntities.Count; i++)
                {
                    if (InputHanlderEntities[i].InputActive && InputHanlderEntities[i].HandleInput(input))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Stops phone vibration first, so it does not outlive the screen.
        /// </summary>
        public override void Unload()
        {
            XConsole.GetConsoleInstance().WriteLine("unload XScene...", Color.White);
            Microsoft.Devices.VibrateController.Default.Stop();
            base.Unload();
            foreach (IXEntity entity in AllEntites)
            {
                entity.Unload();
            }

            // If another XScene screen uses the same content manager, it is not unloaded. Nulling
            // the field makes Content fall back to the game's content.
            foreach (XGameScreen screen in Game.GetScreens())
            {
                if (screen != this && screen is XScene)
                {
                    if (((XScene) screen).Content == _contentManager)
                    {
                        _contentManager = null;
                        break;
                    }
                }
            }

            // The game's own content manager is never unloaded here. A scene-owned one is unloaded
            // and replaced by a fresh manager with the same name, so later Content calls still
            // return a usable manager.
            if (_contentManager != null && Game.Content != _contentManager)
            {
                XConsole.GetConsoleInstance().WriteLine("unload content...", Color.White);
                _contentManager.Unload();
                var xContentManager = new XContentManager(_contentManager.Name, Game.Services);
                _contentManager = xContentManager;
            }

            GC.Collect();
        }

        #endregion

        #region public

        /// <summary>
        /// A duplicate entity is ignored. An entity added after Load goes only into AllEntites and
        /// is not placed in any role list, so it is not drawn, updated or given input.
        /// </summary>
        public virtual void Add(IXEntity entity)
        {
            if (AllEntites.Contains(entity))
            {
                return;
            }

            AllEntites.Add(entity);
            // Once any physics entity is added, SpaceActive stays true; nothing here sets it back
            // to false.
            SpaceActive = SpaceActive || entity is IXBePuEntity<BEPUphysics.ISpaceObject>;
            if (entity is IXEntityFactory)
            {
                // Entities that are also factories get built in Load. After Load,
                // AddFactoryDirectly drops them because Factories is null.
                AddFactoryDirectly((IXEntityFactory) entity);
            }

            if (entity is IXInputHandler)
            {
                EnabledGestures |= ((IXInputHandler) entity).GesturesNeeded;
            }

            if (entity is XFrameContainer)
            {
                ((XFrameContainer) entity).Added(this);
            }

            if (entity is XFrameControlPanel)
            {
                ((XFrameControlPanel) entity).Added(this);
            }
        }

        /// <summary>
        /// Removes the entity from each list it is in, then unloads it, so it must not be reused
        /// without initializing it again.
        /// </summary>
        public virtual void Remove(IXEntity entity)
        {
            if (entity is IXUpdateable && UpdateableEntities.Contains(entity as IXUpdateable))
            {
                UpdateableEntities.Remove(entity as IXUpdateable);
            }

            if (entity is IXDrawable && DrawableEntities.Contains(entity as IXDrawable))
            {
                DrawableEntities.Remove(entity as IXDrawable);
            }

            if (entity is IXInputHandler && InputHanlderEntities.Contains(entity as IXInputHandler))
            {
                InputHanlderEntities.Remove(entity as IXInputHandler);
            }

            if (AllEntites.Contains(entity))
            {
                AllEntites.Remove(entity);
            }

            if (entity is IXOffscreenDrawable && OffscreenDrawableEntities.Contains(entity as IXOffscreenDrawable))
            {
                OffscreenDrawableEntities.Remove(entity as IXOffscreenDrawable);
            }

            entity.Unload();
        }

        public void AddPreLoadingParameters(IXLoadingParameters parameters)
        {
            _preLoadLoadingParameters.Add(parameters);
        }

        /// <summary>
        /// The parameters are stored before the entity is added. Adding the same entity twice with
        /// parameters before Load throws from Dictionary.Add on the duplicate key.
        /// </summary>
        public virtual void Add(IXEntity entity, IXLoadingParameters parameters)
        {
            if (_loadingParameters != null)
            {
                _loadingParameters.Add(entity, parameters);
            }

            Add(entity);
        }

        /// <summary>
        /// The entity keeps updating and handling input; only drawing stops.
        /// </summary>
        public void RemoveFromDrawablesOnly(IXDrawable entity)
        {
            if (DrawableEntities.Contains(entity))
            {
                DrawableEntities.Remove(entity);
            }
        }

        /// <summary>
        /// A factory that is also an entity must go through Add, so that it is registered as an
        /// entity too. Frame controls are exempt.
        /// </summary>
        public virtual void AddFactory(IXEntityFactory factory)
        {
            if (factory is IXEntity && !(factory is Dalderel.XFrame.Core.IXFrameControl))
            {
                throw new Exception(
                    "objects that implement IXEntityFactory and IXEntity has to be added by using Add(IXEntity entity, XLoadingParameters parameters)");
            }

            Factories.Add(factory);
        }

        internal void AddFactoryDirectly(IXEntityFactory factory)
        {
            if (Factories != null)
            {
                Factories.Add(factory);
            }
        }

        #endregion

        #region get, set

        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                if (OnSceneActiveStateChanged != null)
                {
                    OnSceneActiveStateChanged(this);
                }
            }
        }

        /// <summary>
        /// When inactive, only updateables with both ForceUpdate and Active set run. Physics then
        /// steps only when ForceSpaceUpdate is set.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (Active == false)
            {
                for (int i = 0; i < UpdateableEntities.Count; i++)
                {
                    IXUpdateable updateable = UpdateableEntities[i];
                    if ((updateable.ForceUpdate && updateable.Active))
                    {
                        updateable.Update(gameTime);
                    }
                }

                if (ForceSpaceUpdate)
                {
                    Space.Update((float) gameTime.ElapsedGameTime.TotalSeconds);
                }
            }
            else
            {
                if (SpaceActive)
                {
                    // Physics is stepped before the entities update, so entities read positions
                    // for the current frame. At 30 frames per second the step is about 0.033
                    // seconds.
                    Space.Update((float) gameTime.ElapsedGameTime.TotalSeconds);
                }

                for (int i = 0; i < UpdateableEntities.Count; i++)
                {
                    if (UpdateableEntities[i].Active)
                    {
                        UpdateableEntities[i].Update(gameTime);
                    }
                }
            }
        }

        public bool ForceSpaceUpdate { get; set; }

        /// <summary>
        /// The camera updates in Draw, before any offscreen or normal drawable reads its matrices.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            Camera.Update(gameTime);
            for (int i = 0; i < OffscreenDrawableEntities.Count; i++)
            {
                var offscreenDrawable = OffscreenDrawableEntities[i];

                if (offscreenDrawable.Visible)
                {
                    offscreenDrawable.Draw(gameTime);
                }
            }

            // A popup leaves the screen beneath it in place instead of clearing to Color.
            if (IsPopup == false)
            {
                Game.GraphicsDevice.Clear(Color);
            }

            // Device states are reset each frame before the drawables run, so state left by
            // earlier draws, such as a SpriteBatch pass, does not carry over.
            Game.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            Game.GraphicsDevice.SamplerStates[0] = DefaultSamplerState1;
            Game.GraphicsDevice.SamplerStates[1] = DefaultSamplerState2;
            Game.GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            for (int i = 0; i < DrawableEntities.Count; i++)
            {
                if (DrawableEntities[i].Visible)
                {
                    DrawableEntities[i].Draw(gameTime);
                }
            }
        }

        public SamplerState DefaultSamplerState1
        {
            get { return _defaultSamplerState1; }
            set { _defaultSamplerState1 = value; }
        }

        public SamplerState DefaultSamplerState2
        {
            get { return _defaultSamplerState2; }
            set { _defaultSamplerState2 = value; }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public XContentManager Content
        {
            // Falls back to the game's content manager when the scene has none; that yields null
            // if the game's manager is not an XContentManager.
            get { return _contentManager ?? Game.Content as XContentManager; }
        }

        public BEPUphysics.Space Space { get; private set; }

        public bool SpaceActive { get; set; }

        public XInputState InputState
        {
            get { return Game.Input; }
        }

        /// <summary>
        /// Returns a live enumerator over the list, which becomes invalid if the list changes while
        /// it is in use.
        /// </summary>
        public System.Collections.Generic.IEnumerator<IXEntity> Entities
        {
            get { return AllEntites.GetEnumerator(); }
        }

        public System.Collections.Generic.IEnumerator<IXDrawable> Drawables
        {
            get { return DrawableEntities.GetEnumerator(); }
        }

        public System.Collections.Generic.IEnumerator<IXUpdateable> Updateables
        {
            get { return UpdateableEntities.GetEnumerator(); }
        }

        public System.Collections.Generic.IEnumerator<IXInputHandler> InputHandlers
        {
            get { return InputHanlderEntities.GetEnumerator(); }
        }

        public Matrix Projection2D { get; set; }

        public Matrix View2D { get; set; }

        public IXCamera Camera
        {
            get { return _camera; }
            set
            {
                _camera = value;
                // The cast requires the camera to also be an IXEntity. A camera not yet registered
                // is added to the entity list, but after Load it does not enter any role list.
                if (!AllEntites.Contains((IXEntity) _camera))
                {
                    Add((IXEntity) _camera);
                }
            }
        }

        /// <summary>
        /// The replacement camera is not added to the entity list. A second call before
        /// SwitchCameraBack overwrites the saved camera with the switched one.
        /// </summary>
        internal void SwitchCamera(IXCamera camera)
        {
            _originalCamera = _camera;
            _camera = camera;
        }

        internal void SwitchCameraBack()
        {
            _camera = _originalCamera;
        }

        #endregion

        /// <summary>
        /// Each GetAll method returns a new array, so callers can iterate it while the scene's
        /// lists change.
        /// </summary>
        public IXEntity[] GetAllEntities()
        {
            return AllEntites.ToArray();
        }

        public IXDrawable[] GetAllDrawables()
        {
            return DrawableEntities.ToArray();
        }

        public IXUpdateable[] GetAllUpdateables()
        {
            return UpdateableEntities.ToArray();
        }

        public IXInputHandler[] GetAllInputHandlers()
        {
            return InputHanlderEntities.ToArray();
        }

        /// <summary>
        /// Unprojects the screen point at depth 0 and depth 1, with the camera's World matrix as
        /// the view. The normalized difference is the ray direction into the scene.
        /// </summary>
        public Vector3 GetSceneFacingDirectionFromScreenSpace(Vector2 screenSpacePosition)
        {
            Viewport vp = Game.GraphicsDevice.Viewport;
            Vector3 nearPoint = vp.Unproject(new Vector3(screenSpacePosition, 0),
                                             Camera.Projection, Camera.World, Matrix.Identity);

            Vector3 farPoint = Game.GraphicsDevice.Viewport.Unproject(new Vector3(screenSpacePosition, 1),
                                                                      Camera.Projection, Camera.World, Matrix.Identity);


            Vector3 direction = farPoint - nearPoint;
            direction.Normalize();

            return direction;
        }

        public bool ContainsLoadingParameter(IXEntity entity)
        {
            // Always false after Load, because the dictionary is set to null then.
            return (_loadingParameters != null && _loadingParameters.ContainsKey(entity));
        }

        public IXLoadingParameters GetLoadingParameters(IXEntity entity)
        {
            if (!ContainsLoadingParameter(entity))
            {
                return null;
            }

            return _loadingParameters[entity];
        }
    }
}
