/*
 * Cuts a texture into a blocksPerLine by blocksPerLine grid of equal square textures.
 */
using UnityEngine;
 
public static class ImageSlicer
{
    public static Texture2D[,] GetSlices(Texture2D image, int blocksPerLine)
    {
        // This uses integer division: a 512x300 image with 3 per line gives 100-pixel squares and
        // leaves the extra width unused. A zero blocksPerLine throws.
        var size = Mathf.Min(image.width, image.height) / blocksPerLine;
        var slices = new Texture2D[blocksPerLine, blocksPerLine];
        
        for (int y = 0; y < blocksPerLine; y++)
        {
            for (int x = 0; x < blocksPerLine; x++)
            {
                var slice = new Texture2D(size, size);
                slice.wrapMode = TextureWrapMode.Clamp;
                slice.SetPixels(image.GetPixels(x * size, y * size, size, size));
                slice.Apply();
                
                slices[x, y] = slice;
            }
        }

        return slices;
    }
}
