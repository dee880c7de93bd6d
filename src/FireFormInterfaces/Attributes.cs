using System;

namespace FireFormInterfaces
{
    // The attributes by which the host finds a form's classes. The form's partial class parts may
    // each carry the same attributes, so every one allows several uses.

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class FormYearAttribute : Attribute
    {
        public FormYearAttribute(int year) { Year = year; }
        public int Year { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class FormTypeAttribute : Attribute
    {
        public FormTypeAttribute(string formType) { FormType = formType; }
        public string FormType { get; }
    }

    /// <summary>Marks the form's data class.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DataObjectAttribute : Attribute { }

    /// <summary>Names the class that stores and loads the data class.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DataOperationClassAttribute : Attribute
    {
        public DataOperationClassAttribute(Type operationClass) { OperationClass = operationClass; }
        public Type OperationClass { get; }
    }

    /// <summary>Marks a class that stores and loads forms.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DataOperationsAttribute : Attribute { }

    /// <summary>Marks a print class with the file name of the layout it fills.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class PrintAttribute : Attribute
    {
        public PrintAttribute(string fileName) { FileName = fileName; }
        public string FileName { get; }
    }
}
