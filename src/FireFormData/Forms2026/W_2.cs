/*
 * Holds one W-2 record for form year 2026, with fixed-width text fields and nullable money and
 * flag fields. Every text property runs its value through Truncate on both set and get, and some
 * also upper-case it. Explicit interface members expose the employer as a generic payer and the
 * employee as a generic recipient, and each one forwards to the matching W-2 property, so the same
 * width and casing rules apply whichever name is used. PayerToField and RecipientToField translate
 * those generic member names back into W-2 property names.
 */
using System;
using System.Collections.Generic;
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;

namespace FireFormData.Forms2026
{
	[FormYear(2026)]
    [FormType("W-2")]
    [DataObject]
    [DataOperationClass(typeof(W_2_DatabaseOperations))]
    public partial class W_2 : IW_2, IId, IFormValidation, IFireFormPayer, IFireFormPayerContact, IFireFormRecipient
    {
		private List<ValidatorResult> _formErrors = new();
		/// <summary>
		/// A HashSet keeps each field name only once, so adding the same name twice has no effect;
		/// both sets start empty for every new instance.
		/// </summary>
		private HashSet<string> _payerFields = new HashSet<string>();
		private HashSet<string> _recipientFields = new HashSet<string>();
		/// <summary>
		/// Builds a new list from StateFiling on every call, so callers can add or remove entries
		/// without changing StateFiling itself.
		/// </summary>
		public List<string> StateFilingList() => new List<string>(StateFiling);

