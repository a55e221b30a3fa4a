/*
 * Builds everything an XVehicle needs before the vehicle itself initializes: the body and wheel
 * models, a shared lit BasicEffect, four raycast wheels, and a physics body shaped from metadata
 * in the body model's Tag. The constructors only record asset names and a start matrix. Initialize
 * does the loading through its own ContentManager when one is set, or else through the scene's.
 * XVehicle.Initialize later reads Body, BodyModel, WheelModel, wheels and World from this object,
 * so this Initialize must run first. Any failure is printed and rethrown.
 */
using System;
using System.Collections.Generic;
using BEPUphysics.Entities;
using BEPUphysics.Entities.Prefabs;
using BEPUphysics.Vehicle;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using WelmeVia.Debug;
using Microsoft.Xna.Framework.Input;
using Dalderel.XTend;

namespace Dalderel.Beta
{
    public class XVehicleLoadingParameters : IXLoadingParameters, IDisposable
    {
        public String BodyName { get; set; }
        public String WheelName { get; set; }
        public Matrix World { get; set; } 

        internal Entity Body;
        internal Model BodyModel;
        internal Model WheelModel;

        /// <summary>
        /// The start pose defaults to the identity matrix.
        /// </summary>
        public XVehicleLoadingParameters(String bodyName, String wheelName)
        {
            BodyName = bodyName;
            WheelName = wheelName;
            World = Matrix.Identity;
        }

        public XVehicleLoadingParameters(String bodyName, String wheelName, Matrix world)
        {
            BodyName = bodyName;
            WheelName = wheelName;
            World = world;
        }

        /// <summary>
        /// Initialize fills this in a fixed order, and the order matters because XVehicle.Draw and
        /// the controller address wheels 0 to 3 by index. A second call to Initialize appends
        /// another four wheels.
        /// </summary>
        internal List<Wheel> wheels = new List<Wheel>();

        #region IXLoadingParameters Members

