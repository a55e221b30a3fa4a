// Plain stand-in for BEPUphysics v1 entities: a rigid body with a box-shaped bounding volume,
// momentum and velocity, integrated by the Space when it has a mass (dynamic), moved only by its
// velocity otherwise (kinematic).
using System;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.Materials;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Entities
{
    public class ActivityInformation
    {
        private readonly Entity _entity;

        internal ActivityInformation(Entity entity)
        {
            _entity = entity;
        }

        public bool IsActive { get { return _entity.IsDynamic && _entity.Space != null; } }
    }

    public class Entity : ISpaceObject
    {
        private Vector3 _position;
        private Quaternion _orientation = Quaternion.Identity;
        private float _mass;
        private Vector3 _localInertia;

        protected Entity(Vector3 position, Vector3 halfExtents, float mass)
        {
            _position = position;
            HalfExtents = halfExtents;
            Material = new Material();
            ActivityInformation = new ActivityInformation(this);
            CollisionInformation = new EntityCollidable(this);
            Mass = mass;
        }

        protected Entity(Vector3 position, Vector3 halfExtents)
            : this(position, halfExtents, 0)
        {
        }

        public Space Space { get; set; }
        internal Vector3 HalfExtents { get; set; }
        public Material Material { get; set; }
        public ActivityInformation ActivityInformation { get; private set; }
        public EntityCollidable CollisionInformation { get; private set; }
        public EntityCollidable Entry { get { return CollisionInformation; } }
        public bool IsDynamic { get { return _mass > 0; } }

        public float Mass
        {
            get { return _mass; }
            set
            {
                _mass = value;
                var size = HalfExtents * 2;
                _localInertia = new Vector3(size.Y * size.Y + size.Z * size.Z, size.X * size.X + size.Z * size.Z,
                                            size.X * size.X + size.Y * size.Y) * (value / 12f);
            }
        }

        public Vector3 Position
        {
            get { return _position; }
            set { _position = value; }
        }

        public Matrix OrientationMatrix { get { return Matrix.CreateFromQuaternion(_orientation); } }

        public Matrix WorldTransform
        {
            get { return OrientationMatrix * Matrix.CreateTranslation(_position); }
            set
            {
                Vector3 scale;
                value.Decompose(out scale, out _orientation, out _position);
                _orientation.Normalize();
            }
        }

        public Vector3 LinearVelocity { get; set; }
        public Vector3 AngularVelocity { get; set; }

        public Vector3 LinearMomentum
        {
            get { return LinearVelocity * _mass; }
            set { if (IsDynamic) LinearVelocity = value / _mass; }
        }

        public Vector3 AngularMomentum
        {
            get { return ToWorld(ToLocal(AngularVelocity) * _localInertia); }
            set { if (IsDynamic) AngularVelocity = ToWorld(ToLocal(value) / _localInertia); }
        }

        internal BoundingBox BoundingBox
        {
            get
            {
                var orientation = OrientationMatrix;
                var extent = new Vector3(
                    Math.Abs(orientation.M11) * HalfExtents.X + Math.Abs(orientation.M21) * HalfExtents.Y + Math.Abs(orientation.M31) * HalfExtents.Z,
                    Math.Abs(orientation.M12) * HalfExtents.X + Math.Abs(orientation.M22) * HalfExtents.Y + Math.Abs(orientation.M32) * HalfExtents.Z,
                    Math.Abs(orientation.M13) * HalfExtents.X + Math.Abs(orientation.M23) * HalfExtents.Y + Math.Abs(orientation.M33) * HalfExtents.Z);
                return new BoundingBox(_position - extent, _position + extent);
            }
        }

        public void ApplyImpulse(Vector3 location, Vector3 impulse)
        {
            if (!IsDynamic) return;
            ApplyLinearImpulse(impulse);
            AngularMomentum += Vector3.Cross(location - _position, impulse);
        }

        internal void ApplyLinearImpulse(Vector3 impulse)
        {
            LinearMomentum += impulse;
        }

        internal void Integrate(float dt)
        {
            _position += LinearVelocity * dt;
            var spin = AngularVelocity;
            if (spin.LengthSquared() > 0)
            {
                var change = new Quaternion(spin * (dt * 0.5f), 0) * _orientation;
                _orientation = Quaternion.Normalize(new Quaternion(_orientation.X + change.X, _orientation.Y + change.Y,
                                                                   _orientation.Z + change.Z, _orientation.W + change.W));
            }
        }

        private Vector3 ToLocal(Vector3 world)
        {
            return Vector3.Transform(world, Quaternion.Conjugate(_orientation));
        }

        private Vector3 ToWorld(Vector3 local)
        {
            return Vector3.Transform(local, _orientation);
        }
    }
}

namespace BEPUphysics.Entities.Prefabs
{
    using System.Collections.Generic;
    using BEPUphysics.CollisionShapes;
    using BEPUphysics.MathExtensions;

    public class Box : Entity
    {
        public Box(Vector3 position, float width, float height, float length)
            : this(position, width, height, length, 0)
        {
        }

        public Box(Vector3 position, float width, float height, float length, float mass)
            : base(position, new Vector3(width, height, length) * 0.5f, mass)
        {
            Width = width;
            Height = height;
            Length = length;
        }

        public float Width { get; private set; }
        public float Height { get; private set; }
        public float Length { get; private set; }
    }

    public class Sphere : Entity
    {
        public Sphere(Vector3 position, float radius)
            : this(position, radius, 0)
        {
        }

        public Sphere(Vector3 position, float radius, float mass)
            : base(position, new Vector3(radius), mass)
        {
        }
    }

    public class Cone : Entity
    {
        public Cone(Vector3 position, float height, float radius)
            : base(position, new Vector3(radius, height * 0.5f, radius))
        {
        }
    }

    public class ConvexHull : Entity
    {
        public ConvexHull(Vector3 position, List<Vector3> points)
            : this(position, points, 0)
        {
        }

        public ConvexHull(Vector3 position, List<Vector3> points, float mass)
            : base(position, HalfExtentsOf(points.ToArray()), mass)
        {
        }

        internal static Vector3 HalfExtentsOf(Vector3[] points)
        {
            var bounds = BoundingBox.CreateFromPoints(points);
            return (bounds.Max - bounds.Min) * 0.5f;
        }
    }

    public class CompoundBody : Entity
    {
        public CompoundBody(List<CompoundShapeEntry> shapes)
            : base(Vector3.Zero, Vector3.Zero)
        {
            var bounds = new BoundingBox(new Vector3(float.MaxValue), new Vector3(float.MinValue));
            foreach (var entry in shapes)
            {
                var half = entry.Shape.HalfExtents;
                bounds = BoundingBox.CreateMerged(bounds, new BoundingBox(entry.Position - half, entry.Position + half));
            }
            Position = (bounds.Min + bounds.Max) * 0.5f;
            HalfExtents = (bounds.Max - bounds.Min) * 0.5f;
            Mass = shapes.Count;
        }
    }

    public class MobileMesh : Entity
    {
        public MobileMesh(Vector3[] vertices, int[] indices, AffineTransform localTransform, MobileMeshSolidity solidity)
            : base(Vector3.Zero, Vector3.Zero)
        {
            var transformed = Array.ConvertAll(vertices, v => Vector3.Transform(v, localTransform.Matrix));
            var bounds = BoundingBox.CreateFromPoints(transformed);
            Position = (bounds.Min + bounds.Max) * 0.5f;
            HalfExtents = ConvexHull.HalfExtentsOf(transformed);
        }
    }
}
