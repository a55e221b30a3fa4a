// Plain stand-in for the BEPUphysics v1 physics engine (not served by any registry): the Space that
// holds the bodies, integrates the dynamic ones under gravity, raises collision events when two
// bounding volumes begin to overlap and answers ray casts. No constraint solver.
using System;
using System.Collections.Generic;
using BEPUphysics.BroadPhaseSystems;
using BEPUphysics.Collidables;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.Entities;
using BEPUphysics.NarrowPhaseSystems.Pairs;
using BEPUphysics.Threading;
using BEPUphysics.UpdateableSystems;
using Microsoft.Xna.Framework;

namespace BEPUphysics
{
    public interface ISpaceObject
    {
        Space Space { get; set; }
    }

    public struct RayHit
    {
        public Vector3 Location;
        public Vector3 Normal;
        public float T;
    }

    public struct RayCastResult
    {
        public RayHit HitData;
        public BroadPhaseEntry HitObject;
    }

    public class ForceUpdater
    {
        public Vector3 Gravity { get; set; }
    }

    public class Space
    {
        private const float DefaultTimeStep = 1f / 60f;
        private readonly List<Collidable> _collidables = new List<Collidable>();
        private readonly List<FluidVolume> _fluids = new List<FluidVolume>();
        private readonly HashSet<(Collidable, Collidable)> _overlapping = new HashSet<(Collidable, Collidable)>();

        public Space()
        {
            ForceUpdater = new ForceUpdater();
            BroadPhase = new BroadPhase(this);
            ThreadManager = new ThreadManager();
            Entities = new List<Entity>();
        }

        public ForceUpdater ForceUpdater { get; private set; }
        public BroadPhase BroadPhase { get; private set; }
        public ThreadManager ThreadManager { get; private set; }
        public List<Entity> Entities { get; private set; }
        internal IEnumerable<Collidable> Collidables { get { return _collidables; } }

        public void Add(ISpaceObject spaceObject)
        {
            if (spaceObject.Space == this) return;
            spaceObject.Space = this;
            var entity = spaceObject as Entity;
            if (entity != null) { Entities.Add(entity); _collidables.Add(entity.CollisionInformation); }
            if (spaceObject is Collidable) _collidables.Add((Collidable)spaceObject);
            if (spaceObject is FluidVolume) _fluids.Add((FluidVolume)spaceObject);
            if (spaceObject is Vehicle.Vehicle) Add(((Vehicle.Vehicle)spaceObject).Body);
        }

        public void Remove(ISpaceObject spaceObject)
        {
            if (spaceObject.Space != this) return;
            spaceObject.Space = null;
            var entity = spaceObject as Entity;
            if (entity != null) { Entities.Remove(entity); _collidables.Remove(entity.CollisionInformation); }
            if (spaceObject is Collidable) _collidables.Remove((Collidable)spaceObject);
            if (spaceObject is FluidVolume) _fluids.Remove((FluidVolume)spaceObject);
            if (spaceObject is Vehicle.Vehicle) Remove(((Vehicle.Vehicle)spaceObject).Body);
            _overlapping.RemoveWhere(p => !_collidables.Contains(p.Item1) || !_collidables.Contains(p.Item2));
        }

        public void Update()
        {
            Update(DefaultTimeStep);
        }

        /// <summary>
        /// The whole dt is integrated in one step here, while BEPUphysics' Update(dt) adds dt to an
        /// accumulator and takes as many fixed-length time steps as fit; a dt of zero or less does
        /// nothing.
        /// </summary>
        public void Update(float dt)
        {
            if (dt <= 0) return;
            foreach (var entity in Entities.ToArray())
                if (entity.IsDynamic) entity.ApplyLinearImpulse(ForceUpdater.Gravity * entity.Mass * dt);
            foreach (var fluid in _fluids.ToArray())
                fluid.Apply(Entities, dt);
            foreach (var entity in Entities.ToArray())
                entity.Integrate(dt);
            DetectCollisions();
        }

