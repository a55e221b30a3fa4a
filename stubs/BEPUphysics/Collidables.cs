// Plain stand-in for the BEPUphysics v1 collidables, collision events, pair handlers and collision
// rules: what the game's sensors (gates, pickups, mines) and static meshes need.
using System;
using BEPUphysics.BroadPhaseSystems;
using BEPUphysics.Collidables.Events;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.CollisionRuleManagement;
using BEPUphysics.CollisionShapes;
using BEPUphysics.CollisionTests;
using BEPUphysics.Entities;
using BEPUphysics.Materials;
using BEPUphysics.MathExtensions;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using Microsoft.Xna.Framework;

namespace BEPUphysics.Collidables
{
    public abstract class Collidable : BroadPhaseEntry
    {
    }

    /// <summary>
    /// A collidable made of triangles: the static and instanced meshes.
    /// </summary>
    public abstract class MeshCollidable : Collidable, ISpaceObject
    {
        private readonly Vector3[] _vertices;
        private readonly int[] _indices;

        protected MeshCollidable(Vector3[] vertices, int[] indices, AffineTransform worldTransform)
        {
            _vertices = vertices;
            _indices = indices;
            WorldTransform = worldTransform;
            Material = new Material();
        }

        public Space Space { get; set; }
        public AffineTransform WorldTransform { get; set; }
        public Material Material { get; set; }

        public override BoundingBox BoundingBox
        {
            get
            {
                var matrix = WorldTransform.Matrix;
                return BoundingBox.CreateFromPoints(Array.ConvertAll(_vertices, v => Vector3.Transform(v, matrix)));
            }
        }

        internal override bool RayCast(Ray ray, out RayHit hit)
        {
            hit = new RayHit { T = float.MaxValue };
            var matrix = WorldTransform.Matrix;
            for (int i = 0; i + 2 < _indices.Length; i += 3)
            {
                var a = Vector3.Transform(_vertices[_indices[i]], matrix);
                var b = Vector3.Transform(_vertices[_indices[i + 1]], matrix);
                var c = Vector3.Transform(_vertices[_indices[i + 2]], matrix);
                float t;
                if (IntersectTriangle(ray, a, b, c, out t) && t < hit.T)
                {
                    hit.T = t;
                    hit.Location = ray.Position + ray.Direction * t;
                    hit.Normal = Vector3.Cross(b - a, c - a);
                }
            }
            return hit.T < float.MaxValue;
        }

        private static bool IntersectTriangle(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float t)
        {
            t = 0;
            var edge1 = b - a;
            var edge2 = c - a;
            var p = Vector3.Cross(ray.Direction, edge2);
            var determinant = Vector3.Dot(edge1, p);
            if (Math.Abs(determinant) < 1e-8f) return false;
            var s = ray.Position - a;
            var u = Vector3.Dot(s, p) / determinant;
            if (u < 0 || u > 1) return false;
            var q = Vector3.Cross(s, edge1);
            var v = Vector3.Dot(ray.Direction, q) / determinant;
            if (v < 0 || u + v > 1) return false;
            t = Vector3.Dot(edge2, q) / determinant;
            return t >= 0;
        }
    }

    public class StaticMesh : MeshCollidable
    {
        public StaticMesh(Vector3[] vertices, int[] indices)
            : this(vertices, indices, new AffineTransform(Vector3.Zero))
        {
        }

        public StaticMesh(Vector3[] vertices, int[] indices, AffineTransform worldTransform)
            : base(vertices, indices, worldTransform)
        {
        }
    }

    public class InstancedMesh : MeshCollidable
    {
        public InstancedMesh(InstancedMeshShape shape, AffineTransform worldTransform)
            : base(shape.Vertices, shape.Indices, worldTransform)
        {
        }
    }
}

namespace BEPUphysics.Collidables.MobileCollidables
{
    public class EntityCollidable : Collidable
    {
        internal EntityCollidable(Entity entity)
        {
            Entity = entity;
            Events = new ContactEventManager<EntityCollidable>();
            CollisionRules = new CollisionRules();
        }

        public Entity Entity { get; private set; }
        public ContactEventManager<EntityCollidable> Events { get; private set; }
        public CollisionRules CollisionRules { get; private set; }

        public override BoundingBox BoundingBox { get { return Entity.BoundingBox; } }
    }
}

namespace BEPUphysics.Collidables.Events
{
    public delegate void InitialCollisionDetectedEventHandler<T>(T sender, Collidable other, CollidablePairHandler pair);

    public delegate void ContactCreatedEventHandler<T>(T sender, Collidable other, CollidablePairHandler pair, ContactData contact);

    public class ContactEventManager<T>
    {
        public event InitialCollisionDetectedEventHandler<T> InitialCollisionDetected;
        public event ContactCreatedEventHandler<T> ContactCreated;

        internal void RaiseCollision(T sender, Collidable other, CollidablePairHandler pair)
        {
            if (InitialCollisionDetected != null) InitialCollisionDetected(sender, other, pair);
            if (ContactCreated != null) ContactCreated(sender, other, pair, new ContactData());
        }
    }
}

namespace BEPUphysics.NarrowPhaseSystems.Pairs
{
    public class CollidablePairHandler
    {
        internal CollidablePairHandler()
        {
        }
    }
}

namespace BEPUphysics.CollisionTests
{
    public struct ContactData
    {
    }
}

namespace BEPUphysics.CollisionRuleManagement
{
    public enum CollisionRule
    {
        Defer,
        NoSolver,
    }

    public class CollisionRules
    {
        public CollisionRule Personal { get; set; }
    }
}

namespace BEPUphysics.Materials
{
    public class Material
    {
        public float KineticFriction { get; set; } = 0.3f;
        public float StaticFriction { get; set; } = 0.6f;
        public float Bounciness { get; set; }
    }
}

namespace BEPUphysics.MathExtensions
{
    public struct AffineTransform
    {
        public AffineTransform(Vector3 translation)
        {
            Matrix = Matrix.CreateTranslation(translation);
        }

        public Matrix Matrix { get; set; }
    }
}
