// Stand-in for zxing.unity (ZXing's Unity binding): BarcodeWriter, writing a barcode as Color32[] pixels through ZXing.Net.
using UnityEngine;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing
{
    public class BarcodeWriter : BarcodeWriter<Color32[]>
    {
        public BarcodeWriter()
        {
            Renderer = new Color32Renderer();
        }
    }

    // Black and white pixels, rows bottom-up as in a Unity texture (the matrix's row 0 is the top).
    internal sealed class Color32Renderer : IBarcodeRenderer<Color32[]>
    {
        static readonly Color32 Black = new Color32(0, 0, 0, 255);
        static readonly Color32 White = new Color32(255, 255, 255, 255);

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content)
        {
            return Render(matrix, format, content, null);
        }

        public Color32[] Render(BitMatrix matrix, BarcodeFormat format, string content, EncodingOptions options)
        {
            int width = matrix.Width, height = matrix.Height;
            var pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
            {
                int row = (height - 1 - y) * width;
                for (int x = 0; x < width; x++) pixels[row + x] = matrix[x, y] ? Black : White;
            }
            return pixels;
        }
    }
}
