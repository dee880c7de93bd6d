/*
 * Runs the host's Main as the command line would, with console output captured. It checks the
 * validate output, PDF writing in same-recipient mode, and the exit code for an unknown layout.
 */
using System;
using System.IO;
using Xunit;

namespace FireForm.Tests
{
    public class HostTests
    {
        [Fact]
        public void TheHostFindsTheClassesByTheirAttributesAndRunsTheJobs()
        {
            string forms = Repository.File("examples/FireFormHost/w2.json");
            string pdf = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid()}.pdf");
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                // Exit code 1, because the third form in the example file fails the phone rule.
                Assert.Equal(1, FireFormHost.Program.Main(new[] { "validate", forms }));
                Assert.Equal(0, FireFormHost.Program.Main(new[] { "pdf", forms, "Copy B-W2-2026-Backer_FrVwng.pdf", pdf, "same-recipient" }));
                Assert.Equal(1, FireFormHost.Program.Main(new[] { "pdf", forms, "no-such-layout.pdf", pdf }));
            }
            finally
            {
                // Restored in finally, so a failing assert does not leave later tests writing into
                // the captured writer.
                Console.SetOut(console);
            }

            Assert.Contains("1: valid {  }", output.ToString());
            Assert.Contains("2: valid {  }", output.ToString());
            Assert.Contains("3: invalid { \"Payers_phone_\":\"Please enter a valid Employer Telephone no.\"", output.ToString());
            var pages = new PdfPages(File.ReadAllBytes(pdf), FireFormPDF.Forms2026.PrintCopy_B_W2_2026_Backer_FrVwng.RESOURCE_NAME);
            File.Delete(pdf);
            Assert.Equal(3, pages.Fields.Count);
            Assert.Equal("TREMBLAY", pages.Fields[1]["Employees_last_name_#3"].ToUpperInvariant());
        }
    }
}
