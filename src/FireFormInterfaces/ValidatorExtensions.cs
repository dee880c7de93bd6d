using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace FireFormValidations
{
    /// <summary>
    /// The tests the form rules are written with. A blank string is null or white space; a blank
    /// amount has no value. A blank never matches a pattern, and in the amount comparisons blank
    /// arguments count as 0 while a blank left side is never greater, greater-or-equal or less.
    /// </summary>
    public static class ValidatorExtensions
    {
        private static readonly string[] PayerKinds = { "A", "H", "M", "Q", "X", "F", "R" };
        private static readonly string[] EmployerKinds = { "F", "S", "T", "Y", "N" };
        private static readonly string[] States =
        {
            "AL","AK","AZ","AR","CA","CO","CT","DE","DC","FL","GA","HI","ID","IL","IN","IA","KS","KY","LA","ME",
            "MD","MA","MI","MN","MS","MO","MT","NE","NV","NH","NJ","NM","NY","NC","ND","OH","OK","OR","PA","RI",
            "SC","SD","TN","TX","UT","VT","VA","WA","WV","WI","WY","AS","GU","PR","VI","AA","AE","AP","FM","MP",
            "MH","PW"
        };

        public static bool IsEmpty(this string? value) => string.IsNullOrWhiteSpace(value);

        public static bool IsMatch(this string? value, string pattern) => value != null && Regex.IsMatch(value, pattern);

        public static bool IsEqual(this string? value, string? other) => string.Equals(value, other, StringComparison.Ordinal);

        public static bool IsSupportedPayerKind(this string? value) => PayerKinds.Contains(value);

        public static bool IsSupportedEmployerKind(this string? value) => EmployerKinds.Contains(value);

        public static bool IsSupportedState(this string? value, List<string> states) => !value.IsEmpty() && states.Contains(value);

        public static bool IsValidState(this string? value) => States.Contains(value);

        public static bool IsEmpty(this decimal? value) => !value.HasValue;

        public static bool IsMatch(this decimal? value, string pattern) =>
            value.HasValue && Regex.IsMatch(value.Value.ToString(CultureInfo.InvariantCulture), pattern);

        /// <summary>Blank and zero count the same.</summary>
        public static bool IsZero(this decimal? value) => (value ?? 0M) == 0M;

        public static bool IsEqual(this decimal? value, decimal other) => value.HasValue && value.Value == other;

        public static bool IsGreaterThan(this decimal? value, params decimal?[] others) => value.HasValue && value.Value > Sum(others);

        public static bool IsGreaterThanOrEqualTo(this decimal? value, params decimal?[] others) => value.HasValue && value.Value >= Sum(others);

        public static bool IsLessThan(this decimal? value, params decimal?[] others) => value.HasValue && value.Value < Sum(others);

        public static bool IsTrue(this bool? value) => value == true;

        private static decimal Sum(decimal?[] values) => values.Sum(v => v ?? 0M);
    }
}
