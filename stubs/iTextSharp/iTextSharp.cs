// Stand-in for iTextSharp 5: only the members that GenerateWateMark.cs calls (stamping a picture on every page of a
// PDF), in their namespaces, handing on to PDFsharp. Coordinates are iText's: points from the page's lower left corner.
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf.IO;

namespace iTextSharp.text
{
    public class Rectangle
    {
        public Rectangle(float width, float height) { Width = width; Height = height; }
        public float Width { get; }
        public float Height { get; }
    }

    /// <summary>A new document: only its page size (A4) is read.</summary>
    public class Document
    {
        public Rectangle PageSize { get; } = new Rectangle(595, 842);
    }

    /// <summary>A picture to place: its size is its pixels as points until ScaleToFit.</summary>
    public class Image
    {
        internal byte[] Data;
        internal float X, Y;

        public float ScaledWidth { get; private set; }
        public float ScaledHeight { get; private set; }

        public static Image GetInstance(System.Drawing.Image image, System.Drawing.Imaging.ImageFormat format)
        {
            using (var stream = new MemoryStream())
            {
                image.Save(stream, format);
                return new Image { Data = stream.ToArray(), ScaledWidth = image.Width, ScaledHeight = image.Height };
            }
        }

        public void SetAbsolutePosition(float x, float y) { X = x; Y = y; }

        /// <summary>Scales to the largest size within the box, keeping the proportions.</summary>
        public void ScaleToFit(float width, float height)
        {
            float scale = System.Math.Min(width / ScaledWidth, height / ScaledHeight);
            ScaledWidth *= scale;
            ScaledHeight *= scale;
        }
    }
}

namespace iTextSharp.text.pdf
{
    public class PdfReader
    {
        internal readonly PdfSharp.Pdf.PdfDocument Document;

        public PdfReader(string path) { Document = PdfSharp.Pdf.IO.PdfReader.Open(path, PdfDocumentOpenMode.Modify); }

        public int NumberOfPages => Document.PageCount;

        public void Close() { Document.Dispose(); }
    }

    /// <summary>Draws over the reader's pages and writes the result to the output at Close.</summary>
    public class PdfStamper
    {
        private readonly PdfReader reader;
        private readonly Stream output;

        public PdfStamper(PdfReader reader, Stream output) { this.reader = reader; this.output = output; }

        public bool FormFlattening { get; set; }

        public PdfContentByte GetOverContent(int pageNumber) { return new PdfContentByte(reader.Document.Pages[pageNumber - 1]); }

        public void Close()
        {
            if (FormFlattening && reader.Document.Internals.Catalog.Elements.ContainsKey("/AcroForm")) reader.Document.Flatten();
            reader.Document.Save(output, true);
        }
    }

    public class PdfContentByte
    {
        private readonly PdfSharp.Pdf.PdfPage page;

        internal PdfContentByte(PdfSharp.Pdf.PdfPage page) { this.page = page; }

        public void AddImage(Image image)
        {
            using (var graphics = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
            using (var picture = XImage.FromStream(new MemoryStream(image.Data)))
                graphics.DrawImage(picture, image.X, page.Height.Point - image.Y - image.ScaledHeight, image.ScaledWidth, image.ScaledHeight);
        }
    }
}
