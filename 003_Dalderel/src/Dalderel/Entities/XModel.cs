/*
 * A scene entity that draws an XNA Model from the scene camera's matrices. Initialize takes the
 * model and its world transform from this entity's XModelLoadingParameters. When the model's Tag
 * carries extended attributes, it adds their physics objects to the scene's Space and swaps mesh
 * effects for instances from the effect collection; then it builds the bounding sphere. The other
 * methods find meshes by case-insensitive name and replace their effects. Draw and
 * SetDefaultEffect read the Scene property, which Initialize never assigns, so Scene must be set
 * separately.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Camera;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using System;

namespace Dalderel.Entities
{
    public class XModel : IXModel
    {
        private bool _visible = true;
        private BoundingSphere _boundingSphere;


        public XScene Scene { get; set; }

        public int InitializeOderIndex { get; set; }
        public virtual void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
        {
            try
            {

                // The indexer throws if this model has no entry, and the cast gives null for
                // another parameter type. Both cases end in the catch below and leave Model unset.
                XModelLoadingParameters xModelLoadingParameters = loadingParameters[this] as XModelLoadingParameters;

                // need docking parameters to load it
                if (xModelLoadingParameters == null)
                {
                    throw new Exception("no or invalid loading parameters");
                }

                Model = xModelLoadingParameters.GetModel();
                World = xModelLoadingParameters.GetTransformation();

                //--------------------------------- use extendet attributes
                if (Model.Tag is XTend.XModelExtendedAttributes)
                {
                    XTend.XModelExtendedAttributes tag = (XTend.XModelExtendedAttributes)(Model.Tag);

                    // apply BePuObjectGenerators
                    if (tag.BePuObjectGenerators != null)
                    {
                        foreach (BePuHelper.IXBePuObjectGenerator item in tag.BePuObjectGenerators)
                        {
                            scene.Space.Add(item.GenerateObject());
                        }
                    }

                    // Use the effect provided by the EffectCollection instead of the models effect
                    // The EffectCollections effect may have been an unique instance of the model effect
                    // so changes to this effect will be performed on all models using the model effect instance.
                    // the content manager checks for an existing instance in order to reduce duplicate instances.
                    // but the pipeline link still points to the models effect.
                    if (tag.EffectCollection != null)
                    {
                        foreach (ModelMesh mesh in Model.Meshes)
                        {
                            if (tag.EffectCollection.ExistsEffect(mesh.Name))
                            {
                                // Every part of a matching mesh gets the same effect instance,
                                // created from the collection's entry for that mesh name.
                                Effect e = tag.EffectCollection.GetEffect(mesh.Name).GetInstance(scene.Game.GraphicsDevice, scene.Content);
                                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                                {
                                    meshPart.Effect = e;
                                }
                            }
                        }
                    }
                }


                // Built once from the model. The getter below overwrites Center, so only the
                // radius computed here is kept.
                _boundingSphere = XExtensions.BuildBoundingSphere(Model);
            }
            catch (Exception exception)
            {
                // Failures are written to the debug console in red instead of propagating, so the
                // model may be left partly set up, for example with physics objects added but
                // effects not swapped.
                Dalderel.Core.Debug.XConsole.GetConsoleInstance().WriteLine(exception.Message, Color.Red);
            }
        }
        public void Unload()
        {
        }

        public int DrawOderIndex { get; set; }
        public bool Visible
        {
            get { return _visible; }
            set { _visible = value; }
        }
        public virtual void Draw(GameTime gameTime)
        {
            // The camera's World matrix is passed as the view argument of Model.Draw.
            Model.Draw(World, Scene.Camera.World, Scene.Camera.Projection);
        }

        public virtual Matrix World { get; set; }
        public Model Model { get; set; }

        public void SetEffect(string meshName, Effect effect)
        {
            // Both names are lowercased, so "Wheel" matches a mesh named "wheel". Every matching
            // mesh is changed, not only the first.
            meshName = meshName.ToLower();
            foreach (ModelMesh mesh in Model.Meshes)
            {
                if (mesh.Name.ToLower() == meshName)
                {
                    foreach (ModelMeshPart meshPart in mesh.MeshParts)
                    {
                        meshPart.Effect = effect;
                    }
                }
            }
        }
        public void SetEffect(Effect effect)
        {
            Tools.SetEffect(Model, effect);
        }

        /// <summary>
        /// returns Model.Meshes[0].MeshParts[0];
        /// </summary>
        /// <returns></returns>
        public ModelMeshPart GetDefaultModelMeshPart()
        {
            try
            {
                // A null Model, no meshes, or no parts in the first mesh throws, and that
                // exception becomes a null result.
                return Model.Meshes[0].MeshParts[0];
            }
            catch
            {
                return null;
            }
        }
        public bool ContainsMesh(string meshPartName)
        {
            meshPartName = meshPartName.ToLower();

            foreach (ModelMesh mesh in Model.Meshes)
            {
                if (mesh.Name.ToLower() == meshPartName)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Returns the first mesh whose lowercased name matches, or null when none does.
        /// </summary>
        public ModelMesh GetMesh(string meshPartName)
        {
            meshPartName = meshPartName.ToLower();

            foreach (ModelMesh mesh in Model.Meshes)
            {
                if (mesh.Name.ToLower() == meshPartName)
                {
                    return mesh;
                }
            }

            return null;
        }
        /// <summary>
        /// Unlike SetEffect(string, Effect), this changes only the first mesh with a matching name.
        /// </summary>
        public void SetEffect(Effect effect, string meshPartName)
        {
            ModelMesh mesh = GetMesh(meshPartName);
            if (mesh != null)
            {
                foreach (ModelMeshPart meshPart in mesh.MeshParts)
                {
                    meshPart.Effect = effect;
                }
            }
        }
        public void SetDefaultEffect()
        {
            // Needs Scene set. A single new BasicEffect with the standard three-light setup is
            // handed to SetEffect(Effect).
            BasicEffect basicEffect = new BasicEffect(Scene.Game.GraphicsDevice);
            basicEffect.EnableDefaultLighting();
            SetEffect(basicEffect);
        }

        public BoundingSphere BoundingSphere
        {
            get {
                // Changes the stored sphere on every read. Only the translation of World is
                // applied, so any scale or rotation in World leaves the radius as built.
                _boundingSphere.Center = World.Translation;
                return _boundingSphere; }
        }
        
    }
}
