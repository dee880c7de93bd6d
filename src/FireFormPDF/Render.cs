using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using iTextSharp.text.pdf;

namespace FireFormPDF
{
    /// <summary>
    /// Sends PDF files to the system printer with `lp`, every page moved and scaled to line up
    /// with pre-printed stock.
    /// </summary>
    public class Render
    {
        private readonly List<string> _files;
        private readonly PointF _offset;
        private readonly SizeF _sizeOffset;

        /// <param name="offset">Points; +X moves the page right, +Y moves it down the paper.</param>
        /// <param name="sizeOffset">Points added to the page's width and height; the page's top
        /// left corner stays in place.</param>
        public Render(List<string> files, PointF offset, SizeF sizeOffset)
        {
            _files = files;
            _offset = offset;
            _sizeOffset = sizeOffset;
        }

        /// <summary>
        /// Prints each page of each file as a PDF of its own; the files and the pages made from
        /// them are removed once printed. A failed `lp` throws.
        /// </summary>
        public void PrintPdf()
        {
            foreach (var file in _files)
            {
                var reader = new PdfReader(file);
                try
                {
                    for (int page = 1; page <= reader.NumberOfPages; page++)
                    {
                        string moved = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.pdf");
                        try
                        {
                            WriteMovedPage(reader, page, moved);
                            SendToPrinter(moved);
                        }
                        finally
                        {
                            File.Delete(moved);
                        }
                    }
                }
                finally
                {
                    reader.Close();
                    File.Delete(file);
                }
            }
        }

        private void WriteMovedPage(PdfReader reader, int page, string path)
        {
            var size = reader.GetPageSize(page);
            float scaleX = (size.Width + _sizeOffset.Width) / size.Width;
            float scaleY = (size.Height + _sizeOffset.Height) / size.Height;
            using (var file = new FileStream(path, FileMode.Create))
            {
                var document = new iTextSharp.text.Document(size);
                var writer = PdfWriter.GetInstance(document, file);
                document.Open();
                // PDF's y axis points up, so the top edge (y = height) is kept at height - offset.Y.
                writer.DirectContent.AddTemplate(writer.GetImportedPage(reader, page),
                    scaleX, 0, 0, scaleY, _offset.X, size.Height - scaleY * size.Height - _offset.Y);
                document.Close();
            }
        }

        private static void SendToPrinter(string path)
        {
            var start = new ProcessStartInfo("lp") { UseShellExecute = false };
            start.ArgumentList.Add(path);
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new Exception($"lp exited with code {process.ExitCode} printing {path}");
                }
            }
        }
    }
}
