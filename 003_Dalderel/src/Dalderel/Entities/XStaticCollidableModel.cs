/*
 * Draws a model at the pose of a BEPUphysics StaticMesh and keeps that mesh in the scene's physics
 * space while the entity is loaded. Initialize takes the model and the ready-built mesh from
 * XStaticCollidableModelLoadingParameters. World reads and writes the mesh transform, and Unload
 * removes the mesh from its space again.
 */
using BEPUphysics.Collidables;
using BEPUphysics.DataStructures;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;

namespace Dalderel.Entities
{
    public class XStaticCollidableModel : XDrawable, IXBePuEntity<StaticMesh>
    {
        public Model Model { get; set; }

        public override Matrix World
        {
            get { return BePuBinding.WorldTransform.Matrix; }
            // The transform is copied into a local, changed, and assigned back, so the new matrix
            // reaches the mesh through its setter.
            set 
            {
                var temp = BePuBinding.WorldTransform;
                temp.Matrix = value;
                BePuBinding.WorldTransform = temp;
            }
        }

        /// <summary>
        /// This does nothing when the mesh was never created or is no longer in a space, so it can
        /// run even after Initialize failed.
        /// </summary>
        public override void Unload()
        {
            if (BePuBinding != null && BePuBinding.Space != null)
                BePuBinding.Space.Remove(BePuBinding);
        }

        #region IXBePuEntity<StaticMesh> Members

        public StaticMesh BePuBinding { get; protected set; }

        #endregion

        /// <summary>
        /// Errors are printed in red to the in-game console and reported by returning false instead
        /// of throwing. The parameters' Entity must already be built, and Scene must be set, before
        /// this runs.
        /// </summary>
        protected override bool Initialize(XScene scene, XDrawableLoadingParameters loadingParameters)
        {
            try
            {
                Model = (loadingParameters as XStaticCollidableModelLoadingParameters).Model;
                BePuBinding = (loadingParameters as XStaticCollidableModelLoadingParameters).Entity;
                base.Scene.Space.Add(BePuBinding);
                return true;
            }
            catch (Exception e)
            {
                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
                return false;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Model.Draw(BePuBinding.WorldTransform.Matrix, Scene.Camera.World, Scene.Camera.Projection);
        }
    }
}
