using System.Globalization;

namespace FireFormPDF
{
    /// <summary>One value for a named field of a print template.</summary>
    public abstract class FieldData
    {
        public string Name { get; set; }

        public FieldData Clone() => (FieldData)MemberwiseClone();
    }

    public class FieldDataString : FieldData
    {
        public string? Value { get; set; }
    }

    public class FieldDataDecimal : FieldData
    {
        public decimal? Value { get; set; }

        /// <summary>The amount with two decimals, invariant ("1234.50"); blank for none.</summary>
        public string Text => Value?.ToString("0.00", CultureInfo.InvariantCulture) ?? "";
    }

    /// <summary>A check box: true ticks it.</summary>
    public class FieldDataBool : FieldData
    {
        public bool? Value { get; set; }
    }
}
