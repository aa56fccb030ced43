/*
 * Lets the user pick an Excel workbook, reads every sheet into a DataSet and lists the sheets as
 * checked nodes in a tree. A background worker then runs the conversion step chosen by
 * pendingAction; the Access export here copies the checked sheets into an .accdb database.
 * BrowseForExcelFile sets inputPath, fileName, outputBaseName and fileExtension, which
 * LoadWorkbookIntoTree and ExportToAccess read later, so a file must be chosen before loading.
 * LoadWorkbookIntoTree fills tableItems, pairing each tree node with its sheet's DataTable, and
 * the export walks that list and checks each node's state. Changes to controls from a worker
 * thread go through tableTree.Invoke, and conversion errors collect in errorLog, which is shown
 * when the worker ends.
 */
namespace ExcelDatabaseConverter
{
    using AdvancedWizardControl.Wizard;
    using ConverterModels;
    using Excel;
    using MRG.Controls.UI;
    using MySql.Data.MySqlClient;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.OleDb;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;

    public partial class Form1 : Form
    {
        #region Browse and select excel file
        /// <summary>
        /// Opens a file dialog limited to .xlsx and .xls files and, only when the user confirms,
        /// stores the chosen path and the names derived from it in shared fields. Cancelling leaves
        /// every field as it was.
        /// </summary>
        private void BrowseForExcelFile(object sender, EventArgs e)
        {
            OpenFileDialog objFileDialog = new OpenFileDialog();
            // Each filter entry is a description and a pattern separated by a bar, so the list has
            // two entries: .xlsx first and .xls second.
            objFileDialog.Filter = "Execl File (*.xlsx)  |*.xlsx|Excel File 97-2003 (*.xls)|*.xls";
            DialogResult objResult = objFileDialog.ShowDialog();
            if (objResult == DialogResult.OK)
            {
                inputPath = objFileDialog.FileName; 
                filePathBox.Text = inputPath;

                FileInfo objFI = new FileInfo(inputPath);
                // fileName keeps the extension and later labels the tree's root node, while
                // outputBaseName has it removed: for "Sales.xlsx" fileName is "Sales.xlsx" and
                // outputBaseName becomes "Sales".
                outputBaseName = fileName = objFI.Name; 
                outputBaseName = outputBaseName.Replace(objFI.Extension,"");

                filePathBox.Text = objFI.FullName;
                fileExtension = objFI.Extension;
            }
        }
        #endregion

