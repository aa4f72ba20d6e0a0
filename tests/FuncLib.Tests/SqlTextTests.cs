/*
 * Tests how FLibSQL turns statement objects, value lists and stored-procedure commands into SQL
 * text. The expected strings fix brackets, quoting, value formats and layout. Line endings from
 * Get are normalized to \n before comparing, while SqlCommandToString is checked with its \r\n as
 * is.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Xunit;

namespace FuncLib.Tests
{
    public class SqlTextTests
    {
        [Fact]
        public void InsertStatementWithIfNotExists()
        {
            // A table or column name already in brackets is kept as it is; other names get
            // brackets added, as Name does.
            var statement = new FLibSQL.Statement(FLibSQL.Statement.Types.Insert, "[Sites]");
            statement.AddColumn("[Code]", "P01");
            statement.AddColumn("Name", "O'Brien's site");
            // DateTime values are written as yyyyMMddHHmmss in quotes: 2024-03-05 07:08:09 becomes
            // '20240305070809'.
            statement.AddColumn("Created", new DateTime(2024, 3, 5, 7, 8, 9));
            statement.AddColumn("Active", true);
            // A column without a value is written as NULL.
            statement.AddColumn("Comment");
            statement.AddColumn("Price", 12.5m);
            // The existence check uses the names without brackets and wraps the INSERT in BEGIN
            // and END.
            statement.IfNotExists("Code", "P01");

            Assert.Equal("IF NOT EXISTS ( SELECT Code FROM Sites WHERE Code = 'P01' )\nBEGIN\nINSERT INTO\n\t[Sites]\n"
                + "(\n\t[Code],\n\t[Name],\n\t[Created],\n\t[Active],\n\t[Comment],\n\t[Price])\n"
                + "VALUES\n(\n\t'P01',\n\t'O''Brien''s site',\n\t'20240305070809',\n\tCONVERT(BIT, 1),\n\tNULL,\n\t'12.5'\n)\nEND\n",
                statement.Get().Replace("\r\n", "\n"));
        }

        [Fact]
        public void SelectAndUpdateStatementsWithWhereAndOrderBy()
        {
            // OrderBy and Where are normalized: the missing space after ORDER BY is added, and
            // WHERE is put in front of a bare condition.
            var select = new FLibSQL.Statement(FLibSQL.Statement.Types.Select, "Sites") { Where = "Code = 'P01'", OrderBy = "ORDER BYName" };
            select.AddColumn("Code");
            select.AddColumn("Name");
            Assert.Equal("SELECT [Code],\n\t[Name]\nFROM [Sites]\nWHERE Code = 'P01'\nORDER BY Name\n", select.Get().Replace("\r\n", "\n"));

            var update = new FLibSQL.Statement(FLibSQL.Statement.Types.Update, "Sites") { Where = "WHERECode = 'P01'" };
            // getdate() is recognized as a function, upper-cased and left unquoted;
            // DateTime.MinValue below becomes NULL.
            update.AddColumn("Modified", "getdate()");
            update.AddColumn("Deleted", DateTime.MinValue);
            update.AddColumn("Active", false);
            Assert.Equal("UPDATE [Sites]\nSET [Modified] = GETDATE(),\n\t[Deleted] = NULL,\n\t[Active] = CONVERT(BIT, 0)\nWHERE Code = 'P01'\n", update.Get().Replace("\r\n", "\n"));
            // GetColumnsAndValues drops the brackets and lists the pairs on one line.
            Assert.Equal("Modified = GETDATE(), Deleted = NULL, Active = CONVERT(BIT, 0)", update.GetColumnsAndValues());
            // A statement with no columns produces null.
            Assert.Null(new FLibSQL.Statement(FLibSQL.Statement.Types.Select, "Sites").Get());
        }

        [Fact]
        public void InSelectStatementListsTheValues()
        {
            string expected = "SELECT [Code] FROM\n(VALUES\n\t('P01'),\n\t('O''Brien')\n)TableAlias ([Code])\n";

            Assert.Equal(expected, FLibSQL.InSelectStatement.Get("Code", new List<string> { "P01", "O'Brien" }).Replace("\r\n", "\n"));
            Assert.Equal(expected, FLibSQL.InSelectStatement.Get("Code", new HashSet<string> { "P01", "O'Brien" }).Replace("\r\n", "\n"));
        }

        [Fact]
        public void StoredProcedureCallsAndQuotesBecomeText()
        {
            var command = new SqlCommand("dbo.AddSite") { CommandType = CommandType.StoredProcedure };
            command.Parameters.AddWithValue("@Code", "P01");
            command.Parameters.Add(new SqlParameter("@Id", SqlDbType.Int) { Direction = ParameterDirection.Output });

            // Input values are written unquoted, and an output parameter refers to itself followed
            // by OUTPUT.
            Assert.Equal("EXEC dbo.AddSite\r\n\t@Code=P01,\r\n\t@Id=@Id OUTPUT", FLibSQL.SqlCommandToString(command));
            // A command that is not a stored procedure gives an empty string.
            Assert.Equal(string.Empty, FLibSQL.SqlCommandToString(new SqlCommand("SELECT 1")));

            // EscapeQuotes needs an FLibSQL instance; TestProvider points its log at a temp file
            // that is deleted at the end.
            var sql = new FLibSQL(TestProvider.Create(out string logFile));
            Assert.Equal("O''Brien", sql.EscapeQuotes("O'Brien"));
            // null gives an empty string rather than an exception.
            Assert.Equal(string.Empty, sql.EscapeQuotes(null));
            System.IO.File.Delete(logFile);
        }
    }
}
