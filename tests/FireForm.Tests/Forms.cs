/*
 * Provides the baseline W-2 that most tests start from and change in a few fields, and a helper
 * that locates repository files from the test output folder.
 */
using FireFormData.Forms2026;

namespace FireForm.Tests
{
    /// <summary>The W-2s the tests start from.</summary>
    public static class Forms
    {
        /// <summary>A complete W-2 that passes every rule.</summary>
        public static W_2 Valid(long id = 1, string lastName = "Public")
        {
            // The amounts stay inside the rules the validation tests probe: Social Security
            // withheld 3100 is below the 10,918.20 cap and below Box 3, federal 6000 is 12% of Box
            // 1, and the box 12 code has its amount. id and lastName vary so that stored and
            // printed forms can be told apart.
            return new W_2
            {
                Id = id,
                Employer_ID_number_ = "12-3456788",
                Employers_Name_ = "Acme Tools Inc",
                Employers_address_1_ = "100 Main St",
                Employers_city_ = "Springfield",
                Employers_state_ = "IL",
                Employers_ZIP_code_ = "62701",
                Payers_phone_ = "(217) 555-0142",
                Payer_email_ = "payroll@acmetools.com",
                Employers_contact_name_ = "Jane Doe",
                Employee_social_number_ = "123-45-6780",
                Employees_first_name_ = "John",
                Employees_initial_ = "Q",
                Employees_last_name_ = lastName,
                Employees_address_1_ = "22 Elm St",
                Employees_city_ = "Springfield",
                Employees_state_ = "IL",
                Employees_ZIP_code_ = "62704",
                Control_number_ = "A1",
                Wages_tips_other_ = 50000M,
                Federal_tax_withheld_ = 6000M,
                Social_security_wages_ = 50000M,
                Social_security_withheld_ = 3100M,
                Medicare_wages_tips_ = 50000M,
                Medicare_tax_withheld_ = 725M,
                _12_code_a_ = "D",
                _12_amt_a_ = 1234.5M,
                Retirement_plan_ = true,
                Other_a_ = "UNION DUES",
                Other_amt_a_ = 120M,
                State_filing_a_ = true,
                StatePayers_state_a1_ = "IL",
                Employers_state_ID_no_a_ = "12-3456788-001",
                State_wages_tips_a_ = 50000M,
                State_income_tax_a_ = 2475M,
                Kind_of_Payer_ = "R",
                Kind_of_Employer_ = "N",
            };
        }
    }
}

namespace FireForm.Tests
{
    public static class Repository
    {
        /// <summary>The full path of a file of the repository, found above the test's own folder.</summary>
        public static string File(string relativePath)
        {
            var folder = new System.IO.DirectoryInfo(System.AppContext.BaseDirectory);
            // Climbs one parent at a time from AppContext.BaseDirectory until the relative path
            // exists there, so the lookup works from whichever build output folder the tests run
            // in.
            while (!System.IO.File.Exists(System.IO.Path.Combine(folder.FullName, relativePath))) { folder = folder.Parent; }
            return System.IO.Path.Combine(folder.FullName, relativePath);
        }
    }
}