        #region tree view with excel and database table
        /// <summary>
        /// Rebuilds the tree from the workbook at inputPath: it clears the old nodes, adds a root
        /// node named after the file, reads all sheets into workbookData and adds one child node
        /// and one SelectionItem per sheet. It can be called on the UI thread or from a worker, so
        /// every change to a control goes through the same InvokeRequired check.
        /// </summary>
        private void LoadWorkbookIntoTree()
        {
            try
            {
                FileStream objFS = null;
                

                // InvokeRequired is true when this runs off the UI thread; Invoke then runs the
                // delegate on the UI thread and waits for it, so the root node exists before
                // sheets are added under it.
                if (tableTree.InvokeRequired)
                {
                    MethodInvoker methodInvokerDelegate = delegate()
                    {
                        loadingPanel.Visible = true;
                        tableItems = new List<SelectionItem>();
                        tableTree.Nodes.Clear();
                        // The root uses image index 0 and the sheet nodes use index 1, so the two
                        // kinds of node show different icons from the tree's image list.
                        workbookNode = tableTree.Nodes.Add(fileName, fileName, 0, 0);
                    };
                    tableTree.Invoke(methodInvokerDelegate);
                }
                else
                {
                    loadingPanel.Visible = true;
                    tableItems = new List<SelectionItem>();
                    tableTree.Nodes.Clear();
                    workbookNode = tableTree.Nodes.Add(fileName, fileName, 0, 0);
                }

                try
                {
                    // The file is opened for reading only, and the stream is closed both after a
                    // successful read and in the catch block.
                    objFS = File.Open(inputPath, FileMode.Open, FileAccess.Read);
                    IExcelDataReader objExcelDR = null;

                    // The .xls extension selects the binary reader; every other extension,
                    // including .xlsx, goes to the Open XML reader. The comparison ignores
                    // case, so ".XLS" takes the binary path too.
                    if (string.Equals(fileExtension, ".xls", StringComparison.OrdinalIgnoreCase))
                        objExcelDR = ExcelReaderFactory.CreateBinaryReader(objFS, true, ReadOption.Strict);
                    else
                        objExcelDR = ExcelReaderFactory.CreateOpenXmlReader(objFS);

                    // With this set, the first row of each sheet supplies the column names and is
                    // not read as a data row.
                    objExcelDR.IsFirstRowAsColumnNames = true;
                    workbookData = objExcelDR.AsDataSet(true);

                    objExcelDR.Close();
                    objFS.Close();
                }
                catch (Exception ex)
                {
                    // A read failure is shown to the user in a message box, and the tree then
                    // keeps only the root node.
                    workbookData = null;
                    if (objFS != null)
                        objFS.Close();
                    MessageBox.Show(ex.Message);
                }

                // workbookData is cleared when this read failed, so an earlier workbook's sheets
                // are not listed under this file's name.
                if (workbookData != null)
                {
                    try
                    {

                        // Each sheet becomes a node and a SelectionItem that holds the node, the
                        // title and the DataTable; an error on one sheet is swallowed so the
                        // remaining sheets are still added.
                        foreach (DataTable objTable in workbookData.Tables)
                        {
                            try
                            {
                                if (tableTree.InvokeRequired)
                                {
                                    MethodInvoker methodInvokerDelegate = delegate()
                                    {
                                        TreeNode tblNode = workbookNode.Nodes.Add(objTable.TableName, objTable.TableName, 1, 1);
                                        SelectionItem objMyTable = new SelectionItem();
                                        // Every sheet starts checked, so by default the export
                                        // includes all sheets that have at least one column.
                                        tblNode.Checked = true;
                                        objMyTable.SetNode(tblNode);
                                        objMyTable.SetTitle(objTable.TableName);
                                        objMyTable.SetTable(objTable);
                                        tableItems.Add(objMyTable);
                                        loadingPanel.Refresh();
                                    };
                                    tableTree.Invoke(methodInvokerDelegate);
                                }
                                else
                                {
                                    TreeNode tblNode = workbookNode.Nodes.Add(objTable.TableName, objTable.TableName, 1, 1);
                                    SelectionItem objMyTable = new SelectionItem();
                                    tblNode.Checked = true;
                                    objMyTable.SetNode(tblNode);
                                    objMyTable.SetTitle(objTable.TableName);
                                    objMyTable.SetTable(objTable);
                                    tableItems.Add(objMyTable);
                                    loadingPanel.Refresh();
                                }
                            }
                            catch { }
                        }
                    }
                    catch { }
                }

                // The tree is expanded and the loading panel hidden on both paths, whether or not
                // the workbook could be read.
                if (tableTree.InvokeRequired)
                {
                    MethodInvoker methodInvokerDelegate = delegate()
                    {
                        tableTree.ExpandAll();
                        loadingPanel.Visible = false;
                    };
                    tableTree.Invoke(methodInvokerDelegate);
                }
                else
                {
                    tableTree.ExpandAll();
                    loadingPanel.Visible = false;
                }
                // loadFinished is set only when no exception reaches the outer catch, which
                // swallows everything and leaves the flag unchanged.
                loadFinished = true;
            }
            catch
            {
            }
        }
        #endregion

        #region Convert Excel to Access 2010
        /// <summary>
        /// DoWork handler of the background worker. It disables the wizard's Back, Next and Finish
        /// buttons, runs the step that matches pendingAction, then reports errors, marks the
        /// conversion complete and moves the wizard to its next page.
        /// </summary>
        private void OnWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            if (tableTree.InvokeRequired)
            {
                MethodInvoker methodInvokerDelegate = delegate()
                {
                    wizard.NextButtonEnabled = false;
                    wizard.FinishButtonEnabled = false;
                    wizard.BackButtonEnabled = false;
                };
                tableTree.Invoke(methodInvokerDelegate);
            }
            else
            {
                wizard.BackButtonEnabled = false;
                wizard.NextButtonEnabled = false;
                wizard.FinishButtonEnabled = false;
            }



            // pendingAction is compared with resource strings fetched by number. The first match
            // runs its step, and if nothing matches no step runs, but the completion block below
            // still executes.
            if (pendingAction == ProgressFormatting.ResourceStrings.dd8ySahTp0(10490))
            {
                ImportTables();
            }
            else if (pendingAction == ProgressFormatting.ResourceStrings.dd8ySahTp0(14450))
            {
                ExportToAccess();
            }
            else if (pendingAction == ProgressFormatting.ResourceStrings.dd8ySahTp0(14464))
            {
                ExportToXml();
            }
            else if (pendingAction == ProgressFormatting.ResourceStrings.dd8ySahTp0(14474))
            {
                ExportToSqlFiles();
            }
            else if (pendingAction == ProgressFormatting.ResourceStrings.dd8ySahTp0(14496))
            {
                ImportToMySql();
            }
            else if (pendingAction == ProgressFormatting.ResourceStrings.dd8ySahTp0(14510))
            {
                ImportToSqlServer();
            }

