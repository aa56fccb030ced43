/*
 * Copies the checked tables in tableItems to an output: an open MySQL or SQL Server connection,
 * one XML file per table, or a SQL script per table, with schema lookups for the Access import.
 * The database paths share one sequence: skip unchecked or column-less tables, create the target
 * table with every column as varchar(500), or add only the missing columns if it already exists,
 * then send the rows one at a time. Progress controls are updated through tableTree.Invoke
 * whenever a call comes from a non-UI thread. When previewMode equals dd8ySahTp0(10500), output
 * stops after about thirty rows. Most failures are appended to errorLog instead of being thrown to
 * the caller.
 */
using AdvancedWizardControl.WizardPages;
using ADODB;
using MySql.Data.MySqlClient;
using ConverterModels;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Security;
using System.Windows.Forms;

namespace ExcelDatabaseConverter
{
    public partial class Form1 : Form
    {

        #region "mysql server"
        /// <summary>
        /// Needs mySqlConnected and an open mySqlConnection, both set elsewhere. One MySqlCommand
        /// is reused for the CREATE, ALTER and INSERT statements, so CommandText is overwritten at
        /// each step. The existence and column checks look up item.GetTitle(), while CREATE and
        /// INSERT use datatable.TableName.
        /// </summary>
        void ImportToMySql()
        {
            try
            {
                if (mySqlConnected)
                {
                    foreach (var item in tableItems)
                    {
                        // A table with no columns would leave insertColumns and columnDefinitions
                        // empty, and the Remove(Length - 1) calls below would throw. This check
                        // prevents that.
                        if (item.GetNode().Checked == true && item.GetTable().Columns.Count > 0)
                        {
                            System.Data.DataTable datatable = item.GetTable();
                            if (mySqlConnection != null)
                            {
                                MySqlCommand mySqlCommand = new MySqlCommand();
                                mySqlCommand.Connection = mySqlConnection;
                                mySqlCommand.CommandType = CommandType.Text;
                                string columnDefinitions = "";
                                string insertColumns = "";
                                foreach (DataColumn col in datatable.Columns)
                                {
                                    string columnName = col.ColumnName;
                                    // Every column is declared as varchar(500) whatever its
                                    // DataColumn type, so all values arrive as text.
                                    string columnType = "varchar(500)";
                                    // Each column adds a definition ending in a comma. For columns
                                    // a and b this gives `a` varchar(500) DEFAULT NULL,`b`
                                    // varchar(500) DEFAULT NULL, and the trailing comma is removed
                                    // further down.
                                    columnDefinitions = columnDefinitions + QuoteMySqlName(columnName) + " " + columnType + " DEFAULT NULL,";
                                    // Each column adds a comma, an @ sign, the raw column name and
                                    // the dd8ySahTp0(13856) suffix. Unlike the CREATE list, these
                                    // names are not backtick-quoted.
                                    insertColumns = insertColumns + ",@" + columnName + ProgressFormatting.ResourceStrings.dd8ySahTp0(13856);
                                }
                                // Drops the last character left by the final suffix and closes the
                                // list with ")". The INSERT statements below use this list
                                // unchanged for every row.
                                insertColumns = insertColumns.Remove(insertColumns.Length - 1);
                                insertColumns = insertColumns + ")";
                                columnDefinitions = columnDefinitions.Remove(columnDefinitions.Length - 1);
                                columnDefinitions = columnDefinitions + ")";
                                // columnDefinitions already ends in ")" from the previous step, so
                                // the result is CREATE TABLE `name` (definitions).
                                mySqlCommand.CommandText = "CREATE TABLE " + QuoteMySqlName(datatable.TableName) + " (" + columnDefinitions;

                                try
                                {
                                    // An existing table is left as it is, apart from gaining the
                                    // columns it lacks. Matching in ColumnExists is
                                    // case-sensitive, so a sheet column Name next to a database
                                    // column name causes an ALTER to be tried.
                                    if (!MySqlTableExists(item.GetTitle(), mySqlConnection))
                                    {
                                        mySqlCommand.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        string[] existingColumns = getMysqlColumnsName(mySqlConnection, item.GetTitle());
                                        foreach (DataColumn col in datatable.Columns)
                                        {
                                            try
                                            {
                                                if (!ColumnExists(existingColumns, col.ColumnName))
                                                {
                                                    try
                                                    {
                                                        string columnName = col.ColumnName;
                                                        string columnType = "varchar(500)";
                                                        mySqlCommand.CommandText = "ALTER TABLE " + QuoteMySqlName(item.GetTitle()) + " ADD " + QuoteMySqlName(columnName) + " " + columnType + " DEFAULT NULL";
                                                        mySqlCommand.ExecuteNonQuery();
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // A failed ALTER shows the error and the statement
                                                        // that caused it in a message box, then carries on
                                                        // with the next column.
                                                        MessageBox.Show(ex.Message + ProgressFormatting.ResourceStrings.dd8ySahTp0(14008) + mySqlCommand.CommandText);
                                                    }
                                                }
                                            }
                                            catch
                                            {

                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Schema errors are only logged, and the row inserts below
                                    // still run against whatever table exists.
                                    errorLog += ex.Message;
                                }
                                int rowCount = 0;
                                int TotalCount = 0;
                                TotalCount = (datatable.Rows).Count;
                                // The progress controls belong to the UI thread. Invoke runs the
                                // lambda synchronously, so the maximum is set before the first
                                // row's progress value.
                                if (tableTree.InvokeRequired)
                                {
                                    tableTree.Invoke(new MethodInvoker(() =>
                                    {
                                        progressBar.Maximum = TotalCount;
                                        currentTableLabel.Text = datatable.TableName;
                                        sourceFileLabel.Text = inputPath;
                                        currentPathLabel.Text = databaseNameBox.Text;
                                    }));
                                }
                                else
                                {
                                    progressBar.Maximum = TotalCount;
                                    currentTableLabel.Text = datatable.TableName;
                                    sourceFileLabel.Text = inputPath;
                                    currentPathLabel.Text = databaseNameBox.Text;
                                }
                                foreach (DataRow row_item in datatable.Rows)
                                {
                                    rowCount++;
                                    // rowCount is incremented before this test, so in preview mode
                                    // row 30 triggers the break and at most 29 rows are inserted.
                                    if (previewMode == ProgressFormatting.ResourceStrings.dd8ySahTp0(10500) && rowCount >= 30)
                                    {
                                        break;
                                    }
                                    // Builds a separate literal INSERT for each row. There are no
                                    // parameters, even though the column list uses @ names.
                                    string strsql = "insert into " + QuoteMySqlName(datatable.TableName) + ProgressFormatting.ResourceStrings.dd8ySahTp0(2574) + insertColumns + " values(";
                                    foreach (var data in row_item.ItemArray)
                                    {
                                        // Every value goes through ToString and
                                        // MySqlHelper.EscapeString and is wrapped in single
                                        // quotes. A DBNull cell becomes '' rather than NULL,
                                        // because DBNull.ToString() returns an empty string.
                                        strsql = strsql + "'" + MySqlHelper.EscapeString(data.ToString()) + "',";
                                    }
                                    // Replaces the trailing comma with ");". For a two-cell row 1
                                    // and x the tail is values('1','x');.
                                    strsql = strsql.Remove(strsql.Length - 1);
                                    strsql = strsql + ");";
                                    mySqlCommand.CommandText = strsql;
                                    try
                                    {
                                        mySqlCommand.ExecuteNonQuery();
                                    }
                                    catch (Exception ex)
                                    {
                                        // The first failing row is logged and the rest of that
                                        // table is abandoned. The next checked table is still
                                        // processed.
                                        errorLog += ex.Message;
                                        break;
                                    }
                                    if (tableTree.InvokeRequired)
                                    {
                                        tableTree.Invoke(new MethodInvoker(() =>
                                        {
                                            // rowCount can never exceed Rows.Count, which was set
                                            // as the maximum, so this assignment stays within the
                                            // ProgressBar's range.
                                            progressBar.Value = rowCount;
                                            progressLabel.Text = rowCount.ToString() + "/" + TotalCount.ToString();
                                        }));
                                    }
                                    else
                                    {
                                        progressBar.Value = rowCount;
                                        progressLabel.Text = rowCount.ToString() + "/" + TotalCount.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches anything not handled per table, such as a failed schema query, and stops
                // the whole import.
                errorLog += ex.Message;
            }

        }
        /// <summary>
        /// Lists every table with SHOW TABLES and compares names case-insensitively with ToLower.
        /// The query runs on the mySqlConnection field.
        /// </summary>
        bool MySqlTableExists(string tableName, MySqlConnection conn)
        {
            bool status = false;
            string query = "SHOW TABLES";
            MySqlCommand mySqlCommand = new MySqlCommand(query, mySqlConnection);
            MySqlDataReader dataReader = mySqlCommand.ExecuteReader();
            while (dataReader.Read())
            {
                if (dataReader.GetString(0).ToLower() == tableName.ToLower())
                {
                    status = true;
                    break;
                }
            }
            // The reader must be closed before the caller runs another command on the same
            // connection, because MySQL Connector/NET allows only one open reader per connection.
            dataReader.Close();
            return status;
        }
        /// <summary>
        /// SHOW COLUMNS returns the column name in its first field, so names are collected in table
        /// order. Like the table check, this runs on mySqlConnection.
        /// </summary>
        public string[] getMysqlColumnsName(MySqlConnection conn, string table_name)
        {
            var columns = new List<string>();
            string query = "show columns from " + QuoteMySqlName(table_name);
            MySqlCommand mySqlCommand = new MySqlCommand(query, mySqlConnection);
            MySqlDataReader dataReader = mySqlCommand.ExecuteReader();
            while (dataReader.Read())
            {
                columns.Add(dataReader.GetString(0));
            }
            // Closing the reader frees the connection for the ALTER statements that ImportToMySql
            // runs next.
            dataReader.Close();
            return columns.ToArray();
        }
        /// <summary>
        /// Wraps a name in backticks and doubles any backtick inside it, so a`b becomes `a``b`.
        /// </summary>
        private static string QuoteMySqlName(string name)
        {
            return "`" + name.Replace("`", "``") + "`";
        }
        #endregion
        #region "sqlserver"
        /// <summary>
        /// Mirrors ImportToMySql for SQL Server through sqlConnection. It differs in three ways:
        /// the create and alter step sits inside one try, a failed row does not stop the table, and
        /// the outermost catch discards errors without logging them.
        /// </summary>
        void ImportToSqlServer()
        {
            try
            {
                if (sqlServerConnected == true)
                {
                    foreach (var item in tableItems)
                    {
                        // A table with no columns would leave the lists empty and make the
                        // Remove(Length - 1) calls throw, so such tables are skipped.
                        if (item.GetNode().Checked == true && item.GetTable().Columns.Count > 0)
                        {
                            System.Data.DataTable datatable = item.GetTable();
                            if (sqlConnection != null)
                            {
                                System.Data.SqlClient.SqlCommand sqlCommand = new System.Data.SqlClient.SqlCommand();
                                sqlCommand.Connection = sqlConnection;
                                sqlCommand.CommandType = CommandType.Text;
                                string columnDefinitions = "";
                                string insertColumns = "";
                                try
                                {
                                    foreach (DataColumn col in datatable.Columns)
                                    {
                                        string columnName = col.ColumnName;
                                        string columnType = "varchar(500)";
                                        columnDefinitions = columnDefinitions + QuoteSqlServerName(columnName) + " " + columnType + " DEFAULT NULL,";
                                        // Same column-list construction as the MySQL path, but
                                        // with the dd8ySahTp0(14310) suffix.
                                        insertColumns = insertColumns + ",@" + columnName + ProgressFormatting.ResourceStrings.dd8ySahTp0(14310);
                                    }
                                    insertColumns = insertColumns.Remove(insertColumns.Length - 1);
                                    insertColumns = insertColumns + ")";
                                    columnDefinitions = columnDefinitions.Remove(columnDefinitions.Length - 1);
                                    columnDefinitions = columnDefinitions + ")";
                                    sqlCommand.CommandText = "CREATE TABLE " + QuoteSqlServerName(datatable.TableName) + " (" + columnDefinitions;
                                    // Tables are matched by item.GetTitle(), while CREATE uses
                                    // datatable.TableName.
                                    if (!SqlServerTableExists(item.GetTitle(), sqlConnection))
                                    {
                                        sqlCommand.ExecuteNonQuery();
                                    }
                                    else
                                    {
                                        // Column names come from INFORMATION_SCHEMA in ordinal
                                        // order. The comparison in ColumnExists is case-sensitive.
                                        string[] existingColumns = getColumnsName(sqlConnection, item.GetTitle());
                                        foreach (DataColumn col in datatable.Columns)
                                        {
                                            try
                                            {
                                                if (!ColumnExists(existingColumns, col.ColumnName))
                                                {
                                                    string columnName = col.ColumnName;
                                                    string columnType = "varchar(500)";
                                                    sqlCommand.CommandText = "ALTER TABLE " + QuoteSqlServerName(item.GetTitle()) + " ADD " + QuoteSqlServerName(columnName) + " " + columnType + " DEFAULT NULL";
                                                    sqlCommand.ExecuteNonQuery();
                                                }
                                            }
                                            catch
                                            {

                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A schema error is logged, but the row inserts below still
                                    // run.
                                    errorLog += ex.Message;
                                }

                                int rowCount = 0;
                                int TotalCount = 0;
                                TotalCount = (datatable.Rows).Count;
                                if (tableTree.InvokeRequired)
                                {
                                    tableTree.Invoke(new MethodInvoker(() =>
                                    {
                                        progressBar.Maximum = TotalCount;
                                        currentTableLabel.Text = datatable.TableName;
                                        sourceFileLabel.Text = inputPath;
                                        // The path label shows sqlConnectionString itself on the
                                        // progress page.
                                        currentPathLabel.Text = sqlConnectionString;
                                    }));
                                }
                                else
                                {
                                    progressBar.Maximum = TotalCount;
                                    currentTableLabel.Text = datatable.TableName;
                                    sourceFileLabel.Text = inputPath;
                                    currentPathLabel.Text = sqlConnectionString;
                                }
                                foreach (DataRow row_item in datatable.Rows)
                                {
                                    rowCount++;
                                    // Same preview cap as MySQL: the break happens when rowCount
                                    // reaches 30, so at most 29 rows are sent.
                                    if (previewMode == ProgressFormatting.ResourceStrings.dd8ySahTp0(10500) && rowCount >= 30)
                                    {
                                        break;
                                    }
                                    // This statement places insertColumns directly after the
                                    // bracket-quoted table name, with no separator string between
                                    // them.
                                    string strsql = "insert into " + QuoteSqlServerName(datatable.TableName) + insertColumns + " values(";
                                    foreach (var data in row_item.ItemArray)
                                    {
                                        // Single quotes in values are doubled, so O'Neil becomes
                                        // 'O''Neil'. DBNull cells become ''.
                                        strsql = strsql + "'" + data.ToString().Replace("'", "''") + "',";
                                    }
                                    try
                                    {
                                        strsql = strsql.Remove(strsql.Length - 1);
                                        strsql = strsql + ");";
                                        sqlCommand.CommandText = strsql;
                                        sqlCommand.ExecuteNonQuery();
                                    }
                                    catch (Exception ex)
                                    {
                                        // Unlike the MySQL path, a failed row is logged and the
                                        // loop goes on to the next row.
                                        errorLog += ex.Message;
                                    }
                                    if (tableTree.InvokeRequired)
                                    {
                                        tableTree.Invoke(new MethodInvoker(() =>
                                        {
                                            progressBar.Value = rowCount;
                                            progressLabel.Text = rowCount.ToString() + "/" + TotalCount.ToString();
                                        }));
                                    }
                                    else
                                    {
                                        progressBar.Value = rowCount;
                                        progressLabel.Text = rowCount.ToString() + "/" + TotalCount.ToString();
                                    }

                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Reads TABLE_NAME for every table and view in INFORMATION_SCHEMA.TABLES, from all
        /// schemas, and compares names case-insensitively. The using block disposes the command
        /// once the reader is closed.
        /// </summary>
        bool SqlServerTableExists(string tableName, System.Data.SqlClient.SqlConnection conn)
        {
            bool status = false;
            string query = "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES";
            using (var cmd = new System.Data.SqlClient.SqlCommand(query, conn))
            {
                var dataReader = cmd.ExecuteReader();
                while (dataReader.Read())
                {
                    if (dataReader.GetString(0).ToLower() == tableName.ToLower())
                    {
                        status = true;
                        break;
                    }
                }
                dataReader.Close();
            }

            return status;
        }
        /// <summary>
        /// Builds a literal TABLE_NAME filter with single quotes doubled. A null name is treated as
        /// empty, which matches no table and returns an empty array. The filter does not include a
        /// schema, so same-named tables in different schemas contribute all their columns.
        /// </summary>
        public string[] getColumnsName(System.Data.SqlClient.SqlConnection conn, string table_name)
        {
            var columns = new List<string>();
            using (var command = conn.CreateCommand())
            {
                command.CommandText = "SELECT COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME ='" + (table_name ?? "").Replace("'", "''") + "' ORDER BY ORDINAL_POSITION";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        columns.Add(reader.GetString(0));
                    }
                    reader.Close();
                }
            }
            return columns.ToArray();
        }
        /// <summary>
        /// Wraps a name in square brackets and doubles any closing bracket, so a]b becomes [a]]b].
        /// </summary>
        private static string QuoteSqlServerName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }
        /// <summary>
        /// Linear search using ordinal, case-sensitive string equality. A null array makes the
        /// foreach throw, and every caller absorbs that in its per-column catch.
        /// </summary>
        bool ColumnExists(string[] columns, string columnname)
        {
            bool status = false;
            foreach (string data in columns)
            {
                if (data == columnname)
                {
                    status = true;
                    break;
                }
            }
            return status;
        }
        #endregion
        #region "xml"
        /// <summary>
        /// Writes each checked table to outputPath\TableName.xml with DataTable.WriteXml, then
        /// opens outputPath through the shell. Tables with no columns are not skipped here.
        /// </summary>
        void ExportToXml()
        {
            try
            {
                try
                {
                    foreach (var item in tableItems)
                    {
                        if (item.GetNode().Checked == true)
                        {
                            System.Data.DataTable dt = item.GetTable();
                            string filePath = outputPath + @"\" + dt.TableName + ".xml";
                            if (dt != null)
                            {
                                // Any exception here leaves the loop, so later tables are not
                                // written. The folder is still opened afterwards.
                                dt.WriteXml(filePath);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorLog += ex.Message;
                }
                // Process.Start on a folder path opens it in the shell's default viewer. A failure
                // is swallowed by the outer catch.
                Process.Start(outputPath);
            }
            catch
            {

            }
        }
        #endregion
        #region "sql files"
        /// <summary>
        /// Writes one script file per checked table: a CREATE TABLE statement, then the rows as
        /// multi-row INSERT statements that repeat insert_header every hundred rows. The text
        /// passes through the shared currentOutput field. Each write happens inside the Invoke when
        /// called off the UI thread.
        /// </summary>
        void ExportToSqlFiles()
        {
            try
            {
                try
                {
                    foreach (var item in tableItems)
                    {
                        if (item.GetNode().Checked == true && item.GetTable().Columns.Count > 0)
                        {
                            System.Data.DataTable dt = item.GetTable();
                            string filePath = outputPath + @"\" + dt.TableName + ProgressFormatting.ResourceStrings.dd8ySahTp0(13830);
                            using (StreamWriter writer = new StreamWriter(filePath))
                            {
                                string columnDefinitions = "";
                                string insertColumns = "";
                                foreach (DataColumn col in dt.Columns)
                                {
                                    string columnName = col.ColumnName;
                                    string columnType = "varchar(500)";
                                    // Each column definition starts with the dd8ySahTp0(13842)
                                    // prefix and doubles backticks inside the name. The first
                                    // character of the joined list is removed below, instead of
                                    // the last one as in insertColumns.
                                    columnDefinitions = columnDefinitions + ProgressFormatting.ResourceStrings.dd8ySahTp0(13842) + columnName.Replace("`", "``") + "` " + columnType + " DEFAULT NULL";
                                    insertColumns = insertColumns + ProgressFormatting.ResourceStrings.dd8ySahTp0(13842) + columnName.Replace("`", "``") + ProgressFormatting.ResourceStrings.dd8ySahTp0(13856);
                                }
                                columnDefinitions = columnDefinitions.Remove(0, 1);
                                columnDefinitions = columnDefinitions + ProgressFormatting.ResourceStrings.dd8ySahTp0(13668);
                                insertColumns = insertColumns.Remove(insertColumns.Length - 1);
                                insertColumns = insertColumns + ProgressFormatting.ResourceStrings.dd8ySahTp0(13668);
                                // The CREATE TABLE text is kept in currentOutput and written
                                // inside the UI block below, so it reaches the file before any
                                // insert text.
                                currentOutput = "CREATE TABLE " + QuoteMySqlName(dt.TableName) + " (" + columnDefinitions + ProgressFormatting.ResourceStrings.dd8ySahTp0(13554);
                                int rowCount = 0;
                                int batchCount = 0;
                                int TotalCount = 0;
                                TotalCount = (dt.Rows).Count;
                                // Clamping TotalCount to 30 in preview mode keeps the progress
                                // maximum and the last-row test at 491 in step with the cut-off at
                                // 480. That cut-off uses rowCount > 30, so 30 rows are written.
                                if (previewMode == ProgressFormatting.ResourceStrings.dd8ySahTp0(10500) && TotalCount > 30)
                                {
                                    TotalCount = 30;
                                }
                                if (tableTree.InvokeRequired)
                                {
                                    tableTree.Invoke(new MethodInvoker(() =>
                                    {
                                        writer.Write(currentOutput);
                                        progressBar.Maximum = TotalCount;
                                        currentTableLabel.Text = dt.TableName;
                                        sourceFileLabel.Text = inputPath;
                                        currentPathLabel.Text = filePath;
                                        progressPage.Refresh();
                                    }));
                                }
                                else
                                {
                                    writer.Write(currentOutput);
                                    progressBar.Maximum = TotalCount;
                                    currentTableLabel.Text = dt.TableName;
                                    sourceFileLabel.Text = inputPath;
                                    currentPathLabel.Text = filePath;
                                    progressPage.Refresh();
                                }
                                string insert_header = "insert into " + QuoteMySqlName(dt.TableName) + ProgressFormatting.ResourceStrings.dd8ySahTp0(2574) + insertColumns + ProgressFormatting.ResourceStrings.dd8ySahTp0(13922);
                                // The first insert header is written before the loop, even when
                                // the table has no rows.
                                writer.Write(insert_header);
                                foreach (DataRow row_item in dt.Rows)
                                {
                                    rowCount++;
                                    batchCount++;
                                    if (previewMode == ProgressFormatting.ResourceStrings.dd8ySahTp0(10500) && rowCount > 30)
                                    {
                                        break;
                                    }
                                    string strsql = "(";
                                    foreach (var data in row_item.ItemArray)
                                    {
                                        strsql = strsql + "'" + data.ToString().Replace("'", "''") + "',";
                                    }
                                    strsql = strsql.Remove(strsql.Length - 1);
                                    strsql = strsql + ProgressFormatting.ResourceStrings.dd8ySahTp0(13668);
                                    // The last row takes the dd8ySahTp0(13554) suffix, the one
                                    // used after CREATE TABLE. This test is checked first, so a
                                    // final row that is also the hundredth of a batch does not
                                    // start a new header.
                                    if (TotalCount == rowCount)
                                    {
                                        strsql = strsql + ProgressFormatting.ResourceStrings.dd8ySahTp0(13554);
                                    }
                                    else if (batchCount == 100)
                                    {
                                        // The header is written before this row's own text is
                                        // written below, so each row 100, 200, 300 and so on opens
                                        // a new statement and resets the batch count.
                                        strsql = strsql + ProgressFormatting.ResourceStrings.dd8ySahTp0(13662);
                                        writer.Write(insert_header);
                                        batchCount = 0;
                                    }
                                    else if (batchCount == 99)
                                    {
                                        // The 99th row of a batch gets the 13554 suffix and a
                                        // newline. The first statement therefore holds rows 1–99,
                                        // and later ones hold rows 100–199, 200–299, and so on.
                                        strsql = strsql + ProgressFormatting.ResourceStrings.dd8ySahTp0(13554) + Environment.NewLine;
                                    }
                                    else
                                    {
                                        strsql = strsql + ProgressFormatting.ResourceStrings.dd8ySahTp0(13662);
                                    }
                                    // currentOutput is shared with the Invoke lambda, which reads
                                    // it synchronously before the next row overwrites it.
                                    currentOutput = strsql;
                                    if (tableTree.InvokeRequired)
                                    {
                                        tableTree.Invoke(new MethodInvoker(() =>
                                        {
                                            writer.Write(currentOutput);
                                            progressBar.Value = rowCount;
                                            progressLabel.Text = rowCount.ToString() + "/" + TotalCount.ToString();
                                        }));
                                    }
                                    else
                                    {
                                        writer.Write(currentOutput);
                                        progressBar.Value = rowCount;
                                        progressLabel.Text = rowCount.ToString() + "/" + TotalCount.ToString();
                                    }
                                }
                                writer.Close();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorLog += ex.Message;
                }
                // The folder opens even if writing stopped early. Any failure from opening it is
                // swallowed.
                Process.Start(outputPath);
            }
            catch
            {

            }
        }
        #endregion
        #region "accdb"
        /// <summary>
        /// Uses the OleDb "Tables" schema with the fourth restriction, table type, set to "Table".
        /// Index 2 of each schema row is the table name, compared case-insensitively. Any exception
        /// yields false, so ImportTables will then try CREATE TABLE.
        /// </summary>
        bool AccessTableExists(string tableName, OleDbConnection conn)
        {
            bool status = false;
            try
            {
                string[] restrictions = new string[4];
                restrictions[3] = "Table";
                DataTable dataTable = null;
                // The restrictions array has four slots, and only the type slot is filled; the
                // catalog, schema and name slots stay null so no filter is applied to them.
                dataTable = conn.GetSchema("Tables", restrictions);
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    string temp_name = dataTable.Rows[i][2].ToString();
                    if (temp_name.ToLower() == tableName.ToLower())
                    {
                        status = true;
                        break;
                    }
                }

            }
            catch
            {

            }

            return status;
        }
        /// <summary>
        /// Restricts the OleDb Columns schema by table name in the third slot and reads COLUMN_NAME
        /// from each row. It returns null when the provider gives no schema table. ColumnExists
        /// then throws on that null, and the per-column catch in ImportTables swallows it, so no
        /// columns are added.
        /// </summary>
        public string[] getaccdbColumnsName(OleDbConnection conn, string table_name)
        {
            var columns = new List<string>();
            var columnsSchema = conn.GetOleDbSchemaTable(
                OleDbSchemaGuid.Columns,
                new object[] { null, null, table_name });
            if (columnsSchema == null)
            {
                return null;
            }
            var columnNameOrdinal = columnsSchema.Columns["COLUMN_NAME"].Ordinal;
            foreach (DataRow row in columnsSchema.Rows)
            {
                columns.Add(row[columnNameOrdinal].ToString());
            }
            return columns.ToArray();
        }
        #endregion
    }
}
