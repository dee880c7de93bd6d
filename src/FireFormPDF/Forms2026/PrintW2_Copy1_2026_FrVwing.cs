/*
 * Turns a mixed list of objects into filled W-2 pages with one W-2 per page. Only IW_2 items are
 * kept, and each is converted through W_2.ToFieldData into a list of named fields. FillFormsData
 * then groups those lists into one field list per page and appends the slot number to names
 * containing "#". Both public paths load the embedded template named by RESOURCE_NAME into
 * Generate and apply each page list in order. PrintToPDF saves to a temp file and returns its
 * bytes from memory. Print saves to files and passes them, with the pre-printed offsets, to
 * Render.
 */
using FireFormData.Forms2026;
using FireFormInterfaces.Forms2026;
using FireFormInterfaces;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.IO;


namespace FireFormPDF.Forms2026
{
    /// <summary>
    /// Handles printing and processing for IRS Form W-2 Copy 1 for tax year 2026.
    /// Operates on data from FireFormData.Forms2026.W_2 instances.
    /// Features include:
    /// - Extracts IW_2 objects
    /// - Fills PDF fields using FillFormsData, one form per page
    /// - Supports pre-printed form alignment, draft output and white-paper printing
    /// - File: W2_Copy1-2026-FrVwing.pdf
    /// </summary>
    [FormType("W-2")]
    [FormYear(2026)]
    [Print("W2_Copy1-2026-FrVwing.pdf")]
    public class PrintW2_Copy1_2026_FrVwing : IPrint, IPhysicalPrint
    {
        /// <summary>
        /// Manifest resource name looked up in this assembly by both print paths; the resulting
        /// stream is the template handed to Generate.
        /// </summary>
        public const string RESOURCE_NAME = "79b93ef2-ed14-4be5-aae6-cc3f35c7da24";
        /// <summary>
        /// Slot count per page given to FillFormsData; at 1, both grouping modes put each W-2 on
        /// its own page and every "#" field gets the suffix 1.
        /// </summary>
        public const int FORMS_PER_PAGE = 1;

        /// <summary>
        /// Extracts and converts data items into a list of IW_2 instances.
        /// </summary>
        public List<IW_2> ExtractOperableItems(List<object> objects)
        {
            // The runtime-type check keeps any object whose class implements IW_2 and silently
            // drops everything else; input order is kept, and that order later decides page order.
            Type formType = typeof(IW_2);
            return objects.Where(q => formType.IsAssignableFrom(q.GetType()))
                .Select(q => (IW_2)q).ToList();
        }

        /// <summary>
        /// Builds the whole document for the caller and returns it as an in-memory stream that is
        /// not tied to any file on disk.
        /// </summary>
        public System.IO.Stream PrintToPDF(List<object> forms, PrintParameters parameters)
        {
            List<IW_2> operableItems = ExtractOperableItems(forms);

            // Whether the input list is empty or merely holds no IW_2 items, the run stops here,
            // before the template is loaded or a temp file is created.
            if (operableItems.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> data = new List<List<FieldData>>();

            // Produces one field list per W-2 in the filtered input order, so list index matches
            // the W-2's position in the input.
            foreach(var form in operableItems)
            {
                W_2 w2 = form as W_2;
                List<FieldData> converted = w2.ToFieldData();

                data.Add(converted);
            }

            // SameRecipientPerPage repeats each employee across the page; any other kind packs consecutive
            // employees into slots.
            List<List<FieldData>> readyForPrint = FillFormsData(data, FORMS_PER_PAGE, 
                parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

            Assembly assembly = Assembly.GetExecutingAssembly();

            Stream resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);

            // Draft mode and white-paper mode (PrintType White) are fixed when Generate is
            // constructed, so they apply to every page of this run.
            Generate generate = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.White);

            foreach (var form in readyForPrint)
            {
                // One call per page list; the order of readyForPrint becomes the page order of the
                // output.
                generate.ApplyDataToPage(form);
            }

            // GetTempFileName creates an empty file with a unique name, which Save then fills.
            string tempFilePath = Path.GetTempFileName();
            generate.Save(tempFilePath);

            // Reading all bytes into memory lets the temp file be deleted before returning while
            // the caller still gets the complete document.
            MemoryStream returnStream = new MemoryStream(File.ReadAllBytes(tempFilePath));
            returnStream.Position = 0;

            // delete the temp file
            File.Delete(tempFilePath);

            return returnStream;
        }

