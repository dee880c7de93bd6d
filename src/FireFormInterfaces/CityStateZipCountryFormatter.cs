using System;
using System.Linq;

namespace FireFormInterfaces
{
    /// <summary>
    /// Builds the one-line "City, ST 12345" address. A country other than US is appended
    /// ("City, ST Zip Country"); blank parts are left out with their separators.
    /// </summary>
    public class CityStateZipCountryFormatter
    {
        public string? City { get; set; }
        public string? State { get; set; }
        public string? Zip { get; set; }
        public string? Country { get; set; }

        public string Format()
        {
            string line = Join(", ", City, Join(" ", State, Zip));
            if (!string.Equals(Country?.Trim(), "US", StringComparison.OrdinalIgnoreCase))
            {
                line = Join(" ", line, Country);
            }
            return line;
        }

        private static string Join(string separator, params string?[] parts)
        {
            return string.Join(separator, parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
        }
    }
}
