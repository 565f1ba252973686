// Stand-in for zxing.unity (ZXing's Unity binding): BarcodeReader, decoding Color32[] pixels through ZXing.Net.
using System;
using UnityEngine;

namespace ZXing
{
    public class BarcodeReader : BarcodeReader<Color32[]>
    {
        public BarcodeReader() : base(null, (Func<Color32[], LuminanceSource>)null, null)
        {
        }

        /// <summary>Decodes pixels whose rows run bottom-up, as a Unity texture's do; null when no barcode is found.</summary>
        public Result Decode(Color32[] rawColor32, int width, int height)
        {
            return Decode(new Color32LuminanceSource(rawColor32, width, height));
        }
    }

    // Luminance (r + 2g + b) / 4, rows turned top-down as ZXing reads them.
    internal sealed class Color32LuminanceSource : BaseLuminanceSource
    {
        internal Color32LuminanceSource(Color32[] pixels, int width, int height) : base(width, height)
        {
            for (int y = 0; y < height; y++)
            {
                int source = (height - 1 - y) * width, target = y * width;
                for (int x = 0; x < width; x++)
                {
                    var c = pixels[source + x];
                    luminances[target + x] = (byte)((c.r + 2 * c.g + c.b) >> 2);
                }
            }
        }

        Color32LuminanceSource(byte[] luminances, int width, int height) : base(luminances, width, height)
        {
        }

        protected override LuminanceSource CreateLuminanceSource(byte[] newLuminances, int width, int height)
        {
            return new Color32LuminanceSource(newLuminances, width, height);
        }
    }
}
