namespace FireFormInterfaces
{
    public static class StringExtensions
    {
        /// <summary>The first max characters of the value.</summary>
        public static string? Truncate(this string value, int max)
        {
            return value.Length <= max ? value : value.Substring(0, max);
        }
    }
}
