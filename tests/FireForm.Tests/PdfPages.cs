using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using FireFormData.Forms2026;
using iTextSharp.text.pdf;

namespace FireForm.Tests
{
    /// <summary>
    /// Reads a filled, flattened PDF back: each flattened field is drawn where the template's field
    /// of that name sat, so the values are named by the print class's own template.
    /// </summary>
    public class PdfPages
    {
        /// <summary>Per page: template field name to the text drawn there ("tick" for a ticked box).</summary>
        public List<Dictionary<string, string>> Fields { get; } = new List<Dictionary<string, string>>();

        /// <summary>Per page: the text of the page's own content (the template's title line, DRAFT).</summary>
        public List<string> PageText { get; } = new List<string>();

        public PdfPages(byte[] pdf, string resourceName)
        {
            var positions = new Dictionary<(float, float), string>();
            using (var template = typeof(W_2).Assembly.GetManifestResourceStream(resourceName))
            {
                var form = new PdfReader(template).AcroFields;
                foreach (var name in form.Fields.Keys)
                {
                    var p = form.GetFieldPositions(name);
                    positions[(Round(p[1]), Round(p[2]))] = name;
                }
            }
            var reader = new PdfReader(pdf);
            for (int page = 1; page <= reader.NumberOfPages; page++)
            {
                string content = Encoding.Latin1.GetString(reader.GetPageContent(page));
                var xobjects = reader.GetPageN(page).GetAsDict(PdfName.Resources).GetAsDict(PdfName.Xobject);
                var fields = new Dictionary<string, string>();
                foreach (Match m in Regex.Matches(content, @"([-\d.]+) ([-\d.]+) cm\s*/(\w+) Do"))
                {
                    var stream = (PrStream)PdfReader.GetPdfObject(xobjects.Get(new PdfName(m.Groups[3].Value)));
                    string drawn = Encoding.Latin1.GetString(PdfReader.GetStreamBytes(stream));
                    var at = (Round(Parse(m.Groups[1].Value)), Round(Parse(m.Groups[2].Value)));
                    string text = drawn.Contains("ZaDb") ? "tick" : Text(drawn);
                    if (positions.TryGetValue(at, out var name) && text.Length > 0) { fields[name] = text; }
                }
                Fields.Add(fields);
                PageText.Add(Text(content));
            }
        }

        public static PdfPages Read(Stream pdf, string resourceName)
        {
            using (var buffer = new MemoryStream())
            {
                pdf.CopyTo(buffer);
                return new PdfPages(buffer.ToArray(), resourceName);
            }
        }

        private static string Text(string content) =>
            string.Concat(Regex.Matches(content, @"\(((?:\\.|[^\\)])*)\)\s*Tj").Select(m => Regex.Replace(m.Groups[1].Value, @"\\(.)", "$1")));

        private static float Parse(string value) => float.Parse(value, CultureInfo.InvariantCulture);

        private static float Round(float value) => (float)System.Math.Round(value, 1);
    }
}
