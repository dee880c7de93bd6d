// A stand-in for SQL Server (which can't be had here) that speaks just enough TDS for
// W_2_DatabaseOperations, written from the MS-TDS specification. This file: the rows kept in
// memory and the few statements that W_2_DatabaseOperations sends, recognised from their text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    /// <summary>An RPC parameter: a scalar Value (string, long, bool, decimal, double or null) or a Table.</summary>
    internal sealed class Parameter
    {
        public string Name;
        public object Value;
        public TableValue Table;
    }

    /// <summary>A table-valued parameter as it arrived: its type's name and its raw rows.</summary>
    internal sealed class TableValue
    {
        public string Schema;
        public string TypeName;
        public int ColumnCount; // -1 for a NULL table
        public List<object[]> Rows = new List<object[]>();
    }

    internal sealed class StatementResult
    {
        public List<Column> Columns; // null when the statement returns no result set
        public List<object[]> Rows = new List<object[]>();
        public long RowCount;
    }

    internal sealed class Database
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        private static readonly string Id = SchemaFile.Identifier;
        private static readonly string Ref = $@"(?:{Id}\.)?{Id}";
        private static readonly string Target = $@"(?<table>(?:{Id}\.)?{Id})";
        private static readonly string Join =
            $@" FROM {Target} (?:AS )?(?<alias>{Id}) INNER JOIN (?<var>@\w+) (?:AS )?(?<varAlias>{Id}) ON (?<left>{Ref})=(?<right>{Ref})$";

        // The statements, as Normalise leaves them: single spaces, none around . , = ( ).
        private static readonly Regex TableTypesQuery = new Regex(
            @"^SELECT c\.name AS ColumnName FROM sys\.table_types tt INNER JOIN sys\.columns c ON c\.object_id=tt\.type_table_object_id " +
            @"INNER JOIN sys\.schemas s ON tt\.schema_id=s\.schema_id WHERE tt\.name=(?<type>@\w+) AND s\.name=(?<schema>@\w+)" +
            @"(?: ORDER BY (?:tt\.name,)?c\.column_id)?$", Options);
        private static readonly Regex InsertStatement = new Regex(
            $@"^INSERT (?:INTO )?{Target}\((?<cols>[^()]*)\) ?SELECT (?<source>.+) FROM (?<var>@\w+)$", Options);
        private static readonly Regex UpdateStatement = new Regex($@"^UPDATE (?<target>{Id}) SET (?<sets>.+?){Join}", Options);
        private static readonly Regex SelectStatement = new Regex($@"^SELECT (?<cols>.+?){Join}", Options);
        private static readonly Regex DeleteStatement = new Regex($@"^DELETE (?:FROM )?(?<target>{Id}){Join}", Options);

        private readonly Dictionary<string, TableDef> tables = new Dictionary<string, TableDef>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, TableDef> types = new Dictionary<string, TableDef>(StringComparer.OrdinalIgnoreCase);
        private readonly object gate = new object();

        /// <summary>
        /// Rows are held only in memory, start empty from the schema file and are lost when the
        /// process ends, whereas SQL Server keeps them in the database.
        /// </summary>
        public Database(string schemaPath)
        {
            foreach (var table in SchemaFile.Load(schemaPath))
            {
                (table.IsType ? types : tables)[table.FullName] = table;
            }
        }

        /// <summary>Runs one statement; an SqlError reports what SQL Server would refuse.</summary>
        public StatementResult Execute(string text, IList<Parameter> parameters)
        {
            var sql = Normalise(text);
            // Statements run one at a time under this single lock, whereas SQL Server runs
            // sessions side by side under its own locking and isolation rules.
            lock (gate)
            {
                // Only the five statement shapes matched below are understood, each recognised by
                // its whole normalised text; any other statement, which SQL Server would run,
                // fails here with error 50000.
                Match match;
                if ((match = TableTypesQuery.Match(sql)).Success) { return TypeColumns(match, parameters); }
                if ((match = InsertStatement.Match(sql)).Success) { return Insert(match, parameters); }
                if ((match = UpdateStatement.Match(sql)).Success) { return Update(match, parameters); }
                if ((match = SelectStatement.Match(sql)).Success) { return Select(match, parameters); }
                if ((match = DeleteStatement.Match(sql)).Success) { return Delete(match, parameters); }
            }
            var shown = sql.Length > 200 ? sql.Substring(0, 200) + "..." : sql;
            throw new SqlError(50000, "The SQL Server stand-in does not support this statement: " + shown);
        }

        private static string Normalise(string text)
        {
            var sql = Regex.Replace(text, @"\s+", " ").Trim().TrimEnd(';').Trim();
            return Regex.Replace(sql, @" ?([.,=()]) ?", "$1");
        }

        private StatementResult TypeColumns(Match match, IList<Parameter> parameters)
        {
            var typeName = Convert.ToString(Scalar(parameters, match.Groups["type"].Value));
            var schema = Convert.ToString(Scalar(parameters, match.Groups["schema"].Value));
            var column = new Column { Name = "ColumnName", Kind = SqlKind.NVarChar, Length = 128, Nullable = false };
            var result = new StatementResult { Columns = new List<Column> { column } };
            if (types.TryGetValue(schema + "." + typeName, out var type))
            {
                result.Rows.AddRange(type.Columns.Select(c => new object[] { c.Name }));
            }
            result.RowCount = result.Rows.Count;
            return result;
        }

        private StatementResult Insert(Match match, IList<Parameter> parameters)
        {
            var table = FindTable(match.Groups["table"].Value);
            var source = BindRows(match.Groups["var"].Value, parameters);
            var targets = SchemaFile.SplitTopLevel(match.Groups["cols"].Value, ',')
                .Select(name => ColumnIndex(table, SchemaFile.Unquote(name))).ToList();
            var values = SchemaFile.SplitTopLevel(match.Groups["source"].Value, ',').Select(name => Resolve(name, source)).ToList();
            if (values.Count != targets.Count)
            {
                throw new SqlError(values.Count < targets.Count ? 120 : 121, "The select list for the INSERT statement contains " +
                    $"{(values.Count < targets.Count ? "fewer" : "more")} items than the insert list. " +
                    "The number of SELECT values must match the number of INSERT columns.", 15);
            }

            var added = new List<object[]>();
            foreach (var row in source.Rows)
            {
                var newRow = new object[table.Columns.Count];
                for (int i = 0; i < targets.Count; i++)
                {
                    newRow[targets[i]] = Values.Convert(row[values[i].Index], table.Columns[targets[i]], table.FullName);
                }
                CheckNotNull(table, newRow, "INSERT");
                added.Add(newRow);
            }
            CheckKey(table, table.Rows.Concat(added));
            table.Rows.AddRange(added);
            return new StatementResult { RowCount = added.Count };
        }

        private StatementResult Update(Match match, IList<Parameter> parameters)
        {
            var join = BindJoin(match, parameters);
            var table = join.Table;
            var sets = SchemaFile.SplitTopLevel(match.Groups["sets"].Value, ',').Select(text =>
            {
                var sides = SchemaFile.SplitTopLevel(text, '=');
                if (sides.Count != 2) { throw new SqlError(102, $"Incorrect syntax near '{text}'.", 15); }
                var target = Resolve(sides[0], join);
                if (target.FromRows) { throw new SqlError(4104, $"The multi-part identifier \"{sides[0]}\" could not be bound."); }
                return (Target: target, Source: Resolve(sides[1], join));
            }).ToList();

            var newRows = new List<object[]>(table.Rows);
            var updated = new HashSet<int>();
            foreach (var (index, row) in Matches(join, match))
            {
                // Like SQL Server, a table row that several parameter rows match is updated once.
                if (!updated.Add(index)) { continue; }
                var newRow = (object[])table.Rows[index].Clone();
                foreach (var set in sets)
                {
                    newRow[set.Target.Index] = Values.Convert(Get(set.Source, table.Rows[index], row), set.Target.Column, table.FullName);
                }
                CheckNotNull(table, newRow, "UPDATE");
                newRows[index] = newRow;
            }
            if (sets.Any(set => table.Key.Contains(set.Target.Index))) { CheckKey(table, newRows); }
            table.Rows = newRows;
            return new StatementResult { RowCount = updated.Count };
        }

        private StatementResult Select(Match match, IList<Parameter> parameters)
        {
            var join = BindJoin(match, parameters);
            var columns = SchemaFile.SplitTopLevel(match.Groups["cols"].Value, ',').Select(name => Resolve(name, join)).ToList();
            var result = new StatementResult { Columns = columns.Select(c => c.Column).ToList() };
            foreach (var (index, row) in Matches(join, match))
            {
                result.Rows.Add(columns.Select(c => Get(c, join.Table.Rows[index], row)).ToArray());
            }
            result.RowCount = result.Rows.Count;
            return result;
        }

        private StatementResult Delete(Match match, IList<Parameter> parameters)
        {
            var join = BindJoin(match, parameters);
            var deleted = new HashSet<int>(Matches(join, match).Select(pair => pair.Index));
            join.Table.Rows = join.Table.Rows.Where((row, index) => !deleted.Contains(index)).ToList();
            return new StatementResult { RowCount = deleted.Count };
        }

        /// <summary>The two sides of "FROM table alias INNER JOIN @variable alias".</summary>
        private sealed class Source
        {
            public TableDef Table;
            public string Alias;
            public TableDef Type;
            public List<object[]> Rows;
            public string RowsAlias;
        }

        /// <summary>A column of the table (FromRows false) or of the table-valued parameter.</summary>
        private sealed class ColumnRef
        {
            public bool FromRows;
            public int Index;
            public Column Column;
        }

        private Source BindJoin(Match match, IList<Parameter> parameters)
        {
            var table = FindTable(match.Groups["table"].Value);
            var join = BindRows(match.Groups["var"].Value, parameters);
            join.Table = table;
            join.Alias = SchemaFile.Unquote(match.Groups["alias"].Value);
            join.RowsAlias = SchemaFile.Unquote(match.Groups["varAlias"].Value);
            if (match.Groups["target"].Success)
            {
                var target = SchemaFile.Unquote(match.Groups["target"].Value);
                if (!Same(target, join.Alias) && !Same(target, join.Table.Name))
                {
                    throw new SqlError(208, $"Invalid object name '{target}'.");
                }
            }
            return join;
        }

        /// <summary>Reads the table-valued parameter into its table type's columns and types.</summary>
        private Source BindRows(string variable, IList<Parameter> parameters)
        {
            var table = parameters.FirstOrDefault(p => Same(p.Name.TrimStart('@'), variable.TrimStart('@')))?.Table;
            if (table == null) { throw new SqlError(1087, $"Must declare the table variable \"{variable}\".", 15); }
            var schema = string.IsNullOrEmpty(table.Schema) ? "dbo" : table.Schema;
            if (!types.TryGetValue(schema + "." + table.TypeName, out var type))
            {
                throw new SqlError(2715, $"Column, parameter, or variable {variable}. : Cannot find data type {schema}.{table.TypeName}.");
            }
            if (table.ColumnCount >= 0 && table.ColumnCount != type.Columns.Count)
            {
                throw new SqlError(8047, $"Trying to pass a table-valued parameter with {table.ColumnCount} column(s) where the " +
                    $"corresponding user-defined table type requires {type.Columns.Count} column(s).");
            }
            var rows = new List<object[]>();
            foreach (var raw in table.Rows)
            {
                var row = raw.Select((value, i) => Values.Convert(value, type.Columns[i], type.FullName)).ToArray();
                CheckNotNull(type, row, "INSERT");
                rows.Add(row);
            }
            return new Source { Type = type, Rows = rows, RowsAlias = variable };
        }

        /// <summary>Pairs of (table row index, parameter row) that the ON condition joins.</summary>
        private static List<(int Index, object[] Row)> Matches(Source join, Match match)
        {
            var left = Resolve(match.Groups["left"].Value, join);
            var right = Resolve(match.Groups["right"].Value, join);
            var (tableSide, rowsSide) = left.FromRows ? (right, left) : (left, right);
            // The ON condition may only be an equality between one table column and one
            // table-variable column, whereas SQL Server accepts any join condition.
            if (tableSide.FromRows || !rowsSide.FromRows)
            {
                throw new SqlError(50000, "The SQL Server stand-in only joins a table column to a table-variable column.");
            }
            var byKey = new Dictionary<string, List<object[]>>();
            foreach (var row in join.Rows)
            {
                var value = Values.Convert(row[rowsSide.Index], tableSide.Column, join.Table.FullName, checkLength: false);
                if (value == null) { continue; }
                // Text keys always compare ignoring case and trailing spaces, whereas in SQL
                // Server the column's collation decides how text compares.
                var key = Values.KeyText(value);
                if (!byKey.TryGetValue(key, out var list)) { byKey[key] = list = new List<object[]>(); }
                list.Add(row);
            }
            var pairs = new List<(int, object[])>();
            for (int i = 0; i < join.Table.Rows.Count; i++)
            {
                var value = join.Table.Rows[i][tableSide.Index];
                if (value != null && byKey.TryGetValue(Values.KeyText(value), out var rows))
                {
                    pairs.AddRange(rows.Select(row => (i, row)));
                }
            }
            return pairs;
        }

        private static ColumnRef Resolve(string text, Source join)
        {
            var parts = SchemaFile.SplitTopLevel(text, '.').Select(SchemaFile.Unquote).ToList();
            var alias = parts.Count == 2 ? parts[0] : null;
            var name = parts[parts.Count - 1];
            bool tableSide = join.Table != null && (alias == null || Same(alias, join.Alias));
            bool rowsSide = alias == null || Same(alias, join.RowsAlias);
            if (parts.Count > 2 || (!tableSide && !rowsSide))
            {
                throw new SqlError(4104, $"The multi-part identifier \"{text}\" could not be bound.");
            }
            var found = new List<ColumnRef>();
            if (tableSide && join.Table.IndexOf(name) >= 0)
            {
                int index = join.Table.IndexOf(name);
                found.Add(new ColumnRef { FromRows = false, Index = index, Column = join.Table.Columns[index] });
            }
            if (rowsSide && join.Type.IndexOf(name) >= 0)
            {
                int index = join.Type.IndexOf(name);
                found.Add(new ColumnRef { FromRows = true, Index = index, Column = join.Type.Columns[index] });
            }
            if (found.Count == 0) { throw new SqlError(207, $"Invalid column name '{name}'."); }
            if (found.Count > 1) { throw new SqlError(209, $"Ambiguous column name '{name}'."); }
            return found[0];
        }

        private static object Get(ColumnRef column, object[] tableRow, object[] parameterRow) =>
            column.FromRows ? parameterRow[column.Index] : tableRow[column.Index];

        private TableDef FindTable(string text)
        {
            var parts = SchemaFile.SplitTopLevel(text, '.').Select(SchemaFile.Unquote).ToList();
            var name = (parts.Count == 2 ? parts[0] : "dbo") + "." + parts[parts.Count - 1];
            if (!tables.TryGetValue(name, out var table)) { throw new SqlError(208, $"Invalid object name '{name}'."); }
            return table;
        }

        private static int ColumnIndex(TableDef table, string name)
        {
            int index = table.IndexOf(name);
            if (index < 0) { throw new SqlError(207, $"Invalid column name '{name}'."); }
            return index;
        }

        private static object Scalar(IList<Parameter> parameters, string name)
        {
            var parameter = parameters.FirstOrDefault(p => Same(p.Name.TrimStart('@'), name.TrimStart('@')));
            if (parameter == null || parameter.Table != null)
            {
                throw new SqlError(137, $"Must declare the scalar variable \"{name}\".", 15);
            }
            return parameter.Value;
        }

        private static void CheckNotNull(TableDef table, object[] row, string statement)
        {
            for (int i = 0; i < row.Length; i++)
            {
                if (row[i] == null && !table.Columns[i].Nullable)
                {
                    throw new SqlError(515, $"Cannot insert the value NULL into column '{table.Columns[i].Name}', " +
                        $"table '{table.FullName}'; column does not allow nulls. {statement} fails.");
                }
            }
        }

        /// <summary>
        /// Only the primary key is checked here, whereas SQL Server would also enforce any unique,
        /// foreign-key and check constraints.
        /// </summary>
        private static void CheckKey(TableDef table, IEnumerable<object[]> rows)
        {
            if (table.Key.Count == 0) { return; }
            var seen = new HashSet<string>();
            foreach (var row in rows)
            {
                if (!seen.Add(string.Join("\u0001", table.Key.Select(i => Values.KeyText(row[i])))))
                {
                    var value = string.Join(", ", table.Key.Select(i => Convert.ToString(row[i], System.Globalization.CultureInfo.InvariantCulture)));
                    throw new SqlError(2627, $"Violation of PRIMARY KEY constraint '{table.KeyName}'. Cannot insert duplicate key " +
                        $"in object '{table.FullName}'. The duplicate key value is ({value}).", 14);
                }
            }
        }

        private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
}
