/*
 * Steers an AI boat toward its target gate. GetSteeringOffset stores a scaled angle to the gate in
 * _lastAngle, and IsAccelerating and IsUsingNitro read the value left by the most recent call to
 * it. IsAccelerating also detects a stalled boat and asks the scene to reset it. Boat must be
 * assigned before any of these methods runs.
 */
using BEPUphysics.Entities;
using Microsoft.Xna.Framework;
using Dalderel;
using System;

namespace ProSpeed_Wavecraft.Elements.AI
{
    /// <summary>
    /// AiDriver Version 1.0.
    /// </summary>
    public class AiDriver10 : IDriver
    {
        private float _lastAngle;
        /// <summary>
        /// This counts consecutive slow IsAccelerating calls, not elapsed time.
        /// </summary>
        private int _stallCounter;
        public float MaxSpeed = 25f;
        public float MinSpeed = 15f;
        public float StallTime = 350;
        public float SteeringAggressivity = 4f;

        public AiDriver10(GameScene gameScene)
        {
            GameScene = gameScene;
            Name = "PSW:AI";
        }

        public GameScene GameScene { get; private set; }

        public bool IsAccelerating()
        {
            // With StallTime 350, the boat is reset on the 350th call in a row at speed 6 or
            // below. Any faster call sets the count back to zero.
            var currentSpeed = Boat.LinearVelocity.Length();
            if (currentSpeed <= 6)
            {
                _stallCounter++;
                if (_stallCounter >= StallTime)
                {
                    _stallCounter = 0;
                    GameScene.ResetBoat(Boat);
                }
            }
            else
            {
                _stallCounter = 0;
            }

            // The boat accelerates while its speed is at most max(MaxSpeed*(1-|angle|), MinSpeed).
            // For example, MaxSpeed 25 with angle 0.4 gives max(15, 15) = 15, angle 0 gives 25,
            // and any |angle| above 1 falls back to MinSpeed.
            return Boat.LinearVelocity.Length() <= Math.Max((MaxSpeed * (1 - Math.Abs(_lastAngle))), MinSpeed);
        }

        public bool IsReverseAccelerating()
        {
            return false;
        }

        public bool IsUsingNitro()
        {
            return Math.Abs(_lastAngle) < 0.25f;
        }

        public float GetSteeringOffset()
        {
            var boatDirection = Boat.World.Forward;
            var targetGatePosition = Boat.TargetGate.Value.WorldTransform.Translation;
            var targetDirection = Vector3.Normalize(targetGatePosition - Boat.World.Translation);
            var dir1 = new Vector2(boatDirection.X, boatDirection.Z);
            var dir2 = new Vector2(targetDirection.X, targetDirection.Z);
            // Both directions are projected onto the XZ plane. The angle between them is divided
            // by -π and scaled by SteeringAggressivity, so an angle of π/8 with aggressivity 4
            // gives -0.5. _lastAngle keeps the unclamped value.
            _lastAngle = Tools.FindAngleBetweenTwoVectors(dir1, dir2)/-MathHelper.Pi*SteeringAggressivity;
            return MathHelper.Clamp(_lastAngle, -1f, 1f);
        }

        public bool IsSteering()
        {
            return true;
        }

        public bool RaceOver { get; set; }

        public TimeSpan Time { get; set; }

        public int Lap { get; set; }

        public Boat Boat { get; set; }

        public void Initialize(GameScene game)
        {
        }

        public string Name { get; set; }
    }
}
