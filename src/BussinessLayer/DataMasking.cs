using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace DataMasking
{
    /// <summary>The words that uploaded reports must not show: the comma-separated MaskingWords setting.</summary>
    public static class FormMasking
    {
        public static IEnumerable<string> getWords()
        {
            return (ConfigurationManager.AppSettings["MaskingWords"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(w => w.Trim()).Where(w => w.Length > 0);
        }
    }
}
