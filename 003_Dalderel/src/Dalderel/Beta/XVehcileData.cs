/*
 * Plain data for a vehicle: a body model name and a list of wheel records. Each wheel record holds
 * a model name, a radius and the suspension point, direction, length, stiffness and damping. It
 * also holds three Break friction values, two Sliding friction values, and a Motor grip friction
 * with forward and backward force limits.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Dalderel.Beta
{
    public struct XVehcileData
    {
        public string BodyModelName;
        public List<XVehcileWheelData> Wheels;
    }

    public struct XVehcileWheelData
    {
        public float BreakDynamicFriction;
        public float BreakRollingFriction;
        public float BreakStaticFriction;
        public float MotorGripFriction;
        public float MotorMaxBackwardForce;
        public float MotorMaxForwardForce;
        public float Radius;
        public float SlidingDynamicFriction;
        public float SlidingStaticFriction;
        public Vector3 SuspensionAttachementPoint;
        public float SuspensionDamping;
        public Vector3 SuspensionDirection;
        public float SuspensionLength;
        public float SuspensionStiffness;
        public string WheelModelName;
    }
}
