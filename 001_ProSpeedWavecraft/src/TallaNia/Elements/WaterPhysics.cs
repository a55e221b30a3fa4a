using BEPUphysics.UpdateableSystems;
using Microsoft.Xna.Framework;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.Entities;
using System.Collections.Generic;
namespace TallaNia.Elements
{
    /// <summary>
    /// This class constructs the water physics
    /// </summary>
    public class WaterPhysics : IXEntityFactory
    {
        /// <summary>
        /// Gets the water <see cref="FluidVolume"/>
        /// </summary>
        private BEPUphysics.UpdateableSystems.FluidVolume _fluidVolume;
        public BEPUphysics.UpdateableSystems.FluidVolume FluidVolume { get { return _fluidVolume; } }


        /// <summary>
        ///    Builds this instance of the water.
        /// </summary>
        /// <param name="scene">The scene.</param>
        public void Build(XScene scene)
        {
            //Create water vertices
            List<Vector3[]> vertices = new List<Vector3[]>();
            float x = 2000;
            float z = 2000;
            float d = 15;
            vertices.Add(new Vector3[] {
                new Vector3(-x/2, 0, -z/2),
                new Vector3(x/2, 0, -z/2),
                new Vector3(-x/2, 0, z/2)
                });

            vertices.Add(new Vector3[] {
                new Vector3(-x/2, 0, z/2),
                new Vector3(x/2, 0, -z/2),
                new Vector3(x/2, 0, z/2)
            });

            //Create fluid volume
            _fluidVolume = new FluidVolume(Vector3.Up, -9.81f, vertices, d, .9f, .95f, .95f,
                scene.Space.BroadPhase.QueryAccelerator, scene.Space.ThreadManager);
            scene.Space.Add(_fluidVolume);
        }
    }
}
