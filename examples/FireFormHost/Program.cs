// The host's part: the program that loads the W-2 (2026) classes by their attributes and runs
// their jobs from the command line. See README.md for the commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using FireFormInterfaces;

namespace FireFormHost
{
    /// <summary>
    /// Each command reads a JSON file of forms and hands them, as a List&lt;object&gt;, to a W-2
    /// 2026 class found by its attributes.
    /// </summary>
    public static class Program
    {
        private const string FormType = "W-2";
        private const int FormYear = 2026;
        /// <summary>
        /// Scans only the assembly that declares FormTypeAttribute, once; a class is kept only if
        /// it carries both a W-2 FormType and a 2026 FormYear.
        /// </summary>
        private static readonly Type[] FormTypes = typeof(FormTypeAttribute).Assembly.GetTypes()
            .Where(t => t.GetCustomAttributes<FormTypeAttribute>().Any(a => a.FormType == FormType)
                && t.GetCustomAttributes<FormYearAttribute>().Any(a => a.Year == FormYear))
            .ToArray();

        /// <summary>
        /// Exit codes: 0 for success; 1 for an invalid form, a failed data operation or any
        /// exception, whose message goes to standard error; 2 for usage.
        /// </summary>
        public static int Main(string[] args)
        {
            try
            {
                // A wrong argument count falls to the usage text: validate a.json extra prints
                // usage. The forms file is read before any other argument is checked.
                switch (args.FirstOrDefault())
                {
                    case "validate" when args.Length == 2: return Validate(ReadForms(args[1]));
                    case "pdf" when args.Length >= 4: return Pdf(ReadForms(args[1]), args[2], args[3], args.Skip(4).ToArray());
                    case "print" when args.Length >= 3: return Print(ReadForms(args[1]), args[2], args.Skip(3).ToArray());
                    case "db" when args.Length == 4: return Database(args[1], ReadForms(args[2]), args[3]);
                }
                Console.Error.WriteLine("usage: FireFormHost validate <forms.json>");
                Console.Error.WriteLine("       FireFormHost pdf <forms.json> <print file name> <out.pdf> [same-recipient] [draft] [pre-printed]");
                Console.Error.WriteLine("       FireFormHost print <forms.json> <print file name> [x y [width height]] [same-recipient] [draft] [pre-printed]");
                Console.Error.WriteLine("       FireFormHost db <insert|update|select|delete> <forms.json> <connection string>");
                return 2;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"error: {ex.Message}");
                return 1;
            }
        }

        /// <summary>
        /// Single throws unless exactly one W-2 2026 class carries DataObjectAttribute.
        /// </summary>
        private static Type DataType => FormTypes.Single(t => t.GetCustomAttributes<DataObjectAttribute>().Any());

        /// <summary>
        /// Deserializing into a List of the data class makes System.Text.Json build that class; by
        /// default JSON keys must match property names case-sensitively.
        /// </summary>
        private static List<object> ReadForms(string path)
        {
            var listType = typeof(List<>).MakeGenericType(DataType);
            var forms = (IList)JsonSerializer.Deserialize(File.ReadAllText(path), listType);
            return forms.Cast<object>().ToList();
        }

        /// <summary>
        /// Every form is validated even after a failure, since &amp;= does not stop early; the
        /// result is 0 only if all passed, and 0 for an empty file.
        /// </summary>
        private static int Validate(List<object> forms)
        {
            bool allValid = true;
            foreach (IFormValidation form in forms)
            {
                var result = form.Validate();
                allValid &= result.IsValid;
                Console.WriteLine($"{result.Id}: {(result.IsValid ? "valid" : "invalid")} {result.Errors}");
            }
            return allValid ? 0 : 1;
        }

        /// <summary>
        /// Takes the first class implementing T whose PrintAttribute FileName equals printName
        /// exactly. The error lists the layouts of every print class, including ones that implement
        /// only the other print interface.
        /// </summary>
        private static T FindPrintClass<T>(string printName)
        {
            var type = FormTypes.FirstOrDefault(t => typeof(T).IsAssignableFrom(t)
                && t.GetCustomAttributes<PrintAttribute>().Any(a => a.FileName == printName));
            if (type == null)
            {
                throw new ArgumentException($"no {FormType} {FormYear} print layout is named \"{printName}\"; known: "
                    + string.Join(", ", FormTypes.SelectMany(t => t.GetCustomAttributes<PrintAttribute>()).Select(a => a.FileName)));
            }
            return (T)Activator.CreateInstance(type);
        }

