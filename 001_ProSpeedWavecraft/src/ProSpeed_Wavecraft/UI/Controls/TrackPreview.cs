/*
 * Builds 2D line geometry for a track preview: the outline and short cross-track markers at gate,
 * nitro and jumper positions. Each parameter class fits two smooth curves to the track keys,
 * parameterised by Position1D, with X negated. It then divides by the farthest point's length from
 * the origin and multiplies by the width-by-height diagonal, so that point lands at that diagonal
 * distance. The outline is sampled evenly into a closed line strip. The marker classes emit one
 * 20-unit segment per position across the local track direction, drawn as a line list.
 * TrackPreview itself adds nothing to its polygon control base.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Core;

namespace ProSpeed_Wavecraft.UI.Controls
{
	public class TrackPreview : XFramePolygonControl
	{
		public TrackPreview()
		{
		}
	}

	public class TrackPreviewLoadingParameters : XPrimitive2DLoadingParameters
	{
		public TrackPreviewLoadingParameters(TrackData data, int width, int height, int samples)
		{
			var pos = new List<Vector2>();
			var xCurve = new Curve();
			var yCurve = new Curve();
			float length = 0;
			// length ends as the largest Position1D, so sampling spans 0 to the last key whatever
			// order the keys come in.
			foreach (var key in data.TrackKeys)
			{
				// X is negated here and in every class below, so all layers share the same
				// mirrored orientation.
				xCurve.Keys.Add(new CurveKey(key.Position1D, key.Position2D.X * -1));
				yCurve.Keys.Add(new CurveKey(key.Position1D, key.Position2D.Y));
				length = Math.Max(length, key.Position1D);
			}
			xCurve.ComputeTangents(CurveTangent.Smooth);
			yCurve.ComputeTangents(CurveTangent.Smooth);
			// One index more than samples, with the last set to 0, so the strip returns to the
			// first point and closes the outline. For samples 4 the indices are 0,1,2,3,0.
			Indices = new ushort[samples + 1];
			Indices[samples] = 0;
			for (int i = 0; i < samples; i++)
			{
				// With samples 4 and length 100, pos1D is 0, 25, 50 and 75. The value 100 itself
				// is never sampled; the closing index joins 75 back to 0.
				float pos1D = ((1f / samples) * i) * length;
				var x = xCurve.Evaluate(pos1D);
				var y = yCurve.Evaluate(pos1D);
				// A NaN coordinate becomes 0, so the point is placed on that axis instead of
				// carrying NaN into the vertex data.
				x = float.IsNaN(x) ? 0 : x;
				y = float.IsNaN(y) ? 0 : y;
				pos.Add(new Vector2(x, y));
				Indices[i] = (ushort)i;
			}
			float maxLength = 0;
			// aspectRatio holds the diagonal length of width by height: 300 by 400 gives 500.
			var aspectRatio = new Vector2(width, height).Length();
			foreach (var position in pos)
				maxLength = Math.Max(position.Length(), maxLength);
			// The farthest sample ends at distance aspectRatio from the origin, and the others
			// keep their proportions. If every sample is at the origin, maxLength stays 0 and the
			// division yields non-finite values.
			for (int i = 0; i < pos.Count; i++)
				pos[i] = pos[i] * aspectRatio / maxLength;
			Positions = pos.ToArray();
		}

		public override void Initialize(XScene scene)
		{
			base.Initialize(scene);
			// samples+1 indices form samples segments in a line strip, hence one element fewer
			// than the index count.
			ElementCount = IndexBuffer.IndexCount - 1;
			PrimitiveType = PrimitiveType.LineStrip;
		}
	}

	public class GatePreviewLoadingParameters : XPrimitive2DLoadingParameters
	{
		public GatePreviewLoadingParameters(TrackData data, int width, int height)
		{
			var pos = new List<Vector2>();
			var xCurve = new Curve();
			var yCurve = new Curve();
			float length = 0;
			foreach (var key in data.TrackKeys)
			{
				xCurve.Keys.Add(new CurveKey(key.Position1D, key.Position2D.X * -1));
				yCurve.Keys.Add(new CurveKey(key.Position1D, key.Position2D.Y));
				length = Math.Max(length, key.Position1D);
			}
			xCurve.ComputeTangents(CurveTangent.Smooth);
			yCurve.ComputeTangents(CurveTangent.Smooth);

			float maxLength = 0;
			var aspectRatio = new Vector2(width, height).Length();
			// The scale reference here is the curve at each key, not the even samples, so marker
			// scaling is computed apart from the outline. The list is then cleared and reused for
			// marker vertices.
			foreach (var key in data.TrackKeys)
			{
				float r = key.Position1D;
				pos.Add(new Vector2(xCurve.Evaluate(r), yCurve.Evaluate(r)));
			}
			foreach (var p in pos)
				maxLength = Math.Max(p.Length(), maxLength);
			pos.Clear();
			var gatePosList = new List<float>();
			foreach (var z in data.GatePositions)
			{
				float f = (float) z;
				gatePosList.Add(f);
			}
			// Adds a marker at parameter 1 in addition to the listed gates.
			gatePosList.Add(1);
			foreach (var z in gatePosList)
			{
				float f = (float) z;
				// pos1 is at the gate and pos2 one parameter unit further on; their difference
				// approximates the local track direction.
				var pos1 = new Vector3(xCurve.Evaluate(f), 0, yCurve.Evaluate(f)) * aspectRatio / maxLength;
				var pos2 = new Vector3(xCurve.Evaluate(f + 1), 0, yCurve.Evaluate(f + 1)) * aspectRatio / maxLength;
				pos2 = pos2 - pos1;
				// Crossing Up with direction (dx,0,dz) gives (dz,0,-dx), which is perpendicular in
				// the ground plane. For a direction (5,0,0), a becomes (0,-1)*10 = (0,-10).
				var rotatedVector = Vector3.Cross(Vector3.Up, pos2);
				var a = new Vector2(rotatedVector.X, rotatedVector.Z);
				a.Normalize();
				a = a * 10;
				var b = new Vector2(pos1.X, pos1.Z);
				// Both ends lie 10 units from the track point on opposite sides, so each marker is
				// 20 units long.
				pos.Add(b + a);
				pos.Add(b - a);
			}
			Positions = pos.ToArray();
		}

		public override void Initialize(XScene scene)
		{
			base.Initialize(scene);		
			// Each segment uses two consecutive positions, so the element count is half the
			// position count.
			ElementCount = Positions.Length / 2;
			PrimitiveType = PrimitiveType.LineList;
		}
	}

	public class NitroPreviewLoadingParameters : XPrimitive2DLoadingParameters
	{
		public NitroPreviewLoadingParameters(TrackData data, int width, int height)
		{
			var pos = new List<Vector2>();
			var xCurve = new Curve();
			var yCurve = new Curve();
			float length = 0;
			foreach (var key in data.TrackKeys)
			{
				xCurve.Keys.Add(new CurveKey(key.Position1D, key.Position2D.X * -1));
				yCurve.Keys.Add(new CurveKey(key.Position1D, key.Position2D.Y));
				length = Math.Max(length, key.Position1D);
			}
			xCurve.ComputeTangents(CurveTangent.Smooth);
			yCurve.ComputeTangents(CurveTangent.Smooth);

			float maxLength = 0;
			var aspectRatio = new Vector2(width, height).Length();
			foreach (var key in data.TrackKeys)
			{
				float r = key.Position1D;
				pos.Add(new Vector2(xCurve.Evaluate(r), yCurve.Evaluate(r)));
			}
			foreach (var p in pos)
				maxLength = Math.Max(p.Length(), maxLength);
			pos.Clear();
			// Unlike the gate layer, no extra marker at parameter 1 is appended here.
			var gatePosList = new List<float>();
			foreach (var z in data.NitroPositions)
			{
				float f = (float)z;
				gatePosList.Add(f);
			}
			foreach (var z in gatePosList)
			{
				float f = (float)z;
				var pos1 = new Vector3(xCurve.Evaluate(f), 0, yCurve.Evaluate(f)) * aspectRatio / maxLength;
				var pos2 = new Vector3(xCurve.Evaluate(f + 1), 0, yCurve.Evaluate(f + 1)) * aspectRatio / maxLength;
				pos2 = pos2 - pos1;
				var rotatedVector = Vector3.Cross(Vector3.Up, pos2);
				var a = new Vector2(rotatedVector.X, rotatedVector.Z);
				a.Normalize();
				a = a * 10;
				var b = new Vector2(pos1.X, pos1.Z);
				pos.Add(b + a);
				pos.Add(b - a);
			}
			Positions = pos.ToArray();
		}

		public override void Initialize(XScene scene)
		{
			base.Initialize(scene);
			ElementCount = Positions.Length / 2;
			PrimitiveType = PrimitiveType.LineList;
		}
	}

	public class JumperPreviewLoadingParameters : XPrimitive2DLoadingParameters
	{
		public JumperPreviewLoadingParameters(TrackData data, int width, int height)
		{
			var pos = new List<Vector2>();
			var xCurve = new Curve();
			var yCurve = new Curve();
			float length = 0;
			foreach (var key in data.TrackKeys)
			{
				xCurve.Keys.Add(new CurveKey(key.Position1D, key.Position2D.X * -1));
				yCurve.Keys.Add(new CurveKey(key.Position1D, key.Position2D.Y));
				length = Math.Max(length, key.Position1D);
			}
			xCurve.ComputeTangents(CurveTangent.Smooth);
			yCurve.ComputeTangents(CurveTangent.Smooth);

			float maxLength = 0;
			var aspectRatio = new Vector2(width, height).Length();
			// The scale reference here comes from the curve at the gate positions rather than at
			// the track keys.
			foreach (var z in data.GatePositions)
			{
				float r = (float) z;
				pos.Add(new Vector2(xCurve.Evaluate(r), yCurve.Evaluate(r)));
			}
			foreach (var p in pos)
				maxLength = Math.Max(p.Length(), maxLength);
			pos.Clear();
			var gatePosList = new List<float>();
			foreach (var z in data.JumperPositions)
			{
				float f = (float) z;
				gatePosList.Add(f);
			}
			foreach (var z in gatePosList)
			{
				float f = (float) z;
				var pos1 = new Vector3(xCurve.Evaluate(f), 0, yCurve.Evaluate(f)) * aspectRatio / maxLength;
				var pos2 = new Vector3(xCurve.Evaluate(f + 1), 0, yCurve.Evaluate(f + 1)) * aspectRatio / maxLength;
				pos2 = pos2 - pos1;
				var rotatedVector = Vector3.Cross(Vector3.Up, pos2);
				var a = new Vector2(rotatedVector.X, rotatedVector.Z);
				a.Normalize();
				a = a * 10;
				var b = new Vector2(pos1.X, pos1.Z);
				pos.Add(b + a);
				pos.Add(b - a);
			}
			Positions = pos.ToArray();
		}

		public override void Initialize(XScene scene)
		{
			base.Initialize(scene);
			ElementCount = Positions.Length / 2;
			PrimitiveType = PrimitiveType.LineList;
		}
	}
}
