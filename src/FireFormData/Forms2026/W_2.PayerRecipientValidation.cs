/*
 * Checks a form's payer and recipient contact data and records an error entry for every rule that
 * fails instead of stopping at the first one. PayerValidation and RecipientValidation each run a
 * fixed sequence of required-field and format checks. The sequence changes with the interfaces the
 * current instance implements, which decides the name rules, the ZIP rules and which
 * phone-required message applies. Each check goes through ValidateTrue, which appends to the
 * shared _formErrors list. The order of the checks is therefore the order in which errors are
 * stored.
 */
using FireFormInterfaces.Forms2026;

using FireFormInterfaces;
using FireFormValidations;

namespace FireFormData.Forms2026
{
    [FormYear(2026)]
    [FormType("W-2")]
    [DataObject]
    [DataOperationClass(typeof(W_2_DatabaseOperations))]
    public partial class W_2 : IW_2
    {
        void PayerValidation(IFireFormPayer payer)
        {
            // Only presence is checked here; the TIN's format is used below to choose which name
            // fields are required.
            ValidateTrue(payer.TinNumber.IsEmpty(), "This field is required.", PayerToField(nameof(payer.TinNumber)));

            // Forms whose payer has separate first and last names use TIN-dependent rules; other
            // forms just require Name.
            if (this is IFireFormPayerNames namePayer)
            {
                // A TIN shaped like 12-3456789 (two digits, hyphen, seven digits) is treated as an
                // EIN, so the business name is required.
                ValidateTrue(
                    (payer.Name.IsEmpty() && payer.TinNumber.IsMatch(@"^\d{2}-\d{7}$")),
                    "Payer's business or entity name is required when TIN type is EIN.", PayerToField(nameof(payer.Name)));

                // A TIN matching neither the EIN nor the SSN shape, such as 123456789 with no
                // hyphens, still requires a business name.
                ValidateTrue(
                    (payer.Name.IsEmpty() && !payer.TinNumber.IsMatch(@"^\d{2}-\d{7}$") && !payer.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$")),
                    "Payer's business or entity name is required.", PayerToField(nameof(payer.Name)));

                // A TIN shaped like 123-45-6789 is treated as an SSN, so a personal first name is
                // required instead of a business name.
                ValidateTrue(
                    (namePayer.FirstName.IsEmpty() && payer.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$")),
                    "Payer's first name is required if TIN type is SSN.", PayerToField(nameof(namePayer.FirstName)));

                ValidateTrue(
                    (namePayer.LastName.IsEmpty() && payer.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$")),
                    "Payer’s last name is required if TIN type is SSN.", PayerToField(nameof(namePayer.LastName)));
            }
            else
            {
                ValidateTrue(
                    payer.Name.IsEmpty(),
                    "Payer's name is required.", PayerToField(nameof(payer.Name)));
            }

            // Applies whichever branch ran above; an empty name is skipped here because the
            // required-name rules already report it.
            ValidateTrue(
                !payer.Name.IsEmpty() &&
                !payer.Name.IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"),
                "Payer name may only contain A-Z, 0-9, hyphens, apostrophes, period, comma, and ampersand.", PayerToField(nameof(payer.Name)));

            ValidateTrue(
                payer.StreetAddress.IsEmpty(),
                "This field is required.", PayerToField(nameof(payer.StreetAddress)));

            // Rejects an address made only of zeros after trimming, for example "000".
            ValidateTrue(
                !payer.StreetAddress.IsEmpty() && payer.StreetAddress.Trim().IsMatch(@"^[0]+$"),
                "Please enter a valid Address.", PayerToField(nameof(payer.StreetAddress)));
            ValidateTrue(
                payer.Country.IsEmpty(),
                "This field is required.", PayerToField(nameof(payer.Country)));

            // The payer country must be exactly US; the recipient accepts a much wider list of
            // codes.
            ValidateTrue(
                !payer.Country.IsEmpty() && !payer.Country.IsMatch(@"^(US)$"),
                "Only US is accepted for Payer country.", PayerToField(nameof(payer.Country)));

            ValidateTrue(
                payer.State.IsEmpty(),
                "This field is required.", PayerToField(nameof(payer.State)));

            // The state must be one of the listed two-letter codes; an empty state is reported
            // only by the required check above.
            ValidateTrue(
                (!payer.State.IsEmpty() && !payer.State.IsMatch(@"^(AL|AK|AZ|AR|CA|CO|CT|DE|DC|FL|GA|HI|ID|IL|IN|IA|KS|KY|LA|ME|MD|MA|MI|MN|MS|MO|MT|NE|NV|NH|NJ|NM|NY|NC|ND|OH|OK|OR|PA|RI|SC|SD|TN|TX|UT|VT|VA|WA|WV|WI|WY|AS|GU|PR|VI|AA|AE|AP|FM|MP|MH|PW)$")),
                "Please enter a valid state code.", PayerToField(nameof(payer.State)));

            ValidateTrue(
                payer.City.IsEmpty(),
                "This field is required.", PayerToField(nameof(payer.City)));
            ValidateTrue(
                !payer.City.IsEmpty() && !payer.City.Trim().IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"),
                "Please enter a valid City.", PayerToField(nameof(payer.City)));

            ValidateTrue(
                payer.PostalCode.IsEmpty(),
                "This field is required.", PayerToField(nameof(payer.PostalCode)));

            // ZIP format is not enforced for 1042-S payers, though the postal code is still
            // required.
            if (!(this is FireFormInterfaces.Forms2026.I_1042_S))
            {
                // Accepts 12345, 123456789 or 12345-6789.
                ValidateTrue(
                    (!payer.PostalCode.IsEmpty() && !payer.PostalCode.IsMatch(@"^(\d{5})$|^(\d{9})$|^(\d{5})-(\d{4})$")),
                    "Please enter a valid ZIP code.", PayerToField(nameof(payer.PostalCode)));
            }

            // The domestic phone pattern applies only when the country is empty, US or CA. It
            // accepts optional parentheses, hyphens and spaces, but rejects an area code of 000,
            // an exchange of 000, and repeated-digit or sequential numbers such as 555-555-5555 or
            // 123-456-7890.
            ValidateTrue(
                !payer.PhoneNumber.IsEmpty() && (payer.Country.IsEmpty() || payer.Country.IsEqual("US") || payer.Country.IsEqual("CA")) && !payer.PhoneNumber.IsMatch(@"^(?!\(?111\)?-? *(111)-? *-?(1111))(?!\(?222\)?-? *(222)-? *-?(2222))(?!\(?333\)?-? *(333)-? *-?(3333))(?!\(?444\)?-? *(444)-? *-?(4444))(?!\(?555\)?-? *(555)-? *-?(5555))(?!\(?666\)?-? *(666)-? *-?(6666))(?!\(?777\)?-? *(777)-? *-?(7777))(?!\(?888\)?-? *(888)-? *-?(8888))(?!\(?999\)?-? *(999)-? *-?(9999))(?!\(?987\)?-? *(654)-? *-?(3210))(?!\(?123\)?-? *(456)-? *-?(7890))(?!\(?000\)?)\(?\d{3}\)?-? *(?!000)\d{3}-? *-?\d{4}$"),
                "Please enter a valid phone number.", PayerToField(nameof(payer.PhoneNumber)));

            ValidateTrue(
                (!payer.Email.IsEmpty() && !payer.Email.IsMatch(@"^(([A-Za-z0-9~!#$%^&*_+{}|?’=/`](\.|-|\+){0,1})+[A-Za-z0-9~!#$%^&*_+{}|?’=/`]|[A-Za-z0-9])\@([A-Za-z0-9])+((-){0,1}[A-Za-z0-9]+)+((\.){1}[A-Za-z0-9]+)+$")),
                "Please enter a valid email.", PayerToField(nameof(payer.Email)));

            // From here the phone number becomes required, and the error message names the payer's
            // role on that form type. Each block tests its own interfaces, so an instance matching
            // several blocks gets one error per matching block.
            if (this is FireFormInterfaces.Forms2026.I_1099_MISC
                || this is FireFormInterfaces.Forms2026.I_1099_NEC
                || this is FireFormInterfaces.Forms2026.I_1099_B
                || this is FireFormInterfaces.Forms2026.I_1099_DIV
                || this is FireFormInterfaces.Forms2026.I_1099_INT
                || this is FireFormInterfaces.Forms2026.I_1099_R
                || this is FireFormInterfaces.Forms2026.I_1099_G)
            {
                ValidateTrue(
                   payer.PhoneNumber.IsEmpty(),
                   "Please enter a valid Payer Telephone no.", PayerToField(nameof(payer.PhoneNumber)));
            }
            // W_2 implements IW_2, so this block always applies to this class.
            if (this is IW_2 || this is FireFormInterfaces.Forms2026.IW_2C || this is FireFormInterfaces.Forms2026.I_1094_C || this is FireFormInterfaces.Forms2026.I_1095_C)
            {
                ValidateTrue(
                    payer.PhoneNumber.IsEmpty(),
                    "Please enter a valid Employer Telephone no.", PayerToField(nameof(payer.PhoneNumber)));
            }
            if (this is FireFormInterfaces.Forms2026.I_1098_T
                  || this is FireFormInterfaces.Forms2026.I_1099_S
                  || this is FireFormInterfaces.Forms2026.I_1099_K)
            {
                ValidateTrue(
                   payer.PhoneNumber.IsEmpty(),
                   "Please enter a valid Filer Telephone no.", PayerToField(nameof(payer.PhoneNumber)));
            }
            if (this is FireFormInterfaces.Forms2026.I_1095_B|| this is FireFormInterfaces.Forms2026.I_5498_QA)
            {
                ValidateTrue(
                    payer.PhoneNumber.IsEmpty(),
                    "Please enter a valid Issuer Telephone no.", PayerToField(nameof(payer.PhoneNumber)));
            }
            if(this is FireFormInterfaces.Forms2026.I_5498)
            {
                ValidateTrue(
                   payer.PhoneNumber.IsEmpty(),
                   "Please enter a valid Trustee or Issuer Telephone no.", PayerToField(nameof(payer.PhoneNumber)));
            }
            if (this is FireFormInterfaces.Forms2026.I_5498_SA || this is FireFormInterfaces.Forms2026.I_941)
            {
                ValidateTrue(
                   payer.PhoneNumber.IsEmpty(),
                   "Please enter a valid Trustee Telephone no.", PayerToField(nameof(payer.PhoneNumber)));
            }
            if (this is FireFormInterfaces.Forms2026.I_1098)
            {
                ValidateTrue(
                   payer.PhoneNumber.IsEmpty(),
                   "Please enter a valid Lender Telephone no.", PayerToField(nameof(payer.PhoneNumber)));
            }
            if (this is FireFormInterfaces.Forms2026.I_1099_C)
            {
                ValidateTrue(
                   payer.PhoneNumber.IsEmpty(),
                   "Please enter a valid Creditor Telephone no.", PayerToField(nameof(payer.PhoneNumber)));
            }
            if (this is FireFormInterfaces.Forms2026.I_1042_S)
            {
                ValidateTrue(
                   payer.PhoneNumber.IsEmpty(),
                   "Please enter a valid Witholding Agent Telephone no.", PayerToField(nameof(payer.PhoneNumber)));
            }
            if (this is FireFormInterfaces.Forms2026.I_940)
            {
                ValidateTrue(
                   payer.PhoneNumber.IsEmpty(),
                   "Please enter a valid Employer Telephone no.", PayerToField(nameof(payer.PhoneNumber)));
            }
        }

        void RecipientValidation(IFireFormRecipient recipient)
        {

            // The recipient TIN is optional only on 1095-B forms.
            if (!(this is FireFormInterfaces.Forms2026.I_1095_B))
            {
                ValidateTrue(
                    recipient.TinNumber.IsEmpty(),
                    "This field is required.", RecipientToField(nameof(recipient.TinNumber)));
            }

            // Checks characters only when a first name is present; whether a first name is
            // required is decided by the rules below.
            ValidateTrue(
                !recipient.FirstName.IsEmpty() && !recipient.FirstName.IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"),
                "Recipient first name may only contain A-Z, 0-9, hyphens, apostrophes, period, comma, and ampersand.", RecipientToField(nameof(recipient.FirstName)));

            // Recipients that can carry a business name use the same EIN/SSN shapes as the payer
            // to decide which names are required.
            if (this is IFireFormRecipientBusinessName w_2Recipient)
            {
                ValidateTrue(
                    (w_2Recipient.BusinessName.IsEmpty() && recipient.TinNumber.IsMatch(@"^\d{2}-\d{7}$")),
                    "Recipient's business or entity name is required when TIN type is EIN.", RecipientToField(nameof(w_2Recipient.BusinessName)));

                ValidateTrue(
                    (recipient.FirstName.IsEmpty() && recipient.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$")),
                    "Recipient's first name is required if TIN type is SSN.", RecipientToField(nameof(recipient.FirstName)));

                ValidateTrue(
                    (recipient.LastName.IsEmpty() && recipient.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$")),
                    "Recipient's last name is required if TIN type is SSN.", RecipientToField(nameof(recipient.LastName)));

                // If the TIN matches neither shape, the recipient needs a business name or both
                // first and last names. The failure is attached to all three fields, so three
                // error entries share this message.
                ValidateTrue(
                    ((w_2Recipient.BusinessName.IsEmpty() && (recipient.FirstName.IsEmpty() || recipient.LastName.IsEmpty())) && !recipient.TinNumber.IsMatch(@"^\d{3}-\d{2}-\d{4}$") && !recipient.TinNumber.IsMatch(@"^\d{2}-\d{7}$")),
                    "You must enter either both first and last name or business or entity name.", RecipientToField(nameof(recipient.FirstName)), RecipientToField(nameof(recipient.LastName))
                    , RecipientToField(nameof(w_2Recipient.BusinessName)));
            }
            else
            {
                // Without a business-name option, a last name is always required.
                ValidateTrue(
                    recipient.LastName.IsEmpty(),
                    "Recipient's last name is required.", RecipientToField(nameof(recipient.LastName)));
            }
            ValidateTrue(
                !recipient.LastName.IsEmpty() &&
                !recipient.LastName.IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"),
                "Recipient last name may only contain A-Z, 0-9, hyphens, apostrophes, period, comma, and ampersand.", RecipientToField(nameof(recipient.LastName)));

            // The middle name may contain letters only.
            ValidateTrue(
                 !recipient.MiddleName.IsEmpty() && !recipient.MiddleName.IsMatch(@"^[a-zA-Z]*$|^$"),
                 "Recipient's Middle Initial may only contain 1 alpha character.", RecipientToField(nameof(recipient.MiddleName)));

            ValidateTrue(
                !recipient.Suffix.IsEmpty() && !recipient.Suffix.IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"),
                "Recipient suffix may only contain A-Z, 0-9, hyphens, apostrophes, period, comma, and ampersand.", RecipientToField(nameof(recipient.Suffix)));

            ValidateTrue(
                recipient.StreetAddress1.IsEmpty(),
                "This field is required.", RecipientToField(nameof(recipient.StreetAddress1)));

            ValidateTrue(
                !recipient.StreetAddress1.IsEmpty() && recipient.StreetAddress1.Trim().IsMatch(@"^[0]+$"),
                "Please enter a valid Address.", RecipientToField(nameof(recipient.StreetAddress1)));

            ValidateTrue(
                recipient.Country.IsEmpty(),
                "This field is required.", RecipientToField(nameof(recipient.Country)));

            // Any code outside this list fails; the list includes US and CA, which the state, ZIP
            // and phone rules below test for.
            ValidateTrue(
                (!recipient.Country.IsEmpty() && !recipient.Country.IsMatch(@"^(AF|AX|AL|AG|AQ|AN|AO|AV|AY|AC|AR|AM|AA|AT|AS|AU|AJ|BF|BA|FQ|BG|BB|BO|BE|BH|BN|BD|BT|BL|BK|BC|BV|BR|IO|VI|BX|BU|UV|BM|BY|CB|CM|CA|CV|CJ|CT|CD|CI|CH|KT|IP|CK|CO|CN|CF|CG|CW|CR|CS|IV|HR|CU|UC|CY|EZ|DA|DX|DJ|DO|DR|TT|EC|EG|ES|EK|ER|EN|ET|FK|FO|FM|FJ|FI|FR|FP|FS|GB|GA|GG|GM|GH|GI|GR|GL|GJ|GQ|GT|GK|GV|PU|GY|HA|HM|VT|HO|HK|HQ|HU|IC|IN|ID|IR|IZ|EI|IS|IT|JM|JN|JA|DQ|JE|JQ|JO|KZ|KE|KQ|KR|KN|KS|KV|KU|KG|LA|LG|LE|LT|LI|LY|LS|LH|LU|MC|MK|MA|MI|MY|MV|ML|MT|IM|RM|MR|MP|MF|MX|MQ|MD|MN|MG|MJ|MH|MO|MZ|WA|NR|BQ|NP|NL|NC|NZ|NU|NG|NI|NE|NF|CQ|NO|MU|OC|PK|PS|LQ|PM|PP|PF|PA|PE|RP|PC|PL|PO|RQ|QA|RO|RS|RW|TB|RN|WS|SM|TP|SA|SG|RI|SE|SL|SN|NN|LO|SI|BP|SO|SF|SX|SP|PG|CE|SH|SC|ST|SB|VC|SU|NS|SV|WZ|SW|SZ|SY|TW|TI|TZ|TH|TO|TL|TN|TD|TS|TU|TX|TK|TV|UG|UP|AE|UK|US|UY|UZ|NH|VE|VM|VQ|WQ|WF|WI|YM|ZA|ZI|OD)$")),
                "Please enter a valid country code.", RecipientToField(nameof(recipient.Country)));

            ValidateTrue(
                recipient.State.IsEmpty(),
                "This field is required.", RecipientToField(nameof(recipient.State)));

            // The state is required for every country, but the US state-code list is enforced only
            // when the country is US.
            ValidateTrue(
                (!recipient.Country.IsEmpty() && recipient.Country.IsEqual("US") && !recipient.State.IsEmpty() && !recipient.State.IsMatch(@"^(AL|AK|AZ|AR|CA|CO|CT|DE|DC|FL|GA|HI|ID|IL|IN|IA|KS|KY|LA|ME|MD|MA|MI|MN|MS|MO|MT|NE|NV|NH|NJ|NM|NY|NC|ND|OH|OK|OR|PA|RI|SC|SD|TN|TX|UT|VT|VA|WA|WV|WI|WY|AS|GU|PR|VI|AA|AE|AP|FM|MP|MH|PW)$")),
                "Please enter a valid state code.", RecipientToField(nameof(recipient.State)));

            ValidateTrue(
                recipient.City.IsEmpty(),
                "This field is required.", RecipientToField(nameof(recipient.City)));

            ValidateTrue(
                 !recipient.City.IsEmpty() && !recipient.City.Trim().IsMatch(@"^[a-zA-Z0-9,.&'\- ]*$|^$"),
                "Please enter a valid City.", RecipientToField(nameof(recipient.City)));

            ValidateTrue(
                recipient.PostalCode.IsEmpty(),
                "This field is required.", RecipientToField(nameof(recipient.PostalCode)));

            if (!(this is FireFormInterfaces.Forms2026.I_1042_S))
            {
                // ZIP format is checked only for US recipients and never on 1042-S forms.
                ValidateTrue(
                    (!recipient.Country.IsEmpty() && recipient.Country.IsEqual("US") && !recipient.PostalCode.IsEmpty() && !recipient.PostalCode.IsMatch(@"^(\d{5})$|^(\d{9})$|^(\d{5})-(\d{4})$")),
                "Please enter a valid ZIP code.", RecipientToField(nameof(recipient.PostalCode)));
            }

            // Same domestic pattern as the payer phone check, used when the country is empty, US
            // or CA.
            ValidateTrue(
                !recipient.PhoneNumber.IsEmpty() && (recipient.Country.IsEmpty() || recipient.Country.IsEqual("US") || recipient.Country.IsEqual("CA")) && !recipient.PhoneNumber.IsMatch(@"^(?!\(?111\)?-? *(111)-? *-?(1111))(?!\(?222\)?-? *(222)-? *-?(2222))(?!\(?333\)?-? *(333)-? *-?(3333))(?!\(?444\)?-? *(444)-? *-?(4444))(?!\(?555\)?-? *(555)-? *-?(5555))(?!\(?666\)?-? *(666)-? *-?(6666))(?!\(?777\)?-? *(777)-? *-?(7777))(?!\(?888\)?-? *(888)-? *-?(8888))(?!\(?999\)?-? *(999)-? *-?(9999))(?!\(?987\)?-? *(654)-? *-?(3210))(?!\(?123\)?-? *(456)-? *-?(7890))(?!\(?000\)?)\(?\d{3}\)?-? *(?!000)\d{3}-? *-?\d{4}$"),
                "Please enter a valid phone number.", RecipientToField(nameof(recipient.PhoneNumber)));

            // For other countries the phone may start with '+' followed by 1 to 19 digits, spaces,
            // parentheses or hyphens, or contain 1 to 20 of those characters without '+'. An empty
            // country also falls under this condition, so both phone patterns are checked then.
            ValidateTrue(
                !recipient.PhoneNumber.IsEmpty() && (recipient.Country.IsEmpty() || !(recipient.Country.IsEqual("US") || recipient.Country.IsEqual("CA")))
                && !recipient.PhoneNumber.IsMatch(@"^([+][\d\s\(\)-]{1,19}|[\d\s\(\)-]{1,20})$"),
                "Please enter a valid phone number.", RecipientToField(nameof(recipient.PhoneNumber)));

            ValidateTrue(
                (!recipient.Email.IsEmpty() && !recipient.Email.IsMatch(@"^(([A-Za-z0-9~!#$%^&*_+{}|?’=/`](\.|-|\+){0,1})+[A-Za-z0-9~!#$%^&*_+{}|?’=/`]|[A-Za-z0-9])\@([A-Za-z0-9])+((-){0,1}[A-Za-z0-9]+)+((\.){1}[A-Za-z0-9]+)+$")),
                "Please enter a valid email.", RecipientToField(nameof(recipient.Email)));
        }

        /// <summary>
        /// Records one error per listed field when the condition is true and records nothing when
        /// it is false. Nothing is thrown, so every later check still runs.
        /// </summary>
        void ValidateTrue(bool trueExpression, string message, params string[] fields)
        {
            if (trueExpression)
                foreach (var field in fields)
                    _formErrors.Add(new(false, message, field));
        }

        /// <summary>
        /// Mirror of ValidateTrue: records one error per listed field when the expression is false.
        /// </summary>
        void ValidateFalse(bool falseExpression, string message, params string[] fields)
        {
            if (!falseExpression)
                foreach (var field in fields)
                    _formErrors.Add(new(false, message, field));
        }

    }
}