        /// <summary>
        /// Options may repeat and come in any order; with none the result is Sequential, not draft,
        /// on White paper.
        /// </summary>
        private static PrintParameters ParseOptions(string[] options)
        {
            var unknown = options.Except(new[] { "same-recipient", "draft", "pre-printed" }).ToList();
            if (unknown.Count > 0) { throw new ArgumentException($"unknown option {unknown[0]}"); }
            return new PrintParameters
            {
                FormKind = options.Contains("same-recipient") ? PrintParameters.FormKindEnum.SameRecipientPerPage : PrintParameters.FormKindEnum.Sequential,
                IsDraft = options.Contains("draft"),
                PrintType = options.Contains("pre-printed") ? PrintParameters.PrintTypeEnum.PrePrinted : PrintParameters.PrintTypeEnum.White,
            };
        }

        /// <summary>
        /// The output file is created only after PrintToPDF returns, so a failed render leaves no
        /// file.
        /// </summary>
        private static int Pdf(List<object> forms, string printName, string outPath, string[] options)
        {
            var parameters = ParseOptions(options);
            using (var pdf = FindPrintClass<IPrint>(printName).PrintToPDF(forms, parameters))
            using (var file = File.Create(outPath))
            {
                pdf.CopyTo(file);
            }
            Console.WriteLine($"wrote {outPath}");
            return 0;
        }

        /// <summary>
        /// Invariant culture keeps 1.5 meaning one and a half in any locale.
        /// </summary>
        private static float ParseFloat(string value) => float.Parse(value, CultureInfo.InvariantCulture);

        private static int Print(List<object> forms, string printName, string[] arguments)
        {
            // Leading numbers are offsets and the rest are options: 3 -2 draft gives a count of 2,
            // but draft 3 4 gives 0 and 3 is then rejected as an unknown option.
            int count = arguments.TakeWhile(a => float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out _)).Count();
            var offsets = arguments.Take(count).Select(ParseFloat).ToArray();
            if (offsets.Length is not (0 or 2 or 4)) { throw new ArgumentException("the offsets are x y [width height]"); }
            var parameters = ParseOptions(arguments.Skip(offsets.Length).ToArray());
            // Offsets are in points; left out, they stay zero.
            if (offsets.Length >= 2) { parameters.PrePrintedOffset = new PointF(offsets[0], offsets[1]); }
            if (offsets.Length == 4) { parameters.PrePrintedSizeOffset = new SizeF(offsets[2], offsets[3]); }
            FindPrintClass<IPhysicalPrint>(printName).Print(forms, parameters);
            return 0;
        }

        /// <summary>
        /// Transaction is always null, so the operations get no transaction from the host.
        /// </summary>
        private class HostConnection : IDatabaseConnection
        {
            public SqlConnection Connection { get; set; }
            public SqlTransaction Transaction => null;
        }

        /// <summary>
        /// The connection is handed over unopened and is disposed on return.
        /// </summary>
        private static int Database(string operation, List<object> forms, string connectionString)
        {
            var operationClass = DataType.GetCustomAttributes<DataOperationClassAttribute>().First().OperationClass;
            var operations = (IDatabaseOperations)Activator.CreateInstance(operationClass);
            using (var connection = new SqlConnection(connectionString))
            {
                operations.SetConnection(new HostConnection { Connection = connection });
                // The data class must implement IId; every value but Id is dropped.
                if (operation == "select")
                {
                    // Loads by Id: each form to fill carries only the Id of one in the file.
                    forms = forms.Select(f => { var loaded = (IId)Activator.CreateInstance(DataType); loaded.Id = ((IId)f).Id; return (object)loaded; }).ToList();
                }
                // An unlisted name throws only after the file is read, so db upsert gives exit
                // code 1, not the usage text.
                DatabaseOperationResult result = operation switch
                {
                    "insert" => operations.Insert(forms),
                    "update" => operations.Update(forms),
                    "select" => operations.Select(forms),
                    "delete" => operations.Delete(forms),
                    _ => throw new ArgumentException($"unknown db operation {operation}")
                };
                if (!result.Success)
                {
                    Console.Error.WriteLine($"{operation} failed: {result.Exception?.Message}");
                    return 1;
                }
                // Loaded values show only if Select writes them into the objects it was given,
                // since these same objects are printed.
                if (operation == "select")
                {
                    var listType = typeof(List<>).MakeGenericType(DataType);
                    var typed = (IList)Activator.CreateInstance(listType);
                    forms.ForEach(f => typed.Add(f));
                    Console.WriteLine(JsonSerializer.Serialize(typed, listType, new JsonSerializerOptions { WriteIndented = true }));
                }
                else
                {
                    // Counts the forms passed in, not rows the database reports.
                    Console.WriteLine($"{operation}: {forms.Count} form(s) ok");
                }
            }
            return 0;
        }
    }
}
