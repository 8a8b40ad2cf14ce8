// Stand-in for the Unity engine: textures, sprites, render textures, resources and the drawing calls
// the game's scripts make. Pixels are stored bottom row first, as in Unity; PNG work is handed on to
// BigGustave. Nothing is shown on a screen: the pixels are what is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BigGustave;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal Color[] pixels;

        public int width { get; protected set; }
        public int height { get; protected set; }

        protected void resize(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }

        internal override Object copy()
        {
            Texture t = (Texture)base.copy();
            t.pixels = (Color[])pixels.Clone();
            return t;
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            resize(width, height);
        }

        public Color GetPixel(int x, int y)
        {
            return pixels[y * width + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            pixels[y * width + x] = color;
        }

        public Color[] GetPixels()
        {
            return (Color[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            colors.CopyTo(pixels, 0);
        }

        /// <summary>
        /// Empty here: written pixels are read and drawn at once, while Unity needs Apply before
        /// changes reach drawing.
        /// </summary>
        public void Apply(bool updateMipmaps = true)
        {
        }

        public byte[] EncodeToPNG()
        {
            PngBuilder png = PngBuilder.Create(width, height, true);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color c = GetPixel(x, height - 1 - y);
                    png.SetPixel(new Pixel(toByte(c.r), toByte(c.g), toByte(c.b), toByte(c.a), false), x, y);
                }
            }
            return png.Save();
        }

        /// <summary>Takes the PNG's size.</summary>
        public bool LoadImage(byte[] data)
        {
            Png png = Png.Open(data);
            resize(png.Width, png.Height);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Pixel p = png.GetPixel(x, height - 1 - y);
                    SetPixel(x, y, new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f));
                }
            }
            return true;
        }

        static byte toByte(float f)
        {
            return (byte)MathF.Round(Math.Clamp(f, 0f, 1f) * 255f);
        }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            resize(width, height);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // pivot and pixelsPerUnit are dropped here, unlike Unity, which keeps them on the
            // sprite.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    /// <summary>Shaders are not run.</summary>
    public class Material : Object
    {
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            draw(source, dest, 0, 0, dest.width, dest.height);
        }

        /// <summary>Draws the texture's pixels over the rect of the active render texture, in the
        /// coordinates that GL.LoadPixelMatrix set.</summary>
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat, int pass)
        {
            // mat and pass are ignored, and source pixels replace the target's with alpha copied
            // and nearest-pixel scaling, while Unity draws through the material's shader.
            RenderTexture dest = RenderTexture.active;
            float sx = dest.width / (GL.right - GL.left), sy = dest.height / (GL.top - GL.bottom);
            float x0 = (screenRect.x - GL.left) * sx, x1 = (screenRect.x + screenRect.width - GL.left) * sx;
            float y0 = (screenRect.y - GL.bottom) * sy, y1 = (screenRect.y + screenRect.height - GL.bottom) * sy;
            draw(texture, dest, (int)MathF.Min(x0, x1), (int)MathF.Min(y0, y1), (int)MathF.Abs(x1 - x0), (int)MathF.Abs(y1 - y0));
        }

        static void draw(Texture source, Texture dest, int x, int y, int w, int h)
        {
            for (int j = Math.Max(0, -y); j < h && y + j < dest.height; j++)
            {
                for (int i = Math.Max(0, -x); i < w && x + i < dest.width; i++)
                {
                    dest.pixels[(y + j) * dest.width + x + i] = source.pixels[j * source.height / h * source.width + i * source.width / w];
                }
            }
        }
    }

    public static class GL
    {
        internal static float left, right, bottom, top;
        static Stack<float[]> _matrices = new Stack<float[]>();

        public static void PushMatrix()
        {
            _matrices.Push(new[] { left, right, bottom, top });
        }

        public static void PopMatrix()
        {
            float[] m = _matrices.Pop();
            left = m[0];
            right = m[1];
            bottom = m[2];
            top = m[3];
        }

        public static void LoadPixelMatrix(float left, float right, float bottom, float top)
        {
            GL.left = left;
            GL.right = right;
            GL.bottom = bottom;
            GL.top = top;
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text => Encoding.UTF8.GetString(bytes);
    }

    public static class Resources
    {
        /// <summary>The file Resources/path.* beside the program, as a TextAsset; null when there is none.</summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string[] files = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*") : new string[0];
            return files.Length == 0 ? null : new TextAsset { bytes = File.ReadAllBytes(files[0]) };
        }
    }
}
