/*
 * Checks one W-2 record against field formats, required entries, box-to-box limits and per-state
 * employer ID formats, with one ValidateTrue call per rule. Each call passes three things: a
 * condition that is true when the data breaks the rule its message states, the message, and the
 * names of the fields the message concerns. FormValidation reads the class's properties and
 * assigns none of them. It has no return or branch between calls, so every rule is evaluated on
 * each run. The rules run in this order: amount formats, required fields, payer kinds, box totals,
 * Box 12 codes, state rows a and b, per-state ID formats, and contact details.
 */
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;
using System;
using System.Text.Json.Serialization;
using static FireFormValidations.ValidatorExtensions;


namespace FireFormData.Forms2026;

public partial class W_2 : IW_2, IId, IFormValidation, IFireFormPayer, IFireFormPayerContact, IFireFormRecipient
{
    /// <summary>
    /// Takes no arguments and returns nothing. All input comes from the instance's own properties,
    /// and all output goes through ValidateTrue. Each condition is a plain expression over those
    /// properties, so its truth does not depend on which calls ran before it. Moving a call changes
    /// when it is evaluated, not whether it is true. Several conditions can be true for one field
    /// at once; for example, a negative amount fails both format patterns below.
    /// </summary>
    private void FormValidation()
    {
        // This is the format check for amounts. The pattern accepts one or more digits, optionally
        // followed by one or two more digits, with or without a dot. So 1200 and 1200.5 pass,
        // while 1200.505, -5 and 12. fail. The IsEmpty guard on the left lets a blank amount pass,
        // so whether a box may be blank is decided by later rules. The same pattern and message
        // repeat for all 25 amount fields, in the same order as the length block that follows.
        ValidateTrue(
            !Wages_tips_other_.IsEmpty() && !Wages_tips_other_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Wages_tips_other_));
        ValidateTrue(
            !Federal_tax_withheld_.IsEmpty() && !Federal_tax_withheld_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Federal_tax_withheld_));
        ValidateTrue(
            !Social_security_wages_.IsEmpty() && !Social_security_wages_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Social_security_wages_));
        ValidateTrue(
            !Social_security_withheld_.IsEmpty() && !Social_security_withheld_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Social_security_withheld_));
        ValidateTrue(
            !Medicare_wages_tips_.IsEmpty() && !Medicare_wages_tips_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Medicare_wages_tips_));
        ValidateTrue(
            !Medicare_tax_withheld_.IsEmpty() && !Medicare_tax_withheld_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Medicare_tax_withheld_));
        ValidateTrue(
            !Social_security_tips_.IsEmpty() && !Social_security_tips_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Social_security_tips_));
        ValidateTrue(
            !Allocated_tips_.IsEmpty() && !Allocated_tips_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Allocated_tips_));
        ValidateTrue(
            !Dependent_care_benefits_.IsEmpty() && !Dependent_care_benefits_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Dependent_care_benefits_));
        ValidateTrue(
            !Nonqualified_457_.IsEmpty() && !Nonqualified_457_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Nonqualified_457_));
        // Box 12 amounts are checked here whether or not a code is entered. Pairing a code with
        // its amount is handled further down.
        ValidateTrue(
            !_12_amt_a_.IsEmpty() && !_12_amt_a_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(_12_amt_a_));
        ValidateTrue(
            !_12_amt_b_.IsEmpty() && !_12_amt_b_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(_12_amt_b_));
        ValidateTrue(
            !_12_amt_c_.IsEmpty() && !_12_amt_c_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(_12_amt_c_));
        ValidateTrue(
            !_12_amt_d_.IsEmpty() && !_12_amt_d_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(_12_amt_d_));
        ValidateTrue(
            !Other_amt_a_.IsEmpty() && !Other_amt_a_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Other_amt_a_));
        ValidateTrue(
            !Other_amt_b_.IsEmpty() && !Other_amt_b_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Other_amt_b_));
        ValidateTrue(
            !Other_amt_c_.IsEmpty() && !Other_amt_c_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Other_amt_c_));
        ValidateTrue(
            !State_wages_tips_a_.IsEmpty() && !State_wages_tips_a_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(State_wages_tips_a_));
        ValidateTrue(
            !State_wages_tips_b_.IsEmpty() && !State_wages_tips_b_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(State_wages_tips_b_));
        ValidateTrue(
            !State_income_tax_a_.IsEmpty() && !State_income_tax_a_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(State_income_tax_a_));
        ValidateTrue(
            !State_income_tax_b_.IsEmpty() && !State_income_tax_b_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(State_income_tax_b_));
        ValidateTrue(
            !Local_wages_tips_a_.IsEmpty() && !Local_wages_tips_a_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Local_wages_tips_a_));
        ValidateTrue(
            !Local_wages_tips_b_.IsEmpty() && !Local_wages_tips_b_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Local_wages_tips_b_));
        ValidateTrue(
            !Local_income_tax_a_.IsEmpty() && !Local_income_tax_a_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Local_income_tax_a_));
        ValidateTrue(
            !Local_income_tax_b_.IsEmpty() && !Local_income_tax_b_.IsMatch("^\\d+(\\.?\\d{1,2})?$"),
            "Please enter a valid amount.",
            nameof(Local_income_tax_b_));

        // This is the length check over the same 25 fields. The pattern allows an optional minus
        // sign, then either one to nine digits, or one to nine digits, a dot and one or two
        // digits. The ^$ branch matches only an empty value, which the IsEmpty guard already lets
        // through. So 123456789.12 passes with 11 digits, while 1234567890 fails with ten digits
        // before the dot. A minus sign gets past this pattern, but a negative amount still fails
        // the earlier pattern, which allows no sign.
        ValidateTrue(
           !Wages_tips_other_.IsEmpty() && !Wages_tips_other_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
           "You can only enter up to 11 numeric characters in Box 1.",
           nameof(Wages_tips_other_));
        ValidateTrue(
            !Federal_tax_withheld_.IsEmpty() && !Federal_tax_withheld_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 2.",
            nameof(Federal_tax_withheld_));
        ValidateTrue(
            !Social_security_wages_.IsEmpty() && !Social_security_wages_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 3.",
            nameof(Social_security_wages_));
        ValidateTrue(
            !Social_security_withheld_.IsEmpty() && !Social_security_withheld_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 4.",
            nameof(Social_security_withheld_));
        ValidateTrue(
            !Medicare_wages_tips_.IsEmpty() && !Medicare_wages_tips_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 5.",
            nameof(Medicare_wages_tips_));
        ValidateTrue(
            !Medicare_tax_withheld_.IsEmpty() && !Medicare_tax_withheld_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 6.",
            nameof(Medicare_tax_withheld_));
        ValidateTrue(
            !Social_security_tips_.IsEmpty() && !Social_security_tips_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 7.",
            nameof(Social_security_tips_));
        ValidateTrue(
            !Allocated_tips_.IsEmpty() && !Allocated_tips_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 8.",
            nameof(Allocated_tips_));
        ValidateTrue(
            !Dependent_care_benefits_.IsEmpty() && !Dependent_care_benefits_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 10.",
            nameof(Dependent_care_benefits_));
        ValidateTrue(
            !Nonqualified_457_.IsEmpty() && !Nonqualified_457_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 11.",
            nameof(Nonqualified_457_));
        ValidateTrue(
            !_12_amt_a_.IsEmpty() && !_12_amt_a_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 12a.",
            nameof(_12_amt_a_));
        ValidateTrue(
            !_12_amt_b_.IsEmpty() && !_12_amt_b_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 12b.",
            nameof(_12_amt_b_));
        ValidateTrue(
            !_12_amt_c_.IsEmpty() && !_12_amt_c_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 12c.",
            nameof(_12_amt_c_));
        ValidateTrue(
            !_12_amt_d_.IsEmpty() && !_12_amt_d_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 12d.",
            nameof(_12_amt_d_));
        ValidateTrue(
            !Other_amt_a_.IsEmpty() && !Other_amt_a_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 14a.",
            nameof(Other_amt_a_));
        ValidateTrue(
            !Other_amt_b_.IsEmpty() && !Other_amt_b_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 14b.",
            nameof(Other_amt_b_));
        ValidateTrue(
            !Other_amt_c_.IsEmpty() && !Other_amt_c_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 14c.",
            nameof(Other_amt_c_));
        ValidateTrue(
            !State_wages_tips_a_.IsEmpty() && !State_wages_tips_a_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 16a.",
            nameof(State_wages_tips_a_));
        ValidateTrue(
            !State_wages_tips_b_.IsEmpty() && !State_wages_tips_b_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 16b.",
            nameof(State_wages_tips_b_));
        ValidateTrue(
            !State_income_tax_a_.IsEmpty() && !State_income_tax_a_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 17a.",
            nameof(State_income_tax_a_));
        ValidateTrue(
            !State_income_tax_b_.IsEmpty() && !State_income_tax_b_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 17b.",
            nameof(State_income_tax_b_));
        ValidateTrue(
            !Local_wages_tips_a_.IsEmpty() && !Local_wages_tips_a_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 18a.",
            nameof(Local_wages_tips_a_));
        ValidateTrue(
            !Local_wages_tips_b_.IsEmpty() && !Local_wages_tips_b_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 18b.",
            nameof(Local_wages_tips_b_));
        ValidateTrue(
            !Local_income_tax_a_.IsEmpty() && !Local_income_tax_a_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 19a.",
            nameof(Local_income_tax_a_));
        ValidateTrue(
            !Local_income_tax_b_.IsEmpty() && !Local_income_tax_b_.IsMatch(@"^-?([0-9]{1,9}[.][0-9]{1,2}|[0-9]{1,9}|^$)$"),
            "You can only enter up to 11 numeric characters in Box 19b.",
            nameof(Local_income_tax_b_));

        // Payer_email_ is required, and once present it may be at most 40 characters. The length
        // rule has its own IsEmpty guard, so Length is read only for a value that is present. A
        // blank email therefore gets the 'required' message and not the length one.
        ValidateTrue(
            Payer_email_.IsEmpty(),
            "Employer contact email is required.",
            nameof(Payer_email_));
        ValidateTrue(
            !Payer_email_.IsEmpty() && Payer_email_.Length > 40,
            "Employer contact email must be 40 characters or less.",
            nameof(Payer_email_));

        // Box 14 descriptions A, B and C are limited to 16 characters each: a 16-character
        // description passes and a 17-character one is flagged.
        ValidateTrue(
            !Other_a_.IsEmpty() && Other_a_.Length > 16,
            "You can only enter up to 16 characters.",
            nameof(Other_a_));
        ValidateTrue(
            !Other_b_.IsEmpty() && Other_b_.Length > 16,
            "You can only enter up to 16 characters.",
            nameof(Other_b_));
        ValidateTrue(
            !Other_c_.IsEmpty() && Other_c_.Length > 16,
            "You can only enter up to 16 characters.",
            nameof(Other_c_));
        // This trio checks Box 14 pairing in one direction: a description with no amount. Each
        // call names both the description field and the amount field, so the message is tied to
        // both.
        ValidateTrue(
            !Other_a_.IsEmpty() && Other_amt_a_.IsEmpty(),
            "A corresponding value must be entered if a description is entered in Box 14 Other A, 14 Other B, or 14 Other C.",
            nameof(Other_a_), nameof(Other_amt_a_));
        ValidateTrue(
            !Other_b_.IsEmpty() && Other_amt_b_.IsEmpty(),
            "A corresponding value must be entered if a description is entered in Box 14 Other A, 14 Other B, or 14 Other C.",
            nameof(Other_b_), nameof(Other_amt_b_));
        ValidateTrue(
            !Other_c_.IsEmpty() && Other_amt_c_.IsEmpty(),
            "A corresponding value must be entered if a description is entered in Box 14 Other A, 14 Other B, or 14 Other C.",
            nameof(Other_c_), nameof(Other_amt_c_));
        // This trio checks the opposite direction: an amount with no description. Together with
        // the trio above, a Box 14 line passes only when both parts are blank or both are filled.
        ValidateTrue(
            Other_a_.IsEmpty() && !Other_amt_a_.IsEmpty(),
            "A corresponding description must be entered if a value is entered in Box 14 Other Amount A, 14 Other Amount B, or 14 Other Amount C.",
            nameof(Other_a_), nameof(Other_amt_a_));
        ValidateTrue(
            Other_b_.IsEmpty() && !Other_amt_b_.IsEmpty(),
            "A corresponding description must be entered if a value is entered in Box 14 Other Amount A, 14 Other Amount B, or 14 Other Amount C.",
            nameof(Other_b_), nameof(Other_amt_b_));
        ValidateTrue(
            Other_c_.IsEmpty() && !Other_amt_c_.IsEmpty(),
            "A corresponding description must be entered if a value is entered in Box 14 Other Amount A, 14 Other Amount B, or 14 Other Amount C.",
            nameof(Other_c_), nameof(Other_amt_c_));
        // These three presence rules have no guard; the condition is just IsEmpty. A blank
        // employee first name, kind of employer or kind of payer is flagged on every run.
        ValidateTrue(
            Employees_first_name_.IsEmpty(),
            "Box ‘Employee's first name' is required when filing W-2.",
            nameof(Employees_first_name_));
        ValidateTrue(
            Kind_of_Employer_.IsEmpty(),
            "Kind of Employer is required.",
            nameof(Kind_of_Employer_));
        ValidateTrue(
            Kind_of_Payer_.IsEmpty(),
            "Kind of Payer is required.",
            nameof(Kind_of_Payer_));

        // The value rules for the two kind fields run only when the field is present, so a blank
        // kind gets only the 'required' message above. IsSupportedPayerKind and
        // IsSupportedEmployerKind decide which codes are accepted. The messages spell the codes
        // out as literal text.
        ValidateTrue(
            !Kind_of_Payer_.IsEmpty() && !Kind_of_Payer_.IsSupportedPayerKind(),
            "Please enter a valid Kind of Payer. Enter only the single character code: A = 943 (Agricultural); H = Household Payer's; M = Military; Q = Medicare Government Emp.; X = Railroad (CT-1); F = 944 (Annual); or R = 941 (Regular).",
            nameof(Kind_of_Payer_));
        ValidateTrue(
            !Kind_of_Employer_.IsEmpty() && !Kind_of_Employer_.IsSupportedEmployerKind(),
            "Please enter a valid Kind of Employer. Enter only the single character code: F = Federal govt.; S = State/local non-501c; T = 501c non-govt; Y = State/local 501c; or N = None Apply.",
            nameof(Kind_of_Employer_));

        // Requires at least one positive amount among these boxes: Box 1, 3 and 5, the first Box
        // 12 amount, the three Box 14 amounts, both state wage rows and both local wage rows. The
        // condition is a chain of negated IsGreaterThan(0) tests joined by &&, so it is true only
        // when none of them is above zero. A single value such as Box 1 = 0.01 clears it. Box 12b
        // to 12d, Box 7 and the withholding boxes are not in the chain and cannot satisfy it. All
        // eleven field names are passed.
        ValidateTrue(
            !Wages_tips_other_.IsGreaterThan(0)
            && !Social_security_wages_.IsGreaterThan(0)
            && !Medicare_wages_tips_.IsGreaterThan(0)
            && !_12_amt_a_.IsGreaterThan(0)
            && !Other_amt_a_.IsGreaterThan(0)
            && !Other_amt_b_.IsGreaterThan(0)
            && !Other_amt_c_.IsGreaterThan(0)
            && !State_wages_tips_a_.IsGreaterThan(0)
            && !State_wages_tips_b_.IsGreaterThan(0)
            && !Local_wages_tips_a_.IsGreaterThan(0)
            && !Local_wages_tips_b_.IsGreaterThan(0),
            "At least one value greater than zero is required in Box 1, 3, 5, 12a, 14, 16, or 18. If you are only reporting local wages, tips, etc. and/or local income tax, you will not be able to E-File.",
            nameof(Wages_tips_other_), nameof(Social_security_wages_), nameof(Medicare_wages_tips_),
            nameof(_12_amt_a_), nameof(Other_amt_a_), nameof(Other_amt_b_), nameof(Other_amt_c_),
            nameof(State_wages_tips_a_), nameof(State_wages_tips_b_), nameof(Local_wages_tips_a_), nameof(Local_wages_tips_b_));
        // Box 2 is compared with Box 1 and the three Box 14 amounts through the multi-argument
        // IsGreaterThan; the message states the limit as their sum. Taking that sum with Box 1 =
        // 1000 and Box 14 A = 200, Box 2 = 1300 is flagged and Box 2 = 1200 is not. The IsZero
        // guard skips the comparison when Box 2 is zero.
        ValidateTrue(
            !Federal_tax_withheld_.IsZero() && Federal_tax_withheld_.IsGreaterThan(Wages_tips_other_, Other_amt_a_, Other_amt_b_, Other_amt_c_),
            "Amount in Box 2 must be less than or equal to sum of Box 1 and Boxes 14 Other amount A, B, C.",
            nameof(Federal_tax_withheld_), nameof(Wages_tips_other_), nameof(Other_amt_a_),
            nameof(Other_amt_b_), nameof(Other_amt_c_));
        // The constant is the receiver here, so the test reads '176100 is less than Box 3 plus Box
        // 7'. It is true when the total goes over that amount. For example, Box 3 = 170000 with
        // Box 7 = 7000 totals 177000 and is flagged, while a total of exactly 176100 passes.
        // Neither field is guarded, so this runs even when both are blank.
        ValidateTrue(
            new decimal?(176100).IsLessThan(Social_security_wages_, Social_security_tips_),
            "The sum of Box 3 and Box 7 must not be greater than $176,100",
            nameof(Social_security_wages_), nameof(Social_security_tips_));
        // Box 4 must stay below Box 3 plus Box 7. The check runs only when Box 4 is non-zero and
        // at least one of Box 3 or Box 7 is non-zero; the case where both are zero is handled by a
        // separate rule further down. IsGreaterThanOrEqualTo makes an equal value fail: with Box 3
        // = 1000, Box 4 = 1000 is flagged and Box 4 = 62 is not.
        ValidateTrue(
            !Social_security_withheld_.IsZero() && (!Social_security_wages_.IsZero() || !Social_security_tips_.IsZero()) && Social_security_withheld_.IsGreaterThanOrEqualTo(Social_security_wages_, Social_security_tips_),
            "Amount in Box 4 must be less than sum of Box 3 and Box 7.",
            nameof(Social_security_tips_), nameof(Social_security_wages_), nameof(Social_security_withheld_));
        // This is a flat cap on Box 4. The limit is built by Convert.ToDecimal from a double
        // literal, and 10918.20 has few enough digits to convert to exactly 10918.20. So 10918.20
        // passes and 10918.21 is flagged.
        ValidateTrue(
            !Social_security_withheld_.IsZero() && Social_security_withheld_.IsGreaterThan(Convert.ToDecimal(10918.20)),
            "Social Security Tax withheld (Box 4) cannot exceed $10,918.20.",
            nameof(Social_security_withheld_));
        // Because && binds tighter than ||, this covers two cases. The first is Box 6 above zero
        // while Box 5 is blank. The second is Box 6 non-zero and at least as large as Box 5. With
        // Box 5 = 1000, Box 6 = 14.50 passes and Box 6 = 1000 is flagged. With Box 5 blank, any
        // positive Box 6 is flagged.
        ValidateTrue(
            Medicare_tax_withheld_.IsGreaterThan(0) && Medicare_wages_tips_.IsEmpty() || !Medicare_tax_withheld_.IsZero() && Medicare_tax_withheld_.IsGreaterThanOrEqualTo(Medicare_wages_tips_),
            "Amount in Box 6 must be less than amount in Box 5; if Medicare wages and tips (Box 5) is blank or zero, then Medicare tax withheld (Box 6) must also be blank or zero.",
            nameof(Medicare_wages_tips_), nameof(Medicare_tax_withheld_));
        // Applies only to kind of payer H. Both bounds use the constant as receiver: 0 < Box 3 +
        // Box 7, and 2800 > Box 3 + Box 7. So the rule fires only for a total strictly between
        // them. A total of 1500 is flagged, while 0 and 2800 both pass, which matches the zeros
        // the message asks for.
        ValidateTrue(
            Kind_of_Payer_.IsEqual("H")
            && new decimal?(0).IsLessThan(Social_security_wages_, Social_security_tips_)
            && new decimal?(2800).IsGreaterThan(Social_security_wages_, Social_security_tips_),
            "Combined amount in Box 3 and Box 7 is less than the current year minimum of $2,800. Enter zeros in Boxes 3, 4 and 7.",
            nameof(Social_security_wages_), nameof(Social_security_tips_), nameof(Kind_of_Payer_));
        // This is the Box 5 counterpart for kind H. A non-zero Box 5 below 2800 is flagged, so 0
        // and anything from 2800 up pass. For example, Box 5 = 2799.99 fails.
        ValidateTrue(
            Kind_of_Payer_.IsEqual("H")
            && !Medicare_wages_tips_.IsZero()
            && Medicare_wages_tips_.IsLessThan(Convert.ToDecimal(2800)),
            "Box 5 is less than the current year minimum of $2,800. Enter at least $2,800 or 0 in Medicare Wages.",
            nameof(Medicare_wages_tips_), nameof(Kind_of_Payer_));
        // For every kind of payer except Q and X, Box 5 must reach Box 3 plus Box 7. This call
        // covers a Box 5 that is present. With Box 3 = 5000 and Box 7 = 500, Box 5 = 5200 is
        // flagged and Box 5 = 5500 passes. A blank Box 5 is left to the next call.
        ValidateTrue(
            !Kind_of_Payer_.IsEqual("Q")
            && !Kind_of_Payer_.IsEqual("X")
            && !Medicare_wages_tips_.IsEmpty()
            && Medicare_wages_tips_.IsLessThan(Social_security_wages_, Social_security_tips_),
            "Box 5 must be greater than or equal to the sum of Box 3 and Box 7 when Medicare govt. emp. or CT-1 (Railroad) is not the Kind of Payer.",
            nameof(Medicare_wages_tips_), nameof(Social_security_wages_), nameof(Social_security_tips_), nameof(Kind_of_Payer_));
        // Same rule and message, for a blank Box 5. If either Box 3 or Box 7 has an entry, a blank
        // Box 5 is flagged. Payer kinds Q and X are excluded here too.
        ValidateTrue(
           !Kind_of_Payer_.IsEqual("Q")
           && !Kind_of_Payer_.IsEqual("X")
           && Medicare_wages_tips_.IsEmpty()
           && (!Social_security_wages_.IsEmpty() || !Social_security_tips_.IsEmpty()),
           "Box 5 must be greater than or equal to the sum of Box 3 and Box 7 when Medicare govt. emp. or CT-1 (Railroad) is not the Kind of Payer.",
           nameof(Medicare_wages_tips_), nameof(Social_security_wages_), nameof(Social_security_tips_), nameof(Kind_of_Payer_));

        // The Box 12a code must come from a fixed list of 30 values: the single letters A to Z
        // without I, O, U and X, plus AA, BB and DD to II. The condition is a chain of IsEqual
        // misses ending with !IsEmpty, so a blank code passes and any other text is flagged. The
        // same list is written out again for 12b, 12c and 12d. Adding or removing a code means
        // changing all four chains.
        ValidateTrue(
            !_12_code_a_.IsEqual("A")
            && !_12_code_a_.IsEqual("B")
            && !_12_code_a_.IsEqual("C")
            && !_12_code_a_.IsEqual("D")
            && !_12_code_a_.IsEqual("E")
            && !_12_code_a_.IsEqual("F")
            && !_12_code_a_.IsEqual("G")
            && !_12_code_a_.IsEqual("H")
            && !_12_code_a_.IsEqual("J")
            && !_12_code_a_.IsEqual("K")
            && !_12_code_a_.IsEqual("L")
            && !_12_code_a_.IsEqual("M")
            && !_12_code_a_.IsEqual("N")
            && !_12_code_a_.IsEqual("P")
            && !_12_code_a_.IsEqual("Q")
            && !_12_code_a_.IsEqual("R")
            && !_12_code_a_.IsEqual("S")
            && !_12_code_a_.IsEqual("T")
            && !_12_code_a_.IsEqual("V")
            && !_12_code_a_.IsEqual("W")
            && !_12_code_a_.IsEqual("Y")
            && !_12_code_a_.IsEqual("Z")
            && !_12_code_a_.IsEqual("AA")
            && !_12_code_a_.IsEqual("BB")
            && !_12_code_a_.IsEqual("DD")
            && !_12_code_a_.IsEqual("EE")
            && !_12_code_a_.IsEqual("FF")
            && !_12_code_a_.IsEqual("GG")
            && !_12_code_a_.IsEqual("HH")
            && !_12_code_a_.IsEqual("II") && !_12_code_a_.IsEmpty(),
            "Please enter a valid code in Box 12a Code A",
            nameof(_12_code_a_));
        // Same 30-code list as Box 12a, applied to 12b; only the message wording differs.
        ValidateTrue(
            !_12_code_b_.IsEqual("A")
            && !_12_code_b_.IsEqual("B")
            && !_12_code_b_.IsEqual("C")
            && !_12_code_b_.IsEqual("D")
            && !_12_code_b_.IsEqual("E")
            && !_12_code_b_.IsEqual("F")
            && !_12_code_b_.IsEqual("G")
            && !_12_code_b_.IsEqual("H")
            && !_12_code_b_.IsEqual("J")
            && !_12_code_b_.IsEqual("K")
            && !_12_code_b_.IsEqual("L")
            && !_12_code_b_.IsEqual("M")
            && !_12_code_b_.IsEqual("N")
            && !_12_code_b_.IsEqual("P")
            && !_12_code_b_.IsEqual("Q")
            && !_12_code_b_.IsEqual("R")
            && !_12_code_b_.IsEqual("S")
            && !_12_code_b_.IsEqual("T")
            && !_12_code_b_.IsEqual("V")
            && !_12_code_b_.IsEqual("W")
            && !_12_code_b_.IsEqual("Y")
            && !_12_code_b_.IsEqual("Z")
            && !_12_code_b_.IsEqual("AA")
            && !_12_code_b_.IsEqual("BB")
            && !_12_code_b_.IsEqual("DD")
            && !_12_code_b_.IsEqual("EE")
            && !_12_code_b_.IsEqual("FF")
            && !_12_code_b_.IsEqual("GG")
            && !_12_code_b_.IsEqual("HH")
            && !_12_code_b_.IsEqual("II") && !_12_code_b_.IsEmpty(),
            "Please enter a valid value in Box 12b Code B.",
            nameof(_12_code_b_));
        ValidateTrue(
            !_12_code_c_.IsEqual("A")
            && !_12_code_c_.IsEqual("B")
            && !_12_code_c_.IsEqual("C")
            && !_12_code_c_.IsEqual("D")
            && !_12_code_c_.IsEqual("E")
            && !_12_code_c_.IsEqual("F")
            && !_12_code_c_.IsEqual("G")
            && !_12_code_c_.IsEqual("H")
            && !_12_code_c_.IsEqual("J")
            && !_12_code_c_.IsEqual("K")
            && !_12_code_c_.IsEqual("L")
            && !_12_code_c_.IsEqual("M")
            && !_12_code_c_.IsEqual("N")
            && !_12_code_c_.IsEqual("P")
            && !_12_code_c_.IsEqual("Q")
            && !_12_code_c_.IsEqual("R")
            && !_12_code_c_.IsEqual("S")
            && !_12_code_c_.IsEqual("T")
            && !_12_code_c_.IsEqual("V")
            && !_12_code_c_.IsEqual("W")
            && !_12_code_c_.IsEqual("Y")
            && !_12_code_c_.IsEqual("Z")
            && !_12_code_c_.IsEqual("AA")
            && !_12_code_c_.IsEqual("BB")
            && !_12_code_c_.IsEqual("DD")
            && !_12_code_c_.IsEqual("EE")
            && !_12_code_c_.IsEqual("FF")
            && !_12_code_c_.IsEqual("GG")
            && !_12_code_c_.IsEqual("HH")
            && !_12_code_c_.IsEqual("II") && !_12_code_c_.IsEmpty(),
            "Please enter a valid value in Box 12c Code C.",
            nameof(_12_code_c_));
        ValidateTrue(
            !_12_code_d_.IsEqual("A")
            && !_12_code_d_.IsEqual("B")
            && !_12_code_d_.IsEqual("C")
            && !_12_code_d_.IsEqual("D")
            && !_12_code_d_.IsEqual("E")
            && !_12_code_d_.IsEqual("F")
            && !_12_code_d_.IsEqual("G")
            && !_12_code_d_.IsEqual("H")
            && !_12_code_d_.IsEqual("J")
            && !_12_code_d_.IsEqual("K")
            && !_12_code_d_.IsEqual("L")
            && !_12_code_d_.IsEqual("M")
            && !_12_code_d_.IsEqual("N")
            && !_12_code_d_.IsEqual("P")
            && !_12_code_d_.IsEqual("Q")
            && !_12_code_d_.IsEqual("R")
            && !_12_code_d_.IsEqual("S")
            && !_12_code_d_.IsEqual("T")
            && !_12_code_d_.IsEqual("V")
            && !_12_code_d_.IsEqual("W")
            && !_12_code_d_.IsEqual("Y")
            && !_12_code_d_.IsEqual("Z")
            && !_12_code_d_.IsEqual("AA")
            && !_12_code_d_.IsEqual("BB")
            && !_12_code_d_.IsEqual("DD")
            && !_12_code_d_.IsEqual("EE")
            && !_12_code_d_.IsEqual("FF")
            && !_12_code_d_.IsEqual("GG")
            && !_12_code_d_.IsEqual("HH")
            && !_12_code_d_.IsEqual("II") && !_12_code_d_.IsEmpty(),
            "Please enter a valid value in Box 12d Code D.",
            nameof(_12_code_d_));
        // These calls check that the four Box 12 codes are unique, pair by pair. Each pair appears
        // twice, once from each side: a with b here, and b with a below. The guard only requires
        // the left code to be present, so two blank codes are never flagged as equal. If 12a and
        // 12c both hold D, the a-c call and the c-a call both have true conditions, with the same
        // two field names.
        ValidateTrue(
            !_12_code_a_.IsEmpty() && _12_code_a_.IsEqual(_12_code_b_),
            "The codes in Box 12a, 12b, 12c, and 12d must be unique.",
            nameof(_12_code_a_), nameof(_12_code_b_));
        ValidateTrue(
            !_12_code_a_.IsEmpty() && _12_code_a_.IsEqual(_12_code_c_),
            "The codes in Box 12a, 12b, 12c, and 12d must be unique.",
            nameof(_12_code_a_), nameof(_12_code_c_));
        ValidateTrue(
            !_12_code_a_.IsEmpty() && _12_code_a_.IsEqual(_12_code_d_),
            "The codes in Box 12a, 12b, 12c, and 12d must be unique.",
            nameof(_12_code_a_), nameof(_12_code_d_));
        ValidateTrue(
            !_12_code_b_.IsEmpty() && _12_code_b_.IsEqual(_12_code_a_),
            "The codes in Box 12a, 12b, 12c, and 12d must be unique.",
            nameof(_12_code_a_), nameof(_12_code_b_));
        ValidateTrue(
            !_12_code_b_.IsEmpty() && _12_code_b_.IsEqual(_12_code_c_),
            "The codes in Box 12a, 12b, 12c, and 12d must be unique.",
            nameof(_12_code_b_), nameof(_12_code_c_));
        ValidateTrue(
            !_12_code_b_.IsEmpty() && _12_code_b_.IsEqual(_12_code_d_),
            "The codes in Box 12a, 12b, 12c, and 12d must be unique.",
            nameof(_12_code_b_), nameof(_12_code_d_));
        ValidateTrue(
            !_12_code_c_.IsEmpty() && _12_code_c_.IsEqual(_12_code_a_),
            "The codes in Box 12a, 12b, 12c, and 12d must be unique.",
            nameof(_12_code_a_), nameof(_12_code_c_));
        ValidateTrue(
            !_12_code_c_.IsEmpty() && _12_code_c_.IsEqual(_12_code_b_),
            "The codes in Box 12a, 12b, 12c, and 12d must be unique.",
            nameof(_12_code_b_), nameof(_12_code_c_));
        ValidateTrue(
            !_12_code_c_.IsEmpty() && _12_code_c_.IsEqual(_12_code_d_),
            "The codes in Box 12a, 12b, 12c, and 12d must be unique.",
            nameof(_12_code_c_), nameof(_12_code_d_));
        ValidateTrue(
            !_12_code_d_.IsEmpty() && _12_code_d_.IsEqual(_12_code_a_),
            "The codes in Box 12a, 12b, 12c, and 12d must be unique.",
            nameof(_12_code_a_), nameof(_12_code_d_));
        ValidateTrue(
            !_12_code_d_.IsEmpty() && _12_code_d_.IsEqual(_12_code_b_),
            "The codes in Box 12a, 12b, 12c, and 12d must be unique.",
            nameof(_12_code_b_), nameof(_12_code_d_));
        ValidateTrue(
            !_12_code_d_.IsEmpty() && _12_code_d_.IsEqual(_12_code_c_),
            "The codes in Box 12a, 12b, 12c, and 12d must be unique.",
            nameof(_12_code_c_), nameof(_12_code_d_));
        // A code needs an amount. The test is that the amount is not at least zero. An amount of 0
        // or more clears the rule, which is how zero is allowed. Any amount that does not compare
        // as at least zero leaves the code flagged.
        ValidateTrue(
          !_12_code_a_.IsEmpty() && !_12_amt_a_.IsGreaterThanOrEqualTo(0),
          "An amount must be entered if a code is entered in its corresponding Box 12a, 12b, 12c, or 12d. A value of zero is allowed.",
          nameof(_12_code_a_), nameof(_12_amt_a_));
        ValidateTrue(
          !_12_code_b_.IsEmpty() && !_12_amt_b_.IsGreaterThanOrEqualTo(0),
          "An amount must be entered if a code is entered in its corresponding Box 12a, 12b, 12c, or 12d. A value of zero is allowed.",
          nameof(_12_code_b_), nameof(_12_amt_b_));
        ValidateTrue(
          !_12_code_c_.IsEmpty() && !_12_amt_c_.IsGreaterThanOrEqualTo(0),
          "An amount must be entered if a code is entered in its corresponding Box 12a, 12b, 12c, or 12d. A value of zero is allowed.",
          nameof(_12_code_c_), nameof(_12_amt_c_));
        ValidateTrue(
          !_12_code_d_.IsEmpty() && !_12_amt_d_.IsGreaterThanOrEqualTo(0),
          "An amount must be entered if a code is entered in its corresponding Box 12a, 12b, 12c, or 12d. A value of zero is allowed.",
          nameof(_12_code_d_), nameof(_12_amt_d_));
        // This is the reverse pairing: an amount with no code. With the calls above, a Box 12 line
        // passes only when both parts are blank, or when it has a code plus an amount of zero or
        // more.
        ValidateTrue(
            _12_code_a_.IsEmpty() && !_12_amt_a_.IsEmpty(),
            "A code must be entered if an amount is entered in its corresponding Box 12a, 12b, 12c, or 12d.",
            nameof(_12_code_a_), nameof(_12_amt_a_));
        ValidateTrue(
            _12_code_b_.IsEmpty() && !_12_amt_b_.IsEmpty(),
            "A code must be entered if an amount is entered in its corresponding Box 12a, 12b, 12c, or 12d.",
            nameof(_12_code_b_), nameof(_12_amt_b_));
        ValidateTrue(
            _12_code_c_.IsEmpty() && !_12_amt_c_.IsEmpty(),
            "A code must be entered if an amount is entered in its corresponding Box 12a, 12b, 12c, or 12d.",
            nameof(_12_code_c_), nameof(_12_amt_c_));
        ValidateTrue(
            _12_code_d_.IsEmpty() && !_12_amt_d_.IsEmpty(),
            "A code must be entered if an amount is entered in its corresponding Box 12a, 12b, 12c, or 12d.",
            nameof(_12_code_d_), nameof(_12_amt_d_));
        // Code FF caps its amount at 12800 in whichever of the four slots holds FF: 12800 passes
        // and 12800.01 is flagged. The cap is converted from an integer literal, so it is exact.
        ValidateTrue(
            _12_code_a_.IsEqual("FF") && _12_amt_a_.IsGreaterThan(Convert.ToDecimal(12800)),
            "The maximum amount in Box 12 cannot exceed $12,800 when code FF is selected.",
            nameof(_12_code_a_), nameof(_12_amt_a_));
        ValidateTrue(
            _12_code_b_.IsEqual("FF") && _12_amt_b_.IsGreaterThan(Convert.ToDecimal(12800)),
            "The maximum amount in Box 12 cannot exceed $12,800 when code FF is selected.",
            nameof(_12_code_b_), nameof(_12_amt_b_));
        ValidateTrue(
            _12_code_c_.IsEqual("FF") && _12_amt_c_.IsGreaterThan(Convert.ToDecimal(12800)),
            "The maximum amount in Box 12 cannot exceed $12,800 when code FF is selected.",
            nameof(_12_code_c_), nameof(_12_amt_c_));
        ValidateTrue(
            _12_code_d_.IsEqual("FF") && _12_amt_d_.IsGreaterThan(Convert.ToDecimal(12800)),
            "The maximum amount in Box 12 cannot exceed $12,800 when code FF is selected.",
            nameof(_12_code_d_), nameof(_12_amt_d_));
        // Applies when row a's state filing flag is set and a state is entered. The state must
        // then pass IsSupportedState against the list returned by StateFilingList(). The message
        // names the accepted states as fixed text, so it does not follow changes to that list.
        ValidateTrue(
            State_filing_a_.IsTrue()
            && !StatePayers_state_a1_.IsEmpty()
            && !StatePayers_state_a1_.IsSupportedState(StateFilingList()),
            "We do not support state filing for your selected state. Please remove 'TRUE' or update your state. We support the following states: AR, CO, DC, DE, GA, IA, IL, KS, KY, LA, ME, MI, MN, MO, MS, MT, NC, ND, NE, OK, PA, RI, SC, UT, VA, VT, WI.",
            nameof(State_filing_a_), nameof(StatePayers_state_a1_));
        ValidateTrue(
            State_filing_b_.IsTrue()
            && !StatePayers_state_b1_.IsEmpty()
            && !StatePayers_state_b1_.IsSupportedState(StateFilingList()),
            "We do not support state filing for your selected state. Please remove 'TRUE' or update your state. We support the following states: AR, CO, DC, DE, GA, IA, IL, KS, KY, LA, ME, MI, MN, MO, MS, MT, NC, ND, NE, OK, PA, RI, SC, UT, VA, VT, WI.",
            nameof(State_filing_b_), nameof(StatePayers_state_b1_));
        // This runs independently of the filing flag: any entered state code in either row must
        // pass IsValidState.
        ValidateTrue(
            !StatePayers_state_a1_.IsEmpty() && !StatePayers_state_a1_.IsValidState(),
            "Please enter a valid State Code.",
            nameof(StatePayers_state_a1_));
        ValidateTrue(
            !StatePayers_state_b1_.IsEmpty() && !StatePayers_state_b1_.IsValidState(),
            "Please enter a valid State Code.",
            nameof(StatePayers_state_b1_));
        // Row a filed to Virginia must have Box 17 above zero; a blank Box 17 or exactly 0 is
        // flagged. The state is matched with an anchored pattern, so only the exact text VA
        // qualifies, not a longer value containing it.
        ValidateTrue(
            State_filing_a_.IsTrue()
            && StatePayers_state_a1_.IsMatch("^(VA)$")
            && (State_income_tax_a_.IsEmpty() || State_income_tax_a_.IsEqual(0)),
            "Box 17 “State income tax” must be greater than 0 when filing directly with the state of Virginia.",
            nameof(State_income_tax_a_), nameof(StatePayers_state_a1_), nameof(State_filing_a_));
        ValidateTrue(
            State_filing_b_.IsTrue()
            && StatePayers_state_b1_.IsMatch("^(VA)$")
            && (State_income_tax_b_.IsEmpty() || State_income_tax_b_.IsEqual(0)),
            "Box 17 “State income tax” must be greater than 0 when filing directly with the state of Virginia.",
            nameof(State_income_tax_b_), nameof(StatePayers_state_b1_), nameof(State_filing_b_));
        // Checks the control number when present: 1 to 20 characters drawn from letters, digits,
        // whitespace, slash and hyphen. The leading lookahead rejects whitespace, slash or hyphen
        // as the first character. The second lookahead rejects two whitespace characters in a row
        // anywhere. The closing lookbehind rejects the same three characters as the last one. So
        // AB-12/3 passes, while -AB, AB/ and 'A  B' fail.
        ValidateTrue(
            !Control_number_.IsEmpty() && !Control_number_.IsMatch("^(?!\\s|/|-)(?!.*\\s{2})[0-9A-Za-z\\s/-]{1,20}(?<!\\s|-|/)$"),
            "Please enter a valid Control number in Box ‘Control number’.",
            nameof(Control_number_));
        // A non-zero Box 4 is flagged when Box 3 and Box 7 are both zero. Together with the
        // earlier Box 4 rule, which runs only when one of them is non-zero, this bounds Box 4 in
        // both situations.
        ValidateTrue(
            Social_security_wages_.IsZero() && Social_security_tips_.IsZero() && !Social_security_withheld_.IsZero(),
            "Box 4 must be blank or zero if Box 3 and Box 7 are both blank or both zero.",
            nameof(Social_security_tips_), nameof(Social_security_wages_), nameof(Social_security_withheld_));
        // Direct state filing for row a needs Box 16 present, and Box 17 present and above zero.
        // The condition is true if Box 16 is blank, Box 17 is blank, or Box 17 is not greater than
        // zero. For example, Box 16 = 5000 with Box 17 = 0 is flagged, while Box 16 = 5000 with
        // Box 17 = 150 passes. This rule tests only the presence of Box 16.
        ValidateTrue(
            State_filing_a_.IsTrue()
            && (State_wages_tips_a_.IsEmpty() || (State_income_tax_a_.IsEmpty() || !State_income_tax_a_.IsGreaterThan(0))),
            "Box 17 ‘State income tax’ and Box 16 ‘State wages, tips, etc.’ are required when filing directly to state. State wages, tips, etc. must be greater than zero.",
            nameof(State_filing_a_), nameof(State_wages_tips_a_), nameof(State_income_tax_a_));
        ValidateTrue(
            State_filing_b_.IsTrue()
            && (State_wages_tips_b_.IsEmpty() || (State_income_tax_b_.IsEmpty() || !State_income_tax_b_.IsGreaterThan(0))),
            "Box 17 ‘State income tax’ and Box 16 ‘State wages, tips, etc.’ are required when filing directly to state. State wages, tips, etc. must be greater than zero.",
            nameof(State_filing_b_), nameof(State_wages_tips_b_), nameof(State_income_tax_b_));
        // A positive Box 16 needs both the state and the employer's state ID in the same row.
        // Either one blank is enough to flag it. A Box 16 of zero is not covered by this rule.
        ValidateTrue(
            !State_wages_tips_a_.IsEmpty() && State_wages_tips_a_.IsGreaterThan(0) && (StatePayers_state_a1_.IsEmpty() || Employers_state_ID_no_a_.IsEmpty()),
            "Box 15 ‘State’ and Box 15 ‘Employer’s state ID number' are required when there is a value greater than zero in Box 16 'State wages, tips, etc.’.",
            nameof(StatePayers_state_a1_), nameof(Employers_state_ID_no_a_), nameof(State_wages_tips_a_));
        ValidateTrue(
            !State_wages_tips_b_.IsEmpty() && State_wages_tips_b_.IsGreaterThan(0) && (StatePayers_state_b1_.IsEmpty() || Employers_state_ID_no_b_.IsEmpty()),
            "Box 15 ‘State’ and Box 15 ‘Employer’s state ID number' are required when there is a value greater than zero in Box 16 'State wages, tips, etc.’.",
            nameof(StatePayers_state_b1_), nameof(Employers_state_ID_no_b_), nameof(State_wages_tips_b_));
        // The two state rows may not name the same state. Both rows must be present for the
        // comparison, so a blank row never triggers it.
        ValidateTrue(
            !StatePayers_state_a1_.IsEmpty() && !StatePayers_state_b1_.IsEmpty() && StatePayers_state_a1_.IsEqual(StatePayers_state_b1_),
            "You cannot enter the same state twice.",
            nameof(StatePayers_state_a1_), nameof(StatePayers_state_b1_));
        // A Box 17 amount needs the state, the state ID and Box 16 in the same row. Any one of the
        // three being blank is enough to flag it.
        ValidateTrue(
            (StatePayers_state_a1_.IsEmpty() || Employers_state_ID_no_a_.IsEmpty() || State_wages_tips_a_.IsEmpty()) && !State_income_tax_a_.IsEmpty(),
            "A value is required in Boxes 15 and 16 when Box 17 is filled out.",
            nameof(StatePayers_state_a1_), nameof(Employers_state_ID_no_a_), nameof(State_wages_tips_a_), nameof(State_income_tax_a_));
        ValidateTrue(
            (StatePayers_state_b1_.IsEmpty() || Employers_state_ID_no_b_.IsEmpty() || State_wages_tips_b_.IsEmpty()) && !State_income_tax_b_.IsEmpty(),
            "A value is required in Boxes 15 and 16 when Box 17 is filled out.",
            nameof(StatePayers_state_b1_), nameof(Employers_state_ID_no_b_), nameof(State_wages_tips_b_), nameof(State_income_tax_b_));
        // This is a narrower case of the rule above: Box 16 and Box 17 both present while the
        // state and state ID are both blank. When only one of the two Box 15 fields is blank, only
        // the call above has a true condition.
        ValidateTrue(
            !State_wages_tips_a_.IsEmpty() && !State_income_tax_a_.IsEmpty() && (StatePayers_state_a1_.IsEmpty() && Employers_state_ID_no_a_.IsEmpty()),
            "A value is required in Boxes 15 State and 15 Employer’s state ID number when Boxes 16 and 17 are filled out.",
            nameof(StatePayers_state_a1_), nameof(Employers_state_ID_no_a_), nameof(State_wages_tips_a_), nameof(State_income_tax_a_));
        ValidateTrue(
            !State_wages_tips_b_.IsEmpty() && !State_income_tax_b_.IsEmpty() && (StatePayers_state_b1_.IsEmpty() && Employers_state_ID_no_b_.IsEmpty()),
            "A value is required in Boxes 15 State and 15 Employer’s state ID number when Boxes 16 and 17 are filled out.",
            nameof(StatePayers_state_b1_), nameof(Employers_state_ID_no_b_), nameof(State_wages_tips_b_), nameof(State_income_tax_b_));
        // Per-state employer ID formats start here. Each state has a pair of calls, one for row a
        // and one for row b, and each runs whenever that row's state matches, whether or not state
        // filing is set. The ID has no IsEmpty guard, so with a matching state it must fit the
        // pattern. Arkansas: eight digits, then W, H and W with each letter in either case, e.g.
        // 12345678WHW or 12345678whw.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(AR)$")
            && !Employers_state_ID_no_a_.IsMatch("^[0-9]{8}[w|W][h|H][w|W]$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(AR)$")
            && !Employers_state_ID_no_b_.IsMatch("^[0-9]{8}[w|W][h|H][w|W]$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // District of Columbia: 300 or 305 followed by nine more digits, twelve in all. For
        // example, 300123456789 passes and 301123456789 fails.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(DC)$")
            && !Employers_state_ID_no_a_.IsMatch("^(300|305)[0-9]{9}$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(DC)$")
            && !Employers_state_ID_no_b_.IsMatch("^(300|305)[0-9]{9}$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Delaware: two digits, a hyphen and seven digits. The leading lookahead rejects any value
        // whose first two digits are one of the listed pairs. The hyphenated full numbers listed
        // after them reject those exact values. So 10-1234567 passes, while 07-1234567, 11-1111111
        // and the unhyphenated 101234567 fail. The same lookahead and shape appear again for
        // Illinois, Virginia and the federal EIN.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(DE)$") && !Employers_state_ID_no_a_.IsMatch("^(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|12-3456789|98-7654321|00-0000000|11-1111111|22-2222222|33-3333333|44-4444444|55-5555555|66-6666666|77-7777777|88-8888888|99-9999999)([0-9]{2}-[0-9]{7})$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(DE)$") && !Employers_state_ID_no_b_.IsMatch("^(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|12-3456789|98-7654321|00-0000000|11-1111111|22-2222222|33-3333333|44-4444444|55-5555555|66-6666666|77-7777777|88-8888888|99-9999999)([0-9]{2}-[0-9]{7})$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Georgia: seven digits, then two letters in either case, e.g. 1234567AB.
        ValidateTrue(
                StatePayers_state_a1_.IsMatch("^(GA)$")
            && !Employers_state_ID_no_a_.IsMatch("^[0-9]{7}[A-Za-z]{2}$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
        StatePayers_state_b1_.IsMatch("^(GA)$")
            && !Employers_state_ID_no_b_.IsMatch("^[0-9]{7}[A-Za-z]{2}$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Illinois: the Delaware form plus a hyphen and three digits. The lookahead still tests
        // the start of the value, so a listed number is rejected even with a suffix. For example,
        // 12-3456789-001 fails and 10-1234567-001 passes.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(IL)$") && !Employers_state_ID_no_a_.IsMatch("^(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|12-3456789|98-7654321|00-0000000|11-1111111|22-2222222|33-3333333|44-4444444|55-5555555|66-6666666|77-7777777|88-8888888|99-9999999)([0-9]{2}-[0-9]{7}-[0-9]{3})$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(IL)$") && !Employers_state_ID_no_b_.IsMatch("^(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|12-3456789|98-7654321|00-0000000|11-1111111|22-2222222|33-3333333|44-4444444|55-5555555|66-6666666|77-7777777|88-8888888|99-9999999)([0-9]{2}-[0-9]{7}-[0-9]{3})$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Kansas accepts either of two shapes, and the rule fires only when both patterns miss.
        // The first shape is 036-, then nine digits whose start must clear the lookahead list,
        // then F or f, a hyphen, and 01, 02 or 03; for example 036-101234567F-01. The second is
        // 11-, four digits, a hyphen and one letter, for example 11-1234-A. Here the state is
        // compared with IsEqual behind an IsEmpty guard, rather than the anchored IsMatch used for
        // other states.
        ValidateTrue(
            !StatePayers_state_a1_.IsEmpty()
            && StatePayers_state_a1_.IsEqual("KS")
            && !Employers_state_ID_no_a_.IsMatch(@"^(036-)(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|123456789|987654321|000000000|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)[0-9]{9}[Ff]-(01|02|03){1}$")
            && !Employers_state_ID_no_a_.IsMatch(@"^(11-)[0-9]{4}-[A-Za-z]{1}$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            !StatePayers_state_b1_.IsEmpty()
            && StatePayers_state_b1_.IsEqual("KS")
            && !Employers_state_ID_no_b_.IsMatch(@"^(036-)(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|123456789|987654321|000000000|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)[0-9]{9}[Ff]-(01|02|03){1}$")
            && !Employers_state_ID_no_b_.IsMatch(@"^(11-)[0-9]{4}-[A-Za-z]{1}$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Louisiana: nine or ten digits, each length with its own list of rejected values. The
        // rule fires only when neither pattern matches. So 234567890 and 2345678901 pass, while
        // 123456789 and 1234567890 fail.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(LA)$")
            && !Employers_state_ID_no_a_.IsMatch("^(?!123456789|987654321|000000000|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)([0-9]{9})$")
            && !Employers_state_ID_no_a_.IsMatch("^(?!1234567890|0987654321|0000000000|1111111111|2222222222|3333333333|4444444444|5555555555|6666666666|7777777777|8888888888|9999999999)([0-9]{10})$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(LA)$")
            && !Employers_state_ID_no_b_.IsMatch("^(?!123456789|987654321|000000000|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)([0-9]{9})$")
            && !Employers_state_ID_no_b_.IsMatch("^(?!1234567890|0987654321|0000000000|1111111111|2222222222|3333333333|4444444444|5555555555|6666666666|7777777777|8888888888|9999999999)([0-9]{10})$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Maine accepts two shapes. The first is four digits, a hyphen and four digits: 2345-6789
        // passes and 1234-5678 fails. The second is nine digits followed by 00, eleven in all,
        // whose start must clear the listed prefixes and full numbers: 10123456700 passes.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(ME)$") && !Employers_state_ID_no_a_.IsMatch(@"^(?!1234-5678|8765-4321|0000-0000|1111-1111|2222-2222|3333-3333|4444-4444|5555-5555|6666-6666|7777-7777|8888-8888|9999-9999)([0-9]{4}-[0-9]{4})$") && !Employers_state_ID_no_a_.IsMatch(@"^(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|123456789|987654321|0{9}|1{9}|2{9}|3{9}|4{9}|5{9}|6{9}|7{9}|8{9}|9{9}|078051120|219099999|721074426)([0-9]{9})(00)$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(ME)$") && !Employers_state_ID_no_b_.IsMatch(@"^(?!1234-5678|8765-4321|0000-0000|1111-1111|2222-2222|3333-3333|4444-4444|5555-5555|6666-6666|7777-7777|8888-8888|9999-9999)([0-9]{4}-[0-9]{4})$") && !Employers_state_ID_no_b_.IsMatch(@"^(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|123456789|987654321|0{9}|1{9}|2{9}|3{9}|4{9}|5{9}|6{9}|7{9}|8{9}|9{9}|078051120|219099999|721074426)([0-9]{9})(00)$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));

        // Michigan accepts three shapes: nine plain digits, two digits-hyphen-seven digits, or
        // three-two-four digits with hyphens. The third shape rejects a start of 000 or 666, the
        // listed full numbers, and any value ending in -0000. So 234-56-7890 passes and
        // 234-56-0000 fails. All three patterns must miss for the rule to fire.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(MI)$") && !Employers_state_ID_no_a_.IsMatch(@"^(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|123456789|987654321|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)([0-9]{9})$") && !Employers_state_ID_no_a_.IsMatch(@"^(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|12-3456789|98-7654321|00-0000000|11-1111111|22-2222222|33-3333333|44-4444444|55-5555555|66-6666666|77-7777777|88-8888888|99-9999999)([0-9]{2}-[0-9]{7})$")
            && !Employers_state_ID_no_a_.IsMatch(@"^(?!000|666|123-45-6789|000-00-0000|111-11-1111|222-22-2222|333-33-3333|444-44-4444|555-55-5555|666-66-6666|777-77-7777|888-88-8888|999-99-9999|987-65-4321|[0-9]{3}-[0-9]{2}-0000)([0-9]{3}-[0-9]{2}-[0-9]{4})$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(MI)$") && !Employers_state_ID_no_b_.IsMatch(@"^(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|123456789|987654321|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)([0-9]{9})$") && !Employers_state_ID_no_b_.IsMatch(@"^(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|12-3456789|98-7654321|00-0000000|11-1111111|22-2222222|33-3333333|44-4444444|55-5555555|66-6666666|77-7777777|88-8888888|99-9999999)([0-9]{2}-[0-9]{7})$")
            && !Employers_state_ID_no_b_.IsMatch(@"^(?!000|666|123-45-6789|000-00-0000|111-11-1111|222-22-2222|333-33-3333|444-44-4444|555-55-5555|666-66-6666|777-77-7777|888-88-8888|999-99-9999|987-65-4321|[0-9]{3}-[0-9]{2}-0000)([0-9]{3}-[0-9]{2}-[0-9]{4})$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Minnesota: exactly seven digits other than the listed values. So 2345678 passes, while
        // 1234567 and 0000000 fail.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(MN)$") && !Employers_state_ID_no_a_.IsMatch(@"^(?!1234567|0000000|1111111|2222222|3333333|4444444|5555555|6666666|7777777|8888888|9999999)([0-9]{7})$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(MN)$") && !Employers_state_ID_no_b_.IsMatch(@"^(?!1234567|0000000|1111111|2222222|3333333|4444444|5555555|6666666|7777777|8888888|9999999)([0-9]{7})$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Missouri: exactly eight digits, excluding 12345678, 87654321 and the ten single-digit
        // runs written as d{8}. So 23456789 passes and 11111111 fails. Pennsylvania below uses the
        // identical pattern.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(MO)$") && !Employers_state_ID_no_a_.IsMatch(@"^(?!12345678|87654321|1{8}|2{8}|3{8}|4{8}|5{8}|6{8}|7{8}|8{8}|9{8}|0{8})([0-9]{8})$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(MO)$") && !Employers_state_ID_no_b_.IsMatch(@"^(?!12345678|87654321|1{8}|2{8}|3{8}|4{8}|5{8}|6{8}|7{8}|8{8}|9{8}|0{8})([0-9]{8})$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // North Carolina: any nine digits, with no values rejected, so 000000000 passes here.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(NC)$") && !Employers_state_ID_no_a_.IsMatch("^[0-9]{9}$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(NC)$") && !Employers_state_ID_no_b_.IsMatch("^[0-9]{9}$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // North Dakota: nine digits that clear the lookahead list, then 0, then one digit from 1
        // to 9, eleven digits in all. So 10123456701 passes and 10123456700 fails on its last
        // digit.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(ND)$") && !Employers_state_ID_no_a_.IsMatch(@"^(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|123456789|987654321|000000000|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)[0-9]{9}(0)[1-9]{1}$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(ND)$") && !Employers_state_ID_no_b_.IsMatch(@"^(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|123456789|987654321|000000000|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)[0-9]{9}(0)[1-9]{1}$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Oklahoma: WTH, a hyphen, eight digits, a hyphen and two digits. The inline (?i) makes
        // the letters case-insensitive, so wth-12345678-01 also passes.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(OK)$") && !Employers_state_ID_no_a_.IsMatch("^(?i)(wth)-[0-9]{8}-[0-9]{2}$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(OK)$") && !Employers_state_ID_no_b_.IsMatch("^(?i)(wth)-[0-9]{8}-[0-9]{2}$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Pennsylvania uses the same eight-digit pattern and rejected values as Missouri.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(PA)$")
            && !Employers_state_ID_no_a_.IsMatch("^(?!12345678|87654321|1{8}|2{8}|3{8}|4{8}|5{8}|6{8}|7{8}|8{8}|9{8}|0{8})([0-9]{8})$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(PA)$")
            && !Employers_state_ID_no_b_.IsMatch("^(?!12345678|87654321|1{8}|2{8}|3{8}|4{8}|5{8}|6{8}|7{8}|8{8}|9{8}|0{8})([0-9]{8})$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // South Carolina has two conditions. The ID must be nine digits other than the listed
        // values. Separately, it must not equal the federal EIN with its hyphens removed. With an
        // EIN of 10-1234567, an SC ID of 101234567 is flagged even though it fits the digit
        // pattern, while 234567890 passes.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(SC)$") && (!Employers_state_ID_no_a_.IsMatch("^(?!987654321|123456789|000000000|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)[0-9]{9}$") || Employers_state_ID_no_a_.IsEqual(Employer_ID_number_.Replace("-", ""))),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(SC)$") && (!Employers_state_ID_no_b_.IsMatch("^(?!987654321|123456789|000000000|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)[0-9]{9}$") || Employers_state_ID_no_b_.IsEqual(Employer_ID_number_.Replace("-", ""))),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Virginia accepts two shapes, and the rule fires only when both miss. The first is 30-,
        // nine digits that clear the lookahead list, F or f, a hyphen and three digits, e.g.
        // 30-101234567F-001. The second is the Delaware-style two digits-hyphen-seven digits.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(VA)$")
            && !Employers_state_ID_no_a_.IsMatch(@"^(30)-(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|123456789|987654321|000000000|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)[0-9]{9}[Ff]-[0-9]{3}$")
            && !Employers_state_ID_no_a_.IsMatch("^(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|12-3456789|98-7654321|00-0000000|11-1111111|22-2222222|33-3333333|44-4444444|55-5555555|66-6666666|77-7777777|88-8888888|99-9999999)([0-9]{2}-[0-9]{7})$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(VA)$")
            && !Employers_state_ID_no_b_.IsMatch(@"^(30)-(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|123456789|987654321|000000000|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)[0-9]{9}[Ff]-[0-9]{3}$")
            && !Employers_state_ID_no_b_.IsMatch("^(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|12-3456789|98-7654321|00-0000000|11-1111111|22-2222222|33-3333333|44-4444444|55-5555555|66-6666666|77-7777777|88-8888888|99-9999999)([0-9]{2}-[0-9]{7})$"),
            "Please enter a valid Employer’s state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Vermont: WHT then eight digits, with the letters case-insensitive through (?i). So
        // WHT12345678 and wht12345678 both pass.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(VT)$") && !Employers_state_ID_no_a_.IsMatch("^(?i)(WHT)[0-9]{8}$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(VT)$") && !Employers_state_ID_no_b_.IsMatch("^(?i)(WHT)[0-9]{8}$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Wisconsin: 036-, ten digits, a hyphen and two digits, e.g. 036-1234567890-01, with no
        // rejected values.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(WI)$") && !Employers_state_ID_no_a_.IsMatch("^(036-)[0-9]{10}-[0-9]{2}$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(WI)$") && !Employers_state_ID_no_b_.IsMatch("^(036-)[0-9]{10}-[0-9]{2}$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Colorado: eight digits other than 12345678, 87654321 and the repeated-digit runs. An
        // identical Colorado pair appears again further down. A change to this format has to be
        // made in both places, or the unchanged pair keeps flagging the old way.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(CO)$") && !Employers_state_ID_no_a_.IsMatch("^(?!12345678|87654321|00000000|11111111|22222222|33333333|44444444|55555555|66666666|77777777|88888888|99999999)([0-9]{8})$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(CO)$") && !Employers_state_ID_no_b_.IsMatch("^(?!12345678|87654321|00000000|11111111|22222222|33333333|44444444|55555555|66666666|77777777|88888888|99999999)([0-9]{8})$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Iowa: the parentheses group as 'equals the EIN' OR ('not nine digits' AND 'not twelve
        // digits'), since && binds tighter than ||. Hyphens are stripped from both the EIN and the
        // ID before comparing, so an ID of 10-1234567 against an EIN of 10-1234567 is flagged.
        // Otherwise nine digits (234567890) or twelve digits (234567890123) pass, apart from the
        // listed runs. This pair also appears again further down.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(IA)$")
            && (Employer_ID_number_.Replace("-", "").IsEqual(Employers_state_ID_no_a_.Replace("-", ""))
            || !Employers_state_ID_no_a_.IsMatch("^(?!123456789|987654321|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)([0-9]{9})$")
            && !Employers_state_ID_no_a_.IsMatch("^(?!111111111111|222222222222|333333333333|444444444444|555555555555|666666666666|777777777777|888888888888|999999999999)([0-9]{12})$")),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(IA)$")
            && (Employer_ID_number_.Replace("-", "").IsEqual(Employers_state_ID_no_b_.Replace("-", ""))
            || !Employers_state_ID_no_b_.IsMatch("^(?!123456789|987654321|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)([0-9]{9})$") && !Employers_state_ID_no_b_.IsMatch("^(?!111111111111|222222222222|333333333333|444444444444|555555555555|666666666666|777777777777|888888888888|999999999999)([0-9]{12})$")),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Kentucky: exactly nine digits other than the listed sequences and runs, so a six-digit
        // number fails. The message asks for three leading zeros, which turns 123456 into
        // 000123456; that value passes.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(KY)$") && !Employers_state_ID_no_a_.IsMatch("^(?!123456789|987654321|1{9}|2{9}|3{9}|4{9}|5{9}|6{9}|7{9}|8{9}|9{9}|0{9})([0-9]{9})$"),
            "Please enter a valid Employer's state ID number. If your number has six digits, add three leading zeros to the beginning of the Employer’s state ID number.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(KY)$") && !Employers_state_ID_no_b_.IsMatch("^(?!123456789|987654321|1{9}|2{9}|3{9}|4{9}|5{9}|6{9}|7{9}|8{9}|9{9}|0{9})([0-9]{9})$"),
            "Please enter a valid Employer's state ID number. If your number has six digits, add three leading zeros to the beginning of the Employer’s state ID number.",
            nameof(Employers_state_ID_no_b_));
        // Mississippi: four digits, a hyphen and four digits, excluding the listed values;
        // 2345-6789 passes. This pair is repeated further down.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(MS)$") && !Employers_state_ID_no_a_.IsMatch("^(?!1234-5678|0000-0000|1111-1111|2222-2222|3333-3333|4444-4444|5555-5555|6666-6666|7777-7777|8888-8888|9999-9999)[0-9]{4}-[0-9]{4}$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(MS)$") && !Employers_state_ID_no_b_.IsMatch("^(?!1234-5678|0000-0000|1111-1111|2222-2222|3333-3333|4444-4444|5555-5555|6666-6666|7777-7777|8888-8888|9999-9999)[0-9]{4}-[0-9]{4}$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Montana: seven digits, a hyphen, three digits, a hyphen and WTH in any mix of case. The
        // lookahead rejects the listed seven-digit starts. So 2345678-001-WTH passes and
        // 1234567-001-WTH fails. This pair is repeated further down.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(MT)$") && !Employers_state_ID_no_a_.IsMatch("^(?!1234567|7654321|0000000|1111111|2222222|3333333|4444444|5555555|6666666|7777777|8888888|9999999)([0-9]{7}-[0-9]{3}-[Ww][Tt][Hh])$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
           StatePayers_state_b1_.IsMatch("^(MT)$") && !Employers_state_ID_no_b_.IsMatch("^(?!1234567|7654321|0000000|1111111|2222222|3333333|4444444|5555555|6666666|7777777|8888888|9999999)([0-9]{7}-[0-9]{3}-[Ww][Tt][Hh])$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Rhode Island: two digits, a hyphen and seven digits. Unlike Delaware, each rejected
        // two-digit prefix is written out with -[0-9]{7}, and a few more full numbers are listed.
        // So 10-1234567 passes and 07-1234567 fails.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(RI)$") && !Employers_state_ID_no_a_.IsMatch(@"^(?!12-3456789|98-7654321|07-8051120|21-9099999|72-1074426|00-[0-9]{7}|07-[0-9]{7}|08-[0-9]{7}|09-[0-9]{7}|17-[0-9]{7}|18-[0-9]{7}|19-[0-9]{7}|28-[0-9]{7}|29-[0-9]{7}|49-[0-9]{7}|69-[0-9]{7}|70-[0-9]{7}|78-[0-9]{7}|79-[0-9]{7}|89-[0-9]{7}|11-1111111|22-2222222|33-3333333|44-4444444|55-5555555|66-6666666|77-7777777|88-8888888|99-9999999|00-0000000)([0-9]{2}\-[0-9]{7})$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(RI)$") && !Employers_state_ID_no_b_.IsMatch(@"^(?!12-3456789|98-7654321|07-8051120|21-9099999|72-1074426|00-[0-9]{7}|07-[0-9]{7}|08-[0-9]{7}|09-[0-9]{7}|17-[0-9]{7}|18-[0-9]{7}|19-[0-9]{7}|28-[0-9]{7}|29-[0-9]{7}|49-[0-9]{7}|69-[0-9]{7}|70-[0-9]{7}|78-[0-9]{7}|79-[0-9]{7}|89-[0-9]{7}|11-1111111|22-2222222|33-3333333|44-4444444|55-5555555|66-6666666|77-7777777|88-8888888|99-9999999|00-0000000)([0-9]{2}\-[0-9]{7})$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Utah: eleven digits, then W, T and H with each letter in either case, e.g.
        // 12345678901WTH. This pair is repeated further down.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(UT)$") && !Employers_state_ID_no_a_.IsMatch("^[0-9]{11}[w|W][t|T][h|H]$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(UT)$") && !Employers_state_ID_no_b_.IsMatch("^[0-9]{11}[w|W][t|T][h|H]$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // The federal EIN, when present, must be two digits, a hyphen and seven digits, with the
        // same prefix and full-number rejections as Delaware. So 10-1234567 passes and 101234567
        // fails for lacking the hyphen. The South Carolina and Iowa rules compare their IDs with
        // this field after removing hyphens.
        ValidateTrue(
            !Employer_ID_number_.IsEmpty() && !Employer_ID_number_.IsMatch(@"^(?!00|07|08|09|17|18|19|28|29|49|69|70|78|79|89|12-3456789|98-7654321|00-0000000|11-1111111|22-2222222|33-3333333|44-4444444|55-5555555|66-6666666|77-7777777|88-8888888|99-9999999)([0-9]{2}-[0-9]{7})$"),
            "Box 'Employer identification number (EIN)' must be a valid EIN.",
            nameof(Employer_ID_number_));
        // This is the second Colorado pair, with the same pattern and message as the first, so
        // both pairs have true conditions for the same bad ID.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(CO)$") && !Employers_state_ID_no_a_.IsMatch("^(?!12345678|87654321|00000000|11111111|22222222|33333333|44444444|55555555|66666666|77777777|88888888|99999999)([0-9]{8})$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(CO)$") && !Employers_state_ID_no_b_.IsMatch("^(?!12345678|87654321|00000000|11111111|22222222|33333333|44444444|55555555|66666666|77777777|88888888|99999999)([0-9]{8})$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Second Mississippi pair, identical to the one above.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(MS)$") && !Employers_state_ID_no_a_.IsMatch("^(?!1234-5678|0000-0000|1111-1111|2222-2222|3333-3333|4444-4444|5555-5555|6666-6666|7777-7777|8888-8888|9999-9999)[0-9]{4}-[0-9]{4}$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(MS)$") && !Employers_state_ID_no_b_.IsMatch("^(?!1234-5678|0000-0000|1111-1111|2222-2222|3333-3333|4444-4444|5555-5555|6666-6666|7777-7777|8888-8888|9999-9999)[0-9]{4}-[0-9]{4}$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Second Montana pair, identical to the one above.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(MT)$") && !Employers_state_ID_no_a_.IsMatch("^(?!1234567|7654321|0000000|1111111|2222222|3333333|4444444|5555555|6666666|7777777|8888888|9999999)([0-9]{7}-[0-9]{3}-[Ww][Tt][Hh])$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
           StatePayers_state_b1_.IsMatch("^(MT)$") && !Employers_state_ID_no_b_.IsMatch("^(?!1234567|7654321|0000000|1111111|2222222|3333333|4444444|5555555|6666666|7777777|8888888|9999999)([0-9]{7}-[0-9]{3}-[Ww][Tt][Hh])$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Second Utah pair, identical to the one above.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(UT)$") && !Employers_state_ID_no_a_.IsMatch("^[0-9]{11}[w|W][t|T][h|H]$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(UT)$") && !Employers_state_ID_no_b_.IsMatch("^[0-9]{11}[w|W][t|T][h|H]$"),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Second Iowa pair, with the same grouping of the EIN comparison and the two digit
        // patterns as the first.
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(IA)$") && (Employer_ID_number_.Replace("-", "").IsEqual(Employers_state_ID_no_a_.Replace("-", "")) || !Employers_state_ID_no_a_.IsMatch("^(?!123456789|987654321|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)([0-9]{9})$") && !Employers_state_ID_no_a_.IsMatch("^(?!111111111111|222222222222|333333333333|444444444444|555555555555|666666666666|777777777777|888888888888|999999999999)([0-9]{12})$")),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(IA)$") && (Employer_ID_number_.Replace("-", "").IsEqual(Employers_state_ID_no_b_.Replace("-", ""))
            || !Employers_state_ID_no_b_.IsMatch("^(?!123456789|987654321|111111111|222222222|333333333|444444444|555555555|666666666|777777777|888888888|999999999)([0-9]{9})$") && !Employers_state_ID_no_b_.IsMatch("^(?!111111111111|222222222222|333333333333|444444444444|555555555555|666666666666|777777777777|888888888888|999999999999)([0-9]{12})$")),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // Nebraska: three to nine digits that are not all zeros. Each length has its own pattern,
        // and the rule fires only when all seven miss. So 0012 passes, while 000 and 0000 fail, as
        // do 12 (too short) and 1234567890 (too long).
        ValidateTrue(
            StatePayers_state_a1_.IsMatch("^(NE)$") && (!Employers_state_ID_no_a_.IsMatch("^(?!000)([0-9]{3})$") && !Employers_state_ID_no_a_.IsMatch("^(?!0000)([0-9]{4})$") && !Employers_state_ID_no_a_.IsMatch("^(?!00000)([0-9]{5})$") && !Employers_state_ID_no_a_.IsMatch("^(?!000000)([0-9]{6})$") && !Employers_state_ID_no_a_.IsMatch("^(?!0000000)([0-9]{7})$") && !Employers_state_ID_no_a_.IsMatch("^(?!00000000)([0-9]{8})$") && !Employers_state_ID_no_a_.IsMatch("^(?!000000000)([0-9]{9})$")),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_a_));
        ValidateTrue(
            StatePayers_state_b1_.IsMatch("^(NE)$") && (!Employers_state_ID_no_b_.IsMatch("^(?!000)([0-9]{3})$") && !Employers_state_ID_no_b_.IsMatch("^(?!0000)([0-9]{4})$") && !Employers_state_ID_no_b_.IsMatch("^(?!00000)([0-9]{5})$") && !Employers_state_ID_no_b_.IsMatch("^(?!000000)([0-9]{6})$") && !Employers_state_ID_no_b_.IsMatch("^(?!0000000)([0-9]{7})$") && !Employers_state_ID_no_b_.IsMatch("^(?!00000000)([0-9]{8})$") && !Employers_state_ID_no_b_.IsMatch("^(?!000000000)([0-9]{9})$")),
            "Please enter a valid Employer's state ID number in Box 15.",
            nameof(Employers_state_ID_no_b_));
        // When the employee's country matches CA and a state is given, the state must be one of
        // the 13 listed province and territory codes. A blank state passes this rule.
        ValidateTrue(
            Employees_country_.IsMatch("CA") && !Employees_state_.IsEmpty() && !Employees_state_.IsMatch("^(AB|BC|MB|NB|NL|NS|NT|NU|ON|PE|QC|SK|YT)$"),
            "Please enter a valid Canadian Province or Territory code in Employee Box 'State or province'.",
            nameof(Employees_state_));
        // Kind of payer Q and X force certain boxes to zero. In each call a blank box is flagged
        // just like a positive one, so the box must hold an explicit zero. Q covers Boxes 3, 4 and
        // 7, and X covers Boxes 3, 4, 5, 6 and 7.
        ValidateTrue(
            Kind_of_Payer_.IsEqual("Q") && (Social_security_wages_.IsEmpty() || Social_security_wages_.IsGreaterThan(0)),
            "When “Q“ is entered in Box 'Kind of Payer', Box 3 'Social security wages' must be zero.",
            nameof(Social_security_wages_), nameof(Kind_of_Payer_));
        ValidateTrue(
            Kind_of_Payer_.IsEqual("X") && (Social_security_wages_.IsEmpty() || Social_security_wages_.IsGreaterThan(0)),
            "When “X“ is entered in Box 'Kind of Payer', Box 3 'Social security wages' must be zero.",
            nameof(Social_security_wages_), nameof(Kind_of_Payer_));
        ValidateTrue(
            Kind_of_Payer_.IsEqual("Q") && (Social_security_withheld_.IsEmpty() || Social_security_withheld_.IsGreaterThan(0)),
            "When “Q“ is entered in Box 'Kind of Payer', Box 4 'Social security tax withheld' must be zero.",
            nameof(Social_security_withheld_), nameof(Kind_of_Payer_));
        ValidateTrue(
            Kind_of_Payer_.IsEqual("X") && (Social_security_withheld_.IsEmpty() || Social_security_withheld_.IsGreaterThan(0)),
            "When “X“ is entered in Box 'Kind of Payer', Box 4 'Social security tax withheld' must be zero.",
            nameof(Social_security_withheld_), nameof(Kind_of_Payer_));
        ValidateTrue(
            Kind_of_Payer_.IsEqual("X") && (Medicare_wages_tips_.IsEmpty() || Medicare_wages_tips_.IsGreaterThan(0)),
            "When “X“ is entered in Box 'Kind of Payer', Box 5 'Medicare wages and tips' must be zero.",
            nameof(Medicare_wages_tips_), nameof(Kind_of_Payer_));
        ValidateTrue(
            Kind_of_Payer_.IsEqual("X") && (Medicare_tax_withheld_.IsEmpty() || Medicare_tax_withheld_.IsGreaterThan(0)),
            "When “X“ is entered in Box 'Kind of Payer', Box 6 'Medicare tax withheld' must be zero.",
            nameof(Medicare_tax_withheld_), nameof(Kind_of_Payer_));
        ValidateTrue(
            Kind_of_Payer_.IsEqual("Q") && (Social_security_tips_.IsEmpty() || Social_security_tips_.IsGreaterThan(0)),
            "When “Q“ is entered in Box 'Kind of Payer', Box 7 'Social security tips' must be zero.",
            nameof(Social_security_tips_), nameof(Kind_of_Payer_));
        ValidateTrue(
            Kind_of_Payer_.IsEqual("X") && (Social_security_tips_.IsEmpty() || Social_security_tips_.IsGreaterThan(0)),
            "When “X“ is entered in Box 'Kind of Payer', Box 7 'Social security tips' must be zero.",
            nameof(Social_security_tips_), nameof(Kind_of_Payer_));
        // The employer contact name is required, at most 27 characters, and limited in content.
        // The two rules after this one are guarded, so a blank name gets only the 'required'
        // message.
        ValidateTrue(
            Employers_contact_name_.IsEmpty(),
            "Employer contact name is required.",
            nameof(Employers_contact_name_));
        ValidateTrue(
            !Employers_contact_name_.IsEmpty() && Employers_contact_name_.Length > 27,
            "Employer contact name must be 27 characters or less.",
            nameof(Employers_contact_name_));
        // The pattern limits the name to letters, digits, hyphen, space, period and the straight
        // apostrophe written in the class. The Contains test rejects two spaces in a row, which
        // the pattern alone would allow. So 'Payroll Dept.' passes and 'Payroll  Dept' with a
        // double space fails.
        ValidateTrue(
            !Employers_contact_name_.IsEmpty() && (!Employers_contact_name_.IsMatch(@"^[A-Za-z0-9- .']+$") || Employers_contact_name_.Contains("  ")),
            "Employer contact name may only contain letters (a-z), numbers (0-9), spaces, hyphens (-), periods (.), apostrophes ( ’ ).",
            nameof(Employers_contact_name_));
        // Flags Box 2 when it is above zero and above 0.5994 times the sum of Box 1, Box 7 and Box
        // 8; the ?? operator counts a blank box as 0. With Box 1 = 10000 and no tips, the bound is
        // 5994, so Box 2 = 5994 passes and Box 2 = 6000 is flagged. This is the last rule in the
        // method.
        ValidateTrue(
            Federal_tax_withheld_.IsGreaterThan(0) && Federal_tax_withheld_.IsGreaterThan(0.5994M * ((Wages_tips_other_ ?? 0M) + (Social_security_tips_ ?? 0M) + (Allocated_tips_ ?? 0M))),
            "Federal Income Tax Withheld Amount appears excessive in relation to income amount reported.",
            nameof(Federal_tax_withheld_), nameof(Wages_tips_other_), nameof(Social_security_tips_), nameof(Allocated_tips_));
    }

}
