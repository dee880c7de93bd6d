/*
 * Fills an embedded PDF template with W-2 data, three forms to a page, and either returns the
 * filled document as an in-memory stream or sends it to physical printing. Both public entry
 * points share one pipeline. ExtractOperableItems filters the inputs to IW_2 items, and each item
 * is cast to W_2 and turned into a FieldData list. FillFormsData groups those lists into one field
 * list per page, and a Generate instance built from the embedded template applies the pages in
 * order.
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
    [Print("Copy B-W2-2026-Backer_FrVwng.pdf")]

    public class PrintCopy_B_W2_2026_Backer_FrVwng : IPrint, IPhysicalPrint
    {
        /// <summary>
        /// Manifest resource name of the template PDF; both entry points open the template by this
        /// name.
        /// </summary>
        public const string RESOURCE_NAME = "b5e5888a-a781-4007-af13-52769c550863";
        /// <summary>
        /// Slot count per page; FillFormsData uses it as the highest slot suffix and as the point
        /// where a new page starts.
        /// </summary>
        public const int FORMS_PER_PAGE = 3;

        /// <summary>
        /// Keeps only items whose runtime type implements IW_2, in input order; a null entry throws
        /// when GetType is called on it.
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
            // Input with no IW_2 items is rejected before any template is opened.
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


            // Generate saves to a path, so the output goes through a temporary file: its bytes are
            // copied into memory, the file is deleted, and Position is reset so callers read from
            // the start.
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
            

            // Here the pages go to Render as files, together with the pre-printed position and
            // size offsets, instead of being returned.
            var files = docGen.SaveToFiles();
            var printGen = new Render(files, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            printGen.PrintPdf();



        }
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage,
            List<FieldData> defaultData)

        {
            List<List<FieldData>> pageGroupedFormData = new List<List<FieldData>>();



            // Each form gets its own page, repeated in every slot: a field named 'Name#' becomes
            // 'Name#1', 'Name#2' and 'Name#3', and fields without '#' are copied unchanged. The
            // whole default list is appended once per slot.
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
                // formNo is the slot the next form fills. Resetting it to 0 just before the
                // increment restarts it at 1 on a new page. Five forms fill slots 1 to 3 on page
                // one and slots 1 and 2 on page two.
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
                        // Only defaults whose names end with the current slot number are added, so
                        // each slot gets its own set.
                        var slotDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        pagingList.AddRange(slotDefaultData);
                    }

                    if (formNo >= numberOfFormsPerPage)
                    {
                        pageGroupedFormData.Add(pagingList);
                        formNo = 0;
                        pagingList = new List<FieldData>();
                    }
                    formNo++;


                }
                // Adds the last, partly filled page; if the form count is a multiple of the slot
                // count this list is empty and no extra page appears.
                if (pagingList.Count > 0)
                {
                    pageGroupedFormData.Add(pagingList);
                }


            }



            return pageGroupedFormData;
        }



    }
}
