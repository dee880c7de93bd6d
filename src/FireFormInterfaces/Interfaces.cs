/*
 * Defines the contracts between the host and a form's classes: a data class is reached through IId
 * and IFormValidation, the shared payer and recipient blocks through their own interfaces, storage
 * through IDatabaseOperations and printing through IPrint or IPhysicalPrint. The host calls
 * SetConnection before any of Insert, Update, Select or Delete, and each data operation and print
 * method takes the forms as a List of object.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;

namespace FireFormInterfaces
{
    /// <summary>
    /// The host's select builds new data objects holding only this Id.
    /// </summary>
    public interface IId
    {
        long Id { get; set; }
    }

    public interface IFormValidation
    {
        ValidationResult Validate();
    }

    /// <summary>The payer (employer) block that every form shares.</summary>
    public interface IFireFormPayer
    {
        string? TinNumber { get; set; }
        string? Name { get; set; }
        string? StreetAddress { get; set; }
        string? StreetAddress2 { get; set; }
        string? City { get; set; }
        string? State { get; set; }
        string? Country { get; set; }
        string? PostalCode { get; set; }
        string? PhoneNumber { get; set; }
        string? Email { get; set; }
    }

    public interface IFireFormPayerContact
    {
        string? Contact { get; set; }
    }

    /// <summary>A payer that may be a person, named by first and last name.</summary>
    public interface IFireFormPayerNames
    {
        string? FirstName { get; set; }
        string? LastName { get; set; }
    }

    /// <summary>The recipient (employee) block that every form shares.</summary>
    public interface IFireFormRecipient
    {
        string? TinNumber { get; set; }
        string? FirstName { get; set; }
        string? MiddleName { get; set; }
        string? LastName { get; set; }
        string? Suffix { get; set; }
        string? StreetAddress1 { get; set; }
        string? StreetAddress2 { get; set; }
        string? City { get; set; }
        string? State { get; set; }
        string? Country { get; set; }
        string? PostalCode { get; set; }
        string? PhoneNumber { get; set; }
        string? Email { get; set; }
    }

    public interface IFireFormRecipientBusinessName
    {
        string? BusinessName { get; set; }
    }

    /// <summary>The connection the host hands to a data operations class; the transaction may be null.</summary>
    public interface IDatabaseConnection
    {
        /// <summary>
        /// Only getters, so the operations class cannot replace the connection or transaction
        /// through this interface.
        /// </summary>
        SqlConnection Connection { get; }
        SqlTransaction Transaction { get; }
    }

    public interface IDatabaseOperations
    {
        void SetEncryptionMethods(Func<string, string> encrypt, Func<string, string> decrypt);
        void SetConnection(IDatabaseConnection connection);
        /// <summary>
        /// The host prints the very objects it passed, so Select returns loaded values by filling
        /// them in.
        /// </summary>
        DatabaseOperationResult Select(List<Object> dataItems);
        DatabaseOperationResult Insert(List<Object> dataItems);
        DatabaseOperationResult Update(List<Object> dataItems);
        DatabaseOperationResult Delete(List<Object> dataItems);
        List<Object> ExtractOperableItems(List<Object> objects);
    }

    public interface IPrint
    {
        /// <summary>
        /// The caller owns the returned stream: the host copies it to the output file and disposes
        /// it.
        /// </summary>
        Stream PrintToPDF(List<object> forms, PrintParameters parameters);
    }

    public interface IPhysicalPrint
    {
        /// <summary>
        /// Returns nothing; the host treats any return without an exception as success.
        /// </summary>
        void Print(List<object> forms, PrintParameters parameters);
    }
}
