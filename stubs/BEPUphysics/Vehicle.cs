// Plain stand-in for the BEPUphysics v1 raycast-wheel vehicle: the body and its wheels are held as
// they are given; the Space moves the body like any other entity and leaves the wheels alone.
using System.Collections.Generic;
using BEPUphysics.Constraints;
using BEPUphysics.Entities;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Constraints
{
    public class SolverSettings
    {
        public int MaximumIterations { get; set; }
    }
}

namespace BEPUphysics.Vehicle
{
    public class Vehicle : ISpaceObject
    {
        public Vehicle(Entity body)
        {
            Body = body;
            Wheels = new List<Wheel>();
        }

        public Space Space { get; set; }
        public Entity Body { get; private set; }
        public List<Wheel> Wheels { get; private set; }

        public void AddWheel(Wheel wheel)
        {
            Wheels.Add(wheel);
        }
    }

    public class Wheel
    {
        public Wheel(RaycastWheelShape shape, WheelSuspension suspension, WheelDrivingMotor drivingMotor, WheelBrake brake,
                     WheelSlidingFriction slidingFriction)
        {
            Shape = shape;
            Suspension = suspension;
            DrivingMotor = drivingMotor;
            Brake = brake;
            SlidingFriction = slidingFriction;
        }

        public RaycastWheelShape Shape { get; private set; }
        public WheelSuspension Suspension { get; private set; }
        public WheelDrivingMotor DrivingMotor { get; private set; }
        public WheelBrake Brake { get; private set; }
        public WheelSlidingFriction SlidingFriction { get; private set; }
    }

    public class RaycastWheelShape
    {
        /// <summary>
        /// The radius is ignored, and WorldTransform keeps this local graphic transform for good,
        /// while BEPUphysics recomputes it on each update from the body's pose, the suspension and
        /// the steering angle.
        /// </summary>
        public RaycastWheelShape(float radius, Matrix localGraphicTransform)
        {
            WorldTransform = localGraphicTransform;
        }

        public bool FreezeWheelsWhileBraking { get; set; }
        public float SteeringAngle { get; set; }
        public Matrix WorldTransform { get; private set; }
    }

    public abstract class WheelPart
    {
        protected WheelPart()
        {
            SolverSettings = new SolverSettings();
        }

        public SolverSettings SolverSettings { get; private set; }
    }

    public class WheelSuspension : WheelPart
    {
        /// <summary>
        /// This constructor and those of the other wheel parts below ignore every argument, so no
        /// wheel setting changes how the body moves.
        /// </summary>
        public WheelSuspension(float stiffnessConstant, float dampingConstant, Vector3 localDirection, float restLength,
                               Vector3 localAttachmentPoint)
        {
        }
    }

    public class WheelDrivingMotor : WheelPart
    {
        public WheelDrivingMotor(float gripFriction, float maximumForwardForce, float maximumBackwardForce)
        {
        }

        public float TargetSpeed { get; set; }
    }

    public class WheelBrake : WheelPart
    {
        public WheelBrake(float dynamicBrakingFrictionCoefficient, float staticBrakingFrictionCoefficient,
                          float rollingFrictionCoefficient)
        {
        }
    }

    public class WheelSlidingFriction : WheelPart
    {
        public WheelSlidingFriction(float dynamicCoefficient, float staticCoefficient)
        {
        }
    }
}
