using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using MySql.Data.MySqlClient;
using Xunit;

namespace ExcelDatabaseConverter.Tests
{
    public class ExportTests
    {
        private static string NewFolder()
        {
            // A new GUID in "N" form (32 hex digits, no hyphens) keeps each call's folder apart,
            // so files from earlier runs or tests are not read back.
            string folder = Path.Combine(Path.GetTempPath(), "converter-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>Starts the export from the current page and waits for the finish page.</summary>
        private static void Export(WizardHarness ui)
        {
            // The message with id 15426 must be the newest kept one, so no other dialog may come
            // between this click and the assert.
            ui.Next();
            Assert.Equal(WizardHarness.Lookup(15426), ui.LastMessage);
            // If the finish page never becomes the visible one, this fails after Pump's 20-second
            // default, so a stuck export shows as a failed assert rather than a hang.
            ui.WaitForFinishPage();
        }

        private static string ExportSqlFiles(string workbook)
        {
            string folder = NewFolder();
            using (WizardHarness ui = new WizardHarness())
            {
                ui.LoadWorkbook(workbook);
                ui.ChooseTarget("rightOptionMiddle");
                // FileAnswer is set before the click because the harness timer reads it when the
                // folder dialog opens and selects it as the path.
                ui.FileAnswer = folder;
                ui.Get<Button>("outputBrowseButton").PerformClick();
                Export(ui);
            }
            return folder;
        }

        [Fact]
        public void SqlFilesHoldEachCheckedSheetsTableAndValuesUpToTheTrialLimit()
        {
            string folder = ExportSqlFiles("workbook.xlsx");
            // Each checked sheet gets its own file, named after the sheet plus the string of id
            // 13830, and lines end with the string of id 13668. The asserts build the expected
            // text from the same strings the program uses.
            string customers = File.ReadAllText(Path.Combine(folder, "Customers" + WizardHarness.Lookup(13830)));
            Assert.StartsWith("CREATE TABLE `Customers` (", customers);
            Assert.Contains("City` varchar(500) DEFAULT NULL" + WizardHarness.Lookup(13668), customers);
            // Rows are found up to Name30 but not Name31, so Customers gets at most 30 data rows
            // here. A quote inside a value is doubled, as 'Pear''s' in Orders shows.
            Assert.Contains("('Name30','City30'" + WizardHarness.Lookup(13668), customers);
            Assert.DoesNotContain("Name31", customers);
            Assert.Contains("('2','Pear''s','3'", File.ReadAllText(Path.Combine(folder, "Orders" + WizardHarness.Lookup(13830))));

            // An empty sheet before it does not stop the next sheet's file; a name with a space is quoted.
            folder = ExportSqlFiles("names.xlsx");
            Assert.StartsWith("CREATE TABLE `Order Items` (", File.ReadAllText(Path.Combine(folder, "Order Items" + WizardHarness.Lookup(13830))));
        }

        [Fact]
        public void AccessExportIntoAnExistingFileCreatesTablesAndAddsMissingColumns()
        {
            // The OleDbConnection in this document opens its Data Source with SqliteConnection, so
            // the existing .accdb is prepared as an SQLite file. It holds an Orders table with
            // only Item and Id, in that order.
            string database = Path.Combine(NewFolder(), "existing.accdb");
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + database))
            {
                connection.Open();
                new SqliteCommand("CREATE TABLE Orders (Item LONGTEXT, Id LONGTEXT)", connection).ExecuteNonQuery();
            }
            using (WizardHarness ui = new WizardHarness())
            {
                ui.LoadWorkbook("workbook.xlsx");
                ui.ChooseTarget("leftOptionMiddle");
                ui.Get<RadioButton>("existingDatabaseRadio").Checked = true;
                // What the file dialog would give: its filter is a hidden string, which Mono refuses.
                ui.Set("outputPath", database);
                Export(ui);
            }
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + database))
            {
                connection.Open();
                // Customers did not exist, so it is created with the sheet's columns and 29 rows.
                // Orders existed, so its columns keep their order and the missing Price is
                // appended after them.
                Assert.Equal(new[] { "Name", "City" }, Columns(connection, "Customers"));
                Assert.Equal(29L, new SqliteCommand("SELECT COUNT(*) FROM Customers", connection).ExecuteScalar());
                Assert.Equal("City29", new SqliteCommand("SELECT City FROM Customers WHERE Name = 'Name29'", connection).ExecuteScalar());
                Assert.Equal(new[] { "Item", "Id", "Price" }, Columns(connection, "Orders"));
                Assert.Equal("Pear's", new SqliteCommand("SELECT Item FROM Orders WHERE Id = '2'", connection).ExecuteScalar());
            }
        }

        [Theory]
        [InlineData("leftOptionTop")]
        [InlineData("leftOptionMiddle")]
        public void AccessExportsReportADatabaseThatCannotBeOpened(string radio)
        {
            using (WizardHarness ui = new WizardHarness())
            {
                ui.LoadWorkbook("workbook.xlsx");
                ui.ChooseTarget(radio);
                ui.Get<RadioButton>("existingDatabaseRadio").Checked = true;
                // A database file in a folder that is gone, where the file dialog would have given a path.
                ui.Set("outputPath", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "missing.accdb"));
                // Export must still reach the finish page. The failure shows only in statusLabel,
                // whose text starts with "Some Error: " for both Access targets.
                Export(ui);
                Assert.StartsWith("Some Error: ", ui.Get<Label>("statusLabel").Text);
            }
        }

        private static string[] Columns(SqliteConnection connection, string table)
        {
            List<string> columns = new List<string>();
            using (SqliteDataReader reader = new SqliteCommand("PRAGMA table_info(" + table + ")", connection).ExecuteReader())
            {
                while (reader.Read())
                {
                    columns.Add(reader.GetString(1));
                }
            }
            return columns.ToArray();
        }

        [Fact]
        public void MySqlPageReportsTheFirstEmptyField()
        {
            using (WizardHarness ui = new WizardHarness())
            {
                ui.LoadWorkbook("workbook.xlsx");
                ui.ChooseTarget("rightOptionTop");
                // Fields are tried in this order, and each is emptied while the earlier ones
                // already hold "set". That way the message with the paired id must belong to that
                // field, and the wizard must stay on connectionPage.
                foreach (var field in new[] { ("serverBox", 15054), ("userBox", 15190), ("databaseNameBox", 15306), ("portBox", 15362) })
                {
                    ui.Get<TextBox>(field.Item1).Text = "";
                    ui.Next();
                    Assert.Equal(WizardHarness.Lookup(field.Item2), ui.LastMessage);
                    Assert.Same(ui.Get<AdvancedWizardControl.WizardPages.AdvancedWizardPage>("connectionPage"), ui.Page);
                    ui.Get<TextBox>(field.Item1).Text = "set";
                }
            }
        }

        /// <summary>Exports a workbook to converter_test on this machine's MariaDB; gives the finish page's status.</summary>
        private static string ExportToMySql(string workbook)
        {
            using (WizardHarness ui = new WizardHarness())
            {
                ui.LoadWorkbook(workbook);
                ui.ChooseTarget("rightOptionTop");
                ui.Get<TextBox>("serverBox").Text = "127.0.0.1";
                ui.Get<TextBox>("userBox").Text = "converter";
                ui.Get<TextBox>("passwordBox").Text = "converter";
                ui.Get<TextBox>("databaseNameBox").Text = "converter_test";
                ui.Get<TextBox>("portBox").Text = "3306";
                Export(ui);
                return ui.Get<Label>("statusLabel").Text;
            }
        }

        private static void AssertMySqlColumns(MySqlConnection server, string table, params string[] names)
        {
            // SHOW COLUMNS lists columns in table order, with the name in column 0 and the type in
            // column 1. Only as many rows as names are read, so extra trailing columns are not
            // checked.
            using (MySqlDataReader columns = new MySqlCommand("SHOW COLUMNS FROM " + table, server).ExecuteReader())
            {
                foreach (string name in names)
                {
                    Assert.True(columns.Read());
                    Assert.Equal(name, columns.GetString(0));
                    Assert.Equal("varchar(500)", columns.GetString(1));
                }
            }
        }

        [Fact]
        public void MySqlExportCreatesOrWidensTheSheetTablesAndShowsTheServersError()
        {
            using (MySqlConnection server = new MySqlConnection("server=127.0.0.1;user=converter;password=converter;database=converter_test"))
            {
                server.Open();
                // Both tables are dropped first, so this export has to create them rather than
                // find them.
                new MySqlCommand("DROP TABLE IF EXISTS Customers, Orders", server).ExecuteNonQuery();
                // The status must hold the server's "SQL syntax" error text. Orders must still
                // exist afterwards with Id, Item and Price, each as varchar(500).
                Assert.Contains("SQL syntax", ExportToMySql("workbook.xlsx"));
                AssertMySqlColumns(server, "Orders", "Id", "Item", "Price");

                // A table that exists gets the sheet's missing columns, past an empty sheet and a name with a space.
                new MySqlCommand("DROP TABLE IF EXISTS `Order Items`; CREATE TABLE `Order Items` (Id varchar(500))", server).ExecuteNonQuery();
                ExportToMySql("names.xlsx");
                // The name is passed with backticks because it is spliced into SHOW COLUMNS and
                // holds a space. The existing Id stays first, and the sheet's Item and Unit Price
                // follow it.
                AssertMySqlColumns(server, "`Order Items`", "Id", "Item", "Unit Price");
            }
        }

        [Fact]
        public void SqlServerPageReportsTheFirstEmptyFieldOfEitherMode()
        {
            using (WizardHarness ui = new WizardHarness())
            {
                ui.LoadWorkbook("workbook.xlsx");
                ui.ChooseTarget("leftOptionBottom");
                // The SQL Server fields start empty, so none is cleared here. Each Next reports
                // the first still-empty field, which is then filled so the next field is expected.
                // The database field shares message id 15306 with the MySQL page.
                foreach (var field in new[] { ("sqlServerBox", 15712), ("sqlUserBox", 15786), ("sqlDatabaseBox", 15306), ("sqlPasswordBox", 15834) })
                {
                    ui.Next();
                    Assert.Equal(WizardHarness.Lookup(field.Item2), ui.LastMessage);
                    ui.Get<TextBox>(field.Item1).Text = "set";
                }
                // Checking textModeRadio enables textPanel and disables fieldsPanel. Then an empty
                // textModeBox gives message 16002 and keeps connectionModePage.
                ui.Get<RadioButton>("textModeRadio").Checked = true;
                Assert.True(ui.Get<Panel>("textPanel").Enabled);
                Assert.False(ui.Get<Panel>("fieldsPanel").Enabled);
                ui.Get<TextBox>("textModeBox").Text = "";
                ui.Next();
                Assert.Equal(WizardHarness.Lookup(16002), ui.LastMessage);
                Assert.Same(ui.Get<AdvancedWizardControl.WizardPages.AdvancedWizardPage>("connectionModePage"), ui.Page);
            }
        }

        [Fact]
        public void SqlServerExportSendsTheSheetTablesAndValuesToTheServer()
        {
            string log = Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_LOG");
            // The log can hold batches from earlier runs, so its length before the export is noted
            // and only text written past that offset is searched. A missing file counts as length
            // 0.
            int start = File.Exists(log) ? File.ReadAllText(log).Length : 0;
            using (WizardHarness ui = new WizardHarness())
            {
                ui.LoadWorkbook("workbook.xlsx");
                ui.ChooseTarget("leftOptionBottom");
                ui.Get<RadioButton>("textModeRadio").Checked = true;
                // The port comes from SQLSERVER_STANDIN_PORT and the log path from
                // SQLSERVER_STANDIN_LOG, so both variables must be set when this test runs.
                ui.Get<TextBox>("textModeBox").Text = "Data Source=127.0.0.1," + Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_PORT") + ";User ID=sa;Password=sa;Encrypt=false";
                Export(ui);
            }
            string batches = File.ReadAllText(log).Substring(start);
            // Table and column names are bracket-quoted and each column is varchar(500) DEFAULT
            // NULL. Rows stop at Name29: Name30 must not appear anywhere in the new batches.
            Assert.Contains("CREATE TABLE [Customers] ([Name] varchar(500) DEFAULT NULL,[City] varchar(500) DEFAULT NULL)", batches);
            Assert.Contains("values('Name29','City29');", batches);
            Assert.DoesNotContain("Name30", batches);
        }
    }
}