		/// <summary>
		/// Both country fields default to "US" by going through their setters, so the defaults get
		/// the same Truncate and ToUpper treatment as any later value.
		/// </summary>
		public W_2()
		{
			Employers_country_code_ = "US";
			Employees_country_ = "US";
		}
        public long Id { get; set; }
		private string? _Employer_ID_number_;
		/// <summary>
		/// Truncate(11) runs when the value is stored and again when it is read, and the ?.
		/// operator lets null pass through untouched both ways. Every text property below follows
		/// this pattern with its own width.
		/// </summary>
		public String? Employer_ID_number_ { get => _Employer_ID_number_?.Truncate(11); set => _Employer_ID_number_ = value?.Truncate(11); }
		private string? _Employers_Name_;
		public String? Employers_Name_ { get => _Employers_Name_?.Truncate(40); set => _Employers_Name_ = value?.Truncate(40); }
		private string? _Employers_address_1_;
		public String? Employers_address_1_ { get => _Employers_address_1_?.Truncate(40); set => _Employers_address_1_ = value?.Truncate(40); }
		private string? _Employers_address_2_;
		public String? Employers_address_2_ { get => _Employers_address_2_?.Truncate(40); set => _Employers_address_2_ = value?.Truncate(40); }
		private string? _Employers_city_;
		public String? Employers_city_ { get => _Employers_city_?.Truncate(60); set => _Employers_city_ = value?.Truncate(60); }
		private string? _Employers_state_;
		/// <summary>
		/// ToUpper uses the current culture's casing rules, so setting "ny" stores and returns
		/// "NY". Because the getter repeats Truncate(25).ToUpper(), reads are upper-cased even
		/// though the setter already did it.
		/// </summary>
		public String? Employers_state_ { get => _Employers_state_?.Truncate(25).ToUpper(); set => _Employers_state_ = value?.Truncate(25).ToUpper(); }
		private string? _Employers_country_code_;
		/// <summary>
		/// Width 100 with upper-casing, so the constructor default "US" is stored unchanged, and
		/// "us" set later becomes "US".
		/// </summary>
		public String? Employers_country_code_ { get => _Employers_country_code_?.Truncate(100).ToUpper(); set => _Employers_country_code_ = value?.Truncate(100).ToUpper(); }
		private string? _Employers_ZIP_code_;
		public String? Employers_ZIP_code_ { get => _Employers_ZIP_code_?.Truncate(15); set => _Employers_ZIP_code_ = value?.Truncate(15); }
		private string? _Payers_phone_;
		public String? Payers_phone_ { get => _Payers_phone_?.Truncate(15); set => _Payers_phone_ = value?.Truncate(15); }
        private string? _Payer_email_;
        public String? Payer_email_ { get => _Payer_email_?.Truncate(40); set => _Payer_email_ = value?.Truncate(40); }
		private string? _Employers_contact_name_;
		public String? Employers_contact_name_ { get => _Employers_contact_name_?.Truncate(40); set => _Employers_contact_name_ = value?.Truncate(40); }
		private string? _Employee_social_number_;
		/// <summary>
		/// Recipient TinNumber writes land here through the interface, so both paths use the same
		/// Truncate(11) width.
		/// </summary>
		public String? Employee_social_number_ { get => _Employee_social_number_?.Truncate(11); set => _Employee_social_number_ = value?.Truncate(11); }
		private string? _Employees_first_name_;
		public String? Employees_first_name_ { get => _Employees_first_name_?.Truncate(15); set => _Employees_first_name_ = value?.Truncate(15); }
		private string? _Employees_initial_;
		/// <summary>
		/// Width 1. IFireFormRecipient.MiddleName is mapped onto this property, so a full middle
		/// name written through the interface is cut by Truncate(1).
		/// </summary>
		public String? Employees_initial_ { get => _Employees_initial_?.Truncate(1); set => _Employees_initial_ = value?.Truncate(1); }
		private string? _Employees_last_name_;
		public String? Employees_last_name_ { get => _Employees_last_name_?.Truncate(20); set => _Employees_last_name_ = value?.Truncate(20); }
		private string? _Employees_suffix_;
		public String? Employees_suffix_ { get => _Employees_suffix_?.Truncate(4); set => _Employees_suffix_ = value?.Truncate(4); }
		private string? _Employees_address_1_;
		public String? Employees_address_1_ { get => _Employees_address_1_?.Truncate(40); set => _Employees_address_1_ = value?.Truncate(40); }
		private string? _Employees_address_2_;
		public String? Employees_address_2_ { get => _Employees_address_2_?.Truncate(40); set => _Employees_address_2_ = value?.Truncate(40); }
		private string? _Employees_city_;
		public String? Employees_city_ { get => _Employees_city_?.Truncate(60); set => _Employees_city_ = value?.Truncate(60); }
		private string? _Employees_state_;
		public String? Employees_state_ { get => _Employees_state_?.Truncate(25).ToUpper(); set => _Employees_state_ = value?.Truncate(25).ToUpper(); }
		private string? _Employees_country_;
		public String? Employees_country_ { get => _Employees_country_?.Truncate(100).ToUpper(); set => _Employees_country_ = value?.Truncate(100).ToUpper(); }
		private string? _Employees_ZIP_code_;
		public String? Employees_ZIP_code_ { get => _Employees_ZIP_code_?.Truncate(15); set => _Employees_ZIP_code_ = value?.Truncate(15); }
        private string? _Recipient_phone_;
        public String? Recipient_phone_ { get => _Recipient_phone_?.Truncate(15); set => _Recipient_phone_ = value?.Truncate(15); }
        private string? _Recipient_email_;
        public String? Recipient_email_ { get => _Recipient_email_?.Truncate(40); set => _Recipient_email_ = value?.Truncate(40); }
        private string? _Control_number_;
		public String? Control_number_ { get => _Control_number_?.Truncate(7); set => _Control_number_ = value?.Truncate(7); }
		/// <summary>
		/// Amount properties have no clipping or range checks; null means the amount was never set,
		/// which is different from zero.
		/// </summary>
		public Decimal? Wages_tips_other_ { get; set; }
		public Decimal? Federal_tax_withheld_ { get; set; }
		public Decimal? Social_security_wages_ { get; set; }
		public Decimal? Social_security_withheld_ { get; set; }
		public Decimal? Medicare_wages_tips_ { get; set; }
		public Decimal? Medicare_tax_withheld_ { get; set; }
		public Decimal? Social_security_tips_ { get; set; }
		public Decimal? Allocated_tips_ { get; set; }
		public Decimal? Dependent_care_benefits_ { get; set; }
		public Decimal? Nonqualified_457_ { get; set; }
		private string? __12_code_a_;
		/// <summary>
		/// The backing field has one more leading underscore than the property, because the
		/// property name already starts with one. Box 12 codes are cut by Truncate(2) and
		/// upper-cased, so "dd" is stored as "DD".
		/// </summary>
		public String? _12_code_a_ { get => __12_code_a_?.Truncate(2).ToUpper(); set => __12_code_a_ = value?.Truncate(2).ToUpper(); }
		public Decimal? _12_amt_a_ { get; set; }
		private string? __12_code_b_;
		public String? _12_code_b_ { get => __12_code_b_?.Truncate(2).ToUpper(); set => __12_code_b_ = value?.Truncate(2).ToUpper(); }
		public Decimal? _12_amt_b_ { get; set; }
		private string? __12_code_c_;
		public String? _12_code_c_ { get => __12_code_c_?.Truncate(2).ToUpper(); set => __12_code_c_ = value?.Truncate(2).ToUpper(); }
		public Decimal? _12_amt_c_ { get; set; }
		private string? __12_code_d_;
		public String? _12_code_d_ { get => __12_code_d_?.Truncate(2).ToUpper(); set => __12_code_d_ = value?.Truncate(2).ToUpper(); }
		public Decimal? _12_amt_d_ { get; set; }
		/// <summary>
		/// The nullable flags have three states: true, false, and null for never set.
		/// </summary>
		public Boolean? Statutory_employee_ { get; set; }
		public Boolean? Retirement_plan_ { get; set; }
		public Boolean? Thirdparty_sick_pay_ { get; set; }
		private string? _Other_a_;
		public String? Other_a_ { get => _Other_a_?.Truncate(16); set => _Other_a_ = value?.Truncate(16);}
		public Decimal? Other_amt_a_ { get; set; }
		private string? _Other_b_;
		public String? Other_b_ { get => _Other_b_?.Truncate(16); set => _Other_b_ = value?.Truncate(16);}
		public Decimal? Other_amt_b_ { get; set; }
		private string? _Other_c_;
		public String? Other_c_ { get => _Other_c_?.Truncate(16); set => _Other_c_ = value?.Truncate(16);}
		public Decimal? Other_amt_c_ { get; set; }
		private string? _TTOC_1_;
		public String? TTOC_1_ { get => _TTOC_1_?.Truncate(3); set => _TTOC_1_ = value?.Truncate(3); }
		private string? _TTOC_2_;
		public String? TTOC_2_ { get => _TTOC_2_?.Truncate(3); set => _TTOC_2_ = value?.Truncate(3);}
		/// <summary>
		/// This starts the first of two state blocks, a and b. Each block has a filing flag, a
		/// two-character upper-cased state, a state ID, wage and tax amounts, and a locality name
		/// cut by Truncate(7).
		/// </summary>
		public Boolean? State_filing_a_ { get; set; }
		private string? _StatePayers_state_a1_;
		public String? StatePayers_state_a1_ { get => _StatePayers_state_a1_?.Truncate(2).ToUpper(); set => _StatePayers_state_a1_ = value?.Truncate(2).ToUpper();}
		private string? _Employers_state_ID_no_a_;
		public String? Employers_state_ID_no_a_ { get => _Employers_state_ID_no_a_?.Truncate(20); set => _Employers_state_ID_no_a_ = value?.Truncate(20);}
		public Decimal? State_wages_tips_a_ { get; set; }
		public Decimal? State_income_tax_a_ { get; set; }
		public Decimal? Local_wages_tips_a_ { get; set; }
		public Decimal? Local_income_tax_a_ { get; set; }
		private string? _Locality_name_a_;
		public String? Locality_name_a_ { get => _Locality_name_a_?.Truncate(7); set => _Locality_name_a_ = value?.Truncate(7); }
		public Boolean? State_filing_b_ { get; set; }
		private string? _StatePayers_state_b1_;
		public String? StatePayers_state_b1_ { get => _StatePayers_state_b1_?.Truncate(2).ToUpper(); set => _StatePayers_state_b1_ = value?.Truncate(2).ToUpper(); }
		private string? _Employers_state_ID_no_b_;
		public String? Employers_state_ID_no_b_ { get => _Employers_state_ID_no_b_?.Truncate(20); set => _Employers_state_ID_no_b_ = value?.Truncate(20); }
		public Decimal? State_wages_tips_b_ { get; set; }
		public Decimal? State_income_tax_b_ { get; set; }
		public Decimal? Local_wages_tips_b_ { get; set; }
		public Decimal? Local_income_tax_b_ { get; set; }
		private string? _Locality_name_b_;
		public String? Locality_name_b_ { get => _Locality_name_b_?.Truncate(7); set => _Locality_name_b_ = value?.Truncate(7); }
		private string? _Kind_of_Payer_;
		/// <summary>
		/// Upper-cased like the state fields, so comparisons against this value must use upper-case
		/// text.
		/// </summary>
		public String? Kind_of_Payer_ { get => _Kind_of_Payer_?.Truncate(10).ToUpper(); set => _Kind_of_Payer_ = value?.Truncate(10).ToUpper(); }
		private string? _Kind_of_Employer_;
		public String? Kind_of_Employer_ { get => _Kind_of_Employer_?.Truncate(60).ToUpper(); set => _Kind_of_Employer_ = value?.Truncate(60).ToUpper(); }
		public Boolean? Terminating_Business_ { get; set; }
		public Boolean? Void_ { get; set; }
		/// <summary>
		/// Read-only and rebuilt from the current employer fields on every read, so changes to
		/// city, state, ZIP or country show up at once. The formatter receives the values returned
		/// by the getters, so they are already truncated and upper-cased.
		/// </summary>
		public string? Employers_City_State_Zip_ { get
			{
				var formatter = new CityStateZipCountryFormatter()
				{
					Country = this.Employers_country_code_,
					Zip = this.Employers_ZIP_code_,
					State = this.Employers_state_,
					City = this.Employers_city_
				};
				return formatter.Format();
			}
		}
		/// <summary>
		/// Same as the employer line, but built from the employee fields. The initializer lists
		/// them in a different order.
		/// </summary>
		public string? Employees_City_State_Zip_ { get
			{
				var formatter = new CityStateZipCountryFormatter()
				{
					City = this.Employees_city_,
                    State = this.Employees_state_,
                    Zip = this.Employees_ZIP_code_,
                    Country = this.Employees_country_
				};
				return formatter.Format();
			}
		}


