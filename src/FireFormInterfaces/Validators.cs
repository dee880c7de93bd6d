using FireFormValidations;

namespace FireFormInterfaces
{
    /// <summary>
    /// Field checks that run before a form's own rules. The kind checks pass a blank value, which
    /// the form reports as required, and fail an unsupported one with the same message as the
    /// form's own rule, so the form reports it once.
    /// </summary>
    public static class Validators
    {
        public static ValidatorResult Kind_of_Payer(string? value, string fieldName)
        {
            return new ValidatorResult(value.IsEmpty() || value.IsSupportedPayerKind(),
                "Please enter a valid Kind of Payer. Enter only the single character code: A = 943 (Agricultural); H = Household Payer's; M = Military; Q = Medicare Government Emp.; X = Railroad (CT-1); F = 944 (Annual); or R = 941 (Regular).",
                fieldName);
        }

        public static ValidatorResult Kind_of_Employer(string? value, string fieldName)
        {
            return new ValidatorResult(value.IsEmpty() || value.IsSupportedEmployerKind(),
                "Please enter a valid Kind of Employer. Enter only the single character code: F = Federal govt.; S = State/local non-501c; T = 501c non-govt; Y = State/local 501c; or N = None Apply.",
                fieldName);
        }

        public static ValidatorResult IsRequired(string? value, string fieldName)
        {
            return new ValidatorResult(!value.IsEmpty(), "This field is required.", fieldName);
        }
    }
}
