using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace ValviZa.Api
{
    /// <summary>
    /// Binds a model from a multipart/form-data body (a report upload): each form field sets the property of its name, and
    /// the file part's name sets FileName. The file itself stays in the request for HttpContext.Current.Request.Files.
    /// </summary>
    public class MultipartFormFormatter : MediaTypeFormatter
    {
        public MultipartFormFormatter()
        {
            SupportedMediaTypes.Add(new MediaTypeHeaderValue("multipart/form-data"));
        }

        public override bool CanReadType(Type type) { return true; }

        public override bool CanWriteType(Type type) { return false; }

        public override async Task<object> ReadFromStreamAsync(Type type, Stream readStream, HttpContent content, IFormatterLogger formatterLogger)
        {
            var form = new JObject();
            var body = new StreamContent(readStream);
            body.Headers.ContentType = content.Headers.ContentType;
            foreach (var part in (await body.ReadAsMultipartAsync()).Contents)
            {
                var disposition = part.Headers.ContentDisposition;
                if (disposition?.FileName != null) form["FileName"] = Path.GetFileName(disposition.FileName.Trim('"'));
                else if (disposition?.Name != null) form[disposition.Name.Trim('"')] = await part.ReadAsStringAsync();
            }
            if (readStream.CanSeek) readStream.Position = 0;
            return form.ToObject(type);
        }
    }
}
