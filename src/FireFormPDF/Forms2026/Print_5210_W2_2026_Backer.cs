/*
 * Lays out W-2 data on an embedded PDF template and either returns the filled PDF as a stream or
 * sends it to a printer. Both public methods filter the inputs to IW_2 items, convert each one to
 * FieldData, group the lists into pages with FillFormsData, and apply every page to a Generate
 * built from the template. PrintToPDF returns the bytes of a temporary save. Print writes files
 * and passes them to Render with the pre-printed offsets. The slots-per-page constant here is 0,
 * which changes how FillFormsData groups pages.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net.Http;
using System.Linq;
using System.Reflection;
using FireFormInterfaces;
using FireFormData.Forms2026;
using FireFormInterfaces.Forms2026;

namespace FireFormPDF.Forms2026;

[FormType("W-2")]
[PrintAttribute("5210-W2-2026-Backer.pdf")]
[FormYear(2026)]
public class Print_5210_W2_2026_Backer : IPrint, IPhysicalPrint
{
    /// <summary>
    /// Embedded resource name passed to GetManifestResourceStream; if no resource has exactly this
    /// name, the template stream is null.
    /// </summary>
    public const string RESOURCE_NAME = "7b591379-66f6-44a2-8ec4-d4eb7e0195ab";


    /// <summary>
    /// Slots per page, passed to FillFormsData as numberOfFormsPerPage; with 0, every form ends up
    /// on its own page, as traced below.
    /// </summary>
    public const int FORMS_PER_PAGE = 0;


    /// <summary>
    /// Returns forms that are printable
    /// </summary>
    /// <param name="objects">List of all forms - some may not be printable</param>
    /// <returns>List of printable forms</returns>
    public List<IW_2> ExtractOperableItems(List<object> objects)
    {
        var type = typeof(IW_2);

        // The filter checks each object's runtime type against IW_2, skips the others without
        // error and keeps the input order.
        return objects.Where(q => type.IsAssignableFrom(q.GetType()))
            .Select(q => (IW_2)q).ToList();
    }

    public Stream PrintToPDF(List<object> forms, PrintParameters parameters)
    {
        var operableItems = ExtractOperableItems(forms);
        if(operableItems.Count == 0)
        {
            throw new Exception("No printable forms found");
        }

        var formFields = new List<List<FieldData>>();
        foreach (var form in operableItems)
        {
            // Each IW_2 item is handled as W_2 to call ToFieldData, giving one field list per
            // form.
            var formToPrint = form as W_2;
            var fields = formToPrint.ToFieldData();
            formFields.Add(fields);
        }

        // The result is one FieldData list per page; the grouping depends on FORMS_PER_PAGE and on
        // the form kind.
        var formdata = FillFormsData(formFields, FORMS_PER_PAGE,
            parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

        var assembly = Assembly.GetExecutingAssembly();
        var stream = assembly.GetManifestResourceStream(RESOURCE_NAME);

        // Besides the template, Generate receives the draft flag and whether the print type is
        // White.
        var generate = new Generate(stream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.White);

        foreach (var page in formdata)
        {
            generate.ApplyDataToPage(page);
        }

        // The save goes to a temp path; the bytes are loaded into a MemoryStream at position 0 and
        // the file is removed before returning.
        var tempPath = Path.GetTempFileName();
        generate.Save(tempPath);

        var ms = new MemoryStream(File.ReadAllBytes(tempPath));
        ms.Position = 0;
        File.Delete(tempPath);

        return ms;
    }
    public void Print(List<object> forms, PrintParameters parameters)
    {
        var operableItems = ExtractOperableItems(forms);
        if (operableItems.Count == 0)
        {
            throw new Exception("No printable forms found");
        }

        var formFields = new List<List<FieldData>>();
        foreach (var form in operableItems)
        {
            var formToPrint = form as W_2;
            var fields = formToPrint.ToFieldData();
            formFields.Add(fields);
        }

        var formdata = FillFormsData(formFields, FORMS_PER_PAGE, 
            parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

        var assembly = Assembly.GetExecutingAssembly();
        var stream = assembly.GetManifestResourceStream(RESOURCE_NAME);

        var generate = new Generate(stream, parameters.IsDraft , parameters.PrintType == PrintParameters.PrintTypeEnum.White);

        foreach(var page in formdata)
        {
            generate.ApplyDataToPage(page);

        }

        // Print saves the pages to files instead of a stream, and Render receives those files plus
        // PrePrintedOffset and PrePrintedSizeOffset.
        var pdfTempFiles = generate.SaveToFiles();

        var renderer = new Render(pdfTempFiles, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
        renderer.PrintPdf();

    }


    /// <summary>
    /// Each field is cloned before its name changes, so the caller's lists are never modified;
    /// names containing "#" get the slot number appended.
    /// </summary>
    private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
    {
        var res = new List<List<FieldData>>();

        if(sameRecipientPerPage)
        {
            foreach (var form in data)
            {
                var currentPage = new List<FieldData>();
                // With numberOfFormsPerPage at 0, this loop never runs, so each form produces an
                // empty page list with neither fields nor defaults.
                for (int i = 1; i <= numberOfFormsPerPage; i++)
                {
                    foreach (var field in form)
                    {
                        var newField = field.Clone();
                        if(newField.Name.Contains("#"))
                        {
                            newField.Name = newField.Name + i.ToString();
                        }
                        currentPage.Add(newField);
                    }
                    if (defaultData.Count > 0)
                    {
                        // When the loop runs, the whole default list is appended once for each
                        // slot.
                        currentPage.AddRange(defaultData);
                    }

                }
                res.Add(currentPage);
            }
            
        }
        else
        {
            // In sequential mode, formNo tracks the slot that the next form occupies.
            var formNo = 1;
            var currentPage = new List<FieldData>();
            foreach (var form in data)
            {
                foreach(var field in form)
                {
                    var newField = field.Clone();
                    if (newField.Name.Contains("#"))
                    {
                        newField.Name = newField.Name + formNo.ToString();
                    }
                    currentPage.Add(newField);
                }
                if (defaultData.Count > 0)
                {
                    // Defaults are filtered to names ending with the current slot number, here
                    // always "1".
                    var slotDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                    currentPage.AddRange(slotDefaultData);
                }

                // With 0 slots the check is true at once: the page holds one form in slot 1,
                // formNo resets to 0 and then to 1, so 3 forms give 3 pages.
                if(formNo >= numberOfFormsPerPage)
                {
                    res.Add(currentPage);
                    formNo = 0;
                    currentPage = new List<FieldData>();
                }
                formNo++;
            }
            // After that flush the current page is empty, so no extra page is added.
            if (currentPage.Count > 0)
            {
                res.Add(currentPage);
            }
        }

        return res;
    }
}