        /// <summary>
        /// Events are raised once, when two bounding boxes begin to overlap, and only for pairs
        /// where at least one side is a dynamic entity, while BEPUphysics raises them when the
        /// narrow phase creates contacts between the actual shapes.
        /// </summary>
        private void DetectCollisions()
        {
            var collidables = _collidables.ToArray();
            for (int i = 0; i < collidables.Length; i++)
            {
                for (int j = i + 1; j < collidables.Length; j++)
                {
                    var a = collidables[i];
                    var b = collidables[j];
                    if (!IsDynamic(a) && !IsDynamic(b)) continue;
                    var pair = (a, b);
                    if (a.BoundingBox.Intersects(b.BoundingBox))
                    {
                        if (_overlapping.Add(pair))
                        {
                            var handler = new CollidablePairHandler();
                            (a as EntityCollidable)?.Events.RaiseCollision(a as EntityCollidable, b, handler);
                            (b as EntityCollidable)?.Events.RaiseCollision(b as EntityCollidable, a, handler);
                        }
                    }
                    else
                    {
                        _overlapping.Remove(pair);
                    }
                }
            }
        }

        private static bool IsDynamic(Collidable collidable)
        {
            var entityCollidable = collidable as EntityCollidable;
            return entityCollidable != null && entityCollidable.Entity.IsDynamic;
        }

        public bool RayCast(Ray ray, out RayCastResult result)
        {
            return RayCast(ray, float.MaxValue, null, out result);
        }

        public bool RayCast(Ray ray, Func<BroadPhaseEntry, bool> filter, out RayCastResult result)
        {
            return RayCast(ray, float.MaxValue, filter, out result);
        }

        public bool RayCast(Ray ray, float maximumLength, Func<BroadPhaseEntry, bool> filter, out RayCastResult result)
        {
            result = new RayCastResult();
            var direction = ray.Direction;
            if (direction.LengthSquared() == 0) return false;
            direction.Normalize();
            var normalized = new Ray(ray.Position, direction);
            float best = maximumLength;
            foreach (var collidable in _collidables)
            {
                if (filter != null && !filter(collidable)) continue;
                RayHit hit;
                if (collidable.RayCast(normalized, out hit) && hit.T <= best)
                {
                    best = hit.T;
                    result.HitData = hit;
                    result.HitObject = collidable;
                }
            }
            return result.HitObject != null;
        }
    }
}

namespace BEPUphysics.Threading
{
    /// <summary>
    /// Empty in this stub, and the stub Space does all of its work on the calling thread.
    /// </summary>
    public class ThreadManager
    {
    }
}

namespace BEPUphysics.BroadPhaseSystems
{
    using BEPUphysics.Collidables;

    public abstract class BroadPhaseEntry
    {
        public object Tag { get; set; }
        public abstract BoundingBox BoundingBox { get; }

        /// <summary>
        /// The ray is tested against the bounding box alone, and the normal runs from the box's
        /// center to the hit point, while BEPUphysics casts against the collidable's actual shape
        /// and gives that surface's normal.
        /// </summary>
        internal virtual bool RayCast(Ray ray, out RayHit hit)
        {
            hit = new RayHit();
            var distance = ray.Intersects(BoundingBox);
            if (distance == null) return false;
            hit.T = distance.Value;
            hit.Location = ray.Position + ray.Direction * hit.T;
            var center = (BoundingBox.Min + BoundingBox.Max) * 0.5f;
            hit.Normal = hit.Location - center;
            return true;
        }
    }

    public class BroadPhase
    {
        internal BroadPhase(Space space)
        {
            QueryAccelerator = new QueryAccelerator(space);
        }

        public QueryAccelerator QueryAccelerator { get; private set; }
    }

    public class QueryAccelerator
    {
        private readonly Space _space;

        internal QueryAccelerator(Space space)
        {
            _space = space;
        }

        public void GetEntries(BoundingSphere boundingShape, IList<BroadPhaseEntry> overlaps)
        {
            foreach (Collidable collidable in _space.Collidables)
                if (collidable.BoundingBox.Intersects(boundingShape))
                    overlaps.Add(collidable);
        }
    }
}
