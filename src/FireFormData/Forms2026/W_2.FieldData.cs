/*
 * Turns the W-2 form's values into a flat list of named, typed entries that the FireFormPDF types
 * can carry. ToFieldData reads each value from the class's properties and wraps it in a string,
 * decimal or bool FieldData entry. Each entry's name is built from the property name, which ends
 * in an underscore, plus a trailing "#". The properties are read in a fixed order, and the list
 * keeps that order. The method changes no state, so it can be called any number of times.
 */
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;
using FireFormPDF;
using System.Collections.Generic;

namespace FireFormData.Forms2026;

public partial class W_2 : IW_2
{
    /// <summary>
    /// Two-letter state codes kept in one static array shared by every W_2 instance.
    /// </summary>
    private static readonly string[] StateFiling = {
        "AR","CO","DC","DE","GA","IA","ID","IL","KS","KY","LA","","ME","MI","MN",
        "MO","MS","MT","NC","ND","NE","OK","PA","RI","SC","UT","VA","VT","WI"
    };
    /// <summary>
    /// Builds a fresh list on every call, so each caller owns the list it gets back. Values go in
    /// exactly as the properties hold them: the method does no null checks, rounding or formatting
    /// of its own.
    /// </summary>
    public List<FieldData> ToFieldData()
    {
        var fieldData = new List<FieldData>();

        // Each entry name is the property name plus "#". For example, Employer_ID_number_ becomes
        // "Employer_ID_number_#". A renamed property or field name must change in both places, or
        // the entry will no longer match its field.
        fieldData.Add(new FieldDataString { Name = "Employer_ID_number_#", Value = Employer_ID_number_ });
        fieldData.Add(new FieldDataString { Name = "Employers_Name_#", Value = Employers_Name_ });
        fieldData.Add(new FieldDataString { Name = "Employers_address_1_#", Value = Employers_address_1_ });
        fieldData.Add(new FieldDataString { Name = "Employers_address_2_#", Value = Employers_address_2_ });
        fieldData.Add(new FieldDataString { Name = "Employers_city_#", Value = Employers_city_ });
        fieldData.Add(new FieldDataString { Name = "Employers_state_#", Value = Employers_state_ });
        fieldData.Add(new FieldDataString { Name = "Employers_country_code_#", Value = Employers_country_code_ });
        fieldData.Add(new FieldDataString { Name = "Employers_ZIP_code_#", Value = Employers_ZIP_code_ });
        fieldData.Add(new FieldDataString { Name = "Payers_phone_#", Value = Payers_phone_ });
        fieldData.Add(new FieldDataString { Name = "Payer_email_#", Value = Payer_email_ });
        fieldData.Add(new FieldDataString { Name = "Employers_contact_name_#", Value = Employers_contact_name_ });
        fieldData.Add(new FieldDataString { Name = "Employee_social_number_#", Value = Employee_social_number_ });

        fieldData.Add(new FieldDataString { Name = "Employees_first_name_#", Value = Employees_first_name_ });
        fieldData.Add(new FieldDataString { Name = "Employees_initial_#", Value = Employees_initial_ });
        fieldData.Add(new FieldDataString { Name = "Employees_last_name_#", Value = Employees_last_name_ });
        fieldData.Add(new FieldDataString { Name = "Employees_suffix_#", Value = Employees_suffix_ });
        fieldData.Add(new FieldDataString { Name = "Employees_address_1_#", Value = Employees_address_1_ });
        fieldData.Add(new FieldDataString { Name = "Employees_address_2_#", Value = Employees_address_2_ });
        fieldData.Add(new FieldDataString { Name = "Employees_city_#", Value = Employees_city_ });
        fieldData.Add(new FieldDataString { Name = "Employees_state_#", Value = Employees_state_ });
        fieldData.Add(new FieldDataString { Name = "Employees_country_#", Value = Employees_country_ });
        fieldData.Add(new FieldDataString { Name = "Employees_ZIP_code_#", Value = Employees_ZIP_code_ });
        fieldData.Add(new FieldDataString { Name = "Recipient_phone_#", Value = Recipient_phone_ });
        fieldData.Add(new FieldDataString { Name = "Recipient_email_#", Value = Recipient_email_ });
        fieldData.Add(new FieldDataString { Name = "Control_number_#", Value = Control_number_ });

        // Money amounts use FieldDataDecimal, so they stay decimal values instead of being turned
        // into strings here.
        fieldData.Add(new FieldDataDecimal { Name = "Wages_tips_other_#", Value = Wages_tips_other_ });
        fieldData.Add(new FieldDataDecimal { Name = "Federal_tax_withheld_#", Value = Federal_tax_withheld_ });
        fieldData.Add(new FieldDataDecimal { Name = "Social_security_wages_#", Value = Social_security_wages_ });
        fieldData.Add(new FieldDataDecimal { Name = "Social_security_withheld_#", Value = Social_security_withheld_ });
        fieldData.Add(new FieldDataDecimal { Name = "Medicare_wages_tips_#", Value = Medicare_wages_tips_ });
        fieldData.Add(new FieldDataDecimal { Name = "Medicare_tax_withheld_#", Value = Medicare_tax_withheld_ });
        fieldData.Add(new FieldDataDecimal { Name = "Social_security_tips_#", Value = Social_security_tips_ });
        fieldData.Add(new FieldDataDecimal { Name = "Allocated_tips_#", Value = Allocated_tips_ });
        fieldData.Add(new FieldDataDecimal { Name = "Dependent_care_benefits_#", Value = Dependent_care_benefits_ });
        fieldData.Add(new FieldDataDecimal { Name = "Nonqualified_457_#", Value = Nonqualified_457_ });

        // C# identifiers can't start with a digit, so the box 12 properties carry a leading
        // underscore that the field names leave out. For example, _12_code_a_ maps to
        // "12_code_a_#". Each code string is followed by its amount, so the pairs a to d stay next
        // to each other in the list.
        fieldData.Add(new FieldDataString { Name = "12_code_a_#", Value = _12_code_a_ });
        fieldData.Add(new FieldDataDecimal { Name = "12_amt_a_#", Value = _12_amt_a_ });
        fieldData.Add(new FieldDataString { Name = "12_code_b_#", Value = _12_code_b_ });
        fieldData.Add(new FieldDataDecimal { Name = "12_amt_b_#", Value = _12_amt_b_ });
        fieldData.Add(new FieldDataString { Name = "12_code_c_#", Value = _12_code_c_ });
        fieldData.Add(new FieldDataDecimal { Name = "12_amt_c_#", Value = _12_amt_c_ });
        fieldData.Add(new FieldDataString { Name = "12_code_d_#", Value = _12_code_d_ });
        fieldData.Add(new FieldDataDecimal { Name = "12_amt_d_#", Value = _12_amt_d_ });

        // Checkbox-style values go in as FieldDataBool entries.
        fieldData.Add(new FieldDataBool { Name = "Statutory_employee_#", Value = Statutory_employee_ });
        fieldData.Add(new FieldDataBool { Name = "Retirement_plan_#", Value = Retirement_plan_ });
        fieldData.Add(new FieldDataBool { Name = "Thirdparty_sick_pay_#", Value = Thirdparty_sick_pay_ });

        // The three "Other" rows follow the box 12 pattern of a text label followed by its decimal
        // amount.
        fieldData.Add(new FieldDataString { Name = "Other_a_#", Value = Other_a_ });
        fieldData.Add(new FieldDataDecimal { Name = "Other_amt_a_#", Value = Other_amt_a_ });
        fieldData.Add(new FieldDataString { Name = "Other_b_#", Value = Other_b_ });
        fieldData.Add(new FieldDataDecimal { Name = "Other_amt_b_#", Value = Other_amt_b_ });
        fieldData.Add(new FieldDataString { Name = "Other_c_#", Value = Other_c_ });
        fieldData.Add(new FieldDataDecimal { Name = "Other_amt_c_#", Value = Other_amt_c_ });

        fieldData.Add(new FieldDataString { Name = "TTOC_1_#", Value = TTOC_1_ });
        fieldData.Add(new FieldDataString { Name = "TTOC_2_#", Value = TTOC_2_ });

        // State block "a" has eight entries: a filing flag, the state, the employer's state ID,
        // and the state and local wages and taxes, then the locality name. Block "b" below repeats
        // the same shape, so a field added to one block should be added to the other in the same
        // position.
        fieldData.Add(new FieldDataBool { Name = "State_filing_a_#", Value = State_filing_a_ });
        fieldData.Add(new FieldDataString { Name = "StatePayers_state_a1_#", Value = StatePayers_state_a1_ });
        fieldData.Add(new FieldDataString { Name = "Employers_state_ID_no_a_#", Value = Employers_state_ID_no_a_ });
        fieldData.Add(new FieldDataDecimal { Name = "State_wages_tips_a_#", Value = State_wages_tips_a_ });
        fieldData.Add(new FieldDataDecimal { Name = "State_income_tax_a_#", Value = State_income_tax_a_ });
        fieldData.Add(new FieldDataDecimal { Name = "Local_wages_tips_a_#", Value = Local_wages_tips_a_ });
        fieldData.Add(new FieldDataDecimal { Name = "Local_income_tax_a_#", Value = Local_income_tax_a_ });
        fieldData.Add(new FieldDataString { Name = "Locality_name_a_#", Value = Locality_name_a_ });

        fieldData.Add(new FieldDataBool { Name = "State_filing_b_#", Value = State_filing_b_ });
        fieldData.Add(new FieldDataString { Name = "StatePayers_state_b1_#", Value = StatePayers_state_b1_ });
        fieldData.Add(new FieldDataString { Name = "Employers_state_ID_no_b_#", Value = Employers_state_ID_no_b_ });
        fieldData.Add(new FieldDataDecimal { Name = "State_wages_tips_b_#", Value = State_wages_tips_b_ });
        fieldData.Add(new FieldDataDecimal { Name = "State_income_tax_b_#", Value = State_income_tax_b_ });
        fieldData.Add(new FieldDataDecimal { Name = "Local_wages_tips_b_#", Value = Local_wages_tips_b_ });
        fieldData.Add(new FieldDataDecimal { Name = "Local_income_tax_b_#", Value = Local_income_tax_b_ });
        fieldData.Add(new FieldDataString { Name = "Locality_name_b_#", Value = Locality_name_b_ });

        // Payer kind and employer kind are passed as free strings, and nothing here checks their
        // values.
        fieldData.Add(new FieldDataString { Name = "Kind_of_Payer_#", Value = Kind_of_Payer_ });
        fieldData.Add(new FieldDataString { Name = "Kind_of_Employer_#", Value = Kind_of_Employer_ });

        // Terminating_Business_ and Void_ are form-level flags, not part of any state block.
        fieldData.Add(new FieldDataBool { Name = "Terminating_Business_#", Value = Terminating_Business_ });
        fieldData.Add(new FieldDataBool { Name = "Void_#", Value = Void_ });

        // The combined city/state/ZIP strings are added as their own entries. They are not built
        // here from the separate city, state and ZIP values added above, so both forms come
        // straight from their own properties.
        fieldData.Add(new FieldDataString { Name = "Employers_City_State_Zip_#", Value = Employers_City_State_Zip_ });
        fieldData.Add(new FieldDataString { Name = "Employees_City_State_Zip_#", Value = Employees_City_State_Zip_ });

        return fieldData;
    }
    /// <summary>
    /// Removes one leading underscore only when a digit follows it. For example, "_12_code_a_"
    /// becomes "12_code_a_", "_a" stays as it is, and "_" stays because it is shorter than two
    /// characters. A null value throws NullReferenceException when Length is read.
    /// </summary>
    private string StripLeadingUnderscore(string value)
    {
        // The length check comes first, so value[1] is read only when the string has at least two
        // characters.
        if (value.Length >= 2 && value[0] == '_' && char.IsDigit(value[1]))
            return value.Substring(1);
        return value;
    }
}
