/*
 * Extensions on XNA models, textures and lists: give every mesh part of a model one effect, build
 * the sphere that bounds all of a model's meshes, shuffle a list, and take a texture from a lower
 * mip level (the texture-quality setting).
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Dalderel
{
    public static class XExtensions
    {
        public static void SetEffect(this Model model, Effect effect)
        {
            Tools.SetEffect(model, effect);
        }

        /// <summary>
        /// Merges the bounding spheres of all meshes, each placed by its bone's absolute transform.
        /// </summary>
        public static BoundingSphere BuildBoundingSphere(this Model model)
        {
            var transforms = new Matrix[model.Bones.Count];
            model.CopyAbsoluteBoneTransformsTo(transforms);
            BoundingSphere? sphere = null;
            foreach (ModelMesh mesh in model.Meshes)
            {
                var meshSphere = mesh.BoundingSphere.Transform(transforms[mesh.ParentBone.Index]);
                sphere = sphere.HasValue ? BoundingSphere.CreateMerged(sphere.Value, meshSphere) : meshSphere;
            }
            return sphere ?? new BoundingSphere();
        }

        /// <summary>
        /// Puts the items in a random order.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list)
        {
            var random = new System.Random();
            for (int i = list.Count - 1; i > 0; i--)
            {
                int j = random.Next(i + 1);
                T item = list[i];
                list[i] = list[j];
                list[j] = item;
            }
        }

        public static Texture2D GetLevel(this Texture2D texture, GraphicsDevice device, bool mipMap, int level)
        {
            return texture.GetLevel(device, mipMap, level, false);
        }

        /// <summary>
        /// Returns a new texture made of the given mip level (the last one where the texture has fewer)
        /// and, with mipMap, of the levels below it.
        /// </summary>
        public static Texture2D GetLevel(this Texture2D texture, GraphicsDevice device, bool mipMap, int level, bool disposeSource)
        {
            level = MathHelper.Clamp(level, 0, texture.LevelCount - 1);
            int width = System.Math.Max(1, texture.Width >> level);
            int height = System.Math.Max(1, texture.Height >> level);
            var result = new Texture2D(device, width, height, mipMap && texture.LevelCount > level + 1, SurfaceFormat.Color);
            for (int i = 0; i < result.LevelCount; i++)
            {
                var data = new Color[System.Math.Max(1, width >> i) * System.Math.Max(1, height >> i)];
                texture.GetData(level + i, null, data, 0, data.Length);
                result.SetData(i, null, data, 0, data.Length);
            }
            if (disposeSource)
                texture.Dispose();
            return result;
        }
    }
}
