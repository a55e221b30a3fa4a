/*
 * Groups child controls in one panel and passes draw, update and input calls on to them. Add files
 * each control in up to three lists by the interfaces it implements and can register it as an
 * entity factory with the scene. Initialize runs its loading parameters, initializes the children,
 * disposes the parameters, then sorts the lists so drawing, input and updating follow each child's
 * order index. HandleInput gives controls a turn in that order until one claims the input.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Core;

namespace Dalderel.XFrame.Controls
{
    public class XFrameControlPanel : Core.XFrameControl, IXInputHandler, IXUpdateable
    {
        public int UpdateOderIndex { get; set; }

        private bool _active = true;

        public bool Active
        {
            get { return _active; }
            set { _active = value; }
        }

        public bool ForceUpdate { get; set; }

        public int InputUpdateOderIndex { get; set; }

        private bool _inputActive = true;

        public bool InputActive
        {
            get { return _inputActive; }
            set { _inputActive = value; }
        }

        public GestureType GesturesNeeded { get; private set; }
        
        /// <summary>
        /// A control can sit in more than one list; an interactive control also sits in
        /// XFrameControls.
        /// </summary>
        protected readonly List<IXFrameControl> XFrameControls = new List<IXFrameControl>();
        protected readonly List<IXFrameInteractiveControl> XFrameInteractiveControls = new List<IXFrameInteractiveControl>();
        protected readonly List<IXUpdateable> Updateables = new List<IXUpdateable>();
        /// <summary>
        /// Keyed by control; filled only through Add with loading parameters and handed to every
        /// child's Initialize.
        /// </summary>
        private readonly Dictionary<IXEntity, IXLoadingParameters> _loadingParameters = new Dictionary<IXEntity, IXLoadingParameters>(); 
        
        public XFrameControlPanel(Microsoft.Xna.Framework.Rectangle rectangle)
        {
            BoundingBox = rectangle;
        }

        public XFrameControlPanel(int width, int height)
        {
            BoundingBox = new Microsoft.Xna.Framework.Rectangle(0,0, width, height);
        }

        public IEnumerator<IXFrameControl> Controls
        {
            get
            {
                return XFrameControls.GetEnumerator();
            }
        }

        /// <summary>
        /// Lädt nach, und initialisiert sich damit selber.
        /// </summary>
        public override void Initialize(XScene scene, Dictionary<IXEntity, LoadingParameters.IXLoadingParameters> loadingParameters)
        {
            // Order matters: parameters are initialized before children use them and disposed
            // after all children have initialized. Any exception skips the remaining steps,
            // including sorting and gesture collection, is written to the console and rethrown.
            try
            {
                if (SpriteBatch == null)
                    SpriteBatch = scene.Game.SpriteBatch;

                foreach (KeyValuePair<IXEntity, IXLoadingParameters> pair in _loadingParameters)
                    pair.Value.Initialize(scene);

                foreach (IXFrameControl xFrameControl in XFrameControls)
                {
                    xFrameControl.Scene = scene;
                    xFrameControl.Initialize(scene, _loadingParameters);
                }

                // The dictionary is not cleared, so a second Initialize would initialize and
                // dispose the same parameter objects again.
                foreach (KeyValuePair<IXEntity, IXLoadingParameters> pair in _loadingParameters)
                    pair.Value.Dispose();

                //Let's sort our controls
                XFrameControls.Sort(new XFrameControlComparer()); //by drawindex, ascending, smallest first
                // List.Sort is not stable, so controls with equal order indices may end up in any
                // relative order.
                XFrameInteractiveControls.Sort(new XFrameInteractiveControlComparer());
                Updateables.Sort(new XUpdateableComparer());

                foreach (IXFrameInteractiveControl control in XFrameInteractiveControls)
                {
                    GesturesNeeded |= control.GesturesNeeded;
                }
            }
            catch (System.Exception e)
            {
                // The exception is reported in red on the in-game console and then rethrown to the
                // caller.
                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
                throw;
            }
        }

        public override void UpdateBoundingBox()
        {

        }

        /// <summary>
        /// Children draw in ascending DrawOderIndex, so a higher index is drawn later and appears
        /// on top; invisible controls are skipped.
        /// </summary>
        public override void Draw()
        {
            for (int i = 0; i < XFrameControls.Count; i++)
            {
                IXFrameControl control = XFrameControls[i];

                if (control.Visible)
                {
                    control.Draw();
                }
            }
        }

        public override void Draw(GameTime gameTime)
        {
            for (int i = 0; i < XFrameControls.Count; i++)
            {
                IXFrameControl control = XFrameControls[i];

                if (control.Visible)
                {
                    control.Draw(gameTime);
                }
            }
        }

        public override void Draw(Vector2 offset)
        {
            for (int i = 0; i < XFrameControls.Count; i++)
            {
                IXFrameControl control = XFrameControls[i];
                if (control.Visible)
                {
                    control.Draw(offset);
                }
            }
        }

        public void Update(GameTime gameTime)
        {
            for(int i = 0; i < Updateables.Count; i++)
            {
                IXUpdateable updateable = Updateables[i];
                
                if(updateable.Active)
                {
                    updateable.Update(gameTime);
                }
            }
        }

        /// <summary>
        /// The first active control that returns true ends the loop, so lower InputUpdateOderIndex
        /// values get first claim; false means no child claimed the input.
        /// </summary>
        public bool HandleInput(Input.XInputState input)
        {
            for (int i = 0; i < XFrameInteractiveControls.Count; i++)
            {
                IXFrameInteractiveControl control = XFrameInteractiveControls[i];
                if (control.InputActive)
                    if (control.HandleInput(input))
                        return true;
            }
            return false;
        }

        /// <summary>
        /// GesturesNeeded is ORed in at add time, before the child's own Initialize may set its
        /// gestures; Initialize ORs them in again later.
        /// </summary>
        public virtual void Add(IXFrameControl control)
        {
            XFrameControls.Add(control);

            if (control is IXFrameInteractiveControl)
            {
                XFrameInteractiveControls.Add((control as IXFrameInteractiveControl));
                GesturesNeeded |= (control as IXFrameInteractiveControl).GesturesNeeded;
            }

            if (control is IXUpdateable)
            {
                Updateables.Add(control as IXUpdateable);
            }

            //if /when we were already added to a scene, then we need to add the new factory to the scene
            if (Scene != null && control is IXEntityFactory && !Scene.Factories.Contains((IXEntityFactory)control))
            {
                Scene.AddFactoryDirectly((IXEntityFactory)control);
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a control that already has parameters, and then the control
        /// itself is not added.
        /// </summary>
        public virtual void Add(IXFrameControl control, IXLoadingParameters loadingParameters)
        {
            _loadingParameters.Add(control, loadingParameters);
            Add(control);
        }

        /// <summary>
        /// Such an object is updated by the panel but never drawn or given input.
        /// </summary>
        public void AddUpdateable(IXUpdateable updateable)
        {
            Updateables.Add(updateable);
        }

        /// <summary>
        /// Factory children are added directly to scene.Factories here, while Add after this point
        /// uses Scene.AddFactoryDirectly.
        /// </summary>
        internal void Added(XScene scene)
        {
            Scene = scene;

            foreach (var control in XFrameControls)
            {
                if (control is IXEntityFactory && !scene.Factories.Contains((IXEntityFactory)control))
                {
                    scene.Factories.Add((IXEntityFactory)control);
                }
            }
        }
    }
}
