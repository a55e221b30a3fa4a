/*
 * Holds frame controls and passes a scene's update and input calls on to them, keeping three
 * lists: all controls, the interactive ones and the updateable ones. Controls are registered with
 * Add, optionally paired with loading parameters keyed by the control. Initialize then sets up
 * those parameters, initializes each control with the scene, disposes the parameters and sorts the
 * lists with their comparers. A container built with a rectangle gets a crop viewport for it; one
 * built without one takes the full graphics viewport bounds.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Controls;

namespace Dalderel.XFrame.Container {
    public class XFrameContainer : IXDrawable, IXInputHandler, IXUpdateable, IXEntity {
        /// <summary>
        /// Set by the constructor: true when a rectangle is given, false otherwise.
        /// </summary>
        protected readonly bool Crop = true;
        protected Viewport CropViewPort;

        /// <summary>
        /// Kept in Add order until Initialize sorts it; ItemCount, HasItems and Controls read this
        /// list.
        /// </summary>
        protected readonly List<IXFrameControl> XFrameControls = new List<IXFrameControl>();

        protected readonly List<IXFrameInteractiveControl> XFrameInteractiveControls =
            new List<IXFrameInteractiveControl>();

        protected readonly List<IXUpdateable> Updateables = new List<IXUpdateable>();
        public int ItemCount { get { return XFrameControls.Count; } }

        /// <summary>
        /// Add with parameters calls Dictionary.Add, so adding the same control twice with
        /// parameters throws ArgumentException.
        /// </summary>
        private readonly Dictionary<IXEntity, IXLoadingParameters> _loadingParameters = 
            new Dictionary<IXEntity, IXLoadingParameters>();

        #region IXEntity
        public XScene Scene { get; set; }
        public int InitializeOderIndex { get; private set; }
        #endregion

        #region IXDrawable

        public int DrawOderIndex { get; set; }
        private bool _visible = true;

        public bool Visible { get { return _visible; } set { _visible = value; } }

        #endregion

        #region IXInputHandler

        public int InputUpdateOderIndex { get; set; }
        private bool _inputActive = true;

        public bool InputActive { get { return _inputActive; } set { _inputActive = value; } }

        public GestureType GesturesNeeded { get; protected set; }

        #endregion

        #region IXUpdateable
        public int UpdateOderIndex { get; set; }
        private bool _active = true;

        public bool Active { get { return _active; } set { _active = value; } }

        public bool ForceUpdate { get; set; }

        #endregion

        public XFrameContainer() {
            Crop = false;
        }

        public XFrameContainer(Rectangle rectangle) {
            Rectangle = rectangle;
            Crop = true;
        }

        public virtual void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters) {
            try {
                if (Crop) GenerateCropViewPort();
                else Rectangle = scene.Game.GraphicsDevice.Viewport.Bounds;

                foreach (var loadingParameter in _loadingParameters) {
                    loadingParameter.Value.Initialize(scene);
                }

                foreach (IXFrameControl control in XFrameControls) {
                    control.Scene = scene;
                    control.Initialize(scene, _loadingParameters);
                }

                // Parameters are disposed only after every control has initialized, so a control
                // must take what it needs from them during its own Initialize.
                foreach (var loadingParameter in _loadingParameters) {
                    loadingParameter.Value.Dispose();
                }

                // From here on, drawing, input and update order follow the comparers; controls
                // added later are appended unsorted.
                XFrameControls.Sort(new XFrameControlComparer());
                XFrameInteractiveControls.Sort(new XFrameInteractiveControlComparer());
                Updateables.Sort(new XUpdateableComparer());

                // Add has already OR-ed these flags, so this pass adds only flags that a control
                // set during its own Initialize.
                foreach (var xFrameInteractiveControl in XFrameInteractiveControls) {
                    var gesture = xFrameInteractiveControl.GesturesNeeded;
                    GesturesNeeded |= xFrameInteractiveControl.GesturesNeeded;
                }
            }
            catch (Exception e) {
                // An exception ends the rest of initialization and is only written to the console
                // in red, so later controls may stay uninitialized and the lists unsorted.
                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
            }
        }

        public void Unload() {

        }

        #region IXDrawable
        public virtual void Draw(GameTime gameTime) {
        }

        #endregion

        #region IXInputHandler
        /// <summary>
        /// Returns true as soon as an input-active control reports it handled the input, so
        /// controls later in the list never see it.
        /// </summary>
        public virtual bool HandleInput(XInputState input) {
            for (int i = 0; i < XFrameInteractiveControls.Count; i++) {
                var xFrameInteractiveControl = XFrameInteractiveControls[i];
                if (!xFrameInteractiveControl.InputActive) continue;
                if (xFrameInteractiveControl.HandleInput(input)) return true;
            }

            return false;
        }
        #endregion

        #region IXUpdateable

        public virtual void Update(GameTime gameTime) {
            for (int i = 0; i < Updateables.Count; i++) {
                var xUpdateable = Updateables[i];
                if (!xUpdateable.Active) continue;
                xUpdateable.Update(gameTime);
            }
        }

        #endregion

        /// <summary>
        /// The control goes into every list whose interface it implements. Once the container is in
        /// a scene, a control that is also an entity factory is registered with that scene unless
        /// it is already there.
        /// </summary>
        public virtual void Add(IXFrameControl control) {
            XFrameControls.Add(control);
            if (control is IXFrameInteractiveControl) {
                XFrameInteractiveControls.Add(control as IXFrameInteractiveControl);
                var gesture = (control as IXFrameInteractiveControl).GesturesNeeded;
                GesturesNeeded |= (control as IXFrameInteractiveControl).GesturesNeeded;
            }
            if (control is IXUpdateable) Updateables.Add(control as IXUpdateable);
            if (Scene != null && 
                control is IXEntityFactory && 
                !Scene.Factories.Contains((IXEntityFactory)control)) Scene.AddFactoryDirectly((IXEntityFactory)control);
        }

        /// <summary>
        /// The parameters are stored first, so a duplicate key throws before the control reaches
        /// any list.
        /// </summary>
        public virtual void Add(IXFrameControl control, IXLoadingParameters loadingParameters) {
            _loadingParameters.Add(control, loadingParameters);
            Add(control);
        }

        /// <summary>
        /// Runs when the container joins a scene. Nested control panels get their own Added call
        /// instead of being registered as factories.
        /// </summary>
        internal void Added(XScene scene) {
            Scene = scene;
            foreach (IXFrameControl control in XFrameControls) {
                if (control is XFrameControlPanel) {
                    ((XFrameControlPanel)control).Added(scene);
                }else if (control is IXEntityFactory && !scene.Factories.Contains((IXEntityFactory)control)) {
                    scene.Factories.Add((IXEntityFactory) control);
                }
            } 
        }

        private void GenerateCropViewPort() {
            CropViewPort = new Viewport(Rectangle) { MaxDepth = 1, MinDepth = 0 };
        }

        public bool ContainsLoadingParameter(IXEntity entity) {
            return _loadingParameters != null && _loadingParameters.ContainsKey(entity);
        }

        public IXLoadingParameters GetLoadingParameters(IXEntity entity) {
            return !ContainsLoadingParameter(entity) ? null : _loadingParameters[entity];
        }

        public bool HasItems() {
            return XFrameControls.Count > 0;
        }

        public Rectangle Rectangle { get; set; }

        /// <summary>
        /// Enumerates the live list, so adding a control during enumeration makes the enumerator
        /// throw.
        /// </summary>
        public IEnumerator<IXFrameControl> Controls {
            get { return XFrameControls.GetEnumerator(); }
        }
    }
}
