/*
 * Checks W_2.Validate: IsValid, Id and the Errors text. Errors is a brace-wrapped list of
 * "field":"message" pairs, followed by isPayerValid or isRecipientValid set to "false" when a
 * field of that group fails. A "form" entry then joins each distinct message once with '|'. With
 * no faults Errors is "{  }". Each rule case starts from Forms.Valid, changes a few fields and
 * looks for one message on one field. It covers both cases where the rule must fire and boundaries
 * where it must not.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using FireFormData.Forms2026;
using Xunit;

namespace FireForm.Tests
{
    public class ValidationTests
    {
        /// <summary>
        /// Reported on both the code field and the amount field of a box 12 pair.
        /// </summary>
        private const string AmountMissing = "An amount must be entered if a code is entered in its corresponding Box 12a, 12b, 12c, or 12d. A value of zero is allowed.";
        /// <summary>
        /// Reported on both State_filing_a_ and the state field when filing is on for a state
        /// outside this list.
        /// </summary>
        private const string StateNotSupported = "We do not support state filing for your selected state. Please remove 'TRUE' or update your state. We support the following states: AR, CO, DC, DE, GA, IA, IL, KS, KY, LA, ME, MI, MN, MO, MS, MT, NC, ND, NE, OK, PA, RI, SC, UT, VA, VT, WI.";
        /// <summary>
        /// Written with a typographic apostrophe; the IA cases below expect a straight one, so the
        /// two are different strings.
        /// </summary>
        private const string StateIdInvalid = "Please enter a valid Employer’s state ID number in Box 15.";

        /// <summary>The messages Validate reports for one field, "" when none.</summary>
        private static string MessagesFor(W_2 form, string field)
        {
            // Captures everything up to the next quote after the field's key. An unsuccessful
            // match gives an empty Groups[1].Value, hence "".
            return Regex.Match(form.Validate().Errors, $"\"{field}\":\"([^\"]*)\"").Groups[1].Value;
        }

        [Fact]
        public void CompleteW2IsValid()
        {
            var result = Forms.Valid(7).Validate();

            Assert.True(result.IsValid);
            Assert.Equal(7, result.Id);
            // Two spaces between the braces is the empty form of the Errors list.
            Assert.Equal("{  }", result.Errors);
        }

        [Fact]
        public void FaultsAreReportedPerFieldWithGroupFlagsAndFormSummary()
        {
            var form = Forms.Valid();
            // A space-only city counts as blank.
            form.Employers_city_ = " ";
            form._12_amt_a_ = null;
            form.Social_security_withheld_ = 11000M;
            form.StatePayers_state_a1_ = "NY";
            // No entry for the state ID is expected below; only the unsupported-state messages
            // appear for this state.
            form.Employers_state_ID_no_a_ = "12345";

            var result = form.Validate();

            Assert.False(result.IsValid);
            // AmountMissing and StateNotSupported each appear on two fields but only once in the
            // form summary. isPayerValid is set because the city is a payer field, and no
            // recipient flag appears.
            Assert.Equal("{ "
                + "\"Employers_city_\":\"This field is required.\", "
                + "\"Social_security_withheld_\":\"Social Security Tax withheld (Box 4) cannot exceed $10,918.20.\", "
                + $"\"_12_code_a_\":\"{AmountMissing}\", "
                + $"\"_12_amt_a_\":\"{AmountMissing}\", "
                + $"\"State_filing_a_\":\"{StateNotSupported}\", "
                + $"\"StatePayers_state_a1_\":\"{StateNotSupported}\", "
                + "\"isPayerValid\":\"false\", "
                + $"\"form\":\"This field is required.|Social Security Tax withheld (Box 4) cannot exceed $10,918.20.|{AmountMissing}|{StateNotSupported}\""
                + " }", result.Errors);

            form = Forms.Valid();
            form.Employees_last_name_ = null;
            // A recipient fault sets isRecipientValid instead of the payer flag.
            Assert.Equal("{ \"Employees_last_name_\":\"Recipient's last name is required.\", \"isRecipientValid\":\"false\", \"form\":\"Recipient's last name is required.\" }",
                form.Validate().Errors);
        }

        [Fact]
        public void KindCodesAreRequiredAndAnUnsupportedOneIsReportedOnce()
        {
            const string invalidPayerKind = "Please enter a valid Kind of Payer. Enter only the single character code: A = 943 (Agricultural); H = Household Payer's; M = Military; Q = Medicare Government Emp.; X = Railroad (CT-1); F = 944 (Annual); or R = 941 (Regular).";
            var form = Forms.Valid();
            form.Kind_of_Payer_ = "Z";
            form.Kind_of_Employer_ = " ";

            var result = form.Validate();

            // Equal on the whole entry shows the unsupported kind is reported exactly once.
            Assert.Equal(invalidPayerKind, MessagesFor(form, "Kind_of_Payer_"));
            Assert.Equal("Kind of Employer is required.", MessagesFor(form, "Kind_of_Employer_"));
            // Kind code faults leave the payer group flag unset, yet they still make the form
            // invalid.
            Assert.DoesNotContain("isPayerValid", result.Errors);
            Assert.False(result.IsValid);
        }

        public static IEnumerable<object[]> Rules()
        {
            // Box 12 pairing: zero is an amount, blank is not.
            yield return Case(f => f._12_amt_a_ = 0M, "_12_amt_a_", AmountMissing, false);
            // Box 12b gets a code without an amount.
            yield return Case(f => { f._12_code_b_ = "E"; f._12_amt_b_ = null; }, "_12_amt_b_", AmountMissing, true);
            // Zero counts as an amount, so it needs a code.
            yield return Case(f => f._12_amt_c_ = 0M, "_12_code_c_", "A code must be entered if an amount is entered in its corresponding Box 12a, 12b, 12c, or 12d.", true);
            // D repeats the code already in 12a.
            yield return Case(f => { f._12_code_d_ = "D"; f._12_amt_d_ = 5M; }, "_12_code_d_", "The codes in Box 12a, 12b, 12c, and 12d must be unique.", true);
            yield return Case(f => { f._12_code_a_ = "FF"; f._12_amt_a_ = 12800M; }, "_12_amt_a_", "The maximum amount in Box 12 cannot exceed $12,800 when code FF is selected.", false);
            // 12800 passes and one cent more fails, so the FF cap is inclusive.
            yield return Case(f => { f._12_code_a_ = "FF"; f._12_amt_a_ = 12800.01M; }, "_12_amt_a_", "The maximum amount in Box 12 cannot exceed $12,800 when code FF is selected.", true);
            // X is not an accepted box 12 code.
            yield return Case(f => f._12_code_a_ = "X", "_12_code_a_", "Please enter a valid code in Box 12a Code A", true);

            // Sums, with blank arguments counting as 0, and blank versus zero.
            yield return Case(f => { f.Social_security_wages_ = 170000M; f.Social_security_tips_ = 6100M; f.Medicare_wages_tips_ = 176100M; },
                "Social_security_tips_", "The sum of Box 3 and Box 7 must not be greater than $176,100", false);
            // The total is 176100.01, one cent over the cap that the previous case met exactly.
            yield return Case(f => { f.Social_security_wages_ = 170000M; f.Social_security_tips_ = 6100.01M; f.Medicare_wages_tips_ = 176200M; },
                "Social_security_tips_", "The sum of Box 3 and Box 7 must not be greater than $176,100", true);
            // Box 4 equals Box 3 with blank tips, so it is not less than their sum.
            yield return Case(f => f.Social_security_withheld_ = 50000M, "Social_security_withheld_", "Amount in Box 4 must be less than sum of Box 3 and Box 7.", true);
            // Blank wages with zero tips count as both empty, so 5 withheld is reported while zero
            // withheld, in the next case, passes.
            yield return Case(f => { f.Social_security_wages_ = null; f.Social_security_tips_ = 0M; f.Social_security_withheld_ = 5M; },
                "Social_security_withheld_", "Box 4 must be blank or zero if Box 3 and Box 7 are both blank or both zero.", true);
            yield return Case(f => { f.Social_security_wages_ = null; f.Social_security_tips_ = 0M; f.Social_security_withheld_ = 0M; },
                "Social_security_withheld_", "Box 4 must be blank or zero if Box 3 and Box 7 are both blank or both zero.", false);
            // With the Box 14 amount blank, the limit is Box 1 alone, and 1000.01 exceeds 1000 by
            // a cent.
            yield return Case(f => { f.Wages_tips_other_ = 1000M; f.Other_amt_a_ = null; f.Other_a_ = null; f.Federal_tax_withheld_ = 1000.01M; },
                "Federal_tax_withheld_", "Amount in Box 2 must be less than or equal to sum of Box 1 and Boxes 14 Other amount A, B, C.", true);
            // 599.40 of 1000 passes and 600 is flagged, so the limit lies between 59.94% and 60%
            // of Box 1.
            yield return Case(f => { f.Wages_tips_other_ = 1000M; f.Federal_tax_withheld_ = 599.40M; },
                "Federal_tax_withheld_", "Federal Income Tax Withheld Amount appears excessive in relation to income amount reported.", false);
            yield return Case(f => { f.Wages_tips_other_ = 1000M; f.Federal_tax_withheld_ = 600M; },
                "Federal_tax_withheld_", "Federal Income Tax Withheld Amount appears excessive in relation to income amount reported.", true);
            // Reported on Box 5, though the value was entered in Box 6.
            yield return Case(f => { f.Medicare_wages_tips_ = null; f.Medicare_tax_withheld_ = 1M; },
                "Medicare_wages_tips_", "Amount in Box 6 must be less than amount in Box 5; if Medicare wages and tips (Box 5) is blank or zero, then Medicare tax withheld (Box 6) must also be blank or zero.", true);
            // Every listed box is zero or blank; box 12a and box 14 keep a zero amount, which is
            // not a value greater than zero.
            yield return Case(f =>
                {
                    f.Wages_tips_other_ = 0M; f.Social_security_wages_ = null; f.Medicare_wages_tips_ = 0M; f.Social_security_withheld_ = null;
                    f.Medicare_tax_withheld_ = null; f.Federal_tax_withheld_ = null; f._12_amt_a_ = 0M; f.Other_amt_a_ = 0M; f.State_wages_tips_a_ = null;
                    f.State_income_tax_a_ = null; f.State_filing_a_ = false;
                },
                "Wages_tips_other_", "At least one value greater than zero is required in Box 1, 3, 5, 12a, 14, 16, or 18. If you are only reporting local wages, tips, etc. and/or local income tax, you will not be able to E-File.", true);
            // Three decimal places are not a valid amount.
            yield return Case(f => { f.Wages_tips_other_ = 12.345M; }, "Wages_tips_other_", "Please enter a valid amount.", true);
            // A ten-digit whole amount is over the Box 1 length limit.
            yield return Case(f => { f.Wages_tips_other_ = 1234567890M; }, "Wages_tips_other_", "You can only enter up to 11 numeric characters in Box 1.", true);

            // Payer rules.
            yield return Case(f => f.Employer_ID_number_ = "123456788", "Employer_ID_number_", "Box 'Employer identification number (EIN)' must be a valid EIN.", true);
            yield return Case(f => f.Employers_state_ = "ZZ", "Employers_state_", "Please enter a valid state code.", true);
            // Only US is accepted for the payer's country.
            yield return Case(f => f.Employers_country_code_ = "CA", "Employers_country_code_", "Only US is accepted for Payer country.", true);
            yield return Case(f => f.Employers_ZIP_code_ = "6270", "Employers_ZIP_code_", "Please enter a valid ZIP code.", true);
            yield return Case(f => f.Payers_phone_ = null, "Payers_phone_", "Please enter a valid Employer Telephone no.", true);
            // A blank phone and a malformed one report different messages.
            yield return Case(f => f.Payers_phone_ = "111-111-1111", "Payers_phone_", "Please enter a valid phone number.", true);
            yield return Case(f => f.Payer_email_ = "payroll@", "Payer_email_", "Please enter a valid email.", true);

            // Recipient rules: the ZIP and state lists apply to US recipients only.
            yield return Case(f => { f.Employees_country_ = "CA"; f.Employees_state_ = "QC"; f.Employees_ZIP_code_ = "H2X 1Y4"; }, "Employees_ZIP_code_", "Please enter a valid ZIP code.", false);
            // Without country CA, the same postal code is refused.
            yield return Case(f => f.Employees_ZIP_code_ = "H2X 1Y4", "Employees_ZIP_code_", "Please enter a valid ZIP code.", true);
            // With country CA, a US state code fails the province check.
            yield return Case(f => { f.Employees_country_ = "CA"; f.Employees_state_ = "NY"; }, "Employees_state_", "Please enter a valid Canadian Province or Territory code in Employee Box 'State or province'.", true);
            yield return Case(f => f.Employees_country_ = "XX", "Employees_country_", "Please enter a valid country code.", true);
            yield return Case(f => f.Employee_social_number_ = "", "Employee_social_number_", "This field is required.", true);
            // The '!' is outside the allowed characters; digits are allowed.
            yield return Case(f => f.Employees_first_name_ = "J0hn!", "Employees_first_name_", "Recipient first name may only contain A-Z, 0-9, hyphens, apostrophes, period, comma, and ampersand.", true);

            // State filing and state ID rules.
            yield return Case(f => { f.State_filing_a_ = false; f.StatePayers_state_a1_ = "NY"; f.Employers_state_ID_no_a_ = "1"; }, "StatePayers_state_a1_", StateNotSupported, false);
            // ZZ is not a state code.
            yield return Case(f => f.StatePayers_state_a1_ = "ZZ", "StatePayers_state_a1_", "Please enter a valid State Code.", true);
            // Three digits are refused as an IL state ID.
            yield return Case(f => f.Employers_state_ID_no_a_ = "123", "Employers_state_ID_no_a_", StateIdInvalid, true);
            // The two IA IDs differ only in the last digit and only the second passes, so the rule
            // checks more than length and digits.
            yield return Case(f => { f.StatePayers_state_a1_ = "IA"; f.Employers_state_ID_no_a_ = "123456788"; }, "Employers_state_ID_no_a_", "Please enter a valid Employer's state ID number in Box 15.", true);
            yield return Case(f => { f.StatePayers_state_a1_ = "IA"; f.Employers_state_ID_no_a_ = "123456780"; }, "Employers_state_ID_no_a_", "Please enter a valid Employer's state ID number in Box 15.", false);
            // 12b repeats 12a's state.
            yield return Case(f => f.StatePayers_state_b1_ = "IL", "StatePayers_state_b1_", "You cannot enter the same state twice.", true);
            // A Virginia filing with zero state income tax is reported.
            yield return Case(f => { f.StatePayers_state_a1_ = "VA"; f.Employers_state_ID_no_a_ = "12-3456788"; f.State_income_tax_a_ = 0M; },
                "State_income_tax_a_", "Box 17 “State income tax” must be greater than 0 when filing directly with the state of Virginia.", true);
            // With filing on, a blank Box 17 is reported.
            yield return Case(f => f.State_income_tax_a_ = null, "State_income_tax_a_", "Box 17 ‘State income tax’ and Box 16 ‘State wages, tips, etc.’ are required when filing directly to state. State wages, tips, etc. must be greater than zero.", true);
        }

        /// <summary>
        /// The element order must match the theory's parameters.
        /// </summary>
        private static object[] Case(Action<W_2> change, string field, string message, bool reported) => new object[] { change, field, message, reported };

        [Theory]
        [MemberData(nameof(Rules))]
        public void RuleReportsOnlyTheFaultItDescribes(Action<W_2> change, string field, string message, bool reported)
        {
            var form = Forms.Valid();
            change(form);

            // A field's entry may hold several messages joined by '|'.
            var messages = MessagesFor(form, field).Split('|');

            // Absence is checked as strictly as presence, so a boundary case that must pass fails
            // the test if its message is reported.
            Assert.Equal(reported, Array.IndexOf(messages, message) >= 0);
        }
    }
}
