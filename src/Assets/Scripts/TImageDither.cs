/*
 * Reduces a texture's colour and alpha channels to sixteen levels each, using Floyd–Steinberg
 * error diffusion so the lost precision spreads to neighbouring pixels instead of forming bands.
 * The one static method reads every pixel, walks them in array order, and writes them back with
 * SetPixels.
 */
using UnityEngine;

public class TImageDither {




    public TImageDither() { }




    #region Dither

    public static void TextureDither(Texture2D texture) {

        int width = texture.width;
        int height = texture.height;
        Color[] pixels = texture.GetPixels();

        int index = 0;
        // Quantisation takes floor(v*16) steps of 1/15 and clamps the result to 1. For v=0.5 this
        // gives 8/15≈0.533, so the error is about -0.033 and the neighbours are darkened slightly.
        float step = 1.0f / 15.0f;
        // The weights sum to 16/16: 7 to the east, 5 below, 3 below-left and 1 below-right. All of
        // the error goes to pixels that have not yet been visited.
        float w1 = 1.0f / 16.0f;
        float w2 = 3.0f / 16.0f;
        float w3 = 5.0f / 16.0f;
        float w4 = 7.0f / 16.0f;

        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++) {

                float a = pixels[index].a;
                float r = pixels[index].r;
                float g = pixels[index].g;
                float b = pixels[index].b;

                float na = Mathf.Clamp01(Mathf.Floor(a * 16) * step);
                float nr = Mathf.Clamp01(Mathf.Floor(r * 16) * step);
                float ng = Mathf.Clamp01(Mathf.Floor(g * 16) * step);
                float nb = Mathf.Clamp01(Mathf.Floor(b * 16) * step);

                float ea = a - na;
                float er = r - nr;
                float eg = g - ng;
                float eb = b - nb;

                pixels[index].a = na;
                pixels[index].r = nr;
                pixels[index].g = ng;
                pixels[index].b = nb;

                // The indices assume row-major order with width entries per row. index+width is
                // the next row in the array, which in Unity's bottom-up GetPixels order is the row
                // above on screen.
                int index_E = index + 1;
                int index_SW = index + width - 1;
                int index_S = index + width;
                int index_SE = index + width + 1;

                // These guards drop any share that would wrap into another row or run past the
                // array end, so error at the borders is discarded rather than misplaced.
                if (x < width - 1) {
                    pixels[index_E].a += ea * w4;
                    pixels[index_E].r += er * w4;
                    pixels[index_E].g += eg * w4;
                    pixels[index_E].b += eb * w4;
                }
                if (y < height - 1) {
                    pixels[index_S].a += ea * w3;
                    pixels[index_S].r += er * w3;
                    pixels[index_S].g += eg * w3;
                    pixels[index_S].b += eb * w3;

                    if (x > 0) {
                        pixels[index_SW].a += ea * w2;
                        pixels[index_SW].r += er * w2;
                        pixels[index_SW].g += eg * w2;
                        pixels[index_SW].b += eb * w2;
                    }
                    if (x < width - 1) {
                        pixels[index_SE].a += ea * w1;
                        pixels[index_SE].r += er * w1;
                        pixels[index_SE].g += eg * w1;
                        pixels[index_SE].b += eb * w1;
                    }
                }

                index++;
            }

        // Only the CPU-side pixel copy changes here; uploading it with Apply is left to the
        // caller.
        texture.SetPixels(pixels);

    }

    #endregion


}
