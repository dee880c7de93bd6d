/*
 * Declares the W-2 2026 form's data as one contract: a long Id and otherwise nullable string,
 * decimal and bool properties, each both readable and writable. Null stands for a blank field, and
 * the tests in ValidatorExtensions read it that way: a null string or decimal counts as empty, a
 * null amount counts as 0 when summed, and only true passes IsTrue. Id has the same signature as
 * IId.Id, so one property in a data class satisfies both interfaces.
 */
namespace FireFormInterfaces.Forms2026
{
    /// <summary>
    /// The W-2 (tax year 2026) as its data operations and print classes see it: the Id and every
    /// data property that is stored.
    /// </summary>
    public interface IW_2
    {
        long Id { get; set; }
        string? Employer_ID_number_ { get; set; }
        string? Employers_Name_ { get; set; }
        string? Employers_address_1_ { get; set; }
        string? Employers_address_2_ { get; set; }
        string? Employers_city_ { get; set; }
        string? Employers_state_ { get; set; }
        string? Employers_country_code_ { get; set; }
        string? Employers_ZIP_code_ { get; set; }
        string? Payers_phone_ { get; set; }
        string? Payer_email_ { get; set; }
        string? Employers_contact_name_ { get; set; }
        string? Employee_social_number_ { get; set; }
        string? Employees_first_name_ { get; set; }
        string? Employees_initial_ { get; set; }
        string? Employees_last_name_ { get; set; }
        string? Employees_suffix_ { get; set; }
        string? Employees_address_1_ { get; set; }
        string? Employees_address_2_ { get; set; }
        string? Employees_city_ { get; set; }
        string? Employees_state_ { get; set; }
        string? Employees_country_ { get; set; }
        string? Employees_ZIP_code_ { get; set; }
        string? Recipient_phone_ { get; set; }
        string? Recipient_email_ { get; set; }
        string? Control_number_ { get; set; }
        /// <summary>
        /// Amounts are decimal? so a left-out box stays null rather than 0.00; FieldDataDecimal
        /// prints null as a blank and 1234.5 as 1234.50.
        /// </summary>
        decimal? Wages_tips_other_ { get; set; }
        decimal? Federal_tax_withheld_ { get; set; }
        decimal? Social_security_wages_ { get; set; }
        decimal? Social_security_withheld_ { get; set; }
        decimal? Medicare_wages_tips_ { get; set; }
        decimal? Medicare_tax_withheld_ { get; set; }
        decimal? Social_security_tips_ { get; set; }
        decimal? Allocated_tips_ { get; set; }
        decimal? Dependent_care_benefits_ { get; set; }
        decimal? Nonqualified_457_ { get; set; }
        /// <summary>
        /// Codes and amounts a to d are separate properties; nothing here ties a code to its
        /// amount.
        /// </summary>
        string? _12_code_a_ { get; set; }
        decimal? _12_amt_a_ { get; set; }
        string? _12_code_b_ { get; set; }
        decimal? _12_amt_b_ { get; set; }
        string? _12_code_c_ { get; set; }
        decimal? _12_amt_c_ { get; set; }
        string? _12_code_d_ { get; set; }
        decimal? _12_amt_d_ { get; set; }
        /// <summary>
        /// When printed through FieldDataBool, null and false both leave a box unticked; only true
        /// ticks it.
        /// </summary>
        bool? Statutory_employee_ { get; set; }
        bool? Retirement_plan_ { get; set; }
        bool? Thirdparty_sick_pay_ { get; set; }
        string? Other_a_ { get; set; }
        decimal? Other_amt_a_ { get; set; }
        string? Other_b_ { get; set; }
        decimal? Other_amt_b_ { get; set; }
        string? Other_c_ { get; set; }
        decimal? Other_amt_c_ { get; set; }
        string? TTOC_1_ { get; set; }
        string? TTOC_2_ { get; set; }
        /// <summary>
        /// Two state groups, a and b, each with the same eight properties.
        /// </summary>
        bool? State_filing_a_ { get; set; }
        string? StatePayers_state_a1_ { get; set; }
        string? Employers_state_ID_no_a_ { get; set; }
        decimal? State_wages_tips_a_ { get; set; }
        decimal? State_income_tax_a_ { get; set; }
        decimal? Local_wages_tips_a_ { get; set; }
        decimal? Local_income_tax_a_ { get; set; }
        string? Locality_name_a_ { get; set; }
        bool? State_filing_b_ { get; set; }
        string? StatePayers_state_b1_ { get; set; }
        string? Employers_state_ID_no_b_ { get; set; }
        decimal? State_wages_tips_b_ { get; set; }
        decimal? State_income_tax_b_ { get; set; }
        decimal? Local_wages_tips_b_ { get; set; }
        decimal? Local_income_tax_b_ { get; set; }
        string? Locality_name_b_ { get; set; }
        /// <summary>
        /// Validators.Kind_of_Payer passes a blank and checks any other value by exact,
        /// case-sensitive match against its single-letter list, so lowercase a fails while A
        /// passes.
        /// </summary>
        string? Kind_of_Payer_ { get; set; }
        string? Kind_of_Employer_ { get; set; }
        bool? Terminating_Business_ { get; set; }
        bool? Void_ { get; set; }
    }
}
