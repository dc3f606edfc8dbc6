using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ImageTests : TestEnv
    {
        /// <summary>
        /// ARGB32 with no mipmaps, so SetPixels32 must be given exactly w*h pixels, in rows from
        /// the bottom.
        /// </summary>
        private static Texture2D Texture(int w, int h, Color32[] pixels)
        {
            Texture2D t = new Texture2D(w, h, TextureFormat.ARGB32, false);
            t.SetPixels32(pixels);
            return t;
        }

        private static Color32 Red(byte r)
        {
            return new Color32 { r = r, g = 0, b = 0, a = 255 };
        }

        [Fact]
        public void DitherLeavesEveryChannelOnAFifteenthStep()
        {
            // A fixed seed keeps the random input the same on every run.
            Random rnd = new Random(7);
            Color32[] pixels = new Color32[16 * 16];
            for (int i = 0; i < pixels.Length; i++)
            {
                byte[] c = new byte[4];
                rnd.NextBytes(c);
                pixels[i] = new Color32 { r = c[0], g = c[1], b = c[2], a = c[3] };
            }
            Texture2D t = Texture(16, 16, pixels);

            // The dither works in place, so the assertion reads the same texture back.
            TImageDither.TextureDither(t);

            // k/15 is k*17 in a byte
            Assert.All(t.GetPixels32(), p => Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { p.r % 17, p.g % 17, p.b % 17, p.a % 17 }));
        }

        [Fact]
        public void DitherCarriesTheErrorRightSevenAndDownFiveSixteenths()
        {
            // (0,0) = 15/255 floors to 0, error e ~ 0.059. Alone, the right (10/255) and lower (12/255)
            // neighbours floor to 0 too; with 7/16 e and 5/16 e they pass 1/16 and become 1/15,
            // while 5/16 e and 3/16 e would not be enough.
            Func<byte, Texture2D> make = first => Texture(2, 2, new[] { Red(first), Red(10), Red(12), Red(0) });
            Texture2D carried = make(15);
            // The control's first pixel is 0, which leaves no error to carry. Any rise of the
            // neighbours in `carried` therefore comes only from the carried error.
            Texture2D control = make(0);

            TImageDither.TextureDither(carried);
            TImageDither.TextureDither(control);

            // pixels run row by row: [1] is right of [0], [2] below it
            Assert.Equal(new byte[] { 0, 17, 17 }, carried.GetPixels32().Take(3).Select(p => p.r).ToArray());
            // Without the carried error, 10/255 and 12/255 both floor to 0.
            Assert.Equal(new byte[] { 0, 0, 0 }, control.GetPixels32().Take(3).Select(p => p.r).ToArray());
        }
    }
}
