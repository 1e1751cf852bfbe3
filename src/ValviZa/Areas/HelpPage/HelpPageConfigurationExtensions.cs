/*
 * Keeps help-page samples for each configuration. One dictionary, stored in the configuration's
 * properties under a fixed key, maps a media type name to its sample. TextSample wraps a fixed
 * string.
 */
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Web.Http;

namespace ValviZa.Areas.HelpPage
{
    /// <summary>A fixed text shown as the sample of a media type.</summary>
    public class TextSample
    {
        public TextSample(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public static class HelpPageConfigurationExtensions
    {
        private const string SamplesKey = "HelpPage.MediaTypeSamples";

        /// <summary>Shows <paramref name="sample"/> on every help page for <paramref name="mediaType"/>.</summary>
        public static void SetSampleForMediaType(this HttpConfiguration config, object sample, MediaTypeHeaderValue mediaType)
        {
            // Only the type/subtype is the key, so parameters such as charset are dropped, and a
            // later call for the same type replaces the sample.
            GetSamplesForMediaTypes(config)[mediaType.MediaType] = sample;
        }

        public static IDictionary<string, object> GetSamplesForMediaTypes(this HttpConfiguration config)
        {
            // GetOrAdd creates the dictionary on first use, so setters and readers share one
            // instance.
            return (IDictionary<string, object>)config.Properties.GetOrAdd(SamplesKey, k => new Dictionary<string, object>());
        }
    }
}
