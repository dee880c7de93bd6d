/*
 * Prints the W-2s from ThreeW2s through every print class that carries a PrintAttribute and reads
 * the PDF back with PdfPages. It checks which slot of which page each form lands in, slot
 * defaults, same-recipient mode, and draft and pre-printed output. Print classes are found by name
 * in the W_2 assembly and created by reflection. Their static FORMS_PER_PAGE and RESOURCE_NAME
 * fields give the number of slots per page and the template that names the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using FireFormData.Forms2026;
using FireFormInterfaces;
using FireFormPDF;
using Xunit;

namespace FireForm.Tests
{
    public class PdfTests
    {
        /// <summary>
        /// Yields one theory case per print class, sorted by name so the cases keep a stable order.
        /// </summary>
        public static IEnumerable<object[]> PrintClasses() =>
            typeof(W_2).Assembly.GetTypes().Where(t => t.GetCustomAttributes<PrintAttribute>().Any()).OrderBy(t => t.Name).Select(t => new object[] { t.Name });

        /// <summary>
        /// Single throws unless exactly one type has that short name.
        /// </summary>
        private static Type PrintClass(string name) => typeof(W_2).Assembly.GetTypes().Single(t => t.Name == name);

        private static PdfPages PrintToPDF(string printClass, List<object> forms, PrintParameters parameters)
        {
            var type = PrintClass(printClass);
            var print = (IPrint)Activator.CreateInstance(type);
            // PdfPages.Read copies the stream into memory before the using block disposes it.
            using (var pdf = print.PrintToPDF(forms, parameters))
            {
                return PdfPages.Read(pdf, (string)type.GetField("RESOURCE_NAME").GetValue(null));
            }
        }

        private static List<object> ThreeW2s()
        {
            var second = Forms.Valid(2, "Tremblay");
            // The second form differs from the others in a flag each way and in a wage with one
            // decimal, so its slot can be told from the first form's.
            second.Retirement_plan_ = false;
            second.Statutory_employee_ = true;
            second.Wages_tips_other_ = 42000.5M;
            return new List<object> { Forms.Valid(1, "Public"), second, Forms.Valid(3, "Smith") };
        }

        [Theory]
        [MemberData(nameof(PrintClasses))]
        public void EveryLayoutWritesTheW2sIntoTheSlotsOfItsPages(string printClass)
        {
            int slots = (int)PrintClass(printClass).GetField("FORMS_PER_PAGE").GetValue(null);

            var pages = PrintToPDF(printClass, ThreeW2s(), new PrintParameters());

            string title = PrintClass(printClass).GetCustomAttribute<PrintAttribute>().FileName.Replace(".pdf", "");
            Assert.All(pages.PageText, text => Assert.Contains(title, text));
            // Layouts without slots print one page per form, carrying only their title text.
            if (slots == 0)
            {
                Assert.Equal(3, pages.Fields.Count);
                Assert.All(pages.Fields, fields => Assert.Empty(fields));
                return;
            }
            // Ceiling of 3 / slots: one slot gives 3 pages, two give 2, four give 1.
            Assert.Equal((3 + slots - 1) / slots, pages.Fields.Count);
            var first = pages.Fields[0];
            Assert.Equal("Public", first["Employees_last_name_#1"]);
            Assert.Equal("12-3456788", first["Employer_ID_number_#1"]);
            // Amounts print with two decimals. An unticked box draws no text, so its name is
            // missing from the page's fields.
            Assert.Equal("50000.00", first["Wages_tips_other_#1"]);
            Assert.Equal("1234.50", first["12_amt_a_#1"]);
            Assert.Equal("tick", first["Retirement_plan_#1"]);
            Assert.False(first.ContainsKey("Statutory_employee_#1"));
            Assert.Equal("Springfield, IL 62701", first["Employers_City_State_Zip_#1"]);
            // The second form sits on page 1 / slots in slot 1 % slots + 1: with one slot that is
            // page 1, slot #1, otherwise page 0, slot #2. The third follows the same way; with
            // four slots it lands on page 0, slot #3.
            var second = pages.Fields[1 / slots];
            string slot = $"#{1 % slots + 1}";
            Assert.Equal("Tremblay", second["Employees_last_name_" + slot]);
            Assert.Equal("42000.50", second["Wages_tips_other_" + slot]);
            Assert.Equal("tick", second["Statutory_employee_" + slot]);
            Assert.False(second.ContainsKey("Retirement_plan_" + slot));
            Assert.Equal("Smith", pages.Fields[2 / slots][$"Employees_last_name_#{2 % slots + 1}"]);
        }

        [Fact]
        public void SequentialPagesCloseWhenFullAndTakeEachSlotsDefaults()
        {
            var parameters = new PrintParameters { DefaultData = { new FieldDataString { Name = "Employers_address_2_#2", Value = "SUITE 2" } } };

            var pages = PrintToPDF("Print_5201_W2A_2026_Output", ThreeW2s(), parameters);

            // Two slots per page here, so the third form starts a second page. The slot-2 default
            // appears only where slot 2 holds a form.
            Assert.Equal(2, pages.Fields.Count);
            Assert.Equal("Public", pages.Fields[0]["Employees_last_name_#1"]);
            Assert.Equal("Tremblay", pages.Fields[0]["Employees_last_name_#2"]);
            Assert.Equal("SUITE 2", pages.Fields[0]["Employers_address_2_#2"]);
            Assert.Equal("Smith", pages.Fields[1]["Employees_last_name_#1"]);
            Assert.False(pages.Fields[1].ContainsKey("Employees_last_name_#2"));
            Assert.False(pages.Fields[1].ContainsKey("Employers_address_2_#2"));
        }

        [Fact]
        public void SameRecipientModeRepeatsEachW2InEverySlotOfItsOwnPage()
        {
            var parameters = new PrintParameters
            {
                FormKind = PrintParameters.FormKindEnum.SameRecipientPerPage,
                DefaultData = { new FieldDataString { Name = "Employers_address_2_#3", Value = "SUITE 3" } },
            };

            var pages = PrintToPDF("Print_5205_W2_2026_Output", ThreeW2s(), parameters);

            Assert.Equal(3, pages.Fields.Count);
            // Each form fills all four slots of its own page, and the slot-3 default shows on
            // every page.
            foreach (var (page, lastName) in new[] { (0, "Public"), (1, "Tremblay"), (2, "Smith") })
            {
                for (int slot = 1; slot <= 4; slot++)
                {
                    Assert.Equal(lastName, pages.Fields[page][$"Employees_last_name_#{slot}"]);
                }
                Assert.Equal("SUITE 3", pages.Fields[page]["Employers_address_2_#3"]);
            }
        }

        [Fact]
        public void DraftIsStampedAndPrePrintedStockGetsOnlyTheValues()
        {
            var forms = new List<object> { Forms.Valid() };

            var draft = PrintToPDF("PrintW2_Copy1_2026_FrVwing", forms, new PrintParameters { IsDraft = true });
            var prePrinted = PrintToPDF("PrintW2_Copy1_2026_FrVwing", forms, new PrintParameters { PrintType = PrintParameters.PrintTypeEnum.PrePrinted });

            Assert.Contains("DRAFT", draft.PageText[0]);
            Assert.Contains("W2_Copy1-2026-FrVwing", draft.PageText[0]);
            // On pre-printed stock the page's own content has no text, not even the title, yet the
            // field values are still drawn.
            Assert.Equal("", prePrinted.PageText[0]);
            Assert.Equal("Public", prePrinted.Fields[0]["Employees_last_name_#1"]);
        }

        [Fact]
        public void AListWithoutW2sIsRefused()
        {
            var print = new FireFormPDF.Forms2026.Print_5202_W2B_2026_Output();

            // A list holding nothing that is a W_2 is refused with a plain Exception.
            var error = Assert.Throws<Exception>(() => print.PrintToPDF(new List<object> { "not a W-2" }, new PrintParameters()));

            Assert.Equal("No printable forms found", error.Message);
        }
    }
}
