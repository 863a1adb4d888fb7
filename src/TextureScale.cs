/*
 * Scales a texture's pixels to a new size by bilinear sampling and writes them back into the same
 * texture.
 */
using UnityEngine;

public class TextureScale
{
    // Resizes the texture in place; each new pixel mixes the four source pixels around its spot.
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        Color[] pixels = tex.GetPixels();
        int width = tex.width;
        Color[] scaled = new Color[newWidth * newHeight];
        for (int y = 0; y < newHeight; y++)
        {
            float fy = SourceSpot(y, tex.height, newHeight);
            int y0 = (int)fy;
            // Clamped so the last row blends with itself instead of reading past the image.
            int y1 = System.Math.Min(y0 + 1, tex.height - 1);
            for (int x = 0; x < newWidth; x++)
            {
                float fx = SourceSpot(x, width, newWidth);
                int x0 = (int)fx;
                int x1 = System.Math.Min(x0 + 1, width - 1);
                Color low = Color.Lerp(pixels[y0 * width + x0], pixels[y0 * width + x1], fx - x0);
                Color high = Color.Lerp(pixels[y1 * width + x0], pixels[y1 * width + x1], fx - x0);
                scaled[y * newWidth + x] = Color.Lerp(low, high, fy - y0);
            }
        }
        tex.Resize(newWidth, newHeight);
        tex.SetPixels(scaled);
        tex.Apply();
    }

    /// <summary>
    /// Maps new index i onto the source so both end pixels line up with the source edges: from
    /// width 2 to 3, i = 0, 1, 2 give 0, 0.5, 1; a new size of 1 always samples 0.
    /// </summary>
    private static float SourceSpot(int i, int size, int newSize)
    {
        return newSize > 1 ? i * (size - 1f) / (newSize - 1) : 0f;
    }
}
