/*
 * Moves IW_2 objects to and from the SQL Server table [Forms2026].[W-2], passing the items to
 * every statement as one table-valued parameter named @rows. SetConnection must run first, and
 * optional encrypt and decrypt delegates handle two identifier fields through paired _enc columns.
 * Select, Insert, Update and Delete each filter the input to IW_2 items, build SQL text, pack the
 * items into a DataTable and execute it. Both the SQL and the DataTable include only columns that
 * the type Forms2026.W-2_tbl declares, read once from sys.table_types into a static list. Select
 * also keys items by Id so that returned rows are written back into them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;
using System.Data.SqlClient;
using System.Data;

namespace FireFormData.Forms2026
{
    [FormType("W-2")]
    [FormYear(2026)]
    [DataOperations]
    public class W_2_DatabaseOperations : IDatabaseOperations
    {
        /// <summary>
        /// Taken from IDatabaseConnection in SetConnection. The execute methods and the metadata
        /// query open it on demand if they find it closed, and nothing here closes or disposes it.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// May be null. When set, it is attached to every command this class creates, including the
        /// metadata query, so all statements run inside the caller's transaction. SqlClient rejects
        /// a command that lacks it while the connection has a pending local transaction.
        /// </summary>
        private SqlTransaction _transaction;
        /// <summary>
        /// Optional. When non-null, GetDataIntoTableValue writes the two identifier fields only
        /// through this delegate into the _enc columns and stores an empty string in the plain
        /// columns.
        /// </summary>
        private Func<string, string> _encrypt;
        /// <summary>
        /// Optional. When non-null, FillObjectFromDataRow decrypts an _enc column only when the
        /// matching plain column holds null, empty or whitespace text.
        /// </summary>
        private Func<string, string> _decrypt;

        /// <summary>
        /// Either delegate may be null, and each is checked on its own at use time. Reading and
        /// writing can therefore be configured differently. Calling this again replaces both
        /// references.
        /// </summary>
        public void SetEncryptionMethods(Func<string, string> encrypt, Func<string, string> decrypt)
        {
            _encrypt = encrypt;
            _decrypt = decrypt;
        }

        /// <summary>
        /// Copies the two references out of the wrapper at call time, so later changes to the
        /// wrapper's properties are not seen here. A null argument throws NullReferenceException on
        /// the first access.
        /// </summary>
        public void SetConnection(IDatabaseConnection connection)
        {
            _connection = connection.Connection;
            _transaction = connection.Transaction;
        }

        /// <summary>
        /// Loads stored values into the given objects in place rather than returning new ones, and
        /// ignores items that are not IW_2. Trace: items with Id 1, 2 and 3, where only 1 and 3
        /// exist in the table, return two rows. Objects 1 and 3 are overwritten column by column,
        /// object 2 is left untouched, and the result still reports success.
        /// </summary>
        public DatabaseOperationResult Select(List<Object> dataItems)
        {
            CheckConnection();
            // Building the SQL first may run the metadata query, which opens the connection if
            // needed. Metadata errors escape as exceptions rather than as a failed result.
            var sql = GetSelectSql();
            // The Id map must be filled before ExecuteData, which looks up each returned row in
            // it. ToDictionary throws ArgumentException when two items share an Id, so duplicates
            // stop the call before any SQL runs.
            FillDictionary(ChangeListType(dataItems));
            // ChangeListType runs a second time and builds a new list, but that list holds the
            // same object references. Values written through the Id map therefore land in the
            // objects the caller holds.
            return ExecuteData(ChangeListType(dataItems), sql);
        }

        /// <summary>
        /// Writes every IW_2 item as a new row, taking Id from the object. No Id map is built
        /// because nothing is read back, so unlike Update and Delete, duplicate Ids are not
        /// rejected before the statement runs.
        /// </summary>
        public DatabaseOperationResult Insert(List<Object> dataItems)
        {
            CheckConnection();
            var sql = GetInsertSql();

            // Threshold check: 999 items go through one statement, while 1000 or more take the
            // chunked path.
            if (dataItems.Count < 1000)
            {
                // Below the threshold the whole list is converted once and sent as a single @rows
                // parameter in one statement.
                return ExecuteSql(ChangeListType(dataItems), sql, _connection, _transaction);
            }
            else
            {
                var connString = _connection.ConnectionString;

                // Collects one result per chunk. ConcurrentBag does not guarantee insertion order
                // when enumerated, so the checks below see results in bag order, not chunk order.
                ConcurrentBag<DatabaseOperationResult> results = new ConcurrentBag<DatabaseOperationResult>();
                // Split up into chunks of 500
                var sections = SplitItemsByFormtype.ChunkBy(dataItems, 500);
                // SplitItemsByFormtype.ChunkBy receives a size of 500. Each chunk is converted and
                // executed in turn on the same connection and transaction, and every chunk is
                // attempted whatever the earlier results were.
                foreach (var section in sections)
                {
                    // ExecuteSql turns SQL errors into a failed result, so a failing chunk does
                    // not stop the loop. Errors while building the chunk's DataTable still escape
                    // as exceptions.
                    var result = ExecuteSql(ChangeListType(section), sql, _connection, _transaction);
                    results.Add(result);
                }

                // Returns the first failed result met during enumeration. When several chunks
                // failed, which one is returned depends on bag order.
                foreach (var result in results)
                {
                    if (!result.Success)
                    {
                        // The failed result carries only that chunk's exception and SQL. Other
                        // chunks may already have been written, and whether they persist depends
                        // on whether the caller's transaction is committed or rolled back.
                        return result;
                    }
                }

                // Reached only when every chunk succeeded, so any element serves as the success
                // result. TryTake removes one arbitrary element and its return flag is ignored, so
                // an empty bag would yield null.
                results.TryTake(out var availableResult);
                return availableResult;
            }
        }

        /// <summary>
        /// Overwrites stored rows matched by Id with the values of the given items. Items whose Id
        /// is not in the table are skipped by the join without any error.
        /// </summary>
        public DatabaseOperationResult Update(List<Object> dataItems)
        {
            CheckConnection();
            var sql = GetUpdateSql();
            // Rebuilding the Id map here means duplicate Ids throw ArgumentException before the
            // statement runs. It also replaces any map left over from an earlier Select.
            FillDictionary(ChangeListType(dataItems));
            return ExecuteSql(ChangeListType(dataItems), sql, _connection, _transaction);
        }

        public DatabaseOperationResult Delete(List<Object> dataItems)
        {
            CheckConnection();
            var sql = GetDeleteSql();
            // As in Update, duplicate Ids throw from ToDictionary here, before the delete is
            // attempted.
            FillDictionary(ChangeListType(dataItems));
            return ExecuteSql(ChangeListType(dataItems), sql, _connection, _transaction);
        }

        /// <summary>
        /// Id-to-object map that ExecuteData uses to route each returned row back to its source
        /// object. Each Select, Update and Delete replaces it, so it reflects only the most recent
        /// call.
        /// </summary>
        private Dictionary<Int64, IW_2> _IdDataObjectDict = new Dictionary<Int64, IW_2>();
        private Dictionary<Guid, IW_2> _ObjectIdDataObjectDict = new Dictionary<Guid, IW_2>();

        /// <summary>
        /// Keeps the elements whose runtime type implements IW_2 and casts them, preserving input
        /// order. A null element throws NullReferenceException at GetType, and an empty input gives
        /// an empty list.
        /// </summary>
        private List<IW_2> ChangeListType(List<Object> objects)
        {
            var formType = typeof(IW_2);
            return objects.Where(q => formType.IsAssignableFrom(q.GetType())).Select(q => (IW_2)q).ToList();
        }

        /// <summary>
        /// Applies the same IW_2 filter as ChangeListType but returns the elements still typed as
        /// Object, which is the element type the public operations accept.
        /// </summary>
        public List<Object> ExtractOperableItems(List<Object> objects)
        {
            var formType = typeof(IW_2);
            return objects.Where(q => formType.IsAssignableFrom(q.GetType())).ToList();
        }

        /// <summary>
        /// Checks only the connection. A null transaction and null delegates are valid states.
        /// </summary>
        private void CheckConnection()
        {
            if (_connection is null)
            {
                // Thrown as a plain Exception outside any try block, so it reaches the caller of
                // Select, Insert, Update or Delete directly instead of becoming a failed result.
                throw new Exception("SetConnection must be called before other methods");
            }
        }

        /// <summary>
        /// Clears only the Id map. FillDictionary assigns a fresh dictionary right afterwards, so
        /// the cleared instance is discarded.
        /// </summary>
        private void ClearDictionaries()
        {
            _IdDataObjectDict.Clear();
        }

        /// <summary>
        /// Keys every item by Id. An empty list gives an empty map, and a Select with no items then
        /// has no rows to map.
        /// </summary>
        private void FillDictionary(List<IW_2> dataItems)
        {
            ClearDictionaries();
            // ToDictionary allocates a new dictionary, so the field now points to a map that holds
            // only the current items.
            _IdDataObjectDict = dataItems.ToDictionary(x => x.Id, x => x);
        }

        /// <summary>
        /// Runs a query and copies each result row into the object whose Id it carries. A returned
        /// Id with no matching object becomes a failed result through the catch below. Objects
        /// filled before such a failure keep their new values, because nothing is rolled back in
        /// memory.
        /// </summary>
        private DatabaseOperationResult ExecuteData(List<IW_2> dataItems, string sql)
        {
            // The connection is opened on demand and left open afterwards. Closing it is up to its
            // owner.
            if (_connection.State == ConnectionState.Closed) { _connection.Open(); }

            

            // The command is disposed at the end of the using block. The connection and
            // transaction it references are not.
            using (var command = new SqlCommand())
            {
                if (_transaction != null) { command.Transaction = _transaction; }
                command.Connection = _connection;
                command.CommandType = CommandType.Text;
                command.CommandText = sql;
                // Built before the try, so a DataTable failure surfaces as an exception rather
                // than a failed result. One such failure is an Id column missing from the type
                // metadata.
                var dataTableValue = GetDataIntoTableValue(dataItems);
                // Structured marks @rows as a table-valued parameter. TypeName must name the
                // user-defined table type exactly, including the schema prefix, or SQL Server
                // rejects the call.
                var dataTableParameter = new SqlParameter("@rows", SqlDbType.Structured);
                dataTableParameter.Value = dataTableValue;
                dataTableParameter.TypeName = "Forms2026.W-2_tbl";

                command.Parameters.Add(dataTableParameter);

                try
                {
                    // SqlDataAdapter.Fill leaves an already open connection open, so the
                    // connection stays available for later commands.
                    using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                    {
                        DataSet dataSet = new DataSet();
                        adapter.Fill(dataSet);
                        // Tables[0] holds the single result set that GetSelectSql produces. All of
                        // its rows are processed in the order returned.
                        var dataTable = dataSet.Tables[0];
                        foreach (DataRow row in dataTable.Rows)
                        {
                            var dataObject = FindDataObjectUsingDataRow(row);
                            // A row with no matching object stops the loop. The catch below turns
                            // the exception into a failed result.
                            if (dataObject is null) { throw new Exception("Value not found when mapping results"); }
                            // Every declared column of the row is written over the object's
                            // current values, so unsaved in-memory changes to those fields are
                            // lost.
                            FillObjectFromDataRow(row, dataObject);
                        }
                    }
                    // Success carries no exception and an empty SQL string.
                    return new DatabaseOperationResult(true, null, "");
                }
                catch (Exception ex)
                {
                    // Exceptions from Fill, from the Id cast and from FillObjectFromDataRow,
                    // including any the decrypt delegate throws, all end here. They are returned
                    // with the full SQL text rather than rethrown.
                    return new DatabaseOperationResult(false, ex, sql);
                }                
            }
        }

        /// <summary>
        /// Search for a previously created data object, using the first unique ID found
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private IW_2 FindDataObjectUsingDataRow(DataRow row)
        {
            // Try Id
            var id = (Int64)row["Id"];
            
            // The Id column is cast straight to Int64, which requires a bigint column, and a NULL
            // Id would throw InvalidCastException before this lookup. A missing key returns null,
            // which ExecuteData turns into a failure.
            if (_IdDataObjectDict.ContainsKey(id))
            {
                return _IdDataObjectDict[id];
            }

            return null;
        }

        /// <summary>
        /// Writes each column the table type declares into the matching property and leaves
        /// properties for undeclared columns untouched. Column presence comes from the type
        /// metadata, not from the result row. It relies on GetSelectSql having selected exactly
        /// those columns from the same cached list.
        /// </summary>
        private void FillObjectFromDataRow(DataRow row, IW_2 dataObject)
        {
            // Called once per row. After the first load this returns the cached static list, so
            // the per-row cost is building the HashSet.
            var columnNames = GetTableParameterColumnNames("Forms2026", "W-2_tbl");
            // The set answers each Contains check in constant time, where the list would be
            // scanned once per check.
            var columnNameSet = new HashSet<string>();
            // Check all columns returned to see if they should be ignored
            foreach (var c in columnNames) { columnNameSet.Add(c); }

            // Id is rewritten with the same value it was looked up by, so it never changes here.
            dataObject.Id = (Int64)row["Id"];
            // With a decrypt delegate, a non-blank plain value wins and the _enc column is
            // ignored; otherwise the _enc value is decrypted. Trace: a row written with encryption
            // holds an empty plain column, so the test sends it to the decrypt branch. A row
            // written without encryption returns its plain value as is. If both columns are NULL,
            // null is passed to the delegate.
            if (columnNameSet.Contains("Employer_ID_number_"))
            {
                if (_decrypt != null)
                {
                    // IsNullOrWhiteSpace treats NULL, empty and blank text alike, so a plain
                    // column holding only spaces also falls through to decryption.
                    if (!string.IsNullOrWhiteSpace(row.Field<string?>("Employer_ID_number_")))
                    {
                        dataObject.Employer_ID_number_ = row.Field<string?>("Employer_ID_number_");
                    }
                    else
                    {
                        // The _enc column is read without its own presence check. GetSelectSql
                        // always selects it together with the plain column, so it is in the row
                        // whenever this branch runs.
                        dataObject.Employer_ID_number_ = _decrypt(row.Field<string?>("Employer_ID_number__enc"));
                    }
                }
                else
                {
                    // Without a decrypt delegate only the plain column is read. Rows written with
                    // encryption therefore come back with an empty string here.
                    dataObject.Employer_ID_number_ = row.Field<string?>("Employer_ID_number_");
                }
            }
            // Plain text columns. Field<string?> maps a database NULL to null and throws
            // InvalidCastException if the column holds a non-string value.
            if (columnNameSet.Contains("Employers_Name_"))
            {
                dataObject.Employers_Name_ = row.Field<string?>("Employers_Name_");
            }
            if (columnNameSet.Contains("Employers_address_1_"))
            {
                dataObject.Employers_address_1_ = row.Field<string?>("Employers_address_1_");
            }
            if (columnNameSet.Contains("Employers_address_2_"))
            {
                dataObject.Employers_address_2_ = row.Field<string?>("Employers_address_2_");
            }
            if (columnNameSet.Contains("Employers_city_"))
            {
                dataObject.Employers_city_ = row.Field<string?>("Employers_city_");
            }
            if (columnNameSet.Contains("Employers_state_"))
            {
                dataObject.Employers_state_ = row.Field<string?>("Employers_state_");
            }
            if (columnNameSet.Contains("Employers_country_code_"))
            {
                dataObject.Employers_country_code_ = row.Field<string?>("Employers_country_code_");
            }
            if (columnNameSet.Contains("Employers_ZIP_code_"))
            {
                dataObject.Employers_ZIP_code_ = row.Field<string?>("Employers_ZIP_code_");
            }
            if (columnNameSet.Contains("Payers_phone_"))
            {
                dataObject.Payers_phone_ = row.Field<string?>("Payers_phone_");
            }
            if (columnNameSet.Contains("Payer_email_"))
            {
                dataObject.Payer_email_ = row.Field<string?>("Payer_email_");
            }
            if (columnNameSet.Contains("Employers_contact_name_"))
            {
                dataObject.Employers_contact_name_ = row.Field<string?>("Employers_contact_name_");
            }
            // Same plain-or-decrypt rule as the employer identifier above, applied to the employee
            // pair. Exceptions from the delegate end in ExecuteData's catch and fail the whole
            // Select.
            if (columnNameSet.Contains("Employee_social_number_"))
            {
                if (_decrypt != null)
                {
                    if (!string.IsNullOrWhiteSpace(row.Field<string?>("Employee_social_number_")))
                    {
                        dataObject.Employee_social_number_ = row.Field<string?>("Employee_social_number_");
                    }
                    else
                    {
                        dataObject.Employee_social_number_ = _decrypt(row.Field<string?>("Employee_social_number__enc"));
                    }
                }
                else
                {
                    dataObject.Employee_social_number_ = row.Field<string?>("Employee_social_number_");
                }
            }
            // Employee name and address strings follow, each gated on its own type column. For
            // example, a type without Employees_suffix_ leaves that property as it was before the
            // Select.
            if (columnNameSet.Contains("Employees_first_name_"))
            {
                dataObject.Employees_first_name_ = row.Field<string?>("Employees_first_name_");
            }
            if (columnNameSet.Contains("Employees_initial_"))
            {
                dataObject.Employees_initial_ = row.Field<string?>("Employees_initial_");
            }
            if (columnNameSet.Contains("Employees_last_name_"))
            {
                dataObject.Employees_last_name_ = row.Field<string?>("Employees_last_name_");
            }
            if (columnNameSet.Contains("Employees_suffix_"))
            {
                dataObject.Employees_suffix_ = row.Field<string?>("Employees_suffix_");
            }
            if (columnNameSet.Contains("Employees_address_1_"))
            {
                dataObject.Employees_address_1_ = row.Field<string?>("Employees_address_1_");
            }
            if (columnNameSet.Contains("Employees_address_2_"))
            {
                dataObject.Employees_address_2_ = row.Field<string?>("Employees_address_2_");
            }
            if (columnNameSet.Contains("Employees_city_"))
            {
                dataObject.Employees_city_ = row.Field<string?>("Employees_city_");
            }
            if (columnNameSet.Contains("Employees_state_"))
            {
                dataObject.Employees_state_ = row.Field<string?>("Employees_state_");
            }
            if (columnNameSet.Contains("Employees_country_"))
            {
                dataObject.Employees_country_ = row.Field<string?>("Employees_country_");
            }
            if (columnNameSet.Contains("Employees_ZIP_code_"))
            {
                dataObject.Employees_ZIP_code_ = row.Field<string?>("Employees_ZIP_code_");
            }
            if (columnNameSet.Contains("Recipient_phone_"))
            {
                dataObject.Recipient_phone_ = row.Field<string?>("Recipient_phone_");
            }
            if (columnNameSet.Contains("Recipient_email_"))
            {
                dataObject.Recipient_email_ = row.Field<string?>("Recipient_email_");
            }
            if (columnNameSet.Contains("Control_number_"))
            {
                dataObject.Control_number_ = row.Field<string?>("Control_number_");
            }
            // Amount columns are read as decimal?, so the SQL column must load as System.Decimal
            // or the cast throws. A NULL becomes null, not zero.
            if (columnNameSet.Contains("Wages_tips_other_"))
            {
                dataObject.Wages_tips_other_ = row.Field<decimal?>("Wages_tips_other_");
            }
            if (columnNameSet.Contains("Federal_tax_withheld_"))
            {
                dataObject.Federal_tax_withheld_ = row.Field<decimal?>("Federal_tax_withheld_");
            }
            if (columnNameSet.Contains("Social_security_wages_"))
            {
                dataObject.Social_security_wages_ = row.Field<decimal?>("Social_security_wages_");
            }
            if (columnNameSet.Contains("Social_security_withheld_"))
            {
                dataObject.Social_security_withheld_ = row.Field<decimal?>("Social_security_withheld_");
            }
            if (columnNameSet.Contains("Medicare_wages_tips_"))
            {
                dataObject.Medicare_wages_tips_ = row.Field<decimal?>("Medicare_wages_tips_");
            }
            if (columnNameSet.Contains("Medicare_tax_withheld_"))
            {
                dataObject.Medicare_tax_withheld_ = row.Field<decimal?>("Medicare_tax_withheld_");
            }
            if (columnNameSet.Contains("Social_security_tips_"))
            {
                dataObject.Social_security_tips_ = row.Field<decimal?>("Social_security_tips_");
            }
            if (columnNameSet.Contains("Allocated_tips_"))
            {
                dataObject.Allocated_tips_ = row.Field<decimal?>("Allocated_tips_");
            }
            if (columnNameSet.Contains("Dependent_care_benefits_"))
            {
                dataObject.Dependent_care_benefits_ = row.Field<decimal?>("Dependent_care_benefits_");
            }
            if (columnNameSet.Contains("Nonqualified_457_"))
            {
                dataObject.Nonqualified_457_ = row.Field<decimal?>("Nonqualified_457_");
            }
            // The _12_code_ strings and _12_amt_ amounts alternate here as pairs labelled a to d.
            // Each field is read on its own, so a code can be present with a null amount.
            if (columnNameSet.Contains("_12_code_a_"))
            {
                dataObject._12_code_a_ = row.Field<string?>("_12_code_a_");
            }
            if (columnNameSet.Contains("_12_amt_a_"))
            {
                dataObject._12_amt_a_ = row.Field<decimal?>("_12_amt_a_");
            }
            if (columnNameSet.Contains("_12_code_b_"))
            {
                dataObject._12_code_b_ = row.Field<string?>("_12_code_b_");
            }
            if (columnNameSet.Contains("_12_amt_b_"))
            {
                dataObject._12_amt_b_ = row.Field<decimal?>("_12_amt_b_");
            }
            if (columnNameSet.Contains("_12_code_c_"))
            {
                dataObject._12_code_c_ = row.Field<string?>("_12_code_c_");
            }
            if (columnNameSet.Contains("_12_amt_c_"))
            {
                dataObject._12_amt_c_ = row.Field<decimal?>("_12_amt_c_");
            }
            if (columnNameSet.Contains("_12_code_d_"))
            {
                dataObject._12_code_d_ = row.Field<string?>("_12_code_d_");
            }
            if (columnNameSet.Contains("_12_amt_d_"))
            {
                dataObject._12_amt_d_ = row.Field<decimal?>("_12_amt_d_");
            }
            // Flag columns are read as bool?, which requires a bit column. NULL stays null, which
            // is distinct from false.
            if (columnNameSet.Contains("Statutory_employee_"))
            {
                dataObject.Statutory_employee_ = row.Field<bool?>("Statutory_employee_");
            }
            if (columnNameSet.Contains("Retirement_plan_"))
            {
                dataObject.Retirement_plan_ = row.Field<bool?>("Retirement_plan_");
            }
            if (columnNameSet.Contains("Thirdparty_sick_pay_"))
            {
                dataObject.Thirdparty_sick_pay_ = row.Field<bool?>("Thirdparty_sick_pay_");
            }
            // The Other_ text fields and Other_amt_ amounts, labelled a to c, are read as
            // independent string and decimal? values.
            if (columnNameSet.Contains("Other_a_"))
            {
                dataObject.Other_a_ = row.Field<string?>("Other_a_");
            }
            if (columnNameSet.Contains("Other_amt_a_"))
            {
                dataObject.Other_amt_a_ = row.Field<decimal?>("Other_amt_a_");
            }
            if (columnNameSet.Contains("Other_b_"))
            {
                dataObject.Other_b_ = row.Field<string?>("Other_b_");
            }
            if (columnNameSet.Contains("Other_amt_b_"))
            {
                dataObject.Other_amt_b_ = row.Field<decimal?>("Other_amt_b_");
            }
            if (columnNameSet.Contains("Other_c_"))
            {
                dataObject.Other_c_ = row.Field<string?>("Other_c_");
            }
            if (columnNameSet.Contains("Other_amt_c_"))
            {
                dataObject.Other_amt_c_ = row.Field<decimal?>("Other_amt_c_");
            }
            if (columnNameSet.Contains("TTOC_1_"))
            {
                dataObject.TTOC_1_ = row.Field<string?>("TTOC_1_");
            }
            if (columnNameSet.Contains("TTOC_2_"))
            {
                dataObject.TTOC_2_ = row.Field<string?>("TTOC_2_");
            }
            // State and local groups a and b each combine a bool? flag, string identifiers and
            // decimal? amounts. Each field is gated on its own column, so a partial group is read
            // without error.
            if (columnNameSet.Contains("State_filing_a_"))
            {
                dataObject.State_filing_a_ = row.Field<bool?>("State_filing_a_");
            }
            if (columnNameSet.Contains("StatePayers_state_a1_"))
            {
                dataObject.StatePayers_state_a1_ = row.Field<string?>("StatePayers_state_a1_");
            }
            if (columnNameSet.Contains("Employers_state_ID_no_a_"))
            {
                dataObject.Employers_state_ID_no_a_ = row.Field<string?>("Employers_state_ID_no_a_");
            }
            if (columnNameSet.Contains("State_wages_tips_a_"))
            {
                dataObject.State_wages_tips_a_ = row.Field<decimal?>("State_wages_tips_a_");
            }
            if (columnNameSet.Contains("State_income_tax_a_"))
            {
                dataObject.State_income_tax_a_ = row.Field<decimal?>("State_income_tax_a_");
            }
            if (columnNameSet.Contains("Local_wages_tips_a_"))
            {
                dataObject.Local_wages_tips_a_ = row.Field<decimal?>("Local_wages_tips_a_");
            }
            if (columnNameSet.Contains("Local_income_tax_a_"))
            {
                dataObject.Local_income_tax_a_ = row.Field<decimal?>("Local_income_tax_a_");
            }
            if (columnNameSet.Contains("Locality_name_a_"))
            {
                dataObject.Locality_name_a_ = row.Field<string?>("Locality_name_a_");
            }
            if (columnNameSet.Contains("State_filing_b_"))
            {
                dataObject.State_filing_b_ = row.Field<bool?>("State_filing_b_");
            }
            if (columnNameSet.Contains("StatePayers_state_b1_"))
            {
                dataObject.StatePayers_state_b1_ = row.Field<string?>("StatePayers_state_b1_");
            }
            if (columnNameSet.Contains("Employers_state_ID_no_b_"))
            {
                dataObject.Employers_state_ID_no_b_ = row.Field<string?>("Employers_state_ID_no_b_");
            }
            if (columnNameSet.Contains("State_wages_tips_b_"))
            {
                dataObject.State_wages_tips_b_ = row.Field<decimal?>("State_wages_tips_b_");
            }
            if (columnNameSet.Contains("State_income_tax_b_"))
            {
                dataObject.State_income_tax_b_ = row.Field<decimal?>("State_income_tax_b_");
            }
            if (columnNameSet.Contains("Local_wages_tips_b_"))
            {
                dataObject.Local_wages_tips_b_ = row.Field<decimal?>("Local_wages_tips_b_");
            }
            if (columnNameSet.Contains("Local_income_tax_b_"))
            {
                dataObject.Local_income_tax_b_ = row.Field<decimal?>("Local_income_tax_b_");
            }
            if (columnNameSet.Contains("Locality_name_b_"))
            {
                dataObject.Locality_name_b_ = row.Field<string?>("Locality_name_b_");
            }
            // Kind_of_Payer_ and Kind_of_Employer_ are read as raw strings, and this class does
            // not check them against any set of allowed values.
            if (columnNameSet.Contains("Kind_of_Payer_"))
            {
                dataObject.Kind_of_Payer_ = row.Field<string?>("Kind_of_Payer_");
            }
            if (columnNameSet.Contains("Kind_of_Employer_"))
            {
                dataObject.Kind_of_Employer_ = row.Field<string?>("Kind_of_Employer_");
            }
            if (columnNameSet.Contains("Terminating_Business_"))
            {
                dataObject.Terminating_Business_ = row.Field<bool?>("Terminating_Business_");
            }
            // Void_ is read last here but written first by the other builders. Order does not
            // matter because each column is fetched by name.
            if (columnNameSet.Contains("Void_"))
            {
                dataObject.Void_ = row.Field<bool?>("Void_");
            }
        }

        private DatabaseOperationResult ExecuteSql(List<IW_2> dataItems, string sql, SqlConnection connection, SqlTransaction transaction)
        {
            // Opens the passed connection if it is closed and leaves it open afterwards.
            if (connection.State == ConnectionState.Closed) { connection.Open(); }

            using (var command = new SqlCommand())
            {
                if (transaction != null) { command.Transaction = transaction; }
                command.Connection = connection;
                command.CommandType = CommandType.Text;
                command.CommandText = sql;
                // As in ExecuteData, the table is built before the try, so DataTable and
                // encrypt-delegate errors reach the caller as exceptions.
                var dataTableValue = GetDataIntoTableValue(dataItems);
                var dataTableParameter = new SqlParameter("@rows", SqlDbType.Structured);
                dataTableParameter.Value = dataTableValue;
                dataTableParameter.TypeName = "Forms2026.W-2_tbl";

                command.Parameters.Add(dataTableParameter);

                try
                {
                    // Execution errors are caught and returned as a failed result with the SQL
                    // text. When a transaction is present, rolling it back is left to its owner.
                    command.ExecuteNonQuery();
                    return new DatabaseOperationResult(true, null, "");
                }
                catch (Exception ex)
                {
                    return new DatabaseOperationResult(false, ex, sql);
                }
            }
        }

        private DataTable GetDataIntoTableValue(List<IW_2> dataItems)
        {
            DataTable dataTable = new DataTable();
            // The same cached list drives the SQL builders, which keeps the DataTable columns and
            // the statement columns in agreement.
            var tableKeys = GetTableParameterColumnNames("Forms2026", "W-2_tbl");
            // keySet mirrors tableKeys: the list keeps the column order and the set answers
            // presence.
            var keySet = new HashSet<string>();
            // Columns need to be in the same order as the "rows" value
            foreach (var key in tableKeys) { dataTable.Columns.Add(key); keySet.Add(key); }
            // An empty item list yields a table with columns but no rows, which SQL Server accepts
            // as an empty table-valued parameter.
            foreach (var data in dataItems)
            {
                // NewRow takes the table's column layout, but the row is not part of the table
                // until Rows.Add at the end of the loop.
                DataRow row = dataTable.NewRow();
                // Id is written without a presence check, so the table type must declare an Id
                // column or this indexer throws ArgumentException.
                row["Id"] = data.Id;
                // The blocks below run in a different order from the column list. That is harmless
                // because each value is assigned by column name.
                if (keySet.Contains("Void_"))
                {
                    // Void_ is a bool?, and an unset value is sent as SQL NULL, which insert and
                    // update then store as NULL rather than false.
                    if (data.Void_.HasValue) { row["Void_"] = data.Void_; }
                    else { row["Void_"] = DBNull.Value; }
                }
                // With an encrypt delegate the plain column gets an empty string and the _enc
                // column the encrypted text; without one the roles swap. Either way exactly one
                // column of the pair carries the value, which is what FillObjectFromDataRow
                // expects. The _enc column has no presence check of its own, so the type must
                // declare it whenever the plain column exists.
                if (keySet.Contains("Employee_social_number_"))
                {
                    if (_encrypt != null)
                    {
                        // The unused half of the pair gets String.Empty, not DBNull. The reader's
                        // IsNullOrWhiteSpace test treats both alike.
                        row["Employee_social_number_"] = String.Empty;
                        // The encrypt delegate receives the raw property value, which may be null.
                        // What it returns for null is up to the delegate.
                        row["Employee_social_number__enc"] = _encrypt(data.Employee_social_number_);
                    }
                    else
                    {
                        row["Employee_social_number_"] = data.Employee_social_number_;
                        row["Employee_social_number__enc"] = String.Empty;
                    }
                }
                // Amount columns use the same HasValue test, so an unset decimal? is sent as NULL
                // rather than as 0.
                if (keySet.Contains("Wages_tips_other_"))
                {
                    if (data.Wages_tips_other_.HasValue) { row["Wages_tips_other_"] = data.Wages_tips_other_; }
                    else { row["Wages_tips_other_"] = DBNull.Value; }
                }
                if (keySet.Contains("Federal_tax_withheld_"))
                {
                    if (data.Federal_tax_withheld_.HasValue) { row["Federal_tax_withheld_"] = data.Federal_tax_withheld_; }
                    else { row["Federal_tax_withheld_"] = DBNull.Value; }
                }
                // Text columns get the property value directly, without the HasValue test used for
                // nullable numbers and flags.
                if (keySet.Contains("Employers_Name_"))
                {
                    row["Employers_Name_"] = data.Employers_Name_;
                }
                if (keySet.Contains("Social_security_wages_"))
                {
                    if (data.Social_security_wages_.HasValue) { row["Social_security_wages_"] = data.Social_security_wages_; }
                    else { row["Social_security_wages_"] = DBNull.Value; }
                }
                if (keySet.Contains("Social_security_withheld_"))
                {
                    if (data.Social_security_withheld_.HasValue) { row["Social_security_withheld_"] = data.Social_security_withheld_; }
                    else { row["Social_security_withheld_"] = DBNull.Value; }
                }
                if (keySet.Contains("Employers_address_1_"))
                {
                    row["Employers_address_1_"] = data.Employers_address_1_;
                }
                if (keySet.Contains("Employers_address_2_"))
                {
                    row["Employers_address_2_"] = data.Employers_address_2_;
                }
                if (keySet.Contains("Medicare_wages_tips_"))
                {
                    if (data.Medicare_wages_tips_.HasValue) { row["Medicare_wages_tips_"] = data.Medicare_wages_tips_; }
                    else { row["Medicare_wages_tips_"] = DBNull.Value; }
                }
                if (keySet.Contains("Medicare_tax_withheld_"))
                {
                    if (data.Medicare_tax_withheld_.HasValue) { row["Medicare_tax_withheld_"] = data.Medicare_tax_withheld_; }
                    else { row["Medicare_tax_withheld_"] = DBNull.Value; }
                }
                if (keySet.Contains("Employers_city_"))
                {
                    row["Employers_city_"] = data.Employers_city_;
                }
                if (keySet.Contains("Employers_state_"))
                {
                    row["Employers_state_"] = data.Employers_state_;
                }
                if (keySet.Contains("Employers_country_code_"))
                {
                    row["Employers_country_code_"] = data.Employers_country_code_;
                }
                if (keySet.Contains("Employers_ZIP_code_"))
                {
                    row["Employers_ZIP_code_"] = data.Employers_ZIP_code_;
                }
                if (keySet.Contains("Social_security_tips_"))
                {
                    if (data.Social_security_tips_.HasValue) { row["Social_security_tips_"] = data.Social_security_tips_; }
                    else { row["Social_security_tips_"] = DBNull.Value; }
                }
                if (keySet.Contains("Allocated_tips_"))
                {
                    if (data.Allocated_tips_.HasValue) { row["Allocated_tips_"] = data.Allocated_tips_; }
                    else { row["Allocated_tips_"] = DBNull.Value; }
                }
                if (keySet.Contains("Dependent_care_benefits_"))
                {
                    if (data.Dependent_care_benefits_.HasValue) { row["Dependent_care_benefits_"] = data.Dependent_care_benefits_; }
                    else { row["Dependent_care_benefits_"] = DBNull.Value; }
                }
                if (keySet.Contains("Employees_initial_"))
                {
                    row["Employees_initial_"] = data.Employees_initial_;
                }
                if (keySet.Contains("Employees_last_name_"))
                {
                    row["Employees_last_name_"] = data.Employees_last_name_;
                }
                if (keySet.Contains("Control_number_"))
                {
                    row["Control_number_"] = data.Control_number_;
                }
                if (keySet.Contains("Employees_first_name_"))
                {
                    row["Employees_first_name_"] = data.Employees_first_name_;
                }
                if (keySet.Contains("Employees_suffix_"))
                {
                    row["Employees_suffix_"] = data.Employees_suffix_;
                }
                // Employer identifier pair, handled by the same encrypt-or-plain rule as the
                // employee pair above.
                if (keySet.Contains("Employer_ID_number_"))
                {
                    if (_encrypt != null)
                    {
                        row["Employer_ID_number_"] = String.Empty;
                        row["Employer_ID_number__enc"] = _encrypt(data.Employer_ID_number_);
                    }
                    else
                    {
                        row["Employer_ID_number_"] = data.Employer_ID_number_;
                        row["Employer_ID_number__enc"] = String.Empty;
                    }
                }
                if (keySet.Contains("Nonqualified_457_"))
                {
                    if (data.Nonqualified_457_.HasValue) { row["Nonqualified_457_"] = data.Nonqualified_457_; }
                    else { row["Nonqualified_457_"] = DBNull.Value; }
                }
                if (keySet.Contains("Employees_city_"))
                {
                    row["Employees_city_"] = data.Employees_city_;
                }
                if (keySet.Contains("Employees_address_1_"))
                {
                    row["Employees_address_1_"] = data.Employees_address_1_;
                }
                if (keySet.Contains("Statutory_employee_"))
                {
                    if (data.Statutory_employee_.HasValue) { row["Statutory_employee_"] = data.Statutory_employee_; }
                    else { row["Statutory_employee_"] = DBNull.Value; }
                }
                if (keySet.Contains("Retirement_plan_"))
                {
                    if (data.Retirement_plan_.HasValue) { row["Retirement_plan_"] = data.Retirement_plan_; }
                    else { row["Retirement_plan_"] = DBNull.Value; }
                }
                if (keySet.Contains("Thirdparty_sick_pay_"))
                {
                    if (data.Thirdparty_sick_pay_.HasValue) { row["Thirdparty_sick_pay_"] = data.Thirdparty_sick_pay_; }
                    else { row["Thirdparty_sick_pay_"] = DBNull.Value; }
                }
                if (keySet.Contains("Employees_address_2_"))
                {
                    row["Employees_address_2_"] = data.Employees_address_2_;
                }
                if (keySet.Contains("Employees_state_"))
                {
                    row["Employees_state_"] = data.Employees_state_;
                }
                if (keySet.Contains("Employees_country_"))
                {
                    row["Employees_country_"] = data.Employees_country_;
                }
                if (keySet.Contains("Employees_ZIP_code_"))
                {
                    row["Employees_ZIP_code_"] = data.Employees_ZIP_code_;
                }
                // Other_c_ appears here ahead of Other_a_ and Other_b_. As with every block, its
                // position in this method has no effect on the output.
                if (keySet.Contains("Other_c_"))
                {
                    row["Other_c_"] = data.Other_c_;
                }
                // State and local amounts for groups a and b use the HasValue rule, while their
                // text fields further down are assigned directly.
                if (keySet.Contains("State_wages_tips_a_"))
                {
                    if (data.State_wages_tips_a_.HasValue) { row["State_wages_tips_a_"] = data.State_wages_tips_a_; }
                    else { row["State_wages_tips_a_"] = DBNull.Value; }
                }
                if (keySet.Contains("State_income_tax_a_"))
                {
                    if (data.State_income_tax_a_.HasValue) { row["State_income_tax_a_"] = data.State_income_tax_a_; }
                    else { row["State_income_tax_a_"] = DBNull.Value; }
                }
                if (keySet.Contains("Local_wages_tips_a_"))
                {
                    if (data.Local_wages_tips_a_.HasValue) { row["Local_wages_tips_a_"] = data.Local_wages_tips_a_; }
                    else { row["Local_wages_tips_a_"] = DBNull.Value; }
                }
                if (keySet.Contains("Local_income_tax_a_"))
                {
                    if (data.Local_income_tax_a_.HasValue) { row["Local_income_tax_a_"] = data.Local_income_tax_a_; }
                    else { row["Local_income_tax_a_"] = DBNull.Value; }
                }
                if (keySet.Contains("Locality_name_a_"))
                {
                    row["Locality_name_a_"] = data.Locality_name_a_;
                }
                if (keySet.Contains("State_wages_tips_b_"))
                {
                    if (data.State_wages_tips_b_.HasValue) { row["State_wages_tips_b_"] = data.State_wages_tips_b_; }
                    else { row["State_wages_tips_b_"] = DBNull.Value; }
                }
                if (keySet.Contains("State_income_tax_b_"))
                {
                    if (data.State_income_tax_b_.HasValue) { row["State_income_tax_b_"] = data.State_income_tax_b_; }
                    else { row["State_income_tax_b_"] = DBNull.Value; }
                }
                if (keySet.Contains("Local_wages_tips_b_"))
                {
                    if (data.Local_wages_tips_b_.HasValue) { row["Local_wages_tips_b_"] = data.Local_wages_tips_b_; }
                    else { row["Local_wages_tips_b_"] = DBNull.Value; }
                }
                if (keySet.Contains("Local_income_tax_b_"))
                {
                    if (data.Local_income_tax_b_.HasValue) { row["Local_income_tax_b_"] = data.Local_income_tax_b_; }
                    else { row["Local_income_tax_b_"] = DBNull.Value; }
                }
                if (keySet.Contains("Locality_name_b_"))
                {
                    row["Locality_name_b_"] = data.Locality_name_b_;
                }
                if (keySet.Contains("Kind_of_Payer_"))
                {
                    row["Kind_of_Payer_"] = data.Kind_of_Payer_;
                }
                if (keySet.Contains("Kind_of_Employer_"))
                {
                    row["Kind_of_Employer_"] = data.Kind_of_Employer_;
                }
                if (keySet.Contains("Terminating_Business_"))
                {
                    if (data.Terminating_Business_.HasValue) { row["Terminating_Business_"] = data.Terminating_Business_; }
                    else { row["Terminating_Business_"] = DBNull.Value; }
                }
                if (keySet.Contains("Other_amt_a_"))
                {
                    if (data.Other_amt_a_.HasValue) { row["Other_amt_a_"] = data.Other_amt_a_; }
                    else { row["Other_amt_a_"] = DBNull.Value; }
                }
                if (keySet.Contains("Other_amt_b_"))
                {
                    if (data.Other_amt_b_.HasValue) { row["Other_amt_b_"] = data.Other_amt_b_; }
                    else { row["Other_amt_b_"] = DBNull.Value; }
                }
                if (keySet.Contains("Other_amt_c_"))
                {
                    if (data.Other_amt_c_.HasValue) { row["Other_amt_c_"] = data.Other_amt_c_; }
                    else { row["Other_amt_c_"] = DBNull.Value; }
                }
                // The _12_code_ strings are written before the _12_amt_ amounts. They are
                // independent, so a code with an unset amount is sent as text plus NULL.
                if (keySet.Contains("_12_code_a_"))
                {
                    row["_12_code_a_"] = data._12_code_a_;
                }
                if (keySet.Contains("_12_code_b_"))
                {
                    row["_12_code_b_"] = data._12_code_b_;
                }
                if (keySet.Contains("_12_code_c_"))
                {
                    row["_12_code_c_"] = data._12_code_c_;
                }
                if (keySet.Contains("_12_code_d_"))
                {
                    row["_12_code_d_"] = data._12_code_d_;
                }
                if (keySet.Contains("_12_amt_a_"))
                {
                    if (data._12_amt_a_.HasValue) { row["_12_amt_a_"] = data._12_amt_a_; }
                    else { row["_12_amt_a_"] = DBNull.Value; }
                }
                if (keySet.Contains("_12_amt_b_"))
                {
                    if (data._12_amt_b_.HasValue) { row["_12_amt_b_"] = data._12_amt_b_; }
                    else { row["_12_amt_b_"] = DBNull.Value; }
                }
                if (keySet.Contains("_12_amt_c_"))
                {
                    if (data._12_amt_c_.HasValue) { row["_12_amt_c_"] = data._12_amt_c_; }
                    else { row["_12_amt_c_"] = DBNull.Value; }
                }
                if (keySet.Contains("_12_amt_d_"))
                {
                    if (data._12_amt_d_.HasValue) { row["_12_amt_d_"] = data._12_amt_d_; }
                    else { row["_12_amt_d_"] = DBNull.Value; }
                }
                if (keySet.Contains("StatePayers_state_a1_"))
                {
                    row["StatePayers_state_a1_"] = data.StatePayers_state_a1_;
                }
                if (keySet.Contains("StatePayers_state_b1_"))
                {
                    row["StatePayers_state_b1_"] = data.StatePayers_state_b1_;
                }
                if (keySet.Contains("Employers_state_ID_no_a_"))
                {
                    row["Employers_state_ID_no_a_"] = data.Employers_state_ID_no_a_;
                }
                if (keySet.Contains("Employers_state_ID_no_b_"))
                {
                    row["Employers_state_ID_no_b_"] = data.Employers_state_ID_no_b_;
                }
                if (keySet.Contains("State_filing_a_"))
                {
                    if (data.State_filing_a_.HasValue) { row["State_filing_a_"] = data.State_filing_a_; }
                    else { row["State_filing_a_"] = DBNull.Value; }
                }
                if (keySet.Contains("State_filing_b_"))
                {
                    if (data.State_filing_b_.HasValue) { row["State_filing_b_"] = data.State_filing_b_; }
                    else { row["State_filing_b_"] = DBNull.Value; }
                }
                if (keySet.Contains("Other_b_"))
                {
                    row["Other_b_"] = data.Other_b_;
                }
                if (keySet.Contains("Other_a_"))
                {
                    row["Other_a_"] = data.Other_a_;
                }
                if (keySet.Contains("Payer_email_"))
                {
                    row["Payer_email_"] = data.Payer_email_;
                }
                if (keySet.Contains("Recipient_email_"))
                {
                    row["Recipient_email_"] = data.Recipient_email_;
                }
                if (keySet.Contains("Recipient_phone_"))
                {
                    row["Recipient_phone_"] = data.Recipient_phone_;
                }
                if (keySet.Contains("Employers_contact_name_"))
                {
                    row["Employers_contact_name_"] = data.Employers_contact_name_;
                }
                if (keySet.Contains("TTOC_2_"))
                {
                    row["TTOC_2_"] = data.TTOC_2_;
                }
                if (keySet.Contains("TTOC_1_"))
                {
                    row["TTOC_1_"] = data.TTOC_1_;
                }
                if (keySet.Contains("Payers_phone_"))
                {
                    row["Payers_phone_"] = data.Payers_phone_;
                }
                // If the encrypt delegate or a property getter throws, the exception leaves this
                // method before the row is added, and no table is returned.
                dataTable.Rows.Add(row);
            }
            return dataTable;
        }

        private string GetInsertSql()
        {
            // Column names in the SQL come from fixed literals in this method. The metadata list
            // only decides which of them are included.
            var columnNames = GetTableParameterColumnNames("Forms2026", "W-2_tbl");
            {
                var columnNameSet = new HashSet<string>();
                // Check all columns returned to see if they should be ignored
                foreach (var c in columnNames) { columnNameSet.Add(c); }

                // The target table name is fixed, and only the column list varies with the
                // metadata.
                string insert = $"INSERT INTO [Forms2026].[W-2] (";
                // The select half starts with the parenthesis that closes the insert column list,
                // so joining the two halves gives valid syntax.
                string select = ") SELECT ";

                // All of these are required columns that all forms in all versions have
                insert += "[Id], ";
                // Id is always appended, so both halves end with at least one separator and the
                // trim at the end always removes a trailing comma and space.
                select += $"[Id], ";

                // Each block appends to both halves in the same step, which keeps the target
                // columns and the selected source columns aligned position by position.
                if (columnNameSet.Contains("Void_"))
                {
                    insert += "[Void_], ";
                    select += "[Void_], ";
                }
                // Both columns of the encrypted pair are inserted together, matching the
                // DataTable, which fills both of them.
                if (columnNameSet.Contains("Employee_social_number_"))
                {
                    insert += "[Employee_social_number_], ";
                    select += "[Employee_social_number_], ";
                    insert += "[Employee_social_number__enc], ";
                    select += "[Employee_social_number__enc], ";
                }
                if (columnNameSet.Contains("Wages_tips_other_"))
                {
                    insert += "[Wages_tips_other_], ";
                    select += "[Wages_tips_other_], ";
                }
                if (columnNameSet.Contains("Federal_tax_withheld_"))
                {
                    insert += "[Federal_tax_withheld_], ";
                    select += "[Federal_tax_withheld_], ";
                }
                if (columnNameSet.Contains("Employers_Name_"))
                {
                    insert += "[Employers_Name_], ";
                    select += "[Employers_Name_], ";
                }
                if (columnNameSet.Contains("Social_security_wages_"))
                {
                    insert += "[Social_security_wages_], ";
                    select += "[Social_security_wages_], ";
                }
                if (columnNameSet.Contains("Social_security_withheld_"))
                {
                    insert += "[Social_security_withheld_], ";
                    select += "[Social_security_withheld_], ";
                }
                if (columnNameSet.Contains("Employers_address_1_"))
                {
                    insert += "[Employers_address_1_], ";
                    select += "[Employers_address_1_], ";
                }
                if (columnNameSet.Contains("Employers_address_2_"))
                {
                    insert += "[Employers_address_2_], ";
                    select += "[Employers_address_2_], ";
                }
                if (columnNameSet.Contains("Medicare_wages_tips_"))
                {
                    insert += "[Medicare_wages_tips_], ";
                    select += "[Medicare_wages_tips_], ";
                }
                if (columnNameSet.Contains("Medicare_tax_withheld_"))
                {
                    insert += "[Medicare_tax_withheld_], ";
                    select += "[Medicare_tax_withheld_], ";
                }
                if (columnNameSet.Contains("Employers_city_"))
                {
                    insert += "[Employers_city_], ";
                    select += "[Employers_city_], ";
                }
                if (columnNameSet.Contains("Employers_state_"))
                {
                    insert += "[Employers_state_], ";
                    select += "[Employers_state_], ";
                }
                if (columnNameSet.Contains("Employers_country_code_"))
                {
                    insert += "[Employers_country_code_], ";
                    select += "[Employers_country_code_], ";
                }
                if (columnNameSet.Contains("Employers_ZIP_code_"))
                {
                    insert += "[Employers_ZIP_code_], ";
                    select += "[Employers_ZIP_code_], ";
                }
                if (columnNameSet.Contains("Social_security_tips_"))
                {
                    insert += "[Social_security_tips_], ";
                    select += "[Social_security_tips_], ";
                }
                if (columnNameSet.Contains("Allocated_tips_"))
                {
                    insert += "[Allocated_tips_], ";
                    select += "[Allocated_tips_], ";
                }
                if (columnNameSet.Contains("Dependent_care_benefits_"))
                {
                    insert += "[Dependent_care_benefits_], ";
                    select += "[Dependent_care_benefits_], ";
                }
                if (columnNameSet.Contains("Employees_initial_"))
                {
                    insert += "[Employees_initial_], ";
                    select += "[Employees_initial_], ";
                }
                if (columnNameSet.Contains("Employees_last_name_"))
                {
                    insert += "[Employees_last_name_], ";
                    select += "[Employees_last_name_], ";
                }
                if (columnNameSet.Contains("Control_number_"))
                {
                    insert += "[Control_number_], ";
                    select += "[Control_number_], ";
                }
                if (columnNameSet.Contains("Employees_first_name_"))
                {
                    insert += "[Employees_first_name_], ";
                    select += "[Employees_first_name_], ";
                }
                if (columnNameSet.Contains("Employees_suffix_"))
                {
                    insert += "[Employees_suffix_], ";
                    select += "[Employees_suffix_], ";
                }
                if (columnNameSet.Contains("Employer_ID_number_"))
                {
                    insert += "[Employer_ID_number_], ";
                    select += "[Employer_ID_number_], ";
                    insert += "[Employer_ID_number__enc], ";
                    select += "[Employer_ID_number__enc], ";
                }
                if (columnNameSet.Contains("Nonqualified_457_"))
                {
                    insert += "[Nonqualified_457_], ";
                    select += "[Nonqualified_457_], ";
                }
                if (columnNameSet.Contains("Employees_city_"))
                {
                    insert += "[Employees_city_], ";
                    select += "[Employees_city_], ";
                }
                if (columnNameSet.Contains("Employees_address_1_"))
                {
                    insert += "[Employees_address_1_], ";
                    select += "[Employees_address_1_], ";
                }
                if (columnNameSet.Contains("Statutory_employee_"))
                {
                    insert += "[Statutory_employee_], ";
                    select += "[Statutory_employee_], ";
                }
                if (columnNameSet.Contains("Retirement_plan_"))
                {
                    insert += "[Retirement_plan_], ";
                    select += "[Retirement_plan_], ";
                }
                if (columnNameSet.Contains("Thirdparty_sick_pay_"))
                {
                    insert += "[Thirdparty_sick_pay_], ";
                    select += "[Thirdparty_sick_pay_], ";
                }
                if (columnNameSet.Contains("Employees_address_2_"))
                {
                    insert += "[Employees_address_2_], ";
                    select += "[Employees_address_2_], ";
                }
                if (columnNameSet.Contains("Employees_state_"))
                {
                    insert += "[Employees_state_], ";
                    select += "[Employees_state_], ";
                }
                if (columnNameSet.Contains("Employees_country_"))
                {
                    insert += "[Employees_country_], ";
                    select += "[Employees_country_], ";
                }
                if (columnNameSet.Contains("Employees_ZIP_code_"))
                {
                    insert += "[Employees_ZIP_code_], ";
                    select += "[Employees_ZIP_code_], ";
                }
                if (columnNameSet.Contains("Other_c_"))
                {
                    insert += "[Other_c_], ";
                    select += "[Other_c_], ";
                }
                if (columnNameSet.Contains("State_wages_tips_a_"))
                {
                    insert += "[State_wages_tips_a_], ";
                    select += "[State_wages_tips_a_], ";
                }
                if (columnNameSet.Contains("State_income_tax_a_"))
                {
                    insert += "[State_income_tax_a_], ";
                    select += "[State_income_tax_a_], ";
                }
                if (columnNameSet.Contains("Local_wages_tips_a_"))
                {
                    insert += "[Local_wages_tips_a_], ";
                    select += "[Local_wages_tips_a_], ";
                }
                if (columnNameSet.Contains("Local_income_tax_a_"))
                {
                    insert += "[Local_income_tax_a_], ";
                    select += "[Local_income_tax_a_], ";
                }
                if (columnNameSet.Contains("Locality_name_a_"))
                {
                    insert += "[Locality_name_a_], ";
                    select += "[Locality_name_a_], ";
                }
                if (columnNameSet.Contains("State_wages_tips_b_"))
                {
                    insert += "[State_wages_tips_b_], ";
                    select += "[State_wages_tips_b_], ";
                }
                if (columnNameSet.Contains("State_income_tax_b_"))
                {
                    insert += "[State_income_tax_b_], ";
                    select += "[State_income_tax_b_], ";
                }
                if (columnNameSet.Contains("Local_wages_tips_b_"))
                {
                    insert += "[Local_wages_tips_b_], ";
                    select += "[Local_wages_tips_b_], ";
                }
                if (columnNameSet.Contains("Local_income_tax_b_"))
                {
                    insert += "[Local_income_tax_b_], ";
                    select += "[Local_income_tax_b_], ";
                }
                if (columnNameSet.Contains("Locality_name_b_"))
                {
                    insert += "[Locality_name_b_], ";
                    select += "[Locality_name_b_], ";
                }
                if (columnNameSet.Contains("Kind_of_Payer_"))
                {
                    insert += "[Kind_of_Payer_], ";
                    select += "[Kind_of_Payer_], ";
                }
                if (columnNameSet.Contains("Kind_of_Employer_"))
                {
                    insert += "[Kind_of_Employer_], ";
                    select += "[Kind_of_Employer_], ";
                }
                if (columnNameSet.Contains("Terminating_Business_"))
                {
                    insert += "[Terminating_Business_], ";
                    select += "[Terminating_Business_], ";
                }
                if (columnNameSet.Contains("Other_amt_a_"))
                {
                    insert += "[Other_amt_a_], ";
                    select += "[Other_amt_a_], ";
                }
                if (columnNameSet.Contains("Other_amt_b_"))
                {
                    insert += "[Other_amt_b_], ";
                    select += "[Other_amt_b_], ";
                }
                if (columnNameSet.Contains("Other_amt_c_"))
                {
                    insert += "[Other_amt_c_], ";
                    select += "[Other_amt_c_], ";
                }
                if (columnNameSet.Contains("_12_code_a_"))
                {
                    insert += "[_12_code_a_], ";
                    select += "[_12_code_a_], ";
                }
                if (columnNameSet.Contains("_12_code_b_"))
                {
                    insert += "[_12_code_b_], ";
                    select += "[_12_code_b_], ";
                }
                if (columnNameSet.Contains("_12_code_c_"))
                {
                    insert += "[_12_code_c_], ";
                    select += "[_12_code_c_], ";
                }
                if (columnNameSet.Contains("_12_code_d_"))
                {
                    insert += "[_12_code_d_], ";
                    select += "[_12_code_d_], ";
                }
                if (columnNameSet.Contains("_12_amt_a_"))
                {
                    insert += "[_12_amt_a_], ";
                    select += "[_12_amt_a_], ";
                }
                if (columnNameSet.Contains("_12_amt_b_"))
                {
                    insert += "[_12_amt_b_], ";
                    select += "[_12_amt_b_], ";
                }
                if (columnNameSet.Contains("_12_amt_c_"))
                {
                    insert += "[_12_amt_c_], ";
                    select += "[_12_amt_c_], ";
                }
                if (columnNameSet.Contains("_12_amt_d_"))
                {
                    insert += "[_12_amt_d_], ";
                    select += "[_12_amt_d_], ";
                }
                if (columnNameSet.Contains("StatePayers_state_a1_"))
                {
                    insert += "[StatePayers_state_a1_], ";
                    select += "[StatePayers_state_a1_], ";
                }
                if (columnNameSet.Contains("StatePayers_state_b1_"))
                {
                    insert += "[StatePayers_state_b1_], ";
                    select += "[StatePayers_state_b1_], ";
                }
                if (columnNameSet.Contains("Employers_state_ID_no_a_"))
                {
                    insert += "[Employers_state_ID_no_a_], ";
                    select += "[Employers_state_ID_no_a_], ";
                }
                if (columnNameSet.Contains("Employers_state_ID_no_b_"))
                {
                    insert += "[Employers_state_ID_no_b_], ";
                    select += "[Employers_state_ID_no_b_], ";
                }
                if (columnNameSet.Contains("State_filing_a_"))
                {
                    insert += "[State_filing_a_], ";
                    select += "[State_filing_a_], ";
                }
                if (columnNameSet.Contains("State_filing_b_"))
                {
                    insert += "[State_filing_b_], ";
                    select += "[State_filing_b_], ";
                }
                if (columnNameSet.Contains("Other_b_"))
                {
                    insert += "[Other_b_], ";
                    select += "[Other_b_], ";
                }
                if (columnNameSet.Contains("Other_a_"))
                {
                    insert += "[Other_a_], ";
                    select += "[Other_a_], ";
                }
                if (columnNameSet.Contains("Payer_email_"))
                {
                    insert += "[Payer_email_], ";
                    select += "[Payer_email_], ";
                }
                if (columnNameSet.Contains("Recipient_email_"))
                {
                    insert += "[Recipient_email_], ";
                    select += "[Recipient_email_], ";
                }
                if (columnNameSet.Contains("Recipient_phone_"))
                {
                    insert += "[Recipient_phone_], ";
                    select += "[Recipient_phone_], ";
                }
                if (columnNameSet.Contains("Employers_contact_name_"))
                {
                    insert += "[Employers_contact_name_], ";
                    select += "[Employers_contact_name_], ";
                }
                if (columnNameSet.Contains("TTOC_2_"))
                {
                    insert += "[TTOC_2_], ";
                    select += "[TTOC_2_], ";
                }
                if (columnNameSet.Contains("TTOC_1_"))
                {
                    insert += "[TTOC_1_], ";
                    select += "[TTOC_1_], ";
                }
                if (columnNameSet.Contains("Payers_phone_"))
                {
                    insert += "[Payers_phone_], ";
                    select += "[Payers_phone_], ";
                }

                // Removes the trailing comma and space, and the next line does the same for the
                // select half.
                insert = insert.Substring(0, insert.Length - 2);
                select = select.Substring(0, select.Length - 2);
                // Columns are taken from @rows by name, so their order in the table type need not
                // match the INSERT list.
                string sql = $"{insert}{select} FROM @rows";
                return sql;
            }
        }

        private string GetUpdateSql()
        {
            // Reads the same cached column list as the DataTable builder, so every assigned column
            // also exists in @rows.
            var columnNames = GetTableParameterColumnNames("Forms2026", "W-2_tbl");
            {
                var columnNameSet = new HashSet<string>();
                // Check all columns returned to see if they should be ignored
                foreach (var c in columnNames) { columnNameSet.Add(c); }

                // Unlike the insert builder, nothing is appended unconditionally here. At least
                // one listed column must be declared for the final trim to remove a separator
                // rather than part of the SET keyword.
                string update = "UPDATE a SET ";
                // Alias a is the stored table and b the parameter rows. The join limits the update
                // to stored rows whose Id appears in @rows.
                string from = " FROM [Forms2026].[W-2] a INNER JOIN @rows b ";
                string on = $"ON a.[Id] = b.Id";

                // Void_ is overwritten like any other column, so an Update with Void_ unset sends
                // NULL and clears a stored flag.
                if (columnNameSet.Contains("Void_"))
                {
                    update += "a.[Void_] = b.[Void_], ";
                }
                // Both columns of the encrypted pair are assigned, so switching encryption on or
                // off between writes replaces the old form completely.
                if (columnNameSet.Contains("Employee_social_number_"))
                {
                    update += "a.[Employee_social_number_] = b.[Employee_social_number_], ";
                    update += "a.[Employee_social_number__enc] = b.[Employee_social_number__enc], ";
                }
                if (columnNameSet.Contains("Wages_tips_other_"))
                {
                    update += "a.[Wages_tips_other_] = b.[Wages_tips_other_], ";
                }
                if (columnNameSet.Contains("Federal_tax_withheld_"))
                {
                    update += "a.[Federal_tax_withheld_] = b.[Federal_tax_withheld_], ";
                }
                if (columnNameSet.Contains("Employers_Name_"))
                {
                    update += "a.[Employers_Name_] = b.[Employers_Name_], ";
                }
                if (columnNameSet.Contains("Social_security_wages_"))
                {
                    update += "a.[Social_security_wages_] = b.[Social_security_wages_], ";
                }
                if (columnNameSet.Contains("Social_security_withheld_"))
                {
                    update += "a.[Social_security_withheld_] = b.[Social_security_withheld_], ";
                }
                if (columnNameSet.Contains("Employers_address_1_"))
                {
                    update += "a.[Employers_address_1_] = b.[Employers_address_1_], ";
                }
                if (columnNameSet.Contains("Employers_address_2_"))
                {
                    update += "a.[Employers_address_2_] = b.[Employers_address_2_], ";
                }
                if (columnNameSet.Contains("Medicare_wages_tips_"))
                {
                    update += "a.[Medicare_wages_tips_] = b.[Medicare_wages_tips_], ";
                }
                if (columnNameSet.Contains("Medicare_tax_withheld_"))
                {
                    update += "a.[Medicare_tax_withheld_] = b.[Medicare_tax_withheld_], ";
                }
                if (columnNameSet.Contains("Employers_city_"))
                {
                    update += "a.[Employers_city_] = b.[Employers_city_], ";
                }
                if (columnNameSet.Contains("Employers_state_"))
                {
                    update += "a.[Employers_state_] = b.[Employers_state_], ";
                }
                if (columnNameSet.Contains("Employers_country_code_"))
                {
                    update += "a.[Employers_country_code_] = b.[Employers_country_code_], ";
                }
                if (columnNameSet.Contains("Employers_ZIP_code_"))
                {
                    update += "a.[Employers_ZIP_code_] = b.[Employers_ZIP_code_], ";
                }
                if (columnNameSet.Contains("Social_security_tips_"))
                {
                    update += "a.[Social_security_tips_] = b.[Social_security_tips_], ";
                }
                if (columnNameSet.Contains("Allocated_tips_"))
                {
                    update += "a.[Allocated_tips_] = b.[Allocated_tips_], ";
                }
                if (columnNameSet.Contains("Dependent_care_benefits_"))
                {
                    update += "a.[Dependent_care_benefits_] = b.[Dependent_care_benefits_], ";
                }
                if (columnNameSet.Contains("Employees_initial_"))
                {
                    update += "a.[Employees_initial_] = b.[Employees_initial_], ";
                }
                if (columnNameSet.Contains("Employees_last_name_"))
                {
                    update += "a.[Employees_last_name_] = b.[Employees_last_name_], ";
                }
                if (columnNameSet.Contains("Control_number_"))
                {
                    update += "a.[Control_number_] = b.[Control_number_], ";
                }
                if (columnNameSet.Contains("Employees_first_name_"))
                {
                    update += "a.[Employees_first_name_] = b.[Employees_first_name_], ";
                }
                if (columnNameSet.Contains("Employees_suffix_"))
                {
                    update += "a.[Employees_suffix_] = b.[Employees_suffix_], ";
                }
                // For the employer pair too, the stored form always matches the encrypt setting in
                // force at the latest Update.
                if (columnNameSet.Contains("Employer_ID_number_"))
                {
                    update += "a.[Employer_ID_number_] = b.[Employer_ID_number_], ";
                    update += "a.[Employer_ID_number__enc] = b.[Employer_ID_number__enc], ";
                }
                if (columnNameSet.Contains("Nonqualified_457_"))
                {
                    update += "a.[Nonqualified_457_] = b.[Nonqualified_457_], ";
                }
                if (columnNameSet.Contains("Employees_city_"))
                {
                    update += "a.[Employees_city_] = b.[Employees_city_], ";
                }
                if (columnNameSet.Contains("Employees_address_1_"))
                {
                    update += "a.[Employees_address_1_] = b.[Employees_address_1_], ";
                }
                if (columnNameSet.Contains("Statutory_employee_"))
                {
                    update += "a.[Statutory_employee_] = b.[Statutory_employee_], ";
                }
                if (columnNameSet.Contains("Retirement_plan_"))
                {
                    update += "a.[Retirement_plan_] = b.[Retirement_plan_], ";
                }
                if (columnNameSet.Contains("Thirdparty_sick_pay_"))
                {
                    update += "a.[Thirdparty_sick_pay_] = b.[Thirdparty_sick_pay_], ";
                }
                if (columnNameSet.Contains("Employees_address_2_"))
                {
                    update += "a.[Employees_address_2_] = b.[Employees_address_2_], ";
                }
                if (columnNameSet.Contains("Employees_state_"))
                {
                    update += "a.[Employees_state_] = b.[Employees_state_], ";
                }
                if (columnNameSet.Contains("Employees_country_"))
                {
                    update += "a.[Employees_country_] = b.[Employees_country_], ";
                }
                if (columnNameSet.Contains("Employees_ZIP_code_"))
                {
                    update += "a.[Employees_ZIP_code_] = b.[Employees_ZIP_code_], ";
                }
                if (columnNameSet.Contains("Other_c_"))
                {
                    update += "a.[Other_c_] = b.[Other_c_], ";
                }
                if (columnNameSet.Contains("State_wages_tips_a_"))
                {
                    update += "a.[State_wages_tips_a_] = b.[State_wages_tips_a_], ";
                }
                if (columnNameSet.Contains("State_income_tax_a_"))
                {
                    update += "a.[State_income_tax_a_] = b.[State_income_tax_a_], ";
                }
                if (columnNameSet.Contains("Local_wages_tips_a_"))
                {
                    update += "a.[Local_wages_tips_a_] = b.[Local_wages_tips_a_], ";
                }
                if (columnNameSet.Contains("Local_income_tax_a_"))
                {
                    update += "a.[Local_income_tax_a_] = b.[Local_income_tax_a_], ";
                }
                if (columnNameSet.Contains("Locality_name_a_"))
                {
                    update += "a.[Locality_name_a_] = b.[Locality_name_a_], ";
                }
                if (columnNameSet.Contains("State_wages_tips_b_"))
                {
                    update += "a.[State_wages_tips_b_] = b.[State_wages_tips_b_], ";
                }
                if (columnNameSet.Contains("State_income_tax_b_"))
                {
                    update += "a.[State_income_tax_b_] = b.[State_income_tax_b_], ";
                }
                if (columnNameSet.Contains("Local_wages_tips_b_"))
                {
                    update += "a.[Local_wages_tips_b_] = b.[Local_wages_tips_b_], ";
                }
                if (columnNameSet.Contains("Local_income_tax_b_"))
                {
                    update += "a.[Local_income_tax_b_] = b.[Local_income_tax_b_], ";
                }
                if (columnNameSet.Contains("Locality_name_b_"))
                {
                    update += "a.[Locality_name_b_] = b.[Locality_name_b_], ";
                }
                if (columnNameSet.Contains("Kind_of_Payer_"))
                {
                    update += "a.[Kind_of_Payer_] = b.[Kind_of_Payer_], ";
                }
                if (columnNameSet.Contains("Kind_of_Employer_"))
                {
                    update += "a.[Kind_of_Employer_] = b.[Kind_of_Employer_], ";
                }
                if (columnNameSet.Contains("Terminating_Business_"))
                {
                    update += "a.[Terminating_Business_] = b.[Terminating_Business_], ";
                }
                if (columnNameSet.Contains("Other_amt_a_"))
                {
                    update += "a.[Other_amt_a_] = b.[Other_amt_a_], ";
                }
                if (columnNameSet.Contains("Other_amt_b_"))
                {
                    update += "a.[Other_amt_b_] = b.[Other_amt_b_], ";
                }
                if (columnNameSet.Contains("Other_amt_c_"))
                {
                    update += "a.[Other_amt_c_] = b.[Other_amt_c_], ";
                }
                if (columnNameSet.Contains("_12_code_a_"))
                {
                    update += "a.[_12_code_a_] = b.[_12_code_a_], ";
                }
                if (columnNameSet.Contains("_12_code_b_"))
                {
                    update += "a.[_12_code_b_] = b.[_12_code_b_], ";
                }
                if (columnNameSet.Contains("_12_code_c_"))
                {
                    update += "a.[_12_code_c_] = b.[_12_code_c_], ";
                }
                if (columnNameSet.Contains("_12_code_d_"))
                {
                    update += "a.[_12_code_d_] = b.[_12_code_d_], ";
                }
                if (columnNameSet.Contains("_12_amt_a_"))
                {
                    update += "a.[_12_amt_a_] = b.[_12_amt_a_], ";
                }
                if (columnNameSet.Contains("_12_amt_b_"))
                {
                    update += "a.[_12_amt_b_] = b.[_12_amt_b_], ";
                }
                if (columnNameSet.Contains("_12_amt_c_"))
                {
                    update += "a.[_12_amt_c_] = b.[_12_amt_c_], ";
                }
                if (columnNameSet.Contains("_12_amt_d_"))
                {
                    update += "a.[_12_amt_d_] = b.[_12_amt_d_], ";
                }
                if (columnNameSet.Contains("StatePayers_state_a1_"))
                {
                    update += "a.[StatePayers_state_a1_] = b.[StatePayers_state_a1_], ";
                }
                if (columnNameSet.Contains("StatePayers_state_b1_"))
                {
                    update += "a.[StatePayers_state_b1_] = b.[StatePayers_state_b1_], ";
                }
                if (columnNameSet.Contains("Employers_state_ID_no_a_"))
                {
                    update += "a.[Employers_state_ID_no_a_] = b.[Employers_state_ID_no_a_], ";
                }
                if (columnNameSet.Contains("Employers_state_ID_no_b_"))
                {
                    update += "a.[Employers_state_ID_no_b_] = b.[Employers_state_ID_no_b_], ";
                }
                if (columnNameSet.Contains("State_filing_a_"))
                {
                    update += "a.[State_filing_a_] = b.[State_filing_a_], ";
                }
                if (columnNameSet.Contains("State_filing_b_"))
                {
                    update += "a.[State_filing_b_] = b.[State_filing_b_], ";
                }
                if (columnNameSet.Contains("Other_b_"))
                {
                    update += "a.[Other_b_] = b.[Other_b_], ";
                }
                if (columnNameSet.Contains("Other_a_"))
                {
                    update += "a.[Other_a_] = b.[Other_a_], ";
                }
                if (columnNameSet.Contains("Payer_email_"))
                {
                    update += "a.[Payer_email_] = b.[Payer_email_], ";
                }
                if (columnNameSet.Contains("Recipient_email_"))
                {
                    update += "a.[Recipient_email_] = b.[Recipient_email_], ";
                }
                if (columnNameSet.Contains("Recipient_phone_"))
                {
                    update += "a.[Recipient_phone_] = b.[Recipient_phone_], ";
                }
                if (columnNameSet.Contains("Employers_contact_name_"))
                {
                    update += "a.[Employers_contact_name_] = b.[Employers_contact_name_], ";
                }
                if (columnNameSet.Contains("TTOC_2_"))
                {
                    update += "a.[TTOC_2_] = b.[TTOC_2_], ";
                }
                if (columnNameSet.Contains("TTOC_1_"))
                {
                    update += "a.[TTOC_1_] = b.[TTOC_1_], ";
                }
                if (columnNameSet.Contains("Payers_phone_"))
                {
                    update += "a.[Payers_phone_] = b.[Payers_phone_], ";
                }

                // Trims the trailing separator before the FROM and ON clauses are appended.
                update = update.Substring(0, update.Length - 2);
                // Duplicate Ids never reach this join, because Update builds the Id map first and
                // ToDictionary rejects them.
                string sql = $"{update}{from}{on}";
                return sql;
            }
        }

        private string GetSelectSql()
        {
            var columnNames = GetTableParameterColumnNames("Forms2026", "W-2_tbl");
            {
                var columnNameSet = new HashSet<string>();
                // Check all columns returned to see if they should be ignored
                foreach (var c in columnNames) { columnNameSet.Add(c); }

                // a.[Id] leads every result row because FindDataObjectUsingDataRow needs it to
                // find the target object. It also makes the trailing trim safe even when no other
                // column is declared.
                string select = "SELECT a.[Id], ";
                // The inner join returns only stored rows whose Id is present in @rows, so unknown
                // Ids produce no row and no error.
                string from = " FROM [Forms2026].[W-2] a INNER JOIN @rows b ";
                string on = $"ON a.[Id] = b.Id";

                if (columnNameSet.Contains("Void_"))
                {
                    select += "a.[Void_], ";
                }
                // Both columns of each encrypted pair are selected, since the reader may need
                // either one depending on which is blank.
                if (columnNameSet.Contains("Employee_social_number_"))
                {
                    select += "a.[Employee_social_number_], ";
                    select += "a.[Employee_social_number__enc], ";
                }
                if (columnNameSet.Contains("Wages_tips_other_"))
                {
                    select += "a.[Wages_tips_other_], ";
                }
                if (columnNameSet.Contains("Federal_tax_withheld_"))
                {
                    select += "a.[Federal_tax_withheld_], ";
                }
                if (columnNameSet.Contains("Employers_Name_"))
                {
                    select += "a.[Employers_Name_], ";
                }
                if (columnNameSet.Contains("Social_security_wages_"))
                {
                    select += "a.[Social_security_wages_], ";
                }
                if (columnNameSet.Contains("Social_security_withheld_"))
                {
                    select += "a.[Social_security_withheld_], ";
                }
                if (columnNameSet.Contains("Employers_address_1_"))
                {
                    select += "a.[Employers_address_1_], ";
                }
                if (columnNameSet.Contains("Employers_address_2_"))
                {
                    select += "a.[Employers_address_2_], ";
                }
                if (columnNameSet.Contains("Medicare_wages_tips_"))
                {
                    select += "a.[Medicare_wages_tips_], ";
                }
                if (columnNameSet.Contains("Medicare_tax_withheld_"))
                {
                    select += "a.[Medicare_tax_withheld_], ";
                }
                if (columnNameSet.Contains("Employers_city_"))
                {
                    select += "a.[Employers_city_], ";
                }
                if (columnNameSet.Contains("Employers_state_"))
                {
                    select += "a.[Employers_state_], ";
                }
                if (columnNameSet.Contains("Employers_country_code_"))
                {
                    select += "a.[Employers_country_code_], ";
                }
                if (columnNameSet.Contains("Employers_ZIP_code_"))
                {
                    select += "a.[Employers_ZIP_code_], ";
                }
                if (columnNameSet.Contains("Social_security_tips_"))
                {
                    select += "a.[Social_security_tips_], ";
                }
                if (columnNameSet.Contains("Allocated_tips_"))
                {
                    select += "a.[Allocated_tips_], ";
                }
                if (columnNameSet.Contains("Dependent_care_benefits_"))
                {
                    select += "a.[Dependent_care_benefits_], ";
                }
                if (columnNameSet.Contains("Employees_initial_"))
                {
                    select += "a.[Employees_initial_], ";
                }
                if (columnNameSet.Contains("Employees_last_name_"))
                {
                    select += "a.[Employees_last_name_], ";
                }
                if (columnNameSet.Contains("Control_number_"))
                {
                    select += "a.[Control_number_], ";
                }
                if (columnNameSet.Contains("Employees_first_name_"))
                {
                    select += "a.[Employees_first_name_], ";
                }
                if (columnNameSet.Contains("Employees_suffix_"))
                {
                    select += "a.[Employees_suffix_], ";
                }
                // The employer pair is selected together for the same reason as the employee pair.
                if (columnNameSet.Contains("Employer_ID_number_"))
                {
                    select += "a.[Employer_ID_number_], ";
                    select += "a.[Employer_ID_number__enc], ";
                }
                if (columnNameSet.Contains("Nonqualified_457_"))
                {
                    select += "a.[Nonqualified_457_], ";
                }
                if (columnNameSet.Contains("Employees_city_"))
                {
                    select += "a.[Employees_city_], ";
                }
                if (columnNameSet.Contains("Employees_address_1_"))
                {
                    select += "a.[Employees_address_1_], ";
                }
                if (columnNameSet.Contains("Statutory_employee_"))
                {
                    select += "a.[Statutory_employee_], ";
                }
                if (columnNameSet.Contains("Retirement_plan_"))
                {
                    select += "a.[Retirement_plan_], ";
                }
                if (columnNameSet.Contains("Thirdparty_sick_pay_"))
                {
                    select += "a.[Thirdparty_sick_pay_], ";
                }
                if (columnNameSet.Contains("Employees_address_2_"))
                {
                    select += "a.[Employees_address_2_], ";
                }
                if (columnNameSet.Contains("Employees_state_"))
                {
                    select += "a.[Employees_state_], ";
                }
                if (columnNameSet.Contains("Employees_country_"))
                {
                    select += "a.[Employees_country_], ";
                }
                if (columnNameSet.Contains("Employees_ZIP_code_"))
                {
                    select += "a.[Employees_ZIP_code_], ";
                }
                if (columnNameSet.Contains("Other_c_"))
                {
                    select += "a.[Other_c_], ";
                }
                if (columnNameSet.Contains("State_wages_tips_a_"))
                {
                    select += "a.[State_wages_tips_a_], ";
                }
                if (columnNameSet.Contains("State_income_tax_a_"))
                {
                    select += "a.[State_income_tax_a_], ";
                }
                if (columnNameSet.Contains("Local_wages_tips_a_"))
                {
                    select += "a.[Local_wages_tips_a_], ";
                }
                if (columnNameSet.Contains("Local_income_tax_a_"))
                {
                    select += "a.[Local_income_tax_a_], ";
                }
                if (columnNameSet.Contains("Locality_name_a_"))
                {
                    select += "a.[Locality_name_a_], ";
                }
                if (columnNameSet.Contains("State_wages_tips_b_"))
                {
                    select += "a.[State_wages_tips_b_], ";
                }
                if (columnNameSet.Contains("State_income_tax_b_"))
                {
                    select += "a.[State_income_tax_b_], ";
                }
                if (columnNameSet.Contains("Local_wages_tips_b_"))
                {
                    select += "a.[Local_wages_tips_b_], ";
                }
                if (columnNameSet.Contains("Local_income_tax_b_"))
                {
                    select += "a.[Local_income_tax_b_], ";
                }
                if (columnNameSet.Contains("Locality_name_b_"))
                {
                    select += "a.[Locality_name_b_], ";
                }
                if (columnNameSet.Contains("Kind_of_Payer_"))
                {
                    select += "a.[Kind_of_Payer_], ";
                }
                if (columnNameSet.Contains("Kind_of_Employer_"))
                {
                    select += "a.[Kind_of_Employer_], ";
                }
                if (columnNameSet.Contains("Terminating_Business_"))
                {
                    select += "a.[Terminating_Business_], ";
                }
                if (columnNameSet.Contains("Other_amt_a_"))
                {
                    select += "a.[Other_amt_a_], ";
                }
                if (columnNameSet.Contains("Other_amt_b_"))
                {
                    select += "a.[Other_amt_b_], ";
                }
                if (columnNameSet.Contains("Other_amt_c_"))
                {
                    select += "a.[Other_amt_c_], ";
                }
                if (columnNameSet.Contains("_12_code_a_"))
                {
                    select += "a.[_12_code_a_], ";
                }
                if (columnNameSet.Contains("_12_code_b_"))
                {
                    select += "a.[_12_code_b_], ";
                }
                if (columnNameSet.Contains("_12_code_c_"))
                {
                    select += "a.[_12_code_c_], ";
                }
                if (columnNameSet.Contains("_12_code_d_"))
                {
                    select += "a.[_12_code_d_], ";
                }
                if (columnNameSet.Contains("_12_amt_a_"))
                {
                    select += "a.[_12_amt_a_], ";
                }
                if (columnNameSet.Contains("_12_amt_b_"))
                {
                    select += "a.[_12_amt_b_], ";
                }
                if (columnNameSet.Contains("_12_amt_c_"))
                {
                    select += "a.[_12_amt_c_], ";
                }
                if (columnNameSet.Contains("_12_amt_d_"))
                {
                    select += "a.[_12_amt_d_], ";
                }
                if (columnNameSet.Contains("StatePayers_state_a1_"))
                {
                    select += "a.[StatePayers_state_a1_], ";
                }
                if (columnNameSet.Contains("StatePayers_state_b1_"))
                {
                    select += "a.[StatePayers_state_b1_], ";
                }
                if (columnNameSet.Contains("Employers_state_ID_no_a_"))
                {
                    select += "a.[Employers_state_ID_no_a_], ";
                }
                if (columnNameSet.Contains("Employers_state_ID_no_b_"))
                {
                    select += "a.[Employers_state_ID_no_b_], ";
                }
                if (columnNameSet.Contains("State_filing_a_"))
                {
                    select += "a.[State_filing_a_], ";
                }
                if (columnNameSet.Contains("State_filing_b_"))
                {
                    select += "a.[State_filing_b_], ";
                }
                if (columnNameSet.Contains("Other_b_"))
                {
                    select += "a.[Other_b_], ";
                }
                if (columnNameSet.Contains("Other_a_"))
                {
                    select += "a.[Other_a_], ";
                }
                if (columnNameSet.Contains("Payer_email_"))
                {
                    select += "a.[Payer_email_], ";
                }
                if (columnNameSet.Contains("Recipient_email_"))
                {
                    select += "a.[Recipient_email_], ";
                }
                if (columnNameSet.Contains("Recipient_phone_"))
                {
                    select += "a.[Recipient_phone_], ";
                }
                if (columnNameSet.Contains("Employers_contact_name_"))
                {
                    select += "a.[Employers_contact_name_], ";
                }
                if (columnNameSet.Contains("TTOC_2_"))
                {
                    select += "a.[TTOC_2_], ";
                }
                if (columnNameSet.Contains("TTOC_1_"))
                {
                    select += "a.[TTOC_1_], ";
                }
                if (columnNameSet.Contains("Payers_phone_"))
                {
                    select += "a.[Payers_phone_], ";
                }

                // Removes the final comma and space. When only Void_ is declared besides Id, the
                // result is SELECT a.[Id], a.[Void_] FROM [Forms2026].[W-2] a INNER JOIN @rows b
                // ON a.[Id] = b.Id.
                select = select.Substring(0, select.Length - 2);
                string sql = $"{select}{from}{on}";
                return sql;
            }
        }

        private string GetDeleteSql()
        {
            string delete = "DELETE a ";
            string from = "FROM [Forms2026].[W-2] a INNER JOIN @rows b ";
            string on = $"ON a.[Id] = b.Id";
            string sql = $"{delete}{from}{on}";
            return sql;
        }

        private delegate void SetSqlParameters(SqlParameterCollection parameters, IW_2 data);

        /// <summary>
        /// Static, so one cached list is shared by every instance in the process. Once filled, it
        /// is never refreshed, so a change to the table type is seen only by a new process.
        /// </summary>
        static List<string> _tableColumnNames = new List<string>();

        /// <summary>
        /// Gets the Sql Server column names of the table parameter type.
        /// This is used to correctly accommodate different database versions where certain columns might be missing.
        /// </summary>
        /// <param name="schemaName"></param>
        /// <param name="tableTypeName"></param>
        /// <returns></returns>
        public List<string> GetTableParameterColumnNames(string schemaName, string tableTypeName)
        {
            // Static cache since single-threaded
            if (_tableColumnNames.Count > 0)
            {
                // Returned whatever schemaName and tableTypeName are passed. The cache holds only
                // while every call asks about the same type, as all calls in this class do with
                // Forms2026 and W-2_tbl.
                return _tableColumnNames;
            }

            // Unlike the operations, this public method does not run CheckConnection, so calling
            // it before SetConnection throws NullReferenceException here.
            if (_connection.State == ConnectionState.Closed) { _connection.Open(); }

            List<string> columnNames = new List<string>();
            // Reads the column names of the user-defined table type from the catalog views,
            // ordered by column_id so the list follows the type's declared order. That order lets
            // the DataTable line up with the structured parameter by position.
            string sql = @"SELECT c.name AS ColumnName
                FROM sys.table_types tt
                	INNER JOIN sys.columns c ON c.object_id = tt.type_table_object_id
                	INNER JOIN sys.schemas s ON tt.schema_id=s.schema_id
                WHERE tt.name=@tableTypeName
                	AND s.name=@schemaName
                	ORDER BY tt.name, c.column_id";

            using (var command = new SqlCommand())
            {
                // The metadata query joins the caller's transaction as well, since commands on a
                // connection with a pending transaction must carry it.
                if (_transaction != null) { command.Transaction = _transaction; }
                command.Connection = _connection;
                command.CommandType = CommandType.Text;
                command.CommandText = sql;
                // AddWithValue sends both names as string parameters, so neither is pasted into
                // the SQL text.
                command.Parameters.AddWithValue("tableTypeName", tableTypeName);
                command.Parameters.AddWithValue("schemaName", schemaName);


                // Fill loads all column names in one round trip and leaves the connection open,
                // since it was already open.
                using (SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    DataSet dataSet = new DataSet();
                    adapter.Fill(dataSet);
                    var dataTable = dataSet.Tables[0];
                    foreach (DataRow row in dataTable.Rows)
                    {
                        columnNames.Add(row["ColumnName"].ToString());
                    }
                }

                // An empty result leaves the cache empty, so a missing or misnamed type is queried
                // again on every call. Each operation then throws at the unconditional Id
                // assignment in GetDataIntoTableValue.
                _tableColumnNames = columnNames;
                // Callers receive the cached list itself, not a copy, so they must not modify it
                // because every instance reads the same object.
                return columnNames;
            }
        }
    }
}