        /// <summary>
        /// Prepares pages exactly as PrintToPDF does, but hands the result to Render instead of
        /// returning a stream.
        /// </summary>
        public void Print(List<object> forms, PrintParameters parameters)
        {
            List<IW_2> operableItems = ExtractOperableItems(forms);

            if (operableItems.Count == 0)
            {
                throw new Exception("No printable forms found");
            }

            List<List<FieldData>> data = new List<List<FieldData>>();

            foreach (var form in operableItems)
            {
                W_2 w2 = form as W_2;
                List<FieldData> converted = w2.ToFieldData();

                data.Add(converted);
            }

            List<List<FieldData>> readyForPrint = FillFormsData(data, FORMS_PER_PAGE, parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

            Assembly assembly = Assembly.GetExecutingAssembly();

            Stream resourceStream = assembly.GetManifestResourceStream(RESOURCE_NAME);

            Generate generate = new Generate(resourceStream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.White);

            foreach (var form in readyForPrint)
            {
                generate.ApplyDataToPage(form);
            }

            // Render receives the saved file paths together with the pre-printed position offset
            // and size offset from parameters.
            List<string> filePaths = generate.SaveToFiles();

            Render renderer = new Render(filePaths, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            renderer.PrintPdf();
        }

        /// <summary>
        /// Groups per-W-2 field lists into per-page lists. Each source field is cloned before its
        /// name changes, so the input lists stay untouched. Names containing "#" get the slot
        /// number appended so each slot targets its own template fields; other names are copied as
        /// they are.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
        {
            List<List<FieldData>> returnList = new List<List<FieldData>>();

            if (sameRecipientPerPage)
            {
                foreach (var formData in data)
                {
                    List<FieldData> pageData = new List<FieldData>();

                    // With numberOfFormsPerPage at 1 this loop runs once, so a field named "Box1#"
                    // becomes "Box1#1".
                    for (int i = 1; i <= numberOfFormsPerPage; i++)
                    {
                        // copy the data
                        foreach (var field in formData)
                        {
                            FieldData newField = field.Clone();

                            // modify the name
                            if (newField.Name.Contains("#"))
                            {
                                newField.Name += i.ToString();
                            }

                            pageData.Add(newField);
                        }

                        if (defaultData.Count > 0)
                        {
                            // The full default list is appended after each slot, without any slot
                            // filter, and the same FieldData instances are added without cloning.
                            pageData.AddRange(defaultData);
                        }
                    }

                    returnList.Add(pageData);
                }
            }
            else
            {
                //not same recipient but the different form for the page
                //example: A W4 form, A W9 form,  A 1099 form on the page

                int formNo = 1;
                // formNo is the 1-based slot for the next W-2, and pageData collects fields until
                // the page holds numberOfFormsPerPage W-2s.
                List<FieldData> pageData = new List<FieldData>();

                foreach (var formData in data)
                {
                    foreach (var field in formData)
                    {
                        FieldData newField = field.Clone();

                        // modify the name
                        if (newField.Name.Contains("#"))
                        {
                            newField.Name += formNo.ToString();
                        }
                        pageData.Add(newField);
                    }

                    if (defaultData.Count > 0)
                    {
                        // Only defaults whose names end in the slot number's digits are added; for
                        // slot 1 that means names ending in "1".
                        var slotDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        pageData.AddRange(slotDefaultData);
                    }

                    // With one slot per page this test passes for every W-2. The page is flushed,
                    // formNo is reset to 0 and then incremented back to 1, so each W-2 fills slot
                    // 1 of a fresh page.
                    if (formNo >= numberOfFormsPerPage)
                    {
                        returnList.Add(pageData);
                        formNo = 0;
                        pageData = new List<FieldData>();
                    }

                    formNo++;
                }

                // A partly filled last page is kept only if it gathered at least one field; with
                // one slot per page nothing is left over here.
                if (pageData.Count > 0)
                {
                    returnList.Add(pageData);
                }
            }

            return returnList;

        }
    }

}
