/*
 * Loads a model by asset name through the scene's content manager and adds one entity for it. The
 * entity type is chosen from a physical-behaviour value stored in the model's Tag, and a model
 * with no Tag becomes a plain XModel. A Tag is read as a string-keyed dictionary with an
 * "XPhysicalBehaviour" entry. Any load, cast or lookup failure is written to the console in red,
 * and then nothing is added.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Entities.BePu;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XTend;
using Dalderel.Beta;

// ReSharper disable CheckNamespace

namespace Dalderel.Entities
{
	public class XModelFactory : IXEntityFactory
	{
		public XModelFactory(Matrix world, string modelName)
		{
			World = world;
			ModelName = modelName;
		}

		#region IXEntityFactory Members
		public string ModelName
		{
			get;
			set;
		}

		public Matrix World
		{
			get;
			set;
		}

		public void Build(XScene scene)
		{
			try
			{
				Model model = scene.Content.Load<Model>(ModelName);
				if (model.Tag == null)
				{
					// Without this return, reading the entry from a null Tag would throw and
					// nothing would be added.
					scene.Add(new XModel(), new XModelLoadingParameters(model, World));
					return;
				}
                Dictionary<string, object> tagData = (Dictionary<string, object>)model.Tag;
		        var xPhysicalBehaviour = (XModelProcessorPhysicalBehaviour)tagData["XPhysicalBehaviour"];
				// BoundingBox, BoundingSphere and ConvexHull all map to XEntityModel, while
				// StaticMesh and DynamicMesh each get their own collidable type. A value that
				// matches no case adds nothing.
				switch (xPhysicalBehaviour)
				{
					case XModelProcessorPhysicalBehaviour.None:
                        scene.Add(new XModel(), new XModelLoadingParameters(model, World));
                        break;
                    case XModelProcessorPhysicalBehaviour.BoundingBox:
                        scene.Add(new XEntityModel(), new XEntityModelLoadingParameters(World, model));
                        break;
                    case XModelProcessorPhysicalBehaviour.BoundingSphere:
						scene.Add(new XEntityModel(), new XEntityModelLoadingParameters(World, model));
						break;
					case XModelProcessorPhysicalBehaviour.StaticMesh:
						scene.Add(new XStaticCollidableModel(), new XStaticCollidableModelLoadingParameters(World, model));
						break;
					case XModelProcessorPhysicalBehaviour.DynamicMesh:
						scene.Add(new XDynamicCollidableModel(), new XDynamicCollidableModelLoadingParameters(World, model));
						break;
					case XModelProcessorPhysicalBehaviour.ConvexHull:
						scene.Add(new XEntityModel(), new XEntityModelLoadingParameters(World, model));
						break;
				}
			}
			catch (System.Exception e)
			{
				XConsole.GetConsoleInstance().WriteLine(e.Message, Microsoft.Xna.Framework.Color.Red);
			}
		}
		#endregion
	}
}
