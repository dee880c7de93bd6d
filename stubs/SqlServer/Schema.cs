// A stand-in for SQL Server (which can't be had here) that speaks just enough TDS for
// W_2_DatabaseOperations, written from the MS-TDS specification. This file: the tables and table
// types read from the schema file, and the value conversions SQL Server applies to their columns.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    internal enum SqlKind { BigInt, Bit, Decimal, NVarChar }

    internal sealed class Column
    {
        public string Name;
        public SqlKind Kind;
        public int Length = -1; // NVARCHAR characters; -1 is MAX
        public byte Precision;
        public byte Scale;
        public bool Nullable = true;
    }

    /// <summary>A table (with its rows) or a table type (IsType, no rows).</summary>
    internal sealed class TableDef
    {
        public string Schema;
        public string Name;
        public bool IsType;
        public List<Column> Columns = new List<Column>();
        public string KeyName;
        public List<int> Key = new List<int>();
        public List<object[]> Rows = new List<object[]>();

        public string FullName => Schema + "." + Name;

        public int IndexOf(string column) =>
            Columns.FindIndex(c => string.Equals(c.Name, column, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>An error that goes back to the client as an ERROR token.</summary>
    internal sealed class SqlError : Exception
    {
        public int Number { get; }
        public byte Class { get; }

        public SqlError(int number, string message, byte errorClass = 16) : base(message)
        {
            Number = number;
            Class = errorClass;
        }
    }

    /// <summary>Reads CREATE TABLE and CREATE TYPE ... AS TABLE statements; others are skipped.</summary>
    internal static class SchemaFile
    {
        public const string Identifier = @"(?:\[(?:[^\]]|\]\])+\]|[A-Za-z_#][\w@#$]*)";

        private static readonly Regex CreateTable = new Regex(
            $@"^CREATE\s+(?<what>TABLE|TYPE)\s+(?:(?<schema>{Identifier})\s*\.\s*)?(?<name>{Identifier})\s*(?:AS\s+TABLE\s*)?\((?<body>.*)\)$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex KeyItem = new Regex(
            $@"^(?:CONSTRAINT\s+(?<name>{Identifier})\s+)?PRIMARY\s+KEY(?:\s+(?:CLUSTERED|NONCLUSTERED))?\s*\((?<cols>.*)\)$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        private static readonly Regex ColumnItem = new Regex(
            $@"^(?<name>{Identifier})\s+\[?(?<type>\w+)\]?(?:\s*\(\s*(?<len>\d+|MAX)\s*(?:,\s*(?<scale>\d+)\s*)?\))?(?<rest>.*)$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public static List<TableDef> Load(string path)
        {
            var result = new List<TableDef>();
            var text = Regex.Replace(File.ReadAllText(path), "--[^\n]*", "");
            foreach (var batch in Regex.Split(text, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            {
                foreach (var statement in SplitTopLevel(batch, ';'))
                {
                    var match = CreateTable.Match(statement);
                    if (match.Success) { result.Add(ReadTable(match)); }
                }
            }
            return result;
        }

        private static TableDef ReadTable(Match match)
        {
            var table = new TableDef
            {
                Schema = match.Groups["schema"].Success ? Unquote(match.Groups["schema"].Value) : "dbo",
                Name = Unquote(match.Groups["name"].Value),
                IsType = match.Groups["what"].Value.Equals("TYPE", StringComparison.OrdinalIgnoreCase),
            };
            foreach (var item in SplitTopLevel(match.Groups["body"].Value, ','))
            {
                var key = KeyItem.Match(item);
                if (key.Success)
                {
                    table.KeyName = key.Groups["name"].Success ? Unquote(key.Groups["name"].Value) : "PK_" + table.Name;
                    foreach (var name in key.Groups["cols"].Value.Split(','))
                    {
                        var column = Regex.Replace(name.Trim(), @"\s+(ASC|DESC)$", "", RegexOptions.IgnoreCase);
                        SetKey(table, table.IndexOf(Unquote(column)), item);
                    }
                    continue;
                }
                var match2 = ColumnItem.Match(item);
                if (!match2.Success) { throw new InvalidDataException($"Schema: can't read '{item}' in {table.FullName}."); }
                table.Columns.Add(ReadColumn(match2, table));
                var rest = match2.Groups["rest"].Value;
                if (Regex.IsMatch(rest, @"\bPRIMARY\s+KEY\b", RegexOptions.IgnoreCase))
                {
                    table.KeyName = "PK_" + table.Name;
                    SetKey(table, table.Columns.Count - 1, item);
                }
            }
            return table;
        }

        private static Column ReadColumn(Match match, TableDef table)
        {
            var column = new Column { Name = Unquote(match.Groups["name"].Value) };
            var length = match.Groups["len"].Success ? match.Groups["len"].Value : null;
            switch (match.Groups["type"].Value.ToUpperInvariant())
            {
                case "BIGINT": column.Kind = SqlKind.BigInt; break;
                case "BIT": column.Kind = SqlKind.Bit; break;
                case "DECIMAL":
                case "NUMERIC":
                    column.Kind = SqlKind.Decimal;
                    column.Precision = byte.Parse(length ?? "18", CultureInfo.InvariantCulture);
                    column.Scale = byte.Parse(match.Groups["scale"].Success ? match.Groups["scale"].Value : "0", CultureInfo.InvariantCulture);
                    break;
                case "NVARCHAR":
                    column.Kind = SqlKind.NVarChar;
                    column.Length = length == null ? 1 : length.Equals("MAX", StringComparison.OrdinalIgnoreCase) ? -1 : int.Parse(length, CultureInfo.InvariantCulture);
                    break;
                default:
                    throw new InvalidDataException($"Schema: type {match.Groups["type"].Value} of {table.FullName}.{column.Name} is not supported.");
            }
            // Only NOT NULL and PRIMARY KEY are read from the rest of a column definition;
            // DEFAULT, IDENTITY, UNIQUE, CHECK and REFERENCES are ignored, so a column left out of
            // an INSERT gets null and no such constraint is enforced, unlike SQL Server.
            column.Nullable = !Regex.IsMatch(match.Groups["rest"].Value, @"\bNOT\s+NULL\b", RegexOptions.IgnoreCase);
            return column;
        }

        private static void SetKey(TableDef table, int index, string item)
        {
            if (index < 0) { throw new InvalidDataException($"Schema: unknown key column in '{item}' of {table.FullName}."); }
            table.Key.Add(index);
            table.Columns[index].Nullable = false;
        }

        public static string Unquote(string identifier)
        {
            identifier = identifier.Trim();
            if (identifier.StartsWith("[") && identifier.EndsWith("]"))
            {
                return identifier.Substring(1, identifier.Length - 2).Replace("]]", "]");
            }
            return identifier;
        }

        /// <summary>Splits at the separator where it stands outside brackets and parentheses.</summary>
        public static List<string> SplitTopLevel(string text, char separator)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            int depth = 0;
            bool quoted = false;
            foreach (char c in text)
            {
                if (c == '[') { quoted = true; }
                else if (c == ']') { quoted = false; }
                else if (!quoted && c == '(') { depth++; }
                else if (!quoted && c == ')') { depth--; }
                else if (!quoted && depth == 0 && c == separator)
                {
                    parts.Add(current.ToString().Trim());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString().Trim());
            return parts.Where(p => p.Length > 0).ToList();
        }
    }

    /// <summary>Implicit conversions to a column's type, as SQL Server makes them.</summary>
    internal static class Values
    {
        private const NumberStyles Number = NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint |
            NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite;

        /// <summary>Text, long, bool or decimal (or null) to the column's type; text is read invariantly.</summary>
        public static object Convert(object value, Column column, string objectName, bool checkLength = true)
        {
            if (value == null) { return null; }
            var text = value as string;
            switch (column.Kind)
            {
                case SqlKind.BigInt:
                    if (text == null) { return System.Convert.ToInt64(value is decimal d ? decimal.Truncate(d) : value); }
                    if (text.Trim().Length == 0) { return 0L; }
                    if (long.TryParse(text, Number & ~NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out long whole)) { return whole; }
                    throw new SqlError(245, $"Conversion failed when converting the nvarchar value '{text}' to data type bigint.");
                case SqlKind.Bit:
                    if (text == null) { return System.Convert.ToDecimal(value) != 0; }
                    if (text.Trim().Length == 0 || text.Trim().Equals("FALSE", StringComparison.OrdinalIgnoreCase)) { return false; }
                    if (text.Trim().Equals("TRUE", StringComparison.OrdinalIgnoreCase)) { return true; }
                    if (decimal.TryParse(text, Number, CultureInfo.InvariantCulture, out decimal flag)) { return flag != 0; }
                    throw new SqlError(245, $"Conversion failed when converting the nvarchar value '{text}' to data type bit.");
                case SqlKind.Decimal:
                    decimal number;
                    if (text == null) { number = System.Convert.ToDecimal(value); }
                    else if (!decimal.TryParse(text, Number, CultureInfo.InvariantCulture, out number))
                    {
                        throw new SqlError(8114, "Error converting data type nvarchar to numeric.");
                    }
                    number = Math.Round(number, column.Scale, MidpointRounding.AwayFromZero);
                    if (column.Precision - column.Scale < 29 && Math.Abs(number) >= Pow10(column.Precision - column.Scale))
                    {
                        throw new SqlError(8115, "Arithmetic overflow error converting nvarchar to data type numeric.");
                    }
                    // Adding a zero of the column's scale gives the value exactly that many decimals.
                    return number + new decimal(0, 0, 0, false, column.Scale);
                default:
                    text ??= value is bool b ? (b ? "1" : "0") : System.Convert.ToString(value, CultureInfo.InvariantCulture);
                    if (checkLength && column.Length >= 0 && text.Length > column.Length)
                    {
                        throw new SqlError(2628, $"String or binary data would be truncated in table '{objectName}', " +
                            $"column '{column.Name}'. Truncated value: '{text.Substring(0, column.Length)}'.");
                    }
                    return text;
            }
        }

        public static decimal Pow10(int exponent)
        {
            decimal result = 1;
            for (int i = 0; i < exponent; i++) { result *= 10; }
            return result;
        }

        /// <summary>Text that two values share when SQL compares them equal (text ignores case and trailing spaces).</summary>
        public static string KeyText(object value) => value switch
        {
            string s => s.TrimEnd(' ').ToUpperInvariant(),
            decimal d => (d / 1.000000000000000000000000000000000m).ToString(CultureInfo.InvariantCulture),
            _ => System.Convert.ToString(value, CultureInfo.InvariantCulture),
        };
    }
}
