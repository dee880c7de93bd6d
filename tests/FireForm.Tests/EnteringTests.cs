/*
 * Checks what the W_2 setters and the payer and recipient interfaces do to entered text. This
 * covers cutting to field length, upper-casing, deriving the middle initial, and composing the
 * city-state-ZIP lines, which leave out blank parts together with their separators.
 */
using FireFormData.Forms2026;
using FireFormInterfaces;
using Xunit;

namespace FireForm.Tests
{
    public class EnteringTests
    {
        [Fact]
        public void ValuesAreTruncatedUpperCasedAndFormatted()
        {
            var form = new W_2
            {
                Employer_ID_number_ = "12-3456788-EXTRA",
                Employers_state_ = "il",
                Employers_city_ = "Springfield",
                Employers_ZIP_code_ = "62701",
                _12_code_a_ = "ddx",
                Other_a_ = "A DESCRIPTION LONGER THAN SIXTEEN",
            };
            IFireFormPayer payer = form;
            payer.Name = new string('N', 45);
            IFireFormRecipient recipient = form;
            recipient.MiddleName = "Anne";
            recipient.City = "Montreal";
            recipient.State = "qc";
            recipient.PostalCode = "H2X 1Y4";
            recipient.Country = "ca";

            // The EIN keeps its first 11 characters, the box 12 code keeps 2, Other_a_ keeps 16,
            // and the payer name keeps 40 of the 45 given.
            Assert.Equal("12-3456788-", form.Employer_ID_number_);
            Assert.Equal("IL", payer.State);
            Assert.Equal("DD", form._12_code_a_);
            Assert.Equal("A DESCRIPTION LO", form.Other_a_);
            Assert.Equal(new string('N', 40), form.Employers_Name_);
            // MiddleName sets the initial to its first letter only.
            Assert.Equal("A", form.Employees_initial_);
            Assert.Equal("CA", form.Employees_country_);
            Assert.Equal("Springfield, IL 62701", form.Employers_City_State_Zip_);
            // The recipient line adds the country after the ZIP; the payer line has no country.
            Assert.Equal("Montreal, QC H2X 1Y4 CA", form.Employees_City_State_Zip_);
        }

        [Fact]
        public void BlankAddressPartsAreLeftOutWithTheirSeparators()
        {
            var form = new W_2 { Employers_state_ = "IL", Employers_ZIP_code_ = "62701", Employees_city_ = "Springfield", Employees_country_ = null };

            Assert.Equal("IL 62701", form.Employers_City_State_Zip_);
            Assert.Equal("Springfield", form.Employees_City_State_Zip_);
            // With nothing entered the line is empty, and Validate then reports it as a required
            // field.
            Assert.Equal("", new W_2().Employees_City_State_Zip_);
            Assert.Contains("\"Employers_City_State_Zip_\":\"This field is required.\"", new W_2().Validate().Errors);
        }
    }
}
