/*
 * Wraps a BEPUphysics raycast Vehicle as a scene entity that can be drawn and moved. Initialize
 * reads the body, wheels, models and start matrix from the XVehicleLoadingParameters registered
 * for this instance. Those parameters must already be built. It then adds the vehicle to the
 * scene's physics space and only then marks itself initialized. Draw and the World property read
 * and write the physics body's transform directly, so the drawn pose comes straight from the
 * simulation. Draw needs at least four wheels and a scene camera.
 */
using System;
using System.Collections.Generic;
using BEPUphysics.DataStructures;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.Vehicle;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XTend;
using WelmeVia.Debug;

namespace Dalderel.Beta
{
    public class XVehicle : IXDrawable, IXTransformable
    {
        public Model BodyModel { get; set; }

        public Model WheelModel { get; set; }

        private bool _visible = true;

        public Vehicle Vehicle { get; protected set; }

        #region IXEntity Members

        public bool IsInitialized { get; private set; }

        public bool Is4x4 { get; set; }

        public XScene Scene { get; set; }

        /// <summary>
        /// The loading parameters for this instance must have run their own Initialize first,
        /// because Body, wheels and both models are read from them here. A missing key or a
        /// parameter object of another type ends in an exception that is printed and rethrown.
        /// </summary>
        public void Initialize(XScene scene, Dictionary<IXEntity, Dalderel.LoadingParameters.IXLoadingParameters> loadingParameters)
        {
            if (IsInitialized)
            {
                throw new WelmeVia.Debug.XAlreadyInitializedException(this);
            }
            try
            {
                Scene = scene;

                Vehicle = new Vehicle((loadingParameters[this] as XVehicleLoadingParameters).Body);

                foreach (var wheel in (loadingParameters[this] as XVehicleLoadingParameters).wheels)
                {
                    Vehicle.AddWheel(wheel);
                }

                scene.Space.Add(Vehicle);

                BodyModel = (loadingParameters[this] as XVehicleLoadingParameters).BodyModel;
                WheelModel = (loadingParameters[this] as XVehicleLoadingParameters).WheelModel;
                // World is assigned last because its setter writes Vehicle.Body.WorldTransform,
                // which exists only once the vehicle has been built above.
                World = (loadingParameters[this] as XVehicleLoadingParameters).World;

                IsInitialized = true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        public void Unload()
        {
            // NOTE: Content manager will automatically dispose all the stuffs.
        }

        #endregion IXEntity Members

        #region IXDrawable Members

        public void Draw(GameTime gameTime)
        {
            // Each model uses a physics transform as its world matrix and the camera's World as
            // the view matrix. The wheel model is reused for wheels 0 to 3, so a vehicle with
            // fewer than four wheels throws here.
            BodyModel.Draw(Vehicle.Body.WorldTransform, Scene.Camera.World, Scene.Camera.Projection);
            WheelModel.Draw(Vehicle.Wheels[0].Shape.WorldTransform, Scene.Camera.World, Scene.Camera.Projection);
            WheelModel.Draw(Vehicle.Wheels[1].Shape.WorldTransform, Scene.Camera.World, Scene.Camera.Projection);
            WheelModel.Draw(Vehicle.Wheels[2].Shape.WorldTransform, Scene.Camera.World, Scene.Camera.Projection);
            WheelModel.Draw(Vehicle.Wheels[3].Shape.WorldTransform, Scene.Camera.World, Scene.Camera.Projection);
        }

        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }

        public int DrawOderIndex { get; set; }

        #endregion IXDrawable Members

        #region IXEntity Members

        public int InitializeOderIndex { get; set; }

        #endregion

        #region IXTransformable Members

        /// <summary>
        /// Reads and writes the body's transform instead of a stored field, so setting it moves the
        /// physics body at once. It throws if used before Initialize has created Vehicle.
        /// </summary>
        public Matrix World
        {
            get
            {
                return Vehicle.Body.WorldTransform;
            }
            set
            {
                Vehicle.Body.WorldTransform = value;
            }
        }

        #endregion
    }
}
