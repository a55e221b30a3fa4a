/*
 * Skins one vertex on the CPU: the four float bone indices select four entries of the bones array,
 * Blend4x3Matrix combines those matrices with the four weights into one matrix, and that matrix
 * then moves the position (rotation plus translation) and turns the normal (rotation only). No
 * state is kept between calls, so calls can run in any order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace Dalderel.Skinning
{
    public static class CpuSkinningHelpers
    {
        //  Simple skinning function that transforms a position/normal using a specific bone index.
        public static void SkinVertex(Matrix[] bones, ref Vector3 position,
            ref Vector3 normal, ref Vector4 blendIndices, ref Vector4 blendWeights, 
            out Vector3 outPosition, out Vector3 outNormal)
        {
            // Indices are truncated to int, so both 2.0 and 2.9 select bones[2]. Any index outside
            // the bones array throws IndexOutOfRangeException before blending starts.
            int i1 = (int)blendIndices.X;
            int i2 = (int)blendIndices.Y;
            int i3 = (int)blendIndices.Z;
            int i4 = (int)blendIndices.W;

            // Blend together up to four bone matrices, using the blend weights.
            Matrix blended;
            // Four matrices are always blended, so a vertex using fewer bones must carry zero
            // weights in its unused slots. Those slots still need valid indices, since bones[i] is
            // read whatever its weight.
            Blend4x3Matrix(ref bones[i1], ref bones[i2], ref bones[i3], ref bones[i4],
                ref blendWeights, out blended);

            // Because our matrices are always an orthonormal 4x3
            // transform where the right hand column is zero, we can optimize.
            // See the Blend4x3Matrix function for details.

            Vector3.Transform(ref position, ref blended, out outPosition);
            // TransformNormal ignores the translation row M41..M43, so only the blended 3x3 part
            // affects outNormal.
            Vector3.TransformNormal(ref normal, ref blended, out outNormal);
        }

        /// <summary>
        /// Helper blends together four bone matrices, using the specified blend weights.
        /// </summary>
        static void Blend4x3Matrix(ref Matrix m1, ref Matrix m2, ref Matrix m3, ref Matrix m4,
            ref Vector4 weights, out Matrix blended)
        {
            // The weights are used as given and not rescaled. Weights (0.5, 0.5, 0, 0) on two
            // identity matrices give an identity, but (1, 1, 0, 0) give a uniform scale of 2.
            float weight1 = weights.X;
            float weight2 = weights.Y;
            float weight3 = weights.Z;
            float weight4 = weights.W;

            float value;

            value = m1.M11 * weight1;
            value += m2.M11 * weight2;
            value += m3.M11 * weight3;
            value += m4.M11 * weight4;
            float v_11 = value;

            value = m1.M12 * weight1;
            value += m2.M12 * weight2;
            value += m3.M12 * weight3;
            value += m4.M12 * weight4;
            float v_12 = value;

            value = m1.M13 * weight1;
            value += m2.M13 * weight2;
            value += m3.M13 * weight3;
            value += m4.M13 * weight4;
            float v_13 = value;

            value = m1.M21 * weight1;
            value += m2.M21 * weight2;
            value += m3.M21 * weight3;
            value += m4.M21 * weight4;
            float v_21 = value;

            value = m1.M22 * weight1;
            value += m2.M22 * weight2;
            value += m3.M22 * weight3;
            value += m4.M22 * weight4;
            float v_22 = value;

            value = m1.M23 * weight1;
            value += m2.M23 * weight2;
            value += m3.M23 * weight3;
            value += m4.M23 * weight4;
            float v_23 = value;

            value = m1.M31 * weight1;
            value += m2.M31 * weight2;
            value += m3.M31 * weight3;
            value += m4.M31 * weight4;
            float v_31 = value;

            value = m1.M32 * weight1;
            value += m2.M32 * weight2;
            value += m3.M32 * weight3;
            value += m4.M32 * weight4;
            float v_32 = value;

            value = m1.M33 * weight1;
            value += m2.M33 * weight2;
            value += m3.M33 * weight3;
            value += m4.M33 * weight4;
            float v_33 = value;

            // Translations blend linearly too: with weights (0.75, 0.25, 0, 0) and M41 values 4
            // and 8 in the first two bones, v_41 = 0.75*4 + 0.25*8 = 5.
            value = m1.M41 * weight1;
            value += m2.M41 * weight2;
            value += m3.M41 * weight3;
            value += m4.M41 * weight4;
            float v_41 = value;

            value = m1.M42 * weight1;
            value += m2.M42 * weight2;
            value += m3.M42 * weight3;
            value += m4.M42 * weight4;
            float v_42 = value;

            value = m1.M43 * weight1;
            value += m2.M43 * weight2;
            value += m3.M43 * weight3;
            value += m4.M43 * weight4;
            float v_43 = value;

            // The fourth column is written as 0, 0, 0, 1 rather than blended, which keeps the
            // result affine whatever the source matrices hold in M14, M24, M34 and M44.
            blended = new Matrix();
            blended.M11 = v_11;
            blended.M12 = v_12;
            blended.M13 = v_13;
            blended.M14 = 0f;
            blended.M21 = v_21;
            blended.M22 = v_22;
            blended.M23 = v_23;
            blended.M24 = 0f;
            blended.M31 = v_31;
            blended.M32 = v_32;
            blended.M33 = v_33;
            blended.M34 = 0f;
            blended.M41 = v_41;
            blended.M42 = v_42;
            blended.M43 = v_43;
            blended.M44 = 1f;
        }
    }
}
