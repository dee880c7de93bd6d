using System;
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace FireFormPDF
{
    /// <summary>
    /// Fills copies of a PDF template's form fields. Each ApplyDataToPage adds one filled,
    /// flattened copy of the template's page(s); Save writes all copies as one PDF and SaveToFiles
    /// writes each copy to a file of its own.
    /// </summary>
    public class Generate
    {
        private readonly byte[] _template;
        private readonly bool _isDraft;
        private readonly bool _white;
        private readonly List<byte[]> _copies = new List<byte[]>();

        /// <param name="template">The template PDF with its AcroForm fields.</param>
        /// <param name="isDraft">Stamps "DRAFT" on every page.</param>
        /// <param name="white">Keeps the template's own art, for white paper; otherwise only the
        /// values are printed, for pre-printed stock.</param>
        public Generate(Stream template, bool isDraft, bool white)
        {
            using (var buffer = new MemoryStream())
            {
                template.CopyTo(buffer);
                _template = buffer.ToArray();
            }
            _isDraft = isDraft;
            _white = white;
        }

        /// <summary>
        /// Adds one filled copy of the template. Fields are matched by their exact names; names
        /// the template lacks are skipped.
        /// </summary>
        public void ApplyDataToPage(List<FieldData> fields)
        {
            var reader = new PdfReader(_template);
            if (!_white)
            {
                for (int page = 1; page <= reader.NumberOfPages; page++)
                {
                    reader.SetPageContent(page, new byte[0]);
                }
            }
            using (var output = new MemoryStream())
            {
                var stamper = new PdfStamper(reader, output);
                var form = stamper.AcroFields;
                foreach (var field in fields)
                {
                    if (form.GetFieldItem(field.Name) == null) { continue; }
                    switch (field)
                    {
                        case FieldDataBool tick when tick.Value == true:
                            form.SetField(field.Name, Array.Find(form.GetAppearanceStates(field.Name), state => state != "Off"));
                            break;
                        case FieldDataDecimal amount:
                            form.SetField(field.Name, amount.Text);
                            break;
                        case FieldDataString text:
                            form.SetField(field.Name, text.Value ?? "");
                            break;
                    }
                }
                stamper.FormFlattening = true;
                if (_isDraft)
                {
                    StampDraft(stamper, reader.NumberOfPages);
                }
                stamper.Close();
                _copies.Add(output.ToArray());
            }
            reader.Close();
        }

        private static void StampDraft(PdfStamper stamper, int pages)
        {
            var font = BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, BaseFont.WINANSI, false);
            for (int page = 1; page <= pages; page++)
            {
                var size = stamper.Reader.GetPageSize(page);
                var over = stamper.GetOverContent(page);
                over.BeginText();
                over.SetFontAndSize(font, 96);
                over.SetGrayFill(0.75f);
                over.ShowTextAligned(Element.ALIGN_CENTER, "DRAFT", size.Width / 2, size.Height / 2, 45);
                over.EndText();
            }
        }

        /// <summary>Writes every copy, in order, as one PDF.</summary>
        public void Save(string path)
        {
            using (var file = new FileStream(path, FileMode.Create))
            {
                var document = new Document();
                var copy = new PdfCopy(document, file);
                document.Open();
                foreach (var bytes in _copies)
                {
                    var reader = new PdfReader(bytes);
                    // The copies are flattened, so the form dictionary left in them is empty;
                    // a copy that keeps it points to a form it never writes.
                    reader.Catalog.Remove(PdfName.Acroform);
                    for (int page = 1; page <= reader.NumberOfPages; page++)
                    {
                        copy.AddPage(copy.GetImportedPage(reader, page));
                    }
                    copy.FreeReader(reader);
                    reader.Close();
                }
                document.Close();
            }
        }

        /// <summary>Writes each copy to a temporary PDF of its own and returns the paths in order.</summary>
        public List<string> SaveToFiles()
        {
            var paths = new List<string>();
            foreach (var bytes in _copies)
            {
                string path = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.pdf");
                File.WriteAllBytes(path, bytes);
                paths.Add(path);
            }
            return paths;
        }
    }
}
