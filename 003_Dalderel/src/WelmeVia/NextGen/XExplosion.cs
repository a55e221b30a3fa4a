/*
 * Applies a radial push to physics bodies near a point. The broad phase gathers every entry whose
 * bounds touch a sphere of radius maxDistance, and each dynamic entity among them gains momentum
 * pointing away from the centre, scaled by magnitude over squared distance.
 */
using System;
using System.Collections.Generic;
using BEPUphysics.BroadPhaseSystems;
using BEPUphysics.Collidables.MobileCollidables;
using Microsoft.Xna.Framework;
using Dalderel.Core;

namespace WelmeVia.NextGen
{
    public class XExplosion 
    {
		/// <summary>
		/// Initializes a new instance of the XExplosion class.
		/// </summary>
		/// <param name="scene">The scene.</param>
		public XExplosion(XScene scene) { Scene = scene; }
		/// <summary>
		/// Gets the scene.
		/// </summary>
		public XScene Scene { get; private set; }

		/// <summary>
		/// Reused buffer for the broad-phase query; it is cleared at the end of each Explode so the
		/// next call starts empty.
		/// </summary>
		private readonly List<BroadPhaseEntry> _affectedEntries = new List<BroadPhaseEntry>();

		/// <summary>
		/// Explodes.
		/// </summary>
		/// <param name="position">The position.</param>
		/// <param name="maxDistance">The max distance.</param>
		/// <param name="magnitude">The magnitude.</param>
		public void Explode(Vector3 position, float maxDistance, float magnitude)
        {
            Scene.Space.BroadPhase.QueryAccelerator.GetEntries(new BoundingSphere(position, maxDistance), _affectedEntries);

            foreach (var entry in _affectedEntries)
            {
                var entityCollidable = entry as EntityCollidable;
                if (entityCollidable != null)
                {
                    var currentEntity = entityCollidable.Entity;

                    if (currentEntity.IsDynamic)
                    {
                        Vector3 direction = currentEntity.Position - position;

                        float distancesquared = direction.LengthSquared();
                        // An entity sitting exactly at the centre has no direction to be pushed in
                        // and would cause a division by zero, so it is left alone.
                        if (distancesquared > 1e-7f)
                        {
                            var distance = (float)Math.Sqrt(distancesquared);
                            // Direction times magnitude over distance cubed equals a unit vector
                            // times magnitude over distance squared. Example: magnitude 100 at
                            // distance 2 gives a factor of 100/8 = 12.5; with direction length 2,
                            // the momentum change is 25 = 100/4.
                            currentEntity.LinearMomentum += direction * (magnitude / (distancesquared * distance));
                        }
                    }
                }
            }
            _affectedEntries.Clear();
        }
    }
}