        public void Initialize(XScene scene)
        {
            // An explicitly assigned ContentManager takes priority; the scene's content manager is
            // used only when it is null.
            XContentManager contentManager = ContentManager ?? scene.Content;

            try
            {
                BodyModel = contentManager.Load<Model>(BodyName);
                WheelModel = contentManager.Load<Model>(WheelName);

                // One effect instance is shared by both models, so changing its settings later
                // affects the body and the wheels together.
                BasicEffect effect = new BasicEffect(scene.Game.GraphicsDevice);
                effect.EnableDefaultLighting();
                Tools.SetEffect(BodyModel, effect);
                Tools.SetEffect(WheelModel, effect);

                // The Tag must be a string-keyed dictionary. A Tag of another type fails the cast,
                // and a null Tag becomes null here, so the ContainsKey call below throws.
                Dictionary<String, Object> tags = (Dictionary<String, Object>)BodyModel.Tag;
                if (!tags.ContainsKey("XMassName"))
                {
                    throw new XInvalidModelTagException(BodyModel);
                }
                // The stored value is unboxed as float, so it must have been stored as a float; a
                // boxed double or int throws here.
                float mass = (float)tags["XMassName"];
                if (!tags.ContainsKey("XPhysicalBehaviour"))
                {
                    throw new XInvalidModelTagException(BodyModel);
                }
                XModelProcessorPhysicalBehaviour physicalBehaviour =
                    (XModelProcessorPhysicalBehaviour)tags["XPhysicalBehaviour"];
                // The behaviour tag picks the physics shape. BoundingBox, BoundingSphere and
                // ConvexHull are accepted, and any other value, StaticMesh included, throws.
                switch (physicalBehaviour)
                {
                    case XModelProcessorPhysicalBehaviour.BoundingBox:
                        if (!tags.ContainsKey("XBoundingBox"))
                        {
                            throw new XInvalidModelTagException(BodyModel);
                        }
                        var xboundingbox = (BoundingBox)tags["XBoundingBox"];

                        // Box dimensions are the extents of the stored box. For example, Min (-1,
                        // -0.5, -2) and Max (1, 0.5, 2) give a 2 by 1 by 4 box centered at the
                        // origin. A mass of zero selects the constructor without a mass, which in
                        // BEPUphysics makes a kinematic entity that forces do not move.
                        Body = mass == 0 ? new Box(Vector3.Zero, xboundingbox.Max.X - xboundingbox.Min.X,
                                                                 xboundingbox.Max.Y - xboundingbox.Min.Y,
                                                                 xboundingbox.Max.Z - xboundingbox.Min.Z) :
                                           new Box(Vector3.Zero, xboundingbox.Max.X - xboundingbox.Min.X,
                                                                 xboundingbox.Max.Y - xboundingbox.Min.Y,
                                                                 xboundingbox.Max.Z - xboundingbox.Min.Z, mass)
                                                                 ;
                        break;

                    case XModelProcessorPhysicalBehaviour.BoundingSphere:
                        if (!tags.ContainsKey("XBoundingSphere"))
                        {
                            throw new XInvalidModelTagException(BodyModel);
                        }
                        // Only the stored sphere's radius is used; its center is ignored and the
                        // sphere is placed at the origin.
                        Body = mass == 0 ? new Sphere(Vector3.Zero, ((BoundingSphere)tags["XBoundingSphere"]).Radius) :
                                           new Sphere(Vector3.Zero, ((BoundingSphere)tags["XBoundingSphere"]).Radius, mass);
                        break;

                    case XModelProcessorPhysicalBehaviour.ConvexHull:
                        if (!tags.ContainsKey("XPrimitiveVertices"))
                        {
                            throw new XInvalidModelTagException(BodyModel);
                        }
                        // The hull is built from the stored vertex list, which must be a
                        // List<Vector3> or the cast throws.
                        Body = mass == 0 ? new ConvexHull(Vector3.Zero, (List<Vector3>)tags["XPrimitiveVertices"]) :
                                           new ConvexHull(Vector3.Zero, (List<Vector3>)tags["XPrimitiveVertices"], mass);
                        break;
                    default:
                        throw new XInvalidPhysicalBehaviourTagException(BodyModel);
                }

                // These constants place and tune the four wheels. All four share the same radius,
                // suspension, motor, brake and friction settings and differ only in their
                // attachment points.
                const float backAxleHalf = 0.37f;
                const float frontAxleHalf = 0.37f;
                const float wheelHeight = -0.244f;
                const float frontAxleProtrude = 0.46f;
                const float backAxleProtrude = -0.46f;
                const float wheelRadius = 0.5f;
                const float staticFriction = 4f;
                const float kineticFriction = 5f;
                const float damping = 0.75f;
                const float stiffness = 1000;
                const float drivingMotorSpeed = 200;

                // Wheel 0 attaches at (-0.37, -0.244, 0.46) in body space and wheel 1 at (0.37,
                // -0.244, 0.46). Wheels 2 and 3 follow at (0.37, -0.244, -0.46) and (-0.37,
                // -0.244, -0.46). The suspension direction -Vector3.Up points down the body's Y
                // axis.
                wheels.Add(new Wheel(
                    new RaycastWheelShape(wheelRadius, Matrix.Identity),
                    new WheelSuspension(
                        stiffness, drivingMotorSpeed, -Vector3.Up/* Down direction of the vehicle */, damping,
                        new Vector3(-backAxleHalf, wheelHeight, frontAxleProtrude)),
                    new WheelDrivingMotor(2.5f, 30000, 10000),
                    new WheelBrake(1.5f, 2f, 0.02f),
                    new WheelSlidingFriction(staticFriction, kineticFriction)));

                wheels.Add(new Wheel(
                   new RaycastWheelShape(wheelRadius, Matrix.Identity),
                    new WheelSuspension(
                        stiffness, drivingMotorSpeed, -Vector3.Up/* Down direction of the vehicle */, damping,
                        new Vector3(backAxleHalf, wheelHeight, frontAxleProtrude)),
                    new WheelDrivingMotor(2.5f, 30000, 10000),
                    new WheelBrake(1.5f, 2f, 0.02f),
                    new WheelSlidingFriction(staticFriction, kineticFriction)));

                wheels.Add(new Wheel(
                   new RaycastWheelShape(wheelRadius, Matrix.Identity),
                    new WheelSuspension(
                        stiffness, drivingMotorSpeed, -Vector3.Up/* Down direction of the vehicle */, damping,
                        new Vector3(frontAxleHalf, wheelHeight, backAxleProtrude)),
                    new WheelDrivingMotor(2.5f, 30000, 10000),
                    new WheelBrake(1.5f, 2f, 0.02f),
                    new WheelSlidingFriction(staticFriction, kineticFriction)));

                wheels.Add(new Wheel(
                   new RaycastWheelShape(wheelRadius, Matrix.Identity),
                    new WheelSuspension(
                        stiffness, drivingMotorSpeed, -Vector3.Up/* Down direction of the vehicle */, damping,
                        new Vector3(-frontAxleHalf, wheelHeight, backAxleProtrude)),
                    new WheelDrivingMotor(2.5f, 30000, 10000),
                    new WheelBrake(1.5f, 2f, 0.02f),
                    new WheelSlidingFriction(staticFriction, kineticFriction)));

                // Every wheel freezes while braking, and each of its four constraints is limited
                // to one solver iteration per step.
                foreach (var wheel in wheels)
                {
                    wheel.Shape.FreezeWheelsWhileBraking = true;
                    wheel.Suspension.SolverSettings.MaximumIterations = 1;
                    wheel.Brake.SolverSettings.MaximumIterations = 1;
                    wheel.SlidingFriction.SolverSettings.MaximumIterations = 1;
                    wheel.DrivingMotor.SolverSettings.MaximumIterations = 1;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                throw;
            }
        }

        #endregion IXLoadingParameters Members

        #region IXLoadingParameters Members

        /// <summary>
        /// Set this before Initialize to load the models from a different content manager than the
        /// scene's.
        /// </summary>
        public XContentManager ContentManager { get; set; }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Nothing is released here; the models came from a content manager and are not disposed by
        /// this object.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
