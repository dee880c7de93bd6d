/*
 * Fills an embedded W-2 backer template with form data and returns it as a PDF stream or prints
 * it. Inputs are narrowed to IW_2, converted through W_2 to FieldData lists, grouped into page
 * lists by FillFormsData, and applied page by page to a Generate built from the template.
 * FORMS_PER_PAGE is 0, and that value decides how FillFormsData groups the pages.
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
    [Print("5205-W2-2026-Backer.pdf")]

    public class Print_5205_W2_2026_Backer : IPrint, IPhysicalPrint
    {
        /// <summary>
        /// Embedded resource name for the template, used by both PrintToPDF and Print.
        /// </summary>
        public const string RESOURCE_NAME = "b618cf13-6b18-4d5b-9ebb-fdf6ae743d69";
        /// <summary>
        /// With 0, the same-recipient mode builds an empty field list for each form. The packing
        /// mode puts every form alone on its own page as slot 1.
        /// </summary>
        public const int FORMS_PER_PAGE = 0;

        /// <summary>
        /// Returns the IW_2 items in input order, cast through the interface.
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
            // An empty result throws, so FillFormsData never receives an empty list from this
            // class.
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


            // The saved file is read back into memory and deleted. The returned stream is
            // positioned at the start.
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
            

            // Sends the generated files to Render with the pre-printed position and size offsets.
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
                    // The loop runs zero times when numberOfFormsPerPage is 0, so neither form
                    // fields nor defaults are added to the page.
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
                // Trace with 0 slots: formNo starts at 1, and 1 >= 0 stores the page right after
                // the first form. formNo then returns to 1, so each form's '#' fields end in '1'.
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
                        // Only defaults ending in the current slot number are taken; with 0 slots
                        // that is always '1'.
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
                // With 0 slots every page is stored inside the loop, so this final list is empty
                // and adds nothing.
                if (pagingList.Count > 0)
                {
                    pageGroupedFormData.Add(pagingList);
                }


            }



            return pageGroupedFormData;
        }



    }
}
