/*
 * Drives an XVehicle from the gamepad on each update. The constructor goes through the Vehicle
 * setter, so a null vehicle is rejected immediately. Initialize only stores the scene, which
 * Update needs for input. Update maps the triggers to the driving motors of all four wheels and
 * the left stick to the steering of wheels 2 and 3.
 */
using System;
using System.Collections.Generic;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using BEPUphysics.Vehicle;
using Microsoft.Xna.Framework.Input;
using Dalderel.Beta;

namespace WelmeVia.Entities
{
    public class XVehcileController : IXUpdateable
    {
        public XVehcileController(XVehicle vehicle)
        {
            Vehicle = vehicle;
        }

        private XVehicle _vehicle;
        /// <summary>
        /// Throws on null so that Update can use the vehicle without checks.
        /// </summary>
        public XVehicle Vehicle 
        {
            get { return _vehicle; }
            set 
            {
                if (value == null)
                {
                    throw new Exception("The vehicle cannot be null!");
                }
                _vehicle = value;
            }
        }

        private bool _active = true;

        #region IXEntity Members

        public bool IsInitialized { get; private set; }

        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; set; }

        public void Initialize(XScene scene, Dictionary<IXEntity, Dalderel.LoadingParameters.IXLoadingParameters> loadingParameters)
        {
            if (IsInitialized)
            {
                throw new WelmeVia.Debug.XAlreadyInitializedException(this);
            }
            try
            {
                Scene = scene;
                IsInitialized = true;
            }
            catch (Exception)
            {
            }
        }

        public void Unload()
        {
            // NOTE: Content manager will automatically dispose all the stuffs.
        }

        #endregion IXEntity Members

        #region IXUpdateable Members

        public int UpdateOderIndex { get; set; }

        public bool ForceUpdate { get; set; }

        /// <summary>
        /// Requires Initialize to have set Scene, and the vehicle to have at least four wheels.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            var state = Scene.InputState.CurrentGamePadState;
            // Driving
            float drivingMotorSpeed = state.Triggers.Right - state.Triggers.Left;
            // Triggers range from 0 to 1, so right minus left lies between -1 and 1. For example,
            // right 0.8 and left 0.2 give a target speed of 0.6 on every wheel, and a stronger
            // left trigger gives a negative speed.
            _vehicle.Vehicle.Wheels[0].DrivingMotor.TargetSpeed =
            _vehicle.Vehicle.Wheels[1].DrivingMotor.TargetSpeed =
            _vehicle.Vehicle.Wheels[2].DrivingMotor.TargetSpeed =
            _vehicle.Vehicle.Wheels[3].DrivingMotor.TargetSpeed =
                drivingMotorSpeed;

            // Steering
            var steerValue = state.ThumbSticks.Left.X;
            // The stick's X value, from -1 to 1, becomes the steering angle directly, and only on
            // wheels 2 and 3, which sit at z = -0.46 in the body. A centered stick returns them to
            // zero.
            _vehicle.Vehicle.Wheels[2].Shape.SteeringAngle =
            _vehicle.Vehicle.Wheels[3].Shape.SteeringAngle =
                steerValue;
        }

        public bool Active
        {
            get
            {
                return _active;
            }
            set
            {
                _active = value;
            }
        }

        #endregion IXUpdateable Members
    }
}
