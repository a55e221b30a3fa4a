/*
 * Fades an Arrow by copying the base animator's Position into the arrow effect's Alpha each time
 * Update runs.
 */
using Dalderel.Animation;
using Microsoft.Xna.Framework;

namespace ProSpeed_Wavecraft.Elements
{
	public class ArrowAnimator : XBaseAnimator
	{
		private readonly Arrow _arrow;
		private Matrix _offsetTranslation = Matrix.CreateTranslation (-1, 0, 0);

		public ArrowAnimator (Arrow arrow)
		{
			_arrow = arrow;
			ForceUpdate = true;
		}

		protected override void Update ()
		{
			_arrow.Effect.Alpha = Position;
		}
	}
}
