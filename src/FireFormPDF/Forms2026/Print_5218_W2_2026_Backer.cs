/*
 * Fills an embedded PDF template with W-2 data and returns the result as a stream or prints it.
 * The shared path filters inputs to IW_2, turns each form into FieldData, groups them into
 * per-page lists with FillFormsData, and applies each page to a Generate instance. PrintToPDF
 * saves through a temp file into memory. Print saves to files and hands them to Render along with
 * the pre-printed offsets. A slots-per-page value of 0 sets the page grouping.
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
[PrintAttribute("5218-W2-2026-Backer.pdf")]
[FormYear(2026)]
public class Print_5218_W2_2026_Backer : IPrint, IPhysicalPrint
{
    /// <summary>
    /// Manifest resource name of the PDF template; GetManifestResourceStream gives null if no
    /// embedded resource has this exact name.
    /// </summary>
    public const string RESOURCE_NAME = "da6f78ad-7f2f-4704-b054-bc31a3dcdcc6";


    /// <summary>
    /// Passed to FillFormsData as the slot count; at 0 each form is placed alone on a page in slot
    /// 1.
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

        // Objects whose runtime type does not implement IW_2 are left out, and the rest keep their
        // order.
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
            // Each item is treated as W_2 so ToFieldData can build that form's field list.
            var formToPrint = form as W_2;
            var fields = formToPrint.ToFieldData();
            formFields.Add(fields);
        }

        // The form kind picks the grouping: SameRecipientPerPage repeats a form across slots, and
        // any other kind places forms in sequence.
        var formdata = FillFormsData(formFields, FORMS_PER_PAGE,
            parameters.FormKind == PrintParameters.FormKindEnum.SameRecipientPerPage, parameters.DefaultData);

        var assembly = Assembly.GetExecutingAssembly();
        var stream = assembly.GetManifestResourceStream(RESOURCE_NAME);

        // Generate receives the template stream, the draft flag, and true when PrintType is White.
        var generate = new Generate(stream, parameters.IsDraft, parameters.PrintType == PrintParameters.PrintTypeEnum.White);

        foreach (var page in formdata)
        {
            generate.ApplyDataToPage(page);
        }

        // The PDF is written to a temp file, copied into a MemoryStream, and the file is deleted,
        // so the caller owns only the stream.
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

        // The physical print path writes files and passes them to Render with the position and
        // size offsets for pre-printed stock.
        var pdfTempFiles = generate.SaveToFiles();

        var renderer = new Render(pdfTempFiles, parameters.PrePrintedOffset, parameters.PrePrintedSizeOffset);
        renderer.PrintPdf();

    }


    /// <summary>
    /// Fields are cloned before renaming, so the inputs are left unchanged; a name containing "#"
    /// gets the slot number as a suffix.
    /// </summary>
    private List<List<FieldData>> FillFormsData(List<List<FieldData>> data, int numberOfFormsPerPage, bool sameRecipientPerPage, List<FieldData> defaultData)
    {
        var res = new List<List<FieldData>>();

        if(sameRecipientPerPage)
        {
            foreach (var form in data)
            {
                var currentPage = new List<FieldData>();
                // At 0 slots this loop has no iterations, so each form yields an empty page list.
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
                        // When there are slots, every default field is added for each of them.
                        currentPage.AddRange(defaultData);
                    }

                }
                res.Add(currentPage);
            }
            
        }
        else
        {
            // formNo is the slot of the current form and starts at 1.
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
                    // Only defaults whose names end with the slot number are kept; with one form
                    // per page that is "1".
                    var slotDefaultData = defaultData.Where(q => q.Name.EndsWith(formNo.ToString())).ToList();
                    currentPage.AddRange(slotDefaultData);
                }

                // At 0 slots the page closes after every form: formNo becomes 0 and then 1, so 2
                // forms give 2 pages, each in slot 1.
                if(formNo >= numberOfFormsPerPage)
                {
                    res.Add(currentPage);
                    formNo = 0;
                    currentPage = new List<FieldData>();
                }
                formNo++;
            }
            // The last page is already flushed by the check above, so the current page is empty
            // and nothing more is added.
            if (currentPage.Count > 0)
            {
                res.Add(currentPage);
            }
        }

        return res;
    }
}
