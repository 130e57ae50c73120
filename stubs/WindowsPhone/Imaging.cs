// Stand-in of the Windows Phone 8 bitmaps, the WriteableBitmapEx calls and the phone's SaveJpeg, handing the
// pixel work to SkiaSharp. The WriteableBitmapEx calls stand in System.Windows, which both of their callers use.
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SkiaSharp;

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        internal SKBitmap Bitmap;

        public int PixelWidth { get { return Bitmap.Width; } }
        public int PixelHeight { get { return Bitmap.Height; } }
        public override string ToString() { return GetType().Name + " " + PixelWidth + "x" + PixelHeight; }
    }

    public class BitmapImage : BitmapSource
    {
        public void SetSource(Stream streamSource)
        {
            Bitmap = SKBitmap.Decode(streamSource) ?? throw new IOException("The picture can't be decoded.");
        }
    }

    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(BitmapSource source) : this(source.Bitmap.Copy()) { }
        internal WriteableBitmap(SKBitmap bitmap) { Bitmap = bitmap; }
    }

    public static class Extensions
    {
        /// <summary>Writes the bitmap as a JPEG of the given size; the orientation is not used.</summary>
        public static void SaveJpeg(this WriteableBitmap wbmp, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            var bitmap = targetWidth == wbmp.PixelWidth && targetHeight == wbmp.PixelHeight ? wbmp : wbmp.Resize(targetWidth, targetHeight, WriteableBitmapExtensions.Interpolation.Bilinear);
            bitmap.Bitmap.Encode(targetStream, SKEncodedImageFormat.Jpeg, quality);
        }
    }
}

namespace System.Windows
{
    public static class WriteableBitmapExtensions
    {
        public enum Interpolation { NearestNeighbor, Bilinear }

        public static WriteableBitmap Clone(this WriteableBitmap bmp)
        {
            return new WriteableBitmap(bmp);
        }

        /// <summary>A new bitmap turned clockwise by the angle, any multiple of 90 degrees, negative too.</summary>
        public static WriteableBitmap Rotate(this WriteableBitmap bmp, int angle)
        {
            var source = bmp.Bitmap;
            var turned = ((angle / 90) % 2 != 0);
            var rotated = new SKBitmap(turned ? source.Height : source.Width, turned ? source.Width : source.Height);
            using (var canvas = new SKCanvas(rotated))
            {
                canvas.Translate(rotated.Width / 2f, rotated.Height / 2f);
                canvas.RotateDegrees(angle);
                canvas.DrawBitmap(source, -source.Width / 2f, -source.Height / 2f);
            }
            return new WriteableBitmap(rotated);
        }

        public static WriteableBitmap Resize(this WriteableBitmap bmp, int width, int height, Interpolation interpolation)
        {
            var quality = interpolation == Interpolation.Bilinear ? SKFilterQuality.Low : SKFilterQuality.None;
            return new WriteableBitmap(bmp.Bitmap.Resize(new SKImageInfo(width, height), quality));
        }

        /// <summary>Draws a one pixel line into the bitmap itself.</summary>
        public static void DrawLine(this WriteableBitmap bmp, int x1, int y1, int x2, int y2, Color color)
        {
            using (var canvas = new SKCanvas(bmp.Bitmap))
            using (var paint = new SKPaint { Color = new SKColor(color.R, color.G, color.B, color.A) })
                canvas.DrawLine(x1, y1, x2, y2, paint);
        }
    }
}
