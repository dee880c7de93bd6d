/*
 * Lays out W-2 data on a PDF template that holds two forms per page, then either returns the
 * filled PDF as a stream or sends it to a printer. Both public entry points follow the same path:
 * keep the inputs that implement IW_2, turn each one into a list of FieldData, group those lists
 * into pages with FillFormsData, and apply each page to a Generate built from the embedded
 * template. They differ only in output. PrintToPDF saves to a temporary file and returns the
 * bytes, while Print saves to files and hands them to Render.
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
[PrintAttribute("5201-W2A-2026-Output.pdf")]
[FormYear(2026)]
public class Print_5201_W2A_2026_Output : IPrint, IPhysicalPrint
{
    /// <summary>
    /// Name of the embedded manifest resource that holds the PDF template;
    /// GetManifestResourceStream returns null when no resource has exactly this name.
    /// </summary>
    public const string RESOURCE_NAME = "a32f5df3-05ce-4ceb-a2a0-700dfbdc43f5";


    /// <summary>
    /// Number of form slots on one template page; FillFormsData uses it both as the highest "#"
    /// suffix and as the point at which a page is full.
    /// </summary>
    public const int FORMS_PER_PAGE = 2;


    /// <summary>
    /// Returns forms that are printable
    /// </summary>
    /// <param name="objects">List of all forms - some may not be printable</param>
    /// <returns>List of printable forms</returns>
    public List<IW_2> ExtractOperableItems(List<object> objects)
    {
        var type = typeof(IW_2);

        // Matches on the runtime type, so any class implementing IW_2 passes; other objects are
        // dropped and the input order is kept.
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
            // One FieldData list is built per form, in input order, and that order decides slot
            // and page placement later.
            var formToPrint = form as W_2;
            var fields = formToPrint.ToFieldData();
            formFields.Add(fields);
        }

        // Returns one FieldData list per output page; the form kind picks between repeating one
        // recipient on every slot and packing forms in sequence.
        var formdata = FillFormsData(formFields, FORMS_PER_PAGE,
            parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

        var assembly = Assembly.GetExecutingAssembly();
        var stream = assembly.GetManifestResourceStream(RESOURCE_NAME);

        // The draft flag and a White print type are passed through to Generate, which decides how
        // they change the output.
        var generate = new Generate(stream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.White);

        foreach (var page in formdata)
        {
            generate.ApplyDataToPage(page);
        }

        // Generate saves to a path, so the PDF goes through a temp file; its bytes are copied into
        // memory and the file is deleted, leaving the caller as the only owner of the returned
        // stream.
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

        // Unlike PrintToPDF, the pages are written as files and passed to Render with the
        // pre-printed position and size offsets before printing.
        var pdfTempFiles = generate.SaveToFiles();

        var renderer = new Render(pdfTempFiles, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
        renderer.PrintPdf();

    }


    /// <summary>
    /// Copies every field with Clone before renaming it, so the input lists stay unchanged, and
    /// appends the slot number to any name containing "#".
    /// </summary>
    private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
    {
        var res = new List<List<FieldData>>();

        if(sameRecipientPerPage)
        {
            foreach (var form in data)
            {
                var currentPage = new List<FieldData>();
                // Same-recipient mode fills both slots from one form, giving each page "#"-named
                // fields ending in 1 and 2.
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
                        // The full default list is added once per slot, so with two slots every
                        // default field appears twice on the page.
                        currentPage.AddRange(defaultData);
                    }

                }
                res.Add(currentPage);
            }
            
        }
        else
        {
            // Sequential mode places forms in slot order; formNo is the current slot, from 1 to
            // numberOfFormsPerPage.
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
                    // Only default fields whose name ends with the current slot number are added,
                    // which keeps slot-1 defaults off slot 2.
                    var slotDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                    currentPage.AddRange(slotDefaultData);
                }

                // Example with 3 forms: form A takes slot 1, form B takes slot 2 and fills the
                // page, formNo goes to 0 and then to 1, and form C starts a new page in slot 1.
                if(formNo >= numberOfFormsPerPage)
                {
                    res.Add(currentPage);
                    formNo = 0;
                    currentPage = new List<FieldData>();
                }
                formNo++;
            }
            // Keeps a half-filled last page, such as form C alone in that example.
            if (currentPage.Count > 0)
            {
                res.Add(currentPage);
            }
        }

        return res;
    }
}