		/// <summary>
		/// Explicit interface members are visible only through an IFireFormPayer reference. Each
		/// one reads and writes through the W-2 property rather than its backing field, so code
		/// that fills the generic payer gets the same width and casing as direct use.
		/// </summary>
		string? IFireFormPayer.TinNumber { get => Employer_ID_number_; set => Employer_ID_number_ = value; }
		string? IFireFormPayer.Name { get => Employers_Name_; set => Employers_Name_ = value; }
		string? IFireFormPayer.StreetAddress { get => Employers_address_1_; set => Employers_address_1_ = value; }
		string? IFireFormPayer.StreetAddress2 { get => Employers_address_2_; set => Employers_address_2_ = value; }
		string? IFireFormPayer.City { get => Employers_city_; set => Employers_city_ = value; }
		/// <summary>
		/// Writing State through the interface upper-cases it, because the Employers_state_ setter
		/// does.
		/// </summary>
		string? IFireFormPayer.State { get => Employers_state_; set => Employers_state_ = value; }
		string? IFireFormPayer.Country { get => Employers_country_code_; set => Employers_country_code_ = value; }
		string? IFireFormPayer.PostalCode { get => Employers_ZIP_code_; set => Employers_ZIP_code_ = value; }
        string? IFireFormPayer.PhoneNumber { get => Payers_phone_; set => Payers_phone_ = value; }
        string? IFireFormPayer.Email { get => Payer_email_; set => Payer_email_ = value; }