            // Runs after the chosen step returns. Any text gathered in errorLog is shown in the
            // status label with an "Some Error: " prefix.
            if (tableTree.InvokeRequired)
            {
                MethodInvoker methodInvokerDelegate = delegate()
                {

                    if (!string.IsNullOrEmpty(errorLog))
                        statusLabel.Text = "Some Error: " + errorLog;

                    conversionCompleted = true;

                    wizard.BackButtonEnabled = false;
                    wizard.NextButtonEnabled = true;
                    wizard.FinishButtonEnabled = true;
                    // ClickNext advances the wizard once Next has been re-enabled, and Back is set
                    // to disabled again after the move so the page that follows starts with it
                    // turned off.
                    wizard.ClickNext();
                    wizard.BackButtonEnabled = false;
                };
                tableTree.Invoke(methodInvokerDelegate);
            }
            else
            {
                
                if (!string.IsNullOrEmpty(errorLog))
                    statusLabel.Text = "Some Error: " + errorLog;

                conversionCompleted = true;
                
                wizard.BackButtonEnabled = false;
                wizard.NextButtonEnabled = true;
                wizard.FinishButtonEnabled = true;
                wizard.ClickNext();
                wizard.BackButtonEnabled = false;
            }


            
        }

        /// <summary>
        /// BackgroundWorker raises ProgressChanged through the context in which RunWorkerAsync was
        /// called, which is why this handler sets the bar directly without Invoke. The percentage
        /// must lie within the bar's current Minimum and Maximum.
        /// </summary>
        private void OnWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressBar.Value = e.ProgressPercentage;
        }

        #region Excel to Access One by One
        /// <summary>
        /// Copies each checked sheet that has columns into an Access database. It creates a table
        /// per sheet, or adds the missing columns to a table that already exists, and then inserts
        /// the rows one at a time as text, updating the progress controls after each row. Errors
        /// are appended to errorLog instead of stopping the whole run.
        /// </summary>
        private void ExportToAccess()
        {
            try
            {
                Boolean CreateDB = true;
                String databaseFilePath = "";

                if (DatabaseType == ProgressFormatting.ResourceStrings.dd8ySahTp0(10512))
                {
                    // An empty base name, for example when no workbook was browsed, falls back to
                    // the database name typed by the user.
                    if (String.IsNullOrEmpty(outputBaseName))
                        outputBaseName = databaseNameBox.Text;

                    databaseFilePath = outputPath + "\\" + outputBaseName + ".accdb";
                    // For outputPath "C:\Out" and base name "Sales" the path is
                    // "C:\Out\Sales.accdb". The export goes ahead only when
                    // CreateNewACCDBAccessDatabase returns true, and oleDbConnectionString is set
                    // here only in the else branch, so this branch uses the value the field
                    // already holds.
                    CreateDB = CreateNewACCDBAccessDatabase(databaseFilePath);
                }
                else
                {
                    // In this branch outputPath is used as the full path to an existing database
                    // file, so it becomes the OLE DB data source directly and no new database is
                    // created.
                    oleDbConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + outputPath + "; ";
                    databaseFilePath = outputPath;
                }

                OleDbConnection objOleDBConn = null;
                // When CreateDB is false no table is written, but the code after this block still
                // runs.
                if (CreateDB == true)
                {
                    try
                    {
                        objOleDBConn = new OleDbConnection(oleDbConnectionString);
                        objOleDBConn.Open();

                        {
                            foreach (SelectionItem item in tableItems)
                            {
                                // Unchecked sheets and sheets with no columns are skipped; the
                                // column check also guarantees that the column list built below is
                                // never empty.
                                if (item.GetNode().Checked && item.GetTable().Columns.Count > 0)
                                {
                                    DataTable dtable = item.GetTable();

                                    if (objOleDBConn != null)
                                    {
                                        OleDbCommand accessAdHocCommand = new OleDbCommand();
                                        accessAdHocCommand.Connection = objOleDBConn;
                                        accessAdHocCommand.CommandType = CommandType.Text;

                                        // With columns Name and Qty the list ends up as "([Name]
                                        // LONGTEXT,[Qty] LONGTEXT)".
                                        String columnList = "(";
                                        foreach (DataColumn col in dtable.Columns)
                                        {
                                            string columnName = col.ColumnName;
                                            
                                            // Every column is created as LONGTEXT regardless of
                                            // its .NET type, so any cell value can be stored as
                                            // its string form.
                                            string columnType = "LONGTEXT";
                                            
                                            columnList += (QuoteAccessName(columnName) + " " + columnType + ","); 
                                        }
                                        // Drops the trailing comma; a sheet with no columns is
                                        // skipped above, so there is always one.
                                        columnList = columnList.Remove(columnList.Length - 1);
                                        columnList = columnList + ")";
                                        

                                        // One command object is reused for the CREATE, any ALTER
                                        // statements and every INSERT of this sheet, with only its
                                        // CommandText and parameters changing.
                                        accessAdHocCommand.CommandText = "Create Table " + QuoteAccessName(dtable.TableName) + columnList;

                                        try
                                        {
                                            // The existence check and the ALTER statements use the
                                            // item's title, while CREATE and INSERT use the
                                            // DataTable's name; both were set from the same sheet
                                            // name when the tree was loaded.
                                            if (AccessTableExists(item.GetTitle(), objOleDBConn) == false)
                                            {
                                                accessAdHocCommand.ExecuteNonQuery();
                                            }
                                            else
                                            {
                                                // Only the sheet's columns that the existing table
                                                // lacks are added, each as LONGTEXT. A failure on
                                                // one column is ignored, so the later INSERT may
                                                // then fail for that sheet.
                                                string[] accessColumns = getaccdbColumnsName(objOleDBConn, item.GetTitle());
                                                foreach (DataColumn col in dtable.Columns)
                                                {
                                                    try
                                                    {
                                                        if (!ColumnExists(accessColumns, col.ColumnName))
                                                        {
                                                            string columnName = col.ColumnName;

                                                            string columnType = "LONGTEXT";
                                                            accessAdHocCommand.CommandText = "Alter Table " + QuoteAccessName(item.GetTitle()) + " Add  " + QuoteAccessName(columnName) + "  " + columnType + " ";

                                                            accessAdHocCommand.ExecuteNonQuery();
                                                        }
                                                    }
                                                    catch { }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failed CREATE or existence check is logged and the
                                            // row copy is still attempted.
                                            errorLog += ex.Message;
                                        }

                                        

                                        // The bar's Maximum is set to this sheet's row count, so
                                        // progress restarts at each sheet and runs as currentRow
                                        // over the total.
                                        int currentRow = 0;
                                        int maxRow = dtable.Rows.Count;
                                        

                                        if (tableTree.InvokeRequired)
                                        {
                                            MethodInvoker methodInvokerDelegate = delegate()
                                            {
                                                progressBar.Maximum = maxRow;
                                                currentTableLabel.Text = dtable.TableName;
                                                sourceFileLabel.Text = inputPath;
                                                currentPathLabel.Text = databaseFilePath;
                                            };
                                            tableTree.Invoke(methodInvokerDelegate);
                                        }
                                        else
                                        {
                                            progressBar.Maximum = maxRow;
                                            currentTableLabel.Text = dtable.TableName;
                                            sourceFileLabel.Text = inputPath;
                                            currentPathLabel.Text = databaseFilePath;
                                        }

                                        foreach (DataRow objRow in dtable.Rows)
                                        {
                                            currentRow++;

                                            // In preview mode currentRow is incremented before
                                            // this check, so the thirtieth row makes it 30 and
                                            // stops the loop: at most 29 rows are inserted per
                                            // sheet.
                                            if (previewMode == ProgressFormatting.ResourceStrings.dd8ySahTp0(10500))
                                            {
                                                if (currentRow >= 30)
                                                    break;
                                            }

                                            #region -----------------------------------------
                                            // The INSERT names the sheet's columns, so values map by
                                            // name, also into an existing table whose columns
                                            // differ or stand in another order.
                                            String sqlCmd = "Insert into " + QuoteAccessName(dtable.TableName) + " (" + string.Join(",", dtable.Columns.Cast<DataColumn>().Select(c => QuoteAccessName(c.ColumnName))) + ") values(";

                                            // OLE DB matches "?" placeholders by position, so the
                                            // parameters are cleared and added again for each row
                                            // in ItemArray order, which is also the order of the
                                            // column list in the INSERT.
                                            accessAdHocCommand.Parameters.Clear();
                                            foreach (var col in objRow.ItemArray)
                                            {
                                                sqlCmd += "?,";
                                                // Every value is sent as its string form;
                                                // DBNull.ToString() returns an empty string, so
                                                // empty cells arrive as "" and not as NULL.
                                                accessAdHocCommand.Parameters.AddWithValue("?", col.ToString());
                                            }

                                            sqlCmd = sqlCmd.Remove(sqlCmd.Length - 1);
                                            sqlCmd += ")";

                                            accessAdHocCommand.CommandText = sqlCmd;

                                            try
                                            {
                                                accessAdHocCommand.ExecuteNonQuery();
                                            }
                                            catch (Exception ex)
                                            {
                                                // The first failed insert is logged and ends the
                                                // copy of this sheet; the remaining checked sheets
                                                // are still processed.
                                                errorLog += ex.Message;
                                                break;
                                            }

                                            #endregion

                                            // The progress bar and the "current / total" label,
                                            // for example "12 / 40", are updated after each row
                                            // that is inserted successfully.
                                            if (tableTree.InvokeRequired)
                                            {
                                                MethodInvoker methodInvokerDelegate1 = delegate()
                                                {
                                                    progressBar.Value = currentRow;
                                                    progressLabel.Text = currentRow.ToString() + " / " + maxRow.ToString();
                                                };
                                                tableTree.Invoke(methodInvokerDelegate1);
                                            }
                                            else
                                            {
                                                progressBar.Value = currentRow;
                                                progressLabel.Text = currentRow.ToString() + " / " + maxRow.ToString();
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // The connection is closed only after all sheets are done; on an exception
                        // the catch block disposes it and logs the message.
                        objOleDBConn.Close();
                        objOleDBConn.Dispose();
                    }
                    catch (Exception ex)
                    {
                        errorLog += ex.Message;
                        if (objOleDBConn != null)
                            objOleDBConn.Dispose();
                    }
                }

                // Runs even if the copy failed; when an existing database was chosen, outputPath
                // is a file path, so this opens that file rather than a folder.
                Process.Start(outputPath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes every square bracket from the name and wraps the result in brackets, so "Q[1]"
        /// becomes "[Q1]" and null becomes "[]". Names with spaces or reserved words can then be
        /// used in the Access SQL built above.
        /// </summary>
        private static string QuoteAccessName(string name)
        {
            return "[" + (name ?? "").Replace("[", "").Replace("]", "") + "]";
        }
        #endregion

        #endregion

        #region EstablishSqlServerConnection
        /// <summary>
        /// Tries to open a SQL Server connection from sqlConnectionString and returns whether it
        /// worked; on failure the exception message is kept in lastError.
        /// </summary>
        private Boolean TryOpenSqlConnection()
        {
            sqlServerConnected = false;

            // A new connection replaces the field on every call, and the flag is reset first, so a
            // failed attempt reports false even after an earlier success.
            this.sqlConnection = new SqlConnection(sqlConnectionString);


            try
            {
                sqlConnection.Open();
                sqlServerConnected = true;
            }
            catch (Exception ex)
            {
                lastError = ex.Message;
            }

            return sqlServerConnected;
        }
        #endregion

        #region EstablishMySqlConnection
        /// <summary>
        /// Builds a MySQL connection string from the server, user, password, database and port
        /// boxes, opens it and returns whether that worked. The connection is stored in
        /// mySqlConnection and the failure message in lastError.
        /// </summary>
        private Boolean TryOpenMySqlConnection()
        {
            mySqlConnected = false;

            string host = serverBox.Text;
            string user = userBox.Text;
            string password = passwordBox.Text;
            string database = databaseNameBox.Text;
            string port = portBox.Text;

            // With host "localhost", database "shop" and port "3306" the string contains
            // "server=localhost;", "database=shop;" and "port=3306;". The values are joined as
            // typed, so an empty port box gives "port=;".
            string mySqlConnectionString = "server=" + host + ";user=" + user + ";password=" + password + ";database=" + database + ";port=" + port + ";";
            mySqlConnection = new MySqlConnection(mySqlConnectionString);

            try
            {
                mySqlConnection.Open();
                mySqlConnected = true;
            }
            catch (Exception ex)
            {
                lastError = ex.Message;
            }

            return mySqlConnected;
        }
        #endregion
    }
}
