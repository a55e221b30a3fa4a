/*
 * Gathers stateless static helpers: device memory queries through DeviceExtendedProperties,
 * assignment of one effect to every part of a Model, 2D and 3D vector and angle math, filtering
 * and wrapping of text against a SpriteFont, and AES encryption of strings to Base64 and back. The
 * only shared values are three constant property keys, and no method needs another to be called
 * first. EncryptString and DecryptString round-trip only with the same password and salt.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using System.Security.Cryptography;
using Microsoft.Phone.Info;
using Dalderel.Core;

namespace Dalderel
{
    public static class Tools
    {
        private const string totalMemory = "DeviceTotalMemory";
        private const string currentMemory = "ApplicationCurrentMemoryUsage";
        private const string peakMemory = "ApplicationPeakMemoryUsage";

        public static bool IsLowMemoryDevice()
        {
            try
            {
                // The limit is 1024*1024*256 = 268435456. A device reporting exactly that value
                // counts as low-memory, because the test is strictly greater.
                if ((long)DeviceExtendedProperties.GetValue(totalMemory) > (1024 * 1024 * 256))
                    return false;
                else
                    return true;
            }
            catch (Exception)
            {
                // Any failure, such as a missing property or a value that does not unbox to long,
                // is reported as a low-memory device.
                return true;
            }
        }

        /// <summary>
        /// Every part of every mesh receives the same effect instance, so a parameter change on it
        /// affects the whole model. A null model or effect leaves the model untouched.
        /// </summary>
        public static void SetEffect(Model model, Effect effect)
        {
            if (model != null && effect != null)
            {
                foreach (ModelMesh mesh in model.Meshes)
                {
                    foreach (ModelMeshPart meshPart in mesh.MeshParts)
                    {
                        meshPart.Effect = effect;
                    }
                }
            }
        }

        public static void SetDefaultEffect(Model model, GraphicsDevice graphicsDevice)
        {
            if (model != null && graphicsDevice != null)
            {
                BasicEffect defaultEffect = new BasicEffect(graphicsDevice);
                defaultEffect.EnableDefaultLighting();

                foreach (ModelMesh mesh in model.Meshes)
                {
                    foreach (ModelMeshPart meshPart in mesh.MeshParts)
                    {
                        meshPart.Effect = defaultEffect;
                    }
                }
            }
        }

        public static Rectangle GetRectangleOffset(Rectangle rectangle, Vector2 offset)
        {
            // Rectangle is a struct, so only the local copy moves and the caller's value is
            // unchanged. The offset is truncated toward zero, so (2.7, -1.5) moves the rectangle
            // by (2, -1).
            rectangle.Offset((int)offset.X, (int)offset.Y);
            return rectangle;
        }

       

        public static Vector2 PointOnCircle(float fAngle) // angle in radians	
        {
            float fX = (float)Math.Cos(fAngle);
            float fY = (float)Math.Sin(fAngle);

            return new Vector2(fX, fY);
        }

        public static Vector3 PointOnCircleVector3(float fAngle)
        {
            return new Vector3(Tools.PointOnCircle(fAngle), 0f);
        }

        public static bool VectorsAreEqualWithinTolerance(Vector3 sVector1, Vector3 sVector2, float fTolerance)
        {
            // Both vectors are normalized first, so only direction is compared: (2, 0, 0) and (5,
            // 0.1, 0) become (1, 0, 0) and about (0.9998, 0.02, 0), which pass with a tolerance of
            // 0.05.
            sVector1.Normalize();
            sVector2.Normalize();

            Vector3 sDifference = sVector1 - sVector2;

            if (Math.Abs(sDifference.X) <= fTolerance
                && Math.Abs(sDifference.Y) <= fTolerance
                && Math.Abs(sDifference.Z) <= fTolerance)
                return true;
            else
                return false;
        }

        public static bool VectorsAreTheSamePolarity(Vector3 sVector1, Vector3 sVector2)
        {
            // Returns false as soon as any axis has one strictly positive and one strictly
            // negative component. A zero on either side never conflicts, so (1, 0, -2) and (3, -5,
            // -1) give true.
            if (!(sVector1.X > 0 && sVector2.X < 0))
                if (!(sVector1.X < 0 && sVector2.X > 0))
                    if (!(sVector1.Y > 0 && sVector2.Y < 0))
                        if (!(sVector1.Y < 0 && sVector2.Y > 0))
                            if (!(sVector1.Z > 0 && sVector2.Z < 0))
                                if (!(sVector1.Z < 0 && sVector2.Z > 0))
                                    return true;
                                else
                                    return false;
            return false;
        }

        public static float FindAngleBetweenTwoVectors(Vector2 v1, Vector2 v2)
        {
            if (v1 == v2)
	            return 0;

	        v1.Normalize();
	        v2.Normalize();

	        // Acos yields 0..pi. A NaN, for instance from a dot product rounded just above 1,
	        // stays NaN through the sign multiply and is turned into 0 below.
	        float dif = (float)Math.Acos(Vector2.Dot(v1, v2));
	        if (Math.Abs(dif) < 0.0001)
	            return 0;
	        // Worked case: v1 = (1, 0) and v2 = (0, 1) give acos(0) = pi/2, and Signal returns -1,
	        // so the result is -pi/2.
	        dif *= Signal(v1, v2);
	        if (float.IsNaN(dif)) return 0;
	        return dif;
        }

        public static int Signal (Vector2 v1, Vector2 v2)
        {// retorna o sinal entre 2 vetores
        // The expression is the negated z of the 2D cross product v1 x v2. Parallel or opposite
        // vectors make it 0 and fall through to -1, so opposite vectors give -pi from
        // FindAngleBetweenTwoVectors.
        if (v1.Y * v2.X - v2.Y * v1.X > 0) return 1;
	    
	    return -1;

        }

        public static double GetSignedAngleBetween2DVectors(Vector3 FromVector, Vector3 DestVector, Vector3 DestVectorsRight)
        {
            // Normalize Vector
            FromVector.Normalize();
            DestVector.Normalize();
            DestVectorsRight.Normalize();

            // Get Dot Product
            float a = Vector3.Dot(FromVector, DestVector);
            // The size of the angle comes from the dot with DestVector, and only the sign of the
            // dot with DestVectorsRight is used. A value of exactly 0 keeps the angle positive,
            // giving a range of -pi..pi.
            float b = Vector3.Dot(FromVector, DestVectorsRight);

            // Clamp to prevent NaN error
            a = MathHelper.Clamp(a, -1f, 1f);

            double rad = Math.Acos(a);
            if (b < 0f)
                rad *= -1f;

            return rad;
        }

        public static float UnsignedAngleBetweenTwoV3(Vector3 v1, Vector3 v2)
        {
            v1.Normalize();
            v2.Normalize();

            // The dot product is not clamped, so rounding just past 1 or -1 gives NaN. Otherwise
            // the result lies in 0..pi and carries no sign.
            double dif = (float)Math.Acos(Vector3.Dot(v1, v2));
            return (float)dif;
        }

        public static Matrix LookAt(Vector3 position, Vector3 lookat)
        {
        	Matrix m = Matrix.Identity;
	
	        // Only the rotation rows are set; the translation row stays zero from Matrix.Identity,
	        // so position shapes the direction but is not stored.
	        m.Forward = Vector3.Normalize(lookat - position);
        	
	        // Right comes from Forward x Up and Up is rebuilt from Right x Forward, giving three
	        // orthonormal axes. When lookat lies straight above or below position, this cross
	        // product is the zero vector.
	        m.Right = Vector3.Normalize(Vector3.Cross(m.Forward, Vector3.Up));
        	
	        m.Up = Vector3.Normalize(Vector3.Cross(m.Right, m.Forward));
        	
	        return m;
        }

        public static Vector3 GetRotation(Matrix world)
        {
            // X and Y come from Atan of a ratio, so they fall in -pi/2..pi/2. A zero M11 or M33
            // divides to infinity, making Atan plus or minus pi/2, or to NaN when the numerator is
            // zero too.
            Vector3 r = new Vector3((float)Math.Atan(world.M12 / world.M11), (float)Math.Atan(world.M23 / world.M33), (float)Math.Asin(-world.M13));

            return r;
        }

        public static long GetDeviceTotalAvailableMemory()
    {
        // These three readers do not catch, unlike IsLowMemoryDevice, so a missing property or
        // failed unboxing reaches the caller.
        return (long)Microsoft.Phone.Info.DeviceExtendedProperties.GetValue(totalMemory);
    }

        public static long GetApplicationCurrentMemoryUsage()
    {
        return (long)Microsoft.Phone.Info.DeviceExtendedProperties.GetValue(currentMemory);
    }

        public static long GetApplicationPeakMemoryUsage()
    {
        return (long)Microsoft.Phone.Info.DeviceExtendedProperties.GetValue(peakMemory);
    }

        public static void CloneDirectionalLight(DirectionalLight source, DirectionalLight target)
        {
            target.DiffuseColor = source.DiffuseColor;
            target.Direction = source.Direction;
            target.Enabled = source.Enabled;
            target.SpecularColor = source.SpecularColor;
        }

        public static string GetDrawableString(string s, SpriteFont font)
        {
            if (s == null)
                return null;

            string ret = "";

            if (font == null)
                font = Core.XGame.DefaultFont;

            if (font == null)
                return s;

            for (int i = 0; i < s.Length; i++)
            {
                // Characters the font lacks are dropped, so with a font lacking 'é' the input
                // "héllo" becomes "hllo".
                if (font.Characters.Contains(s[i]))
                    ret += s[i];
            }

            return ret;
        }

        public static string EncryptString(String Str, String Password, String Salt)
        {
            try
            {
                using (var aes = new AesManaged())
                {
                    // A 16-byte AES-128 key is derived from the password and the UTF-8 salt.
                    // Rfc2898DeriveBytes throws for salts under 8 bytes, which ends in the catch
                    // and an empty result.
                    var deriveBytes = new Rfc2898DeriveBytes(Password, Encoding.UTF8.GetBytes(Salt));
                    aes.Key = deriveBytes.GetBytes(16);
                    // The IV is set to the key bytes, so DecryptString repeats the same derivation
                    // and assignment to reverse the output.
                    aes.IV = aes.Key;

                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            byte[] toEncrypt = Encoding.UTF8.GetBytes(Str);
                            cryptoStream.Write(toEncrypt, 0, toEncrypt.Length);
                            // FlushFinalBlock writes the padded last block. ToArray below still
                            // works after disposing the crypto stream closes memoryStream.
                            cryptoStream.FlushFinalBlock();
                        }

                       return Convert.ToBase64String(memoryStream.ToArray());
                    }
                }
            }
            catch
            {
                return "";
            }
        }

        public static string DecryptString(string Str, string Password, string Salt)
        {
            try
            {
                using (var aes = new AesManaged())
                {
                    var deriveBytes = new Rfc2898DeriveBytes(Password, Encoding.UTF8.GetBytes(Salt));
                    aes.Key = deriveBytes.GetBytes(16);
                    aes.IV = aes.Key;

                    using (MemoryStream memoryStream = new MemoryStream())
                    {
                        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, aes.CreateDecryptor(), CryptoStreamMode.Write))
                        {
                            Byte[] toEncrypt = Convert.FromBase64String(Str);
                            cryptoStream.Write(toEncrypt, 0, toEncrypt.Length);
                            // Flush does not complete the last block. The final padded block is
                            // decrypted when the using block disposes cryptoStream, before ToArray
                            // reads the plaintext.
                            cryptoStream.Flush();
                        }

                        Byte[] ret = memoryStream.ToArray();
                        return Encoding.UTF8.GetString(ret, 0, ret.Length);
                    }
                }
            }
            catch
            {
                // Invalid Base64, a wrong key caught by padding checks and a null input all end
                // here as an empty string.
                return "";
            }
        }

        public static string WrapText(SpriteFont spriteFont, string text, float maxLineWidth)
        {
            // Splitting on single spaces keeps empty words from repeated spaces, and a null text
            // throws.
            string[] words = text.Split(' ');
            StringBuilder sb = new StringBuilder();
            float lineWidth = 0f;
            float spaceWidth = spriteFont.MeasureString(" ").X;

            foreach (string word in words)
            {
                Vector2 size = spriteFont.MeasureString(word);

                // Only the word's width is checked, not its trailing space. With maxLineWidth 100,
                // space width 5 and three 40-wide words, the first two fit (lineWidth 45, then 90)
                // and the third starts a new line with lineWidth 45.
                if (lineWidth + size.X < maxLineWidth)
                {
                    sb.Append(word + " ");
                    lineWidth += size.X + spaceWidth;
                }
                else
                {
                    // A word too wide for an empty line still gets its own line, and if it is the
                    // first word the result begins with a newline. Every word, including the last,
                    // is followed by a space.
                    sb.Append("\n" + word + " ");
                    lineWidth = size.X + spaceWidth;
                }
            }

            return sb.ToString();
        }
    }
}