		/// <summary>
		/// The contact name lives on a separate interface but is still kept on the employer side of
		/// this record.
		/// </summary>
		string? IFireFormPayerContact.Contact { get => Employers_contact_name_; set => Employers_contact_name_ = value; }

		/// <summary>
		/// The recipient members follow the same forwarding pattern, mapping generic recipient
		/// names onto the employee fields.
		/// </summary>
		string? IFireFormRecipient.TinNumber { get => Employee_social_number_; set => Employee_social_number_ = value; }
		string? IFireFormRecipient.FirstName { get => Employees_first_name_; set => Employees_first_name_ = value; }
		string? IFireFormRecipient.MiddleName { get => Employees_initial_; set => Employees_initial_ = value; }
		string? IFireFormRecipient.LastName { get => Employees_last_name_; set => Employees_last_name_ = value; }
		string? IFireFormRecipient.Suffix { get => Employees_suffix_; set => Employees_suffix_ = value; }
		string? IFireFormRecipient.StreetAddress1 { get => Employees_address_1_; set => Employees_address_1_ = value; }
		string? IFireFormRecipient.StreetAddress2 { get => Employees_address_2_; set => Employees_address_2_ = value; }
		string? IFireFormRecipient.City { get => Employees_city_; set => Employees_city_ = value; }
		string? IFireFormRecipient.State { get => Employees_state_; set => Employees_state_ = value; }
		string? IFireFormRecipient.Country { get => Employees_country_; set => Employees_country_ = value; }
		string? IFireFormRecipient.PostalCode { get => Employees_ZIP_code_; set => Employees_ZIP_code_ = value; }
        /// <summary>
        /// Phone and email for the recipient have no Employees_ prefix, but they are still the
        /// employee's contact fields here.
        /// </summary>
        string? IFireFormRecipient.PhoneNumber { get => Recipient_phone_; set => Recipient_phone_ = value; }
        string? IFireFormRecipient.Email { get => Recipient_email_; set => Recipient_email_ = value; }

