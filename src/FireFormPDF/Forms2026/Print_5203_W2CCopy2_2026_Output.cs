/*
 * Produces a two-form-per-page W-2 document from an embedded template, returned as a stream or
 * sent to a printer. Every call filters the inputs to IW_2 and converts each one, as W_2, to a
 * FieldData list. It groups the lists into pages with FillFormsData and applies each page in order
 * to a Generate built on the template. The two public methods differ only in output: PrintToPDF
 * saves through a temporary file into memory, and Print hands saved files to Render.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;
using FireFormData.Forms2026;

namespace FireFormPDF.Forms2026
{
    [FormType("W-2")]
    [FormYear(2026)]
    [Print("5203-W2CCopy2-2026-Output.pdf")]

    public class Print_5203_W2CCopy2_2026_Output : IPrint, IPhysicalPrint
    {
        /// <summary>
        /// Manifest resource key for this template; a name with no matching resource gives a null
        /// stream to Generate.
        /// </summary>
        public const string RESOURCE_NAME = "8b63ba75-37d9-428b-afb8-42edef1ff999";
        /// <summary>
        /// Slots per page, passed to FillFormsData as both the repeat count and the page-break
        /// threshold.
        /// </summary>
        public const int FORMS_PER_PAGE = 2;

        /// <summary>
        /// Filters by the runtime type of each item; items of other types are dropped silently
        /// rather than rejected.
        /// </summary>
        public List<IW_2> ExtractOperableItems(List<object> objects)
        {
            var formType = typeof(IW_2);
            return objects
                .Where(q => formType.IsAssignableFrom(q.GetType()))
                .Select(q => (IW_2)q)
                .ToList();
        }

        public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            var data = ExtractOperableItems(forms);
            // No matching forms means nothing to print, so the call fails with an exception.
            if (data.Count == 0)
                throw new Exception("No printable forms found");
            var converted = new List<List<FieldData>>();


            foreach (var form in data)
            {
                var w2 = form as W_2;
                var row = w2.ToFieldData();
                converted.Add(row);
            }


            var pages = FillFormsData(converted, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage,
                parameters.DefaultData);
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var stream = assembly.GetManifestResourceStream(RESOURCE_NAME);
            var docGen = new Generate(stream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.White);
           
            foreach (var page in pages)
            {
                docGen.ApplyDataToPage(page);
            }


            // Save needs a file path, so the document is written to a temp file, read fully into a
            // MemoryStream, and the file is removed; the stream starts at position 0.
            string tempOutputPath = Path.GetTempFileName();
            docGen.Save(tempOutputPath);
            MemoryStream ms = new MemoryStream(File.ReadAllBytes(tempOutputPath));
            ms.Position = 0;
            File.Delete(tempOutputPath);



            return ms;


        }

        public void Print(List<object> forms, PrintParameters parameters)
        {
            var data = ExtractOperableItems(forms);
            if (data.Count == 0)
                throw new Exception("No printable forms found");
            var converted = new List<List<FieldData>>();


            foreach (var form in data)
            {
                var w2 = form as W_2;
                var row = w2.ToFieldData();
                converted.Add(row);
            }


            var pages = FillFormsData(converted, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage,
                parameters.DefaultData);
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var stream = assembly.GetManifestResourceStream(RESOURCE_NAME);
            var docGen = new Generate(stream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.White);
            foreach (var page in pages)
            {
                docGen.ApplyDataToPage(page);
            }
            

            // Print output: Generate writes files, and Render prints them using the pre-printed
            // offset values.
            var files = docGen.SaveToFiles();
            var printGen = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            printGen.PrintPdf();



        }
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage,
            List<FieldData> defaultData)

        {
            List<List<FieldData>> pageGroupedFormData = new List<List<FieldData>>();



            // In this mode the page count equals the form count. Each page holds two copies of the
            // same form, with '#' names suffixed 1 and 2, plus the full default list after each
            // copy.
            if (sameRecipientPerPage)
            {
                foreach (var row in data)
                {
                    var list = new List<FieldData>();
                    for (int i = 1; i <= numberOfFormsPerPage; i++)
                    {
                        foreach (var cell in row)
                        {
                            var clone = cell.Clone();
                            if (clone.Name.Contains("#"))
                                clone.Name = clone.Name + i.ToString();
                            list.Add(clone);
                        }
                        if (defaultData.Count > 0) list.AddRange(defaultData);

                    }
                    pageGroupedFormData.Add(list);




                }


            }
            else
            {
                // Packing mode keeps formNo between 1 and 2. With four forms, forms one and two
                // fill page one, and forms three and four fill page two, which is stored inside
                // the loop.
                int formNo = 1;
                var pagingList = new List<FieldData>();
                foreach (var row in data)
                {
                    foreach (var cell in row)
                    {
                        var clone = cell.Clone();
                        if (clone.Name.Contains("#"))
                            clone.Name = clone.Name + formNo.ToString();
                        pagingList.Add(clone);

                    }
                    if (defaultData.Count > 0)
                    {
                        // Defaults are filtered per slot by the trailing character of their name,
                        // matching the slot number just used.
                        var slotDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        pagingList.AddRange(slotDefaultData);
                    }

                    if (formNo >= numberOfFormsPerPage)
                    {
                        pageGroupedFormData.Add(pagingList);
                        // Set to 0 so the increment below restarts the next page at slot 1.
                        formNo = 0;
                        pagingList = new List<FieldData>();
                    }
                    formNo++;


                }
                // Adds the final page only when an odd number of forms leaves slot 1 filled and
                // slot 2 empty.
                if (pagingList.Count > 0)
                {
                    pageGroupedFormData.Add(pagingList);
                }


            }



            return pageGroupedFormData;
        }



    }
}
