/*
 * Adds a watermark to base64-encoded content and returns it re-encoded behind the caller's prefix
 * as "prefix,payload". For images, the configured watermark picture is tiled in a grid over the
 * decoded image, and the result is saved as JPEG or PNG according to the prefix. For PDFs, the
 * bytes go to a temporary file and are stamped page by page with iTextSharp into a second
 * temporary file; that file is read back, and both files are deleted on success. Both paths
 * resolve appSettings paths through HttpContext.Current, so they need a live web request. A third
 * method guesses a file type from the first five base64 characters.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;
using System.Configuration;
using FileLogger;

namespace ValviZa.Controllers
    {

    public class GenerateWateMark
        {

        /// <summary>
        /// Shared logger; only the PDF path writes to it, when stamping fails.
        /// </summary>
        FileLogger.FileLogger loger = FileLogger.FileLogger.SingleInstance;
        /// <summary>
        /// Apply watermark on base 64 image
        /// </summary>
        /// <param name="base64String">Base64 content of the image</param>
        /// <returns></returns>

        public string Base64StringToImage(string base64String, string fileExtension, int enterprisePartnerID)
            {
            string watermarkedBase64String = string.Empty;
            // base64String must be the bare payload with no "data:...," header, because the header
            // arrives separately in fileExtension and is re-attached at the end; invalid base64
            // throws FormatException.
            byte[] imageBytes = Convert.FromBase64String(base64String);

            MemoryStream ms = new MemoryStream(imageBytes, 0, imageBytes.Length);
            // Rewriting the same bytes over the buffer leaves the content unchanged but moves the
            // stream position to the end.
            ms.Write(imageBytes, 0, imageBytes.Length);
            // GDI+ requires the source stream to stay open for as long as the image is in use.
            var originalImage = System.Drawing.Image.FromStream(ms);

            using (Image image = originalImage)
                {
                using Image waterImage = Image.FromFile(HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["MailTemplateFolder"] + ConfigurationManager.AppSettings["WaterMarkImageName"]));

                // Initialize a Watermarker object with the Image...
                Watermarker wm = new Watermarker(image);
                // Rows step by 121 px and columns by 401 px from 0, so a 1000x500 image gets i =
                // 0,121,242,363,484 and j = 0,401,802: 15 stamps.
                for (int i = 0; i < image.Height; i = i + 121)
                    {
                    for (int j = 0; j < image.Width; j = j + 401)
                        {
                        // Position the watermark.
                        wm.Position = WatermarkPosition.Center;
                        wm.PositionX = j;
                        wm.PositionY = i;

                        // Offset the watermark position if needed.
                        wm.Margin = new System.Windows.Forms.Padding(20);

                        // Set the opacity level for the watermark.
                        wm.Opacity = float.Parse(ConfigurationManager.AppSettings["WaterMarkOpacity"]);

                        // Optionally, clear the background of it.
                        wm.TransparentColor = Color.White;

                        wm.ScaleRatio = float.Parse(ConfigurationManager.AppSettings["WaterMarkScaleRatio"]);

                        wm.DrawImage(waterImage);
                        }
                    }


                // Get a copy of the bitmap from Watermarker.
                using Bitmap bitmap = new Bitmap(image.Width, image.Height);
                using Graphics graphics = Graphics.FromImage(bitmap);
                // The watermarked result is copied onto a fresh bitmap of the original size before
                // encoding.
                graphics.DrawImage(wm.Image, new Point(0, 0));

                string fileExt = "";

                MemoryStream productImage = new MemoryStream();
                // Only these exact prefixes produce output. Any other prefix, such as a GIF
                // header, leaves the stream empty, so the result is just the prefix plus a comma.
                if (fileExtension == "data:image/jpg;base64" || fileExtension == "data:image/jpeg;base64")
                    {
                    fileExt = "jpg";
                    bitmap.Save(productImage, ImageFormat.Jpeg);
                    }

                else if (fileExtension == "data:image/png;base64")
                    {
                    fileExt = "png";
                    bitmap.Save(productImage, ImageFormat.Png);
                    }

                byte[] productImageBytes = productImage.ToArray();
                watermarkedBase64String = fileExtension + "," + Convert.ToBase64String(productImageBytes);


                return watermarkedBase64String;

                }
            }

        /// <summary>
        /// Returns the stamped PDF as "fileExtension,base64", or an empty string if any step
        /// throws.
        /// </summary>
        public string Base64StringToPdf(string base64String, string fileExtension, int enterprisePartnerID)
            {
            string strfinalFile = "";
            byte[] imageBytes = Convert.FromBase64String(base64String);

            string inputFilePath = System.Web.HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["MailTemplateFolder"] + "\\" + BussinessLayer.Common.RandomString(10) + ".pdf");
            string outputFilePath = System.Web.HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["MailTemplateFolder"] + "\\" + BussinessLayer.Common.RandomString(10) + ".pdf");
            try
                {
                // If a file with the generated name already exists, it is not overwritten, and
                // that existing file is what gets stamped.
                if (!File.Exists(inputFilePath))
                    {
                    FileStream outputFile = new FileStream(inputFilePath, FileMode.CreateNew);
                    BinaryWriter writer = new BinaryWriter(outputFile);
                    writer.Write(imageBytes, 0, imageBytes.Length);
                    writer.Close();
                    }

                string pdfTemplate = System.Web.HttpContext.Current.Server.MapPath(ConfigurationManager.AppSettings["MailTemplateFolder"] + ConfigurationManager.AppSettings["WaterMarkImageNamePDF"]);

                // The document is used only for its default A4 size (595x842 pt), so placement
                // ignores the real page sizes.
                iTextSharp.text.Document myDoc = new iTextSharp.text.Document();
                var reader = new iTextSharp.text.pdf.PdfReader(inputFilePath);
                var stamper = new iTextSharp.text.pdf.PdfStamper(reader, new FileStream(outputFilePath,
                    FileMode.Create, FileAccess.Write, FileShare.None));


                using (Bitmap image = new Bitmap(Image.FromFile(pdfTemplate)))
                    {
                    image.MakeTransparent(Color.White);
                    var pdfImage = iTextSharp.text.Image.GetInstance(image, ImageFormat.Png);
                    // For a 200x100 watermark: x = (595-200)/2+75 = 272.5 and y = (842-100)/2 =
                    // 371. ScaleToFit then caps the image at 272.5x371 without moving that anchor.
                    pdfImage.SetAbsolutePosition(((myDoc.PageSize.Width - pdfImage.ScaledWidth) / 2) + 75, ((myDoc.PageSize.Height - pdfImage.ScaledHeight) / 2));
                    pdfImage.ScaleToFit(((myDoc.PageSize.Width - pdfImage.ScaledWidth) / 2) + 75, ((myDoc.PageSize.Height - pdfImage.ScaledHeight) / 2));

                    iTextSharp.text.pdf.PdfContentByte waterimage;
                    // The same positioned image is drawn over the content of every page, numbered
                    // from 1.
                    for (int i = 1; i <= reader.NumberOfPages; i++)
                        {
                        //image water mark
                        waterimage = stamper.GetOverContent(i);
                        waterimage.AddImage(pdfImage);
                        }
                    }
                stamper.FormFlattening = true;
                // Closing the stamper writes and closes the output file; this must happen before
                // it is read back at 140.
                stamper.Close();
                reader.Close();
                if (File.Exists(inputFilePath))
                    {
                    File.Delete(inputFilePath);
                    }

                var watermarkedPdf = File.ReadAllBytes(outputFilePath);

                strfinalFile = fileExtension + "," + Convert.ToBase64String(watermarkedPdf);
                if (File.Exists(outputFilePath))
                    {
                    File.Delete(outputFilePath);
                    }
                }
            catch (Exception ex)
                {
                // Only the message is logged, and any temporary files created before the failure
                // stay on disk.
                loger.LogMessage("PDF Watermark Process Error : -" + ex.Message.ToString(), MessageType.ERROR);
                }
            return strfinalFile;
            }

        /// <summary>
        /// Getting file extension based on initial characters of base64string
        /// </summary>
        /// <param name="base64String"></param>
        /// <returns></returns>
        public string GetFileExtension(string base64String)
            {
            // /9j/ is file signature for imgae/jpg
            // iVBOR is file signature for imgae/png
            // AAAAF is file signature for imgae/mp4
            // JVBER is file signature for imgae/pdf
            // AAABA is file signature for imgae/ico
            // UMFYI is file signature for imgae/rar
            // E1XYD is file signature for imgae/rtf
            // U1PKC is file signature for imgae/txt
            // MQOWM / 77U / M is file signature for imgae/srt if dont commit this bear in mind "srt" file used same signature for "docx"

            string data = base64String.Substring(0, 5);
            // Upper-casing makes the match ignore case, so "/9j/4" matches "/9J/4". A PNG starts
            // with the bytes 0x89 'P' 'N' 'G', which encode to "iVBOR". Input shorter than five
            // characters throws at Substring.
            switch (data.ToUpper())
                {
                case "IVBOR":
                    return "png";
                case "/9J/4":
                    return "jpg";
                case "AAAAF":
                    return "mp4";
                case "JVBER":
                    return "pdf";
                case "AAABA":
                    return "ico";
                case "UMFYI":
                    return "rar";
                case "E1XYD":
                    return "rtf";
                case "U1PKC":
                    return "txt";
                case "MQOWM":
                case "77U/M":
                    // Both prefixes map to "srt".
                    return "srt"; // if dont commit this bear in mind "srt" file used same signature for "docx"
                default:
                    // Any unrecognised prefix yields an empty string rather than an error.
                    return string.Empty;
                }
            }
        }
    }