		/// <summary>
		/// Turns a generic payer member name into the matching W-2 property name. Any name not
		/// listed returns an empty string rather than throwing, so callers must check for "". For
		/// example, "City" returns "Employers_city_".
		/// </summary>
		private string PayerToField(string payerFieldName)
		{
			// Using nameof on both sides means renaming an interface member or a property updates
			// this table, or breaks the build, instead of leaving a silent stale string. The
			// switch also handles Contact from IFireFormPayerContact.
			return payerFieldName switch
			{
				nameof(IFireFormPayer.TinNumber) => nameof(this.Employer_ID_number_),
				nameof(IFireFormPayer.Name) => nameof(this.Employers_Name_),
				nameof(IFireFormPayer.StreetAddress) => nameof(this.Employers_address_1_),
				nameof(IFireFormPayer.StreetAddress2) => nameof(this.Employers_address_2_),
				nameof(IFireFormPayer.City) => nameof(this.Employers_city_),
				nameof(IFireFormPayer.State) => nameof(this.Employers_state_),
				nameof(IFireFormPayer.Country) => nameof(this.Employers_country_code_),
				nameof(IFireFormPayer.PostalCode) => nameof(this.Employers_ZIP_code_),
				nameof(IFireFormPayer.PhoneNumber) => nameof(this.Payers_phone_),
				nameof(IFireFormPayer.Email) => nameof(this.Payer_email_),
				nameof(IFireFormPayerContact.Contact) => nameof(this.Employers_contact_name_),
				_ => ""
			};
		}

		/// <summary>
		/// Kept separate from PayerToField because both interfaces share short member names such as
		/// "City" and "TinNumber". One switch could not tell whether "City" should map to
		/// Employers_city_ or Employees_city_.
		/// </summary>
		private string RecipientToField(string recipientFieldName)
		{
			// For example, "MiddleName" maps to "Employees_initial_", and an unrecognised name
			// such as "Contact" falls through to the empty string.
			return recipientFieldName switch
			{
				nameof(IFireFormRecipient.TinNumber) => nameof(this.Employee_social_number_),
				nameof(IFireFormRecipient.FirstName) => nameof(this.Employees_first_name_),
				nameof(IFireFormRecipient.MiddleName) => nameof(this.Employees_initial_),
				nameof(IFireFormRecipient.LastName) => nameof(this.Employees_last_name_),
				nameof(IFireFormRecipient.Suffix) => nameof(this.Employees_suffix_),
				nameof(IFireFormRecipient.StreetAddress1) => nameof(this.Employees_address_1_),
				nameof(IFireFormRecipient.StreetAddress2) => nameof(this.Employees_address_2_),
				nameof(IFireFormRecipient.City) => nameof(this.Employees_city_),
				nameof(IFireFormRecipient.State) => nameof(this.Employees_state_),
				nameof(IFireFormRecipient.Country) => nameof(this.Employees_country_),
				nameof(IFireFormRecipient.PostalCode) => nameof(this.Employees_ZIP_code_),
				nameof(IFireFormRecipient.PhoneNumber) => nameof(this.Recipient_phone_),
				nameof(IFireFormRecipient.Email) => nameof(this.Recipient_email_),
				_ => ""
			};
		}
	}
}
