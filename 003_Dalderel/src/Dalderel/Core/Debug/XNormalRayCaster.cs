/*
 * Debug tool that, on a new press of Button (Back by default), casts a square grid of parallel
 * rays along the camera's view direction and turns every hit into a short line showing the surface
 * normal. Build must run before the first cast because it creates the XSingleLines entity that
 * Cast fills. Initialize supplies the Scene whose camera, input state and physics space are read.
 */
using System;
using System.Collections.Generic;
using DPSF;
using BEPUphysics;
using BEPUphysics.BroadPhaseSystems;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using WelmeVia.BETA;
using WelmeVia.Debug;
using BEPUphysics.Collidables.MobileCollidables;
using BEPUphysics.Entities;
using Dalderel.Entities;

namespace Dalderel.Core.Debug
{
	public class XNormalRayCaster : IXUpdateable, IXEntityFactory
	{
		/// <summary>
		/// Rays per world unit along each grid axis, so neighbouring rays are 1/30 unit apart by
		/// default.
		/// </summary>
		public float DensityOfIndicators = 30;
		public float LengthOfIndicators = .1f;
		/// <summary>
		/// Grid size per axis, giving NrOfIndicators squared rays; 200 means 40,000 ray casts per
		/// press.
		/// </summary>
		public int NrOfIndicators = 200;
		private XSingleLines _lines;
		private Buttons _button=Buttons.Back;

		/// <summary>
		/// Gets a value indicating whether this instance is initialized.
		/// </summary>
		public bool IsInitialized { get; private set; }

		public Buttons Button
		{
			get { return _button; }
			set { _button = value; }
		}

		#region IXEntityFactory Members

		public void Build(XScene scene)
		{
			_lines = new XSingleLines();

			scene.Add(_lines, new XContiniousLineLoadingParameters(null));
		}

		#endregion

		#region IInitializable Members

		/// <summary>
		/// Gets the scene.
		/// </summary>
		public XScene Scene { get; set; }

		/// <summary>
		/// Gets the init order index <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
		/// </summary>
		public int InitializeOderIndex { get; set; }

		/// <summary>
		/// Initializes the XNormalRayCaster instance <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
		/// </summary>
		/// <param name="scene">The scene.</param>
		/// <param name="loadingParameters">The loading parameters.</param>
		public void Initialize(XScene scene, Dictionary<IXEntity, IXLoadingParameters> loadingParameters)
		{
			if (IsInitialized)
			{
				throw new XAlreadyInitializedException(this);
			}
			try
			{
				Scene = scene;
				IsInitialized = true;
			}
			catch (Exception e)
			{ }
		}

		/// <summary>
		/// Unloads the XNormalRayCaster instance <see cref="IXEntity"/>.<see cref="IXInitializable"/>.
		/// </summary>
		public void Unload() { }

		#endregion

		#region IXUpdateable Members

		/// <summary>
		/// Gets the update order.
		/// </summary>
		public int UpdateOderIndex { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether force to update even if the scene is not active.
		/// </summary>
		public bool ForceUpdate { get; set; }

		public void Update(GameTime gameTime)
		{
			if (Scene.InputState.IsNewButtonPress(Button))
			{
				Cast();
			}

		}
		#endregion

		public void Cast()
		{


			var origins = new List<Vector3>();

			// Side vector from forward × up. Grid spacing scales with its length, so the spacing
			// equals 1/DensityOfIndicators only when forward and up are perpendicular unit
			// vectors.
			Vector3 variable = Vector3.Cross(Scene.Camera.Forward, Scene.Camera.Up);
			// Indices run from -N/2 to N/2 - 1 with integer division, so an odd count loses one: 5
			// gives -2..1, four rows. With the defaults the grid spans from about -3.33 to 3.30
			// units around the camera on each axis.
			for (int i = -NrOfIndicators / 2; i < NrOfIndicators / 2; i++)
			{
				for (int j = -NrOfIndicators / 2; j < NrOfIndicators / 2; j++)
				{
					origins.Add(Scene.Camera.Position + variable * ((i) / DensityOfIndicators) + Scene.Camera.Up * ((j) / DensityOfIndicators));
				}
			}

			var vertices = new List<VertexPositionColor>();


			foreach (Vector3 origin in origins)
			{


				var ray = new Ray(origin, Scene.Camera.Forward);

				RayCastResult result;
				Scene.Space.RayCast(ray, out result);

				if (result.HitObject != null)
				{
					// Normalized so each indicator is exactly LengthOfIndicators long, whatever
					// the length of the reported normal.
					Vector3 hit = result.HitData.Normal;
					hit.Normalize();

					// Each hit adds a pair: a green tip one indicator length along the normal,
					// then the red hit point. Rays that miss add nothing.
					vertices.Add(new VertexPositionColor
					{
						Color = Color.LimeGreen,
						Position = result.HitData.Location + hit * LengthOfIndicators
					});

					vertices.Add(new VertexPositionColor
					{
						Color = Color.Red,
						Position = result.HitData.Location
					});
				}
			}

			// Replaces the previous set of lines with this cast's pairs.
			_lines.SetVertices(vertices);
		}

		public bool Active
		{
			get { return _active; }
			set { _active = value; }
		}

		private bool _active = true;
	}
}
