/*
 * Checks the Print path end to end. Each job goes to the lp command on PATH, which copies it into
 * the folder named by LP_OUT, and the tests read those copies back as PDFs. xUnit builds a new
 * instance per test, so each test gets its own folder, set in the constructor and cleared and
 * removed in Dispose. Offsets show up in the page's transformation matrix, and field text is
 * searched across all streams of a file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FireFormInterfaces;
using FireFormPDF.Forms2026;
using iTextSharp.text.pdf;
using Xunit;

namespace FireForm.Tests
{
    /// <summary>Runs Print through the printer stand-in (stubs/bin/lp on PATH), which copies what it gets into LP_OUT.</summary>
    public class PrintTests : IDisposable
    {
        private readonly string _printed = Path.Combine(Path.GetTempPath(), $"printed-{Guid.NewGuid()}");

        public PrintTests() => Environment.SetEnvironmentVariable("LP_OUT", _printed);

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("LP_OUT", null);
            if (Directory.Exists(_printed)) { Directory.Delete(_printed, true); }
        }

        [Fact]
        public void EachPageIsPrintedMovedAndScaledByTheOffsets()
        {
            // Units are points on a 612 by 792 page, so 6.12 widens by 1% and -7.92 shortens by
            // 1%.
            var parameters = new PrintParameters { PrePrintedOffset = new PointF(10, 20), PrePrintedSizeOffset = new SizeF(6.12f, -7.92f) };

            new PrintW2_Copy1_2026_FrVwing().Print(new List<object> { Forms.Valid(1, "Public"), Forms.Valid(2, "Tremblay") }, parameters);

            var files = Directory.GetFiles(_printed);
            // Two forms give two files here, one per form.
            Assert.Equal(2, files.Length);
            var names = new List<string>();
            foreach (var file in files)
            {
                var reader = new PdfReader(file);
                var matrix = Regex.Match(Encoding.Latin1.GetString(reader.GetPageContent(1)), @"([-\d.]+) 0 0 ([-\d.]+) ([-\d.]+) ([-\d.]+) cm");
                var numbers = Enumerable.Range(1, 4).Select(i => double.Parse(matrix.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
                // Scaled by 618.12 / 612 and 784.08 / 792 with the top left corner kept (792 - 0.99 * 792),
                // then moved 10 right and 20 down.
                Assert.Equal(new[] { 1.01, 0.99, 10, -12.08 }, numbers.Select(n => Math.Round(n, 2)));
                string all = AllStreams(reader);
                // A name is added once per file it appears in, so the sorted list equals both
                // names only if each lands in exactly one file.
                names.AddRange(new[] { "Public", "Tremblay" }.Where(n => all.Contains($"({n})")));
            }
            Assert.Equal(new[] { "Public", "Tremblay" }, names.OrderBy(n => n));
        }

        /// <summary>
        /// Searches every stream object in the cross-reference table, because flattened field text
        /// sits in form XObjects rather than in the page content.
        /// </summary>
        private static string AllStreams(PdfReader reader) =>
            string.Concat(Enumerable.Range(1, reader.XrefSize - 1).Select(reader.GetPdfObject).OfType<PrStream>()
                .Select(s => Encoding.Latin1.GetString(PdfReader.GetStreamBytes(s))));

        [Fact]
        public void TheHostPrintsOnPrePrintedStockWithThePdfOptions()
        {
            string forms = Repository.File("examples/FireFormHost/w2.json");

            // x offset 10, y offset 20, zero size offsets, on pre-printed stock as a draft.
            Assert.Equal(0, FireFormHost.Program.Main(new[] { "print", forms, "5205-W2-2026-Output.pdf", "10", "20", "0", "0", "pre-printed", "draft" }));
            // An unknown option gives exit code 1, and the single file found below shows it
            // printed nothing.
            Assert.Equal(1, FireFormHost.Program.Main(new[] { "print", forms, "5205-W2-2026-Output.pdf", "10", "20", "0", "0", "glossy" }));

            var reader = new PdfReader(Assert.Single(Directory.GetFiles(_printed)));
            // Zero size offsets leave the scale at 1, and the y offset moves the page down, hence
            // -20.
            Assert.Contains("1 0 0 1 10 -20 cm", Encoding.Latin1.GetString(reader.GetPageContent(1)));
            string all = AllStreams(reader);
            Assert.Contains("(DRAFT)", all);
            Assert.Contains("(Tremblay)", all);
            // Pre-printed output keeps the values and the draft stamp but leaves out the layout's
            // own title text.
            Assert.DoesNotContain("layout 5205-W2-2026-Output", all);

            Directory.Delete(_printed, true);
            Assert.Equal(0, FireFormHost.Program.Main(new[] { "print", forms, "5203-W2CCopy2-2026-Output.pdf", "0", "0", "0", "0", "pre-printed" }));
            string printed = string.Concat(Directory.GetFiles(_printed).Select(file => AllStreams(new PdfReader(file))));
            Assert.Contains("(Tremblay)", printed);
            Assert.DoesNotContain("layout 5203-W2CCopy2-2026-Output", printed);
        }

        [Fact]
        public void AFailingPrinterRaises()
        {
            // A path under /dev/null cannot be created as a folder, so lp exits with a non-zero
            // code.
            Environment.SetEnvironmentVariable("LP_OUT", "/dev/null/cannot-be-made");

            var error = Assert.Throws<Exception>(() => new Print_5202_W2B_2026_Output().Print(new List<object> { Forms.Valid() }, new PrintParameters()));

            Assert.Contains("lp exited with code", error.Message);
        }
    }
}
