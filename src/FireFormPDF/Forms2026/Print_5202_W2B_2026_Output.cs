/*
 * Fills an embedded two-slot W-2 template with form data and produces either a PDF stream or a
 * physical print job. Input objects are narrowed to IW_2 by ExtractOperableItems and converted one
 * by one to FieldData lists through W_2. FillFormsData then arranges them into per-page field
 * lists, which Generate applies page by page. PrintToPDF copies the saved document into memory,
 * and Print passes Generate's saved files to Render.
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
    [Print("5202-W2B-2026-Output.pdf")]

    public class Print_5202_W2B_2026_Output : IPrint, IPhysicalPrint
    {
        /// <summary>
        /// Name of the template embedded in this assembly, read with GetManifestResourceStream in
        /// both entry points.
        /// </summary>
        public const string RESOURCE_NAME = "2623697b-d1ec-4b54-a672-5c3784f3b8bc";
        /// <summary>
        /// Two slots per page; slot suffixes therefore run 1 and 2.
        /// </summary>
        public const int FORMS_PER_PAGE = 2;

        /// <summary>
        /// Matching uses the runtime type, so any class implementing IW_2 passes the filter.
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
            // Throws when none of the objects are IW_2, including for an empty list.
            if (data.Count == 0)
                throw new Exception("No printable forms found");
            var converted = new List<List<FieldData>>();


            foreach (var form in data)
            {
                var w2 = form as W_2;
                var row = w2.ToFieldData();
                converted.Add(row);
            }


            // SameRecipientPerPage puts one form on each page in every slot; any other FormKind
            // packs consecutive forms two to a page.
            var pages = FillFormsData(converted, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage,
                parameters.DefaultData);
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            var stream = assembly.GetManifestResourceStream(RESOURCE_NAME);
            var docGen = new Generate(stream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.White);
           
            foreach (var page in pages)
            {
                docGen.ApplyDataToPage(page);
            }


            // The temporary file only carries the saved document into a MemoryStream. It is
            // deleted before returning, and the stream is rewound to position 0.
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
            

            // The physical print path renders the saved files with the pre-printed offsets from
            // the parameters.
            var files = docGen.SaveToFiles();
            var printGen = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            printGen.PrintPdf();



        }
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage,
            List<FieldData> defaultData)

        {
            List<List<FieldData>> pageGroupedFormData = new List<List<FieldData>>();



            if (sameRecipientPerPage)
            {
                foreach (var row in data)
                {
                    var list = new List<FieldData>();
                    // Repeats the row once per slot, appending the slot number to names containing
                    // '#', so one form yields 'X#1' and 'X#2' on the same page. Default data is
                    // added in full after each copy.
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
                // Slot counter for packing. Three forms give page one with slots 1 and 2 and page
                // two with slot 1; the trailing check below adds that second page.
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
                        // Picks the defaults whose names end with the slot number, for example
                        // slot 2 takes only names ending in '2'.
                        var slotDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        pagingList.AddRange(slotDefaultData);
                    }

                    // When the page is full it is stored, and a fresh list and a slot counter of 1
                    // after the increment start the next page.
                    if (formNo >= numberOfFormsPerPage)
                    {
                        pageGroupedFormData.Add(pagingList);
                        formNo = 0;
                        pagingList = new List<FieldData>();
                    }
                    formNo++;


                }
                if (pagingList.Count > 0)
                {
                    pageGroupedFormData.Add(pagingList);
                }


            }



            return pageGroupedFormData;
        }



    }
}
