/*
 * Round-trips W-2 forms through W_2_DatabaseOperations against the TDS server the fixture starts
 * from the W-2 SQL script. It checks insert, select, update, delete, encryption of the
 * identification numbers, a duplicate-key failure and a large insert. One server is shared by all
 * tests of the class, so each test keeps to its own id range: 101–102, 201–202, 301–302 and
 * 10000–10999. Each call gets a fresh operations object and connection, and reads fill blank W_2
 * objects in place. Full and AssertSame walk every IW_2 property, so no stored column goes
 * unchecked.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using FireFormData.Forms2026;
using FireFormInterfaces;
using FireFormInterfaces.Forms2026;
using SqlServerStandIn;
using Xunit;

namespace FireForm.Tests
{
    /// <summary>The SQL Server stand-in, started in-process on a free loopback port for the tests of a class.</summary>
    public sealed class SqlServerFixture : IDisposable
    {
        /// <summary>
        /// Built from the repository's W-2 SQL script; xUnit makes one fixture per test class and
        /// disposes it after the class's last test.
        /// </summary>
        public TdsServer Server { get; } = new TdsServer(Repository.File("src/FireFormData/Forms2026/W_2.sql"));

        public SqlServerFixture() => Server.Start();

        /// <summary>
        /// Encrypt=false keeps SqlClient from asking the server for TLS.
        /// </summary>
        public string ConnectionString => $"Server=127.0.0.1,{Server.Port};User ID=sa;Password=x;Encrypt=false";

        public void Dispose() => Server.Dispose();
    }

    public class DatabaseTests : IClassFixture<SqlServerFixture>
    {
        /// <summary>
        /// Hands the operations an unopened SqlConnection and no transaction for them to join;
        /// Operations() builds a new one for every call.
        /// </summary>
        private class TestConnection : IDatabaseConnection
        {
            public SqlConnection Connection { get; set; }
            public SqlTransaction Transaction => null;
        }

        private readonly SqlServerFixture _sql;

        public DatabaseTests(SqlServerFixture sql) => _sql = sql;

        /// <summary>A data operations object on a connection of its own, as the host sets it up.</summary>
        private W_2_DatabaseOperations Operations()
        {
            var operations = new W_2_DatabaseOperations();
            operations.SetConnection(new TestConnection { Connection = new SqlConnection(_sql.ConnectionString) });
            return operations;
        }

        /// <summary>
        /// Taken from the IW_2 interface, so only its properties count as stored columns here.
        /// </summary>
        private static readonly PropertyInfo[] Stored = typeof(IW_2).GetProperties();

        /// <summary>A W-2 with every stored property filled, each with a value of its own.</summary>
        private static W_2 Full(long id, int variant = 0)
        {
            var form = new W_2 { Id = id };
            for (int i = 0; i < Stored.Length; i++)
            {
                var property = Stored[i];
                if (property.Name == "Id") { continue; }
                // For i = 2, variant 0 and id 101, a string property X gets "C101X", a decimal?
                // gets 101002.25, and any other property gets true. Raising variant by one shifts
                // every letter, adds 1 to every amount and flips every flag, so Full(102, 1) and
                // Full(102, 2) differ in each column.
                object value = property.PropertyType == typeof(string) ? $"{(char)('A' + (i + variant) % 26)}{id}{property.Name}"
                    : property.PropertyType == typeof(decimal?) ? id * 1000 + i + variant + 0.25M
                    : (object)((i + variant) % 2 == 0);
                property.SetValue(form, value);
            }
            return form;
        }

        private static List<W_2> Select(W_2_DatabaseOperations operations, params long[] ids)
        {
            // Only Id and the two country codes, set to null, are given. A form whose row is
            // missing keeps these starting values, and the deleted-row check below relies on that.
            var loaded = ids.Select(id => new W_2 { Id = id, Employers_country_code_ = null, Employees_country_ = null }).ToList();
            // The objects are filled in place, which is why the loaded list and not the result is
            // returned; on failure the exception text becomes the assert message.
            var result = operations.Select(loaded.Cast<object>().ToList());
            Assert.True(result.Success, result.Exception?.ToString());
            return loaded;
        }

        private static void AssertSame(W_2 expected, W_2 actual)
        {
            foreach (var property in Stored)
            {
                // object.Equals compares boxed decimals by value, so 101002.25 still matches
                // 101002.250 read back from a column.
                Assert.True(Equals(property.GetValue(expected), property.GetValue(actual)), $"{property.Name}: {property.GetValue(expected)} <> {property.GetValue(actual)}");
            }
        }

        [Fact]
        public void W2sAreInsertedSelectedUpdatedAndDeleted()
        {
            var first = Full(101);
            var second = Full(102, 1);
            // A null string, a null amount, a null flag and an empty Other_a_ check that null and
            // "" each come back as stored.
            second.Employers_address_2_ = null;
            second.Wages_tips_other_ = null;
            second.Void_ = null;
            second.Other_a_ = "";

            Assert.True(Operations().Insert(new List<object> { first, second }).Success);
            var loaded = Select(Operations(), 101, 102);
            AssertSame(first, loaded[0]);
            AssertSame(second, loaded[1]);

            var changed = Full(102, 2);
            Assert.True(Operations().Update(new List<object> { changed }).Success);
            loaded = Select(Operations(), 101, 102);
            AssertSame(first, loaded[0]);
            AssertSame(changed, loaded[1]);

            Assert.True(Operations().Delete(new List<object> { first }).Success);
            loaded = Select(Operations(), 101, 102);
            // The deleted row leaves its object as constructed, so the name stays null.
            Assert.Null(loaded[0].Employers_Name_);
            AssertSame(changed, loaded[1]);
        }

        [Fact]
        public void IdentificationNumbersAreStoredEncryptedWhenAnEncrypterIsSet()
        {
            // "ab" encrypts to "enc:ba"; decrypt throws on any value without the prefix.
            Func<string, string> encrypt = s => "enc:" + new string(s.Reverse().ToArray());
            Func<string, string> decrypt = s => s.StartsWith("enc:") ? new string(s.Substring(4).Reverse().ToArray()) : throw new ArgumentException(s);
            var encrypting = Operations();
            encrypting.SetEncryptionMethods(encrypt, decrypt);
            Assert.True(encrypting.Insert(new List<object> { Forms.Valid(201) }).Success);
            Assert.True(Operations().Insert(new List<object> { Forms.Valid(202) }).Success);

            var plain = Select(Operations(), 201)[0];
            // Without a decrypter, the encrypted numbers come back as empty strings.
            Assert.Equal("", plain.Employer_ID_number_);
            Assert.Equal("", plain.Employee_social_number_);
            var decrypting = Operations();
            // Only a decrypter is set. Because decrypt throws on unprefixed input, form 202
            // reading back unchanged shows that numbers stored in plain come through as they are.
            decrypting.SetEncryptionMethods(null, decrypt);
            var loaded = Select(decrypting, 201, 202);
            Assert.All(loaded, form => Assert.Equal("12-3456788", form.Employer_ID_number_));
            Assert.All(loaded, form => Assert.Equal("123-45-6780", form.Employee_social_number_));
        }

        [Fact]
        public void ASecondInsertOfTheSameIdFailsWithItsSql()
        {
            Assert.True(Operations().Insert(new List<object> { Forms.Valid(301) }).Success);

            // 302 comes first and 301 repeats a stored id; 2627 is SQL Server's error number for a
            // violated primary key or unique constraint.
            var result = Operations().Insert(new List<object> { Forms.Valid(302), Forms.Valid(301, "Again") });

            Assert.False(result.Success);
            Assert.Equal(2627, Assert.IsType<SqlException>(result.Exception).Number);
            Assert.StartsWith("INSERT INTO [Forms2026].[W-2] ([Id], ", result.Sql);
            var loaded = Select(Operations(), 301, 302);
            Assert.Equal("Public", loaded[0].Employees_last_name_);
            // 302 was not kept either, so the failed call left none of its rows.
            Assert.Null(loaded[1].Employees_last_name_);
        }

        [Fact]
        public void AThousandW2sAreInsertedInChunks()
        {
            // Each form's last name is built from its id, so a row read back under the wrong id
            // fails the check.
            var forms = Enumerable.Range(10000, 1000).Select(id => (object)Forms.Valid(id, $"Name{id}")).ToList();

            Assert.True(Operations().Insert(forms).Success);

            var loaded = Select(Operations(), Enumerable.Range(10000, 1000).Select(id => (long)id).ToArray());
            Assert.All(loaded, form => Assert.Equal($"Name{form.Id}", form.Employees_last_name_));
        }

        [Fact]
        public void AnOperationBeforeSetConnectionThrows()
        {
            var error = Assert.Throws<Exception>(() => new W_2_DatabaseOperations().Insert(new List<object> { Forms.Valid() }));

            Assert.Equal("SetConnection must be called before other methods", error.Message);
        }
    }
}
