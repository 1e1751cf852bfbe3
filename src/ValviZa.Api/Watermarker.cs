/*
 * Draws a watermark picture onto the held image. DrawImage scales the picture by ScaleRatio and
 * places it at PositionX and PositionY plus the margin's left and top. With Center, that point is
 * the picture's middle. The picture is blended with Opacity and leaves out TransparentColor.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace ValviZa.Controllers
{
    /// <summary>Where a watermark sits relative to its position: its centre (Center) or its top left corner (TopLeft).</summary>
    public enum WatermarkPosition { TopLeft, Center }

    /// <summary>Draws watermark pictures onto an image (GenerateWateMark's tiles): scaled, see-through, one colour left out.</summary>
    public class Watermarker
    {
        public Watermarker(Image image) { Image = image; }

        public Image Image { get; }
        public WatermarkPosition Position { get; set; }
        public int PositionX { get; set; }
        public int PositionY { get; set; }
        public System.Windows.Forms.Padding Margin { get; set; }
        public float Opacity { get; set; } = 1;
        public Color TransparentColor { get; set; } = Color.Empty;
        public float ScaleRatio { get; set; } = 1;

        public void DrawImage(Image watermark)
        {
            // The size is cut to whole pixels: a 200×100 picture at ScaleRatio 0.5 is drawn
            // 100×50.
            int width = (int)(watermark.Width * ScaleRatio), height = (int)(watermark.Height * ScaleRatio);
            // With Center, PositionX 300, margin left 10 and a width of 100 give x = 300 + 10 - 50
            // = 260.
            int x = PositionX + Margin.Left - (Position == WatermarkPosition.Center ? width / 2 : 0);
            int y = PositionY + Margin.Top - (Position == WatermarkPosition.Center ? height / 2 : 0);
            using (var attributes = new ImageAttributes())
            using (var graphics = Graphics.FromImage(Image))
            {
                // Matrix33 scales only alpha, so Opacity 0.5 halves each pixel's opacity and
                // leaves its colour alone.
                attributes.SetColorMatrix(new ColorMatrix { Matrix33 = Opacity });
                // The same low and high bound hides just that one colour.
                if (!TransparentColor.IsEmpty) attributes.SetColorKey(TransparentColor, TransparentColor);
                graphics.DrawImage(watermark, new Rectangle(x, y, width, height), 0, 0, watermark.Width, watermark.Height, GraphicsUnit.Pixel, attributes);
            }
        }
    }
}
