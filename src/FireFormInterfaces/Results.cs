using System;

namespace FireFormInterfaces
{
    /// <summary>The outcome of one check on one field.</summary>
    public class ValidatorResult
    {
        private readonly bool _result;

        public ValidatorResult(bool result, string message, string fieldName)
        {
            _result = result;
            Message = message;
            FieldName = fieldName;
        }

        public string Message { get; }
        public string FieldName { get; }

        public bool Result() => _result;
    }

    /// <summary>The outcome of validating one form: its Id, whether it passed and the errors.</summary>
    public class ValidationResult
    {
        public ValidationResult(long id, bool isValid, string errors)
        {
            Id = id;
            IsValid = isValid;
            Errors = errors;
        }

        public long Id { get; }
        public bool IsValid { get; }
        public string Errors { get; }
    }

    /// <summary>The outcome of one data operation; on failure it carries the error and the SQL.</summary>
    public class DatabaseOperationResult
    {
        public DatabaseOperationResult(bool success, Exception exception, string sql)
        {
            Success = success;
            Exception = exception;
            Sql = sql;
        }

        public bool Success { get; }
        public Exception Exception { get; }
        public string Sql { get; }
    }
}
