/*
 * Fills embedded W-2 PDF templates with record data and either returns the result as an in-memory
 * PDF or sends it to a printer. Four classes repeat the same pipeline and differ only in their
 * resource name and slot count per page. Each call filters the input to IW_2 items, turns each W_2
 * into a field list, groups the lists into page lists with FillFormsData, and fills one page per
 * list through Generate. PrintToPDF saves to a temporary file and reads it back into memory, while
 * Print saves to files and hands those paths to Render. The classes hold only constants, so every
 * call builds its own Generate and nothing carries over between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using FireFormInterfaces;
using FireFormInterfaces.Forms2026;

using FireFormData.Forms2026;


namespace FireFormPDF.Forms2026 {
    /// <summary>
    /// Template class with one form slot per page. Both entry points read the embedded resource
    /// named below and run the same grouping step.
    /// </summary>
    [FormType("W-2")]
    [FormYear(2026)]
    [Print("Copy D-W2-2026_Backer_FrVwing.pdf")]
    public class PrintCopy_D_W2_2026_Backer_FrVwing : IPrint, IPhysicalPrint {
        /// <summary>
        /// Logical name of a resource embedded in this assembly. It must match that resource
        /// exactly for GetManifestResourceStream to locate the template.
        /// </summary>
        public const string RESOURCE_NAME = "1da9b331-4e36-4338-bb4c-5a6f9b667ed3";
        /// <summary>
        /// Slot count per page. FillFormsData appends the numbers 1 through this value to field
        /// names containing "#", so with 1 every renamed field ends in "1".
        /// </summary>
        public const int FORMS_PER_PAGE = 1;

        /// <summary>
        /// Keeps, in input order, each object whose runtime type implements IW_2, and drops the
        /// rest without error, so callers may pass mixed lists.
        /// </summary>
        public List<IW_2> ExtractOperableItems(List<object> objects) {
            Type type = typeof(IW_2);
            return objects.Where(q => type.IsAssignableFrom(q.GetType())).Select(q => (IW_2)q).ToList();
        }

        /// <summary>
        /// Returns the whole batch as one PDF in a MemoryStream, and the caller owns and disposes
        /// that stream. It throws if filtering leaves no IW_2 item.
        /// </summary>
        public Stream PrintToPDF(List<object> forms, PrintParameters parameters) {
            var iForms = ExtractOperableItems(forms);
            // The check runs after filtering, so a list holding only non-W-2 objects throws as
            // well.
            if (iForms.Count == 0 )
                throw new Exception("No printable forms found");
            List<List<FieldData>> dataList = new List<List<FieldData>>();
            foreach (var iForm in iForms) {
                // Narrows to the concrete W_2 so that ToFieldData can be called; each record
                // yields one list of field values, which becomes one entry of dataList.
                var form = iForm as W_2;
                List<FieldData> fieldData = form.ToFieldData();
                dataList.Add(fieldData);
            }

            // SameRecipientPerPage repeats one recipient in every slot of a page; any other
            // FormKind lets successive recipients share a page. DefaultData is merged into the
            // page lists in both modes.
            List<List<FieldData>> filledForms = FillFormsData(dataList,
                FORMS_PER_PAGE,
                parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage,
                parameters.DefaultData);

            Assembly loadedAssembly = Assembly.GetExecutingAssembly();
            // Generate receives the template stream, the draft flag, and whether the White print
            // type was chosen. Each later ApplyDataToPage call fills one page from one inner list.
            Stream resourceStream = loadedAssembly.GetManifestResourceStream(RESOURCE_NAME);
            //Render document
            Generate generate = new Generate(resourceStream,
                parameters.IsDraft,
                parameters.PrintType == PrintParameters.PrintTypeEnum.White);

            // There is one call per page list, in the order FillFormsData built them, so page
            // order follows input order.
            foreach (List<FieldData> formData in filledForms) {
                generate.ApplyDataToPage(formData);
            }

            // GetTempFileName creates an empty file and returns its path, and Save then writes the
            // rendered PDF to that path.
            string pdfFilePath = Path.GetTempFileName();
            generate.Save(pdfFilePath);

            // Read the PDF from the file system and load it into a MemoryStream
            MemoryStream pdfStream = new MemoryStream(File.ReadAllBytes(pdfFilePath));
            // Rewinds so the caller reads from the first byte. The stream holds the full byte
            // array, so the file can be deleted without affecting it.
            pdfStream.Position = 0;

            // Clean up the temporary file
            File.Delete(pdfFilePath);

            return pdfStream;
        }

        /// <summary>
        /// Performs the same preparation as PrintToPDF, but sends the pages to a printer instead of
        /// returning them.
        /// </summary>
        public void Print(List<object> forms, PrintParameters parameters) {
            var iForms = ExtractOperableItems(forms);
            if (iForms.Count == 0)
                throw new Exception("No printable forms found");
            List<List<FieldData>> dataList = new List<List<FieldData>>();
            foreach (var iForm in iForms) {
                var form = iForm as W_2;
                List<FieldData> fieldData = form.ToFieldData();
                dataList.Add(fieldData);
            }

            List<List<FieldData>> filledForms = FillFormsData(dataList,
                FORMS_PER_PAGE,
                parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage,
                parameters.DefaultData);

            Assembly loadedAssembly = Assembly.GetExecutingAssembly();
            Stream resourceStream = loadedAssembly.GetManifestResourceStream(RESOURCE_NAME);
            //Render document
            Generate generate = new Generate(resourceStream,
                parameters.IsDraft,
                parameters.PrintType == PrintParameters.PrintTypeEnum.White);

            foreach (List<FieldData> formData in filledForms) {
                generate.ApplyDataToPage(formData);
            }

            // SaveToFiles returns a list of paths, and all of them go to Render together.
            List<string> pdfFilePaths = generate.SaveToFiles();

            // Both offsets pass through unchanged; this method neither reads nor checks them.
            Render render = new(pdfFilePaths, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        /// <summary>
        /// Turns per-recipient field lists into per-page lists and returns one inner list per page.
        /// A field whose name contains "#" gets its slot number appended, so each slot can address
        /// its own template fields; for example, "Wages#" becomes "Wages#1" in slot 1.
        /// </summary>
        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data,
            int numberOfFormsPerPage,
            bool sameRecipientPerPage,
            List<FieldData> defaultData) {
            List<List<FieldData>> filledForms = new();
            // In same-recipient mode, each recipient gets a page of its own with every slot filled
            // from that recipient's fields.
            if (sameRecipientPerPage) {
                foreach (var recipient in data) {
                    List<FieldData> dataPerPage = new();
                    for (int formNo = 1; formNo <= numberOfFormsPerPage; formNo++) {
                        foreach (var field in recipient) {
                            // The rename is applied to the result of Clone rather than to the
                            // field held in the recipient list, which the next slot iterates
                            // again.
                            var clone = field.Clone();
                            if (clone.Name.Contains("#"))
                                clone.Name = clone.Name + formNo.ToString();
                            dataPerPage.Add(clone);
                        }
                        // In this mode the whole default list is appended once per slot, with no
                        // filtering by slot suffix.
                        if (defaultData.Count > 0)
                            dataPerPage.AddRange(defaultData);
                    }
                    filledForms.Add(dataPerPage);
                }
            }
            else {
                // In shared mode, formNo is the 1-based slot that the next recipient fills, and
                // dataPerPage collects the page currently being filled.
                int formNo = 1;
                var dataPerPage = new List<FieldData>();
                foreach (var recipient in data) {
                    foreach (var field in recipient) {
                        var clone = field.Clone();
                        if (clone.Name.Contains("#"))
                            clone.Name = clone.Name + formNo.ToString();
                        dataPerPage.Add(clone);
                    }
                    if (defaultData.Count > 0) {
                        // Only defaults whose name ends with the current slot number join the
                        // page; for example, slot 2 takes "Employer#2" but not "Employer#1".
                        var slotDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        dataPerPage.AddRange(slotDefaultData);
                    }
                    // Once the last slot is used, the page is closed. formNo is set to 0 so that
                    // the increment below brings it back to 1, which means that with one slot
                    // every recipient closes its own page.
                    if (formNo >= numberOfFormsPerPage) {
                        filledForms.Add(dataPerPage);
                        formNo = 0;
                        dataPerPage = new List<FieldData>();
                    }
                    formNo++;
                }
                // Adds a last, partly filled page. For example, three recipients at two slots per
                // page give pages [1, 2] and [3].
                if (dataPerPage.Count > 0) filledForms.Add(dataPerPage);
            }
            return filledForms;
        }
    }

    /// <summary>
    /// Runs the same pipeline as the class above, but with two slots per page.
    /// </summary>
    [FormType("W-2")]
    [FormYear(2026)]
    [Print("5204-W2DCopy1-2026-Output.pdf")]
    public class Print_5204_W2DCopy1_2026_Output : IPrint, IPhysicalPrint {
        public const string RESOURCE_NAME = "4d3a5283-ca22-4859-925d-0001a1ff6372";
        /// <summary>
        /// In shared mode, recipients A, B and C produce two pages: A in slot 1 and B in slot 2,
        /// then C alone in slot 1. In same-recipient mode, each recipient gets one page with its
        /// fields cloned twice, suffixed 1 and 2.
        /// </summary>
        public const int FORMS_PER_PAGE = 2;

        public List<IW_2> ExtractOperableItems(List<object> objects) {
            Type type = typeof(IW_2);
            return objects.Where(q => type.IsAssignableFrom(q.GetType())).Select(q => (IW_2)q).ToList();
        }

        /// <summary>
        /// Throws when no IW_2 item is found; otherwise it returns every page in one rewound
        /// MemoryStream that the caller owns.
        /// </summary>
        public Stream PrintToPDF(List<object> forms, PrintParameters parameters) {
            var iForms = ExtractOperableItems(forms);
            if (iForms.Count == 0 )
                throw new Exception("No printable forms found");
            List<List<FieldData>> dataList = new List<List<FieldData>>();
            foreach (var iForm in iForms) {
                var form = iForm as W_2;
                List<FieldData> fieldData = form.ToFieldData();
                dataList.Add(fieldData);
            }

            List<List<FieldData>> filledForms = FillFormsData(dataList,
                FORMS_PER_PAGE,
                parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage,
                parameters.DefaultData);

            Assembly loadedAssembly = Assembly.GetExecutingAssembly();
            Stream resourceStream = loadedAssembly.GetManifestResourceStream(RESOURCE_NAME);
            //Render document
            Generate generate = new Generate(resourceStream,
                parameters.IsDraft,
                parameters.PrintType == PrintParameters.PrintTypeEnum.White);

            foreach (List<FieldData> formData in filledForms) {
                generate.ApplyDataToPage(formData);
            }

            // The temporary file exists only between Save and the delete below; its bytes are
            // copied into memory first.
            string pdfFilePath = Path.GetTempFileName();
            generate.Save(pdfFilePath);

            // Read the PDF from the file system and load it into a MemoryStream
            MemoryStream pdfStream = new MemoryStream(File.ReadAllBytes(pdfFilePath));
            pdfStream.Position = 0;

            // Clean up the temporary file
            File.Delete(pdfFilePath);

            return pdfStream;
        }

        /// <summary>
        /// Uses the same grouping as PrintToPDF, so the printed pages match the PDF version page
        /// for page.
        /// </summary>
        public void Print(List<object> forms, PrintParameters parameters) {
            var iForms = ExtractOperableItems(forms);
            if (iForms.Count == 0)
                throw new Exception("No printable forms found");
            List<List<FieldData>> dataList = new List<List<FieldData>>();
            foreach (var iForm in iForms) {
                var form = iForm as W_2;
                List<FieldData> fieldData = form.ToFieldData();
                dataList.Add(fieldData);
            }

            List<List<FieldData>> filledForms = FillFormsData(dataList,
                FORMS_PER_PAGE,
                parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage,
                parameters.DefaultData);

            Assembly loadedAssembly = Assembly.GetExecutingAssembly();
            Stream resourceStream = loadedAssembly.GetManifestResourceStream(RESOURCE_NAME);
            //Render document
            Generate generate = new Generate(resourceStream,
                parameters.IsDraft,
                parameters.PrintType == PrintParameters.PrintTypeEnum.White);

            foreach (List<FieldData> formData in filledForms) {
                generate.ApplyDataToPage(formData);
            }

            // Every path returned here goes to Render in one call.
            List<string> pdfFilePaths = generate.SaveToFiles();

            Render render = new(pdfFilePaths, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data,
            int numberOfFormsPerPage,
            bool sameRecipientPerPage,
            List<FieldData> defaultData) {
            List<List<FieldData>> filledForms = new();
            if (sameRecipientPerPage) {
                foreach (var recipient in data) {
                    List<FieldData> dataPerPage = new();
                    for (int formNo = 1; formNo <= numberOfFormsPerPage; formNo++) {
                        foreach (var field in recipient) {
                            var clone = field.Clone();
                            if (clone.Name.Contains("#"))
                                clone.Name = clone.Name + formNo.ToString();
                            dataPerPage.Add(clone);
                        }
                        if (defaultData.Count > 0)
                            dataPerPage.AddRange(defaultData);
                    }
                    filledForms.Add(dataPerPage);
                }
            }
            else {
                int formNo = 1;
                var dataPerPage = new List<FieldData>();
                foreach (var recipient in data) {
                    foreach (var field in recipient) {
                        var clone = field.Clone();
                        if (clone.Name.Contains("#"))
                            clone.Name = clone.Name + formNo.ToString();
                        dataPerPage.Add(clone);
                    }
                    if (defaultData.Count > 0) {
                        // In shared mode, each recipient receives only the defaults whose names
                        // end in its own slot number.
                        var slotDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        dataPerPage.AddRange(slotDefaultData);
                    }
                    if (formNo >= numberOfFormsPerPage) {
                        filledForms.Add(dataPerPage);
                        // The reset to 0 followed by the increment starts the next page at slot 1.
                        formNo = 0;
                        dataPerPage = new List<FieldData>();
                    }
                    formNo++;
                }
                if (dataPerPage.Count > 0) filledForms.Add(dataPerPage);
            }
            return filledForms;
        }
    }

    /// <summary>
    /// Runs the same pipeline as the classes above, but with a slot count of zero.
    /// </summary>
    [FormType("W-2")]
    [FormYear(2026)]
    [Print("5204-W2D-2026-Backer.pdf")]
    public class Print_5204_W2D_2026_Backer : IPrint, IPhysicalPrint {
        public const string RESOURCE_NAME = "f8faf377-1966-4194-a175-120f4611d1d7";
        /// <summary>
        /// With zero slots, the same-recipient loop never runs, so each recipient adds an empty
        /// page list. In shared mode, the check 1 &gt;= 0 closes a page after every recipient, and
        /// that recipient's "#" fields carry suffix 1.
        /// </summary>
        public const int FORMS_PER_PAGE = 0;

        public List<IW_2> ExtractOperableItems(List<object> objects) {
            Type type = typeof(IW_2);
            return objects.Where(q => type.IsAssignableFrom(q.GetType())).Select(q => (IW_2)q).ToList();
        }

        /// <summary>
        /// Follows the same flow as the other PrintToPDF methods, and its page count depends on the
        /// zero-slot grouping described above.
        /// </summary>
        public Stream PrintToPDF(List<object> forms, PrintParameters parameters) {
            var iForms = ExtractOperableItems(forms);
            if (iForms.Count == 0 )
                throw new Exception("No printable forms found");
            List<List<FieldData>> dataList = new List<List<FieldData>>();
            foreach (var iForm in iForms) {
                var form = iForm as W_2;
                List<FieldData> fieldData = form.ToFieldData();
                dataList.Add(fieldData);
            }

            List<List<FieldData>> filledForms = FillFormsData(dataList,
                FORMS_PER_PAGE,
                parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage,
                parameters.DefaultData);

            Assembly loadedAssembly = Assembly.GetExecutingAssembly();
            Stream resourceStream = loadedAssembly.GetManifestResourceStream(RESOURCE_NAME);
            //Render document
            Generate generate = new Generate(resourceStream,
                parameters.IsDraft,
                parameters.PrintType == PrintParameters.PrintTypeEnum.White);

            foreach (List<FieldData> formData in filledForms) {
                generate.ApplyDataToPage(formData);
            }

            string pdfFilePath = Path.GetTempFileName();
            generate.Save(pdfFilePath);

            // Read the PDF from the file system and load it into a MemoryStream
            MemoryStream pdfStream = new MemoryStream(File.ReadAllBytes(pdfFilePath));
            pdfStream.Position = 0;

            // Clean up the temporary file
            File.Delete(pdfFilePath);

            return pdfStream;
        }

        /// <summary>
        /// Passes the zero-slot page lists to Generate and then prints the saved files through
        /// Render.
        /// </summary>
        public void Print(List<object> forms, PrintParameters parameters) {
            var iForms = ExtractOperableItems(forms);
            if (iForms.Count == 0)
                throw new Exception("No printable forms found");
            List<List<FieldData>> dataList = new List<List<FieldData>>();
            foreach (var iForm in iForms) {
                var form = iForm as W_2;
                List<FieldData> fieldData = form.ToFieldData();
                dataList.Add(fieldData);
            }

            List<List<FieldData>> filledForms = FillFormsData(dataList,
                FORMS_PER_PAGE,
                parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage,
                parameters.DefaultData);

            Assembly loadedAssembly = Assembly.GetExecutingAssembly();
            Stream resourceStream = loadedAssembly.GetManifestResourceStream(RESOURCE_NAME);
            //Render document
            Generate generate = new Generate(resourceStream,
                parameters.IsDraft,
                parameters.PrintType == PrintParameters.PrintTypeEnum.White);

            foreach (List<FieldData> formData in filledForms) {
                generate.ApplyDataToPage(formData);
            }

            List<string> pdfFilePaths = generate.SaveToFiles();

            Render render = new(pdfFilePaths, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data,
            int numberOfFormsPerPage,
            bool sameRecipientPerPage,
            List<FieldData> defaultData) {
            List<List<FieldData>> filledForms = new();
            if (sameRecipientPerPage) {
                foreach (var recipient in data) {
                    List<FieldData> dataPerPage = new();
                    // The loop condition formNo <= 0 is false at the start when the slot count is
                    // zero.
                    for (int formNo = 1; formNo <= numberOfFormsPerPage; formNo++) {
                        foreach (var field in recipient) {
                            var clone = field.Clone();
                            if (clone.Name.Contains("#"))
                                clone.Name = clone.Name + formNo.ToString();
                            dataPerPage.Add(clone);
                        }
                        if (defaultData.Count > 0)
                            dataPerPage.AddRange(defaultData);
                    }
                    filledForms.Add(dataPerPage);
                }
            }
            else {
                int formNo = 1;
                var dataPerPage = new List<FieldData>();
                foreach (var recipient in data) {
                    foreach (var field in recipient) {
                        var clone = field.Clone();
                        if (clone.Name.Contains("#"))
                            clone.Name = clone.Name + formNo.ToString();
                        dataPerPage.Add(clone);
                    }
                    if (defaultData.Count > 0) {
                        // Because formNo is 1 whenever this runs, only defaults ending in "1" are
                        // added.
                        var slotDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        dataPerPage.AddRange(slotDefaultData);
                    }
                    // Any slot number is at least 0, so each recipient closes its page here and
                    // the trailing check below finds nothing left over.
                    if (formNo >= numberOfFormsPerPage) {
                        filledForms.Add(dataPerPage);
                        formNo = 0;
                        dataPerPage = new List<FieldData>();
                    }
                    formNo++;
                }
                if (dataPerPage.Count > 0) filledForms.Add(dataPerPage);
            }
            return filledForms;
        }
    }

    /// <summary>
    /// Uses one slot per page, like the first class, and is filled from its own embedded template.
    /// </summary>
    [FormType("W-2")]
    [FormYear(2026)]
    [Print("Copy C-W2-2026_Backer_FrVwng.pdf")]

    public class PrintCopy_C_W2_2026_Backer_FrVwng : IPrint, IPhysicalPrint {
        /// <summary>
        /// This is a separate embedded resource from the other classes; only this name and the slot
        /// count distinguish the class.
        /// </summary>
        public const string RESOURCE_NAME = "11d56cf2-0cf5-4484-b50e-dfc9507b5145";
        public const int FORMS_PER_PAGE = 1;

        public List<IW_2> ExtractOperableItems(List<object> objects) {
            Type type = typeof(IW_2);
            return objects.Where(q => type.IsAssignableFrom(q.GetType())).Select(q => (IW_2)q).ToList();
        }

        /// <summary>
        /// Returns one rewound MemoryStream containing one page per recipient, because there is a
        /// single slot.
        /// </summary>
        public Stream PrintToPDF(List<object> forms, PrintParameters parameters) {
            var iForms = ExtractOperableItems(forms);
            if (iForms.Count == 0 )
                throw new Exception("No printable forms found");
            List<List<FieldData>> dataList = new List<List<FieldData>>();
            foreach (var iForm in iForms) {
                var form = iForm as W_2;
                List<FieldData> fieldData = form.ToFieldData();
                dataList.Add(fieldData);
            }

            List<List<FieldData>> filledForms = FillFormsData(dataList,
                FORMS_PER_PAGE,
                parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage,
                parameters.DefaultData);

            Assembly loadedAssembly = Assembly.GetExecutingAssembly();
            Stream resourceStream = loadedAssembly.GetManifestResourceStream(RESOURCE_NAME);
            //Render document
            Generate generate = new Generate(resourceStream,
                parameters.IsDraft,
                parameters.PrintType == PrintParameters.PrintTypeEnum.White);

            foreach (List<FieldData> formData in filledForms) {
                generate.ApplyDataToPage(formData);
            }

            // The file is deleted only after its bytes are copied into the stream returned below.
            string pdfFilePath = Path.GetTempFileName();
            generate.Save(pdfFilePath);

            // Read the PDF from the file system and load it into a MemoryStream
            MemoryStream pdfStream = new MemoryStream(File.ReadAllBytes(pdfFilePath));
            pdfStream.Position = 0;

            // Clean up the temporary file
            File.Delete(pdfFilePath);

            return pdfStream;
        }

        /// <summary>
        /// Sends one page per recipient to the printer through Render, together with both
        /// pre-printed offsets.
        /// </summary>
        public void Print(List<object> forms, PrintParameters parameters) {
            var iForms = ExtractOperableItems(forms);
            if (iForms.Count == 0)
                throw new Exception("No printable forms found");
            List<List<FieldData>> dataList = new List<List<FieldData>>();
            foreach (var iForm in iForms) {
                var form = iForm as W_2;
                List<FieldData> fieldData = form.ToFieldData();
                dataList.Add(fieldData);
            }

            List<List<FieldData>> filledForms = FillFormsData(dataList,
                FORMS_PER_PAGE,
                parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage,
                parameters.DefaultData);

            Assembly loadedAssembly = Assembly.GetExecutingAssembly();
            Stream resourceStream = loadedAssembly.GetManifestResourceStream(RESOURCE_NAME);
            //Render document
            Generate generate = new Generate(resourceStream,
                parameters.IsDraft,
                parameters.PrintType == PrintParameters.PrintTypeEnum.White);

            foreach (List<FieldData> formData in filledForms) {
                generate.ApplyDataToPage(formData);
            }

            List<string> pdfFilePaths = generate.SaveToFiles();

            Render render = new(pdfFilePaths, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
            render.PrintPdf();
        }

        private List<List<FieldData>> FillFormsData(List<List<FieldData>> data,
            int numberOfFormsPerPage,
            bool sameRecipientPerPage,
            List<FieldData> defaultData) {
            List<List<FieldData>> filledForms = new();
            if (sameRecipientPerPage) {
                foreach (var recipient in data) {
                    List<FieldData> dataPerPage = new();
                    // With one slot, this loop runs once per recipient, so each page holds one
                    // copy with suffix 1 and one copy of the defaults.
                    for (int formNo = 1; formNo <= numberOfFormsPerPage; formNo++) {
                        foreach (var field in recipient) {
                            var clone = field.Clone();
                            if (clone.Name.Contains("#"))
                                clone.Name = clone.Name + formNo.ToString();
                            dataPerPage.Add(clone);
                        }
                        if (defaultData.Count > 0)
                            dataPerPage.AddRange(defaultData);
                    }
                    filledForms.Add(dataPerPage);
                }
            }
            else {
                int formNo = 1;
                var dataPerPage = new List<FieldData>();
                foreach (var recipient in data) {
                    foreach (var field in recipient) {
                        var clone = field.Clone();
                        if (clone.Name.Contains("#"))
                            clone.Name = clone.Name + formNo.ToString();
                        dataPerPage.Add(clone);
                    }
                    if (defaultData.Count > 0) {
                        var slotDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                        dataPerPage.AddRange(slotDefaultData);
                    }
                    // With one slot, the check is true for every recipient, so dataPerPage is
                    // always empty by the time the trailing check below runs.
                    if (formNo >= numberOfFormsPerPage) {
                        filledForms.Add(dataPerPage);
                        formNo = 0;
                        dataPerPage = new List<FieldData>();
                    }
                    formNo++;
                }
                if (dataPerPage.Count > 0) filledForms.Add(dataPerPage);
            }
            return filledForms;
        }
    }
}
