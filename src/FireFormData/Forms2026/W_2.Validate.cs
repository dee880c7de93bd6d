/*
 * Validates a W-2 form and reports its errors. It clears earlier errors, records which field names
 * belong to the payer and which to the recipient, and collects validator results from its own
 * checks and from the payer, recipient and form passes. It then groups the failures by field name
 * into a brace-wrapped string of quoted key/value pairs. That string carries per-field messages,
 * payer and recipient validity flags and a combined "form" key.
 */
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;
using System.Collections.Generic;
using System.Linq;

namespace FireFormData.Forms2026
{
    public partial class W_2 : IW_2, IId, IFormValidation, IFireFormPayer, IFireFormPayerContact, IFireFormRecipient
    {
        public ValidationResult Validate()
        {
            // Clearing first keeps failures from an earlier call out of this result.
            _formErrors.Clear();
            // These names must match the FieldName of failing validators exactly, or the failure
            // won't mark the payer or recipient invalid.
            _payerFields.Add("Employer_ID_number_");
            _payerFields.Add("Employers_Name_");
            _payerFields.Add("Employers_address_1_");
            _payerFields.Add("Employers_address_2_");
            _payerFields.Add("Employers_city_");
            _payerFields.Add("Employers_state_");
            _payerFields.Add("Employers_country_code_");
            _payerFields.Add("Employers_ZIP_code_");
            _payerFields.Add("Payers_phone_");
            _payerFields.Add("Payer_email_");
            _payerFields.Add("Employers_contact_name_");
            _recipientFields.Add("Employee_social_number_");
            _recipientFields.Add("Employees_first_name_");
            _recipientFields.Add("Employees_initial_");
            _recipientFields.Add("Employees_last_name_");
            _recipientFields.Add("Employees_suffix_");
            _recipientFields.Add("Employees_address_1_");
            _recipientFields.Add("Employees_address_2_");
            _recipientFields.Add("Employees_city_");
            _recipientFields.Add("Employees_state_");
            _recipientFields.Add("Employees_country_");
            _recipientFields.Add("Employees_ZIP_code_");
            _recipientFields.Add("Recipient_phone_");
            _recipientFields.Add("Recipient_email_");
			// Every result is added, pass or fail; only those whose Result() is false are reported
			// below.
			_formErrors.Add(Validators.Kind_of_Payer(Kind_of_Payer_, nameof(Kind_of_Payer_)));
			_formErrors.Add(Validators.Kind_of_Employer(Kind_of_Employer_, nameof(Kind_of_Employer_)));
			_formErrors.Add(Validators.IsRequired(Employers_City_State_Zip_, nameof(Employers_City_State_Zip_)));
			IFireFormPayer payer = this;
            if (payer != null)
            {
                PayerValidation(payer); 
            }
            IFireFormRecipient recipient = this;
            if (recipient != null)
            {
                RecipientValidation(recipient);
            }
            FormValidation();
            bool formValid = true;
            bool payerValid = true;
            bool recipientValid = true;
            var finalErrors = new List<string>();
            var formKeyErrors = new HashSet<string>();
            // Groups failing validators by FieldName, so each group is one field and all its
            // failing validators.
            var group = _formErrors.Where(v => !v.Result()).GroupBy(m => m.FieldName, (field, validators) => new { field, validators = validators.ToList() });
            foreach (var field in group)
            {
                formValid = false;
                var singleField = new List<string>();
                // The message check drops repeats within a field, while formKeyErrors gathers
                // distinct messages across all fields.
                foreach (var error in field.validators.Distinct())
                {
                    if (!singleField.Contains(error.Message))
                    {
                        singleField.Add(error.Message);
                    }
                    formKeyErrors.Add(error.Message);
                }
                // For example, messages "Required" and "Invalid" on one field become
                // "Required|Invalid".
                string combinedFieldMessages = string.Join("|", singleField);
                if (_payerFields.Contains(field.field))
                {
                    payerValid = false;
                }
                if (_recipientFields.Contains(field.field))
                {
                    recipientValid = false;
                }
                finalErrors.Add($"\"{field.field}\":\"{combinedFieldMessages}\"");
            }
            // Set only when at least one failing field is in the payer list.
            if (!payerValid)
            {
                finalErrors.Add($"\"{"isPayerValid"}\":\"false\"");
            }
            if (!recipientValid)
            {
                finalErrors.Add($"\"{"isRecipientValid"}\":\"false\"");
            }
            string combinedErrorKey = string.Join("|", formKeyErrors);
            if (combinedErrorKey.Length > 0)
            {
                finalErrors.Add($"\"form\":\"{combinedErrorKey}\"");
            }
            // Doubled braces produce literal braces, giving for example {
            // "Employers_city_":"Required", "isPayerValid":"false", "form":"Required" }.
            string formErrorString = $"{{ {string.Join(", ", finalErrors)} }}";
            // formValid is false once any field has a failing validator.
            return new ValidationResult(Id, formValid ,formErrorString);
        }
    }
}
