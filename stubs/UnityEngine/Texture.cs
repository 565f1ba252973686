// Stand-in for the Unity engine: textures, sprites and the web camera (headless: pixels are kept, PNG and JPEG are real).
using System;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
        public int anisoLevel { get; set; } = 1;
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public float mipMapBias { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    /// <summary>Pixels are kept bottom row first, as in Unity.</summary>
    public class Texture2D : Texture
    {
        internal Color32[] pixels;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            pixels = new Color32[width * height];
        }

        /// <summary>
        /// Does nothing here, while Unity uploads the pixels to the GPU; the pixel reads in this
        /// stub use the array directly, so leaving out the call changes nothing.
        /// </summary>
        public void Apply() { }
        /// <summary>
        /// The format stays as constructed in this stub, while Unity switches the texture to the
        /// format of the decoded image.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try { image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (image == null) return false;
            width = image.Width;
            height = image.Height;
            pixels = new Color32[width * height];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    pixels[y * width + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
                }
            return true;
        }

        byte[] TopDown(int components)
        {
            var data = new byte[width * height * components];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    var p = pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * components;
                    data[i] = p.r; data[i + 1] = p.g; data[i + 2] = p.b;
                    if (components == 4) data[i + 3] = p.a;
                }
            return data;
        }
        public byte[] EncodeToPNG()
        {
            using (var ms = new MemoryStream())
            {
                new ImageWriter().WritePng(TopDown(4), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }
        public byte[] EncodeToJPG() { return EncodeToJPG(75); }
        public byte[] EncodeToJPG(int quality)
        {
            using (var ms = new MemoryStream())
            {
                new ImageWriter().WriteJpg(TopDown(3), width, height, StbImageWriteSharp.ColorComponents.RedGreenBlue, ms, quality);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Coordinates out of range are always clamped here, whatever wrapMode says, while Unity
        /// clamps or repeats according to wrapMode; GetPixelBilinear inherits this.
        /// </summary>
        public Color GetPixel(int x, int y)
        {
            x = Mathf.Clamp(x, 0, width - 1);
            y = Mathf.Clamp(y, 0, height - 1);
            return pixels[y * width + x];
        }
        public Color GetPixelBilinear(float u, float v)
        {
            float fx = u * width - 0.5f, fy = v * height - 0.5f;
            int x = Mathf.FloorToInt(fx), y = Mathf.FloorToInt(fy);
            float tx = fx - x, ty = fy - y;
            var bottom = Color.Lerp(GetPixel(x, y), GetPixel(x + 1, y), tx);
            var top = Color.Lerp(GetPixel(x, y + 1), GetPixel(x + 1, y + 1), tx);
            return Color.Lerp(bottom, top, ty);
        }
        public Color[] GetPixels() { return GetPixels(0, 0, width, height); }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var result = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) result[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return result;
        }
        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }
        public void SetPixels32(Color32[] colors) { Array.Copy(colors, pixels, pixels.Length); }
        /// <summary>Nothing is rendered here, so what is read from the screen is black.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }
        internal override Object CloneAsset()
        {
            var copy = new Texture2D(width, height, format, true) { name = name };
            Array.Copy(pixels, copy.pixels, pixels.Length);
            return copy;
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// The depth argument is ignored in this stub, while Unity uses it to size the depth
        /// buffer.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot is dropped in this stub, while Unity keeps it and reports it through the
        /// sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public struct WebCamDevice
    {
        public string name { get; internal set; }
    }

    /// <summary>The camera sees the picture that HEADLESS_WEBCAM_IMAGE names, as if held in front of it; blank frames without one.</summary>
    public sealed class WebCamTexture : Texture
    {
        readonly Texture2D frame;
        bool playing;
        public WebCamTexture(int requestedWidth, int requestedHeight)
        {
            frame = new Texture2D(requestedWidth, requestedHeight);
            width = requestedWidth;
            height = requestedHeight;
        }
        public static WebCamDevice[] devices { get { return new[] { new WebCamDevice { name = "Headless camera" } }; } }
        public float requestedFPS { get; set; }
        public int videoRotationAngle { get { return 0; } }
        public bool videoVerticallyMirrored { get { return false; } }
        public bool isPlaying { get { return playing; } }
        /// <summary>
        /// True on every frame while playing in this stub, while Unity reports true only on frames
        /// in which the camera delivered a new image.
        /// </summary>
        public bool didUpdateThisFrame { get { return playing; } }
        public void Play()
        {
            playing = true;
            var path = Environment.GetEnvironmentVariable("HEADLESS_WEBCAM_IMAGE");
            if (!string.IsNullOrEmpty(path) && File.Exists(path) && frame.LoadImage(File.ReadAllBytes(path)))
            {
                width = frame.width;
                height = frame.height;
            }
        }
        public void Stop() { playing = false; }
        public Color32[] GetPixels32() { return frame.GetPixels32(); }
    }
}
