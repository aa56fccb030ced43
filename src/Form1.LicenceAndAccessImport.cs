/*
 * Builds and starts the form. The constructor gives the shared fields their starting values, sets
 * the process-wide TLS options and registers a certificate callback. HandleFormLoad builds the
 * four wizard pages and starts the activation check on a BackgroundWorker. software_activation
 * reads a product XML document and an encrypted licence from a per-user registry key, downloading
 * the product XML when the key is missing. It checks the licence's MD5 signature, and its result
 * sets previewMode, the value the export methods compare against to cap rows. The rest creates
 * Access databases through ADOX and copies checked tables into them over OleDb using positional
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Diagnostics;
using System.Security.Cryptography;
using System.IO.Compression;

using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Management;
using System.Text;
using System.IO;
using Microsoft.Win32;
using ProgressFormatting;
using ConverterModels;

namespace ExcelDatabaseConverter
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            // Fields are set before InitializeComponent. previewMode starts at the
            // dd8ySahTp0(10500) value that every export loop tests, so rows are capped until an
            // activation check changes it. DatabaseType starts at the value that makes
            // ImportTables create a new database.
            pendingAction = ResourceStrings.dd8ySahTp0(10490);
            previewMode = ResourceStrings.dd8ySahTp0(10500);
            LicenseKey = "";
            License = new Lisense();
            product = new Product();
            LicenseDownloadUrl = ResourceStrings.dd8ySahTp0(1418);
            RegistrySubKey = ResourceStrings.dd8ySahTp0(1466);
            outputBaseName = "";
            currentOutput = "";
            oleDbConnectionString = "";
            tableItems = new List<SelectionItem>();
            fileName = "";
            sqlConnectionString = "";
            lastError = "";
            errorLog = "";
            DatabaseType = ResourceStrings.dd8ySahTp0(10512);
            InitializeComponent();

            // ServicePointManager settings apply to the whole process, including the WebClient
            // download in software_activation.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            Run();
        }
        public void Run()
        {
            // The handler is added to a static event, so every Form1 instance that is constructed
            // adds another copy.
            ServicePointManager.ServerCertificateValidationCallback += ValidateServerCertificate;
        }
        /// <summary>
        /// Accepts a server certificate only when SslPolicyErrors is None. If several handlers are
        /// attached, the result of the last one invoked is the one used.
        /// </summary>
        public static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// The activation check starts before the wizard page list is rebuilt and runs alongside
        /// the rest of this handler. The pages run in the order source, tables, target, finished.
        /// </summary>
        private void HandleFormLoad(object sender, EventArgs e)
        {
            Size = new Size(942, 665);
            StartPosition = FormStartPosition.CenterScreen;
            StartActivationCheck();
            loadingCircle.Active = true;
            wizard.WizardPages.Clear();
            wizard.WizardPages.Add(sourcePage);
            wizard.WizardPages.Add(tablesPage);
            wizard.WizardPages.Add(targetPage);
            wizard.WizardPages.Add(finishedPage);
            workingPanel.Visible = false;
        }
        /// <summary>
        /// The worker has only a DoWork handler and no completion handler, so CheckActivation must
        /// apply its own results to the form.
        /// </summary>
        private void StartActivationCheck()
        {
            BackgroundWorker bgw = new BackgroundWorker();
            bgw.DoWork += CheckActivation;
            bgw.RunWorkerAsync();
        }

        private void CheckActivation(object sender, DoWorkEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // From the worker thread, Invoke blocks until CheckSoftwareActivation has finished
                // on the UI thread. The software_activation branches below run only when no
                // marshalling is needed.
                this.Invoke(new MethodInvoker(CheckSoftwareActivation));
            }
            else if (software_activation() == true)
            {
                try
                {
                    // A successful check switches previewMode away from the row-capping value and
                    // changes the window title.
                    previewMode = ResourceStrings.dd8ySahTp0(10662);
                    this.Text = ResourceStrings.dd8ySahTp0(10674);
                }
                catch (Exception Ex)
                {
                    MessageBox.Show(Ex.Message);
                }
            }
            else
            {
                try
                {
                    // A failed check restores the row-capping value and sets a different title.
                    previewMode = ResourceStrings.dd8ySahTp0(10500);
                    this.Text = ResourceStrings.dd8ySahTp0(10784);
                }
                catch (Exception Ex)
                {
                    MessageBox.Show(Ex.Message);
                }
            }

            if (true)
            {
                if (this.InvokeRequired)
                {
                    // On the worker thread the dialog is handed to ShowEvaluationsDialog through a
                    // blocking Invoke.
                    this.Invoke(new MethodInvoker(ShowEvaluationsDialog));
                }
                else
                {
                    // EvaluationsDlg is shown modally, owned by the form, only while previewMode
                    // still holds the row-capping value. It is disposed after it closes.
                    if (previewMode == ResourceStrings.dd8ySahTp0(10500))
                    {
                        EvaluationsDlg aboutdlg = new EvaluationsDlg()
                        {
                            Owner = this,
                            pd = product,
                            StartPosition = FormStartPosition.CenterParent
                        };
                        aboutdlg.FormClosed += HandleDialogClosed;
                        aboutdlg.ShowDialog();
                        aboutdlg.Dispose();
                    }
                }
            }
        }
        /// <summary>
        /// Returns true only when the stored licence decrypts and decompresses into XML whose
        /// STATUS element equals dd8ySahTp0(2158). When that STATUS is present, the recomputed
        /// signature must also match. pc_md5 carries the product XML used to fill product, not a
        /// hash.
        /// </summary>
        public bool software_activation()
        {
            string main_vendor_uid = "";
            string pc_md5 = "";
            ManagementObjectSearcher sybMain = new ManagementObjectSearcher(ResourceStrings.dd8ySahTp0(1572));
            foreach (ManagementObject drives in sybMain.Get())
            {
                string DriverSerial = drives[ResourceStrings.dd8ySahTp0(1634)].ToString();
            }

            string venderkey = RegistrySubKey;
            // OpenSubKey opens the key read-only and returns null when the key does not exist.
            // That null is what selects the download branch.
            RegistryKey reg_save = Registry.CurrentUser.OpenSubKey(venderkey);
            if (reg_save == null)
            {
                // pc_md5 is still empty at this point, so a missing registry key always leads to
                // the download.
                if (pc_md5 == "")
                {
                    string url = ResourceStrings.dd8ySahTp0(10894) + LicenseDownloadUrl;
                    byte[] result = null;
                    try
                    {
                        using (WebClient client = new WebClient())
                        {
                            // Any download failure is swallowed and leaves result null, so the
                            // hard-coded fallback below is used instead.
                            result = client.DownloadData(url);
                        }
                    }
                    catch
                    {
                    }
                    if (result != null)
                    {
                        // The downloaded bytes are decoded with the encoding named by
                        // dd8ySahTp0(1842). SaveLicenseToRegistry then creates the key, so later
                        // runs read the value from the registry.
                        pc_md5 = Encoding.GetEncoding(ResourceStrings.dd8ySahTp0(1842)).GetString(result);
                        SaveLicenseToRegistry(pc_md5);
                    }
                }
            }
            else
            {
                // LicenseKey is loaded only in this branch. On a run that had to create the key,
                // LicenseKey stays empty and the method returns false.
                string[] stext = reg_save.GetValueNames();
                foreach (string date in stext)
                {
                    object value = reg_save.GetValue(date);
                    if (date == ResourceStrings.dd8ySahTp0(1548))
                    {
                        LicenseKey = value.ToString();
                    }
                    // This value name is the one SaveLicenseToRegistry writes, so a saved product
                    // document is read back on later runs.
                    if (date == ResourceStrings.dd8ySahTp0(11016))
                    {
                        pc_md5 = value.ToString();
                    }
                }
            }
            if (string.IsNullOrEmpty(pc_md5))
            {
                // When neither the registry nor the download supplied a document, one is assembled
                // from sixteen resource strings and saved.
                pc_md5 = ResourceStrings.dd8ySahTp0(11042);
                pc_md5 = pc_md5 + ResourceStrings.dd8ySahTp0(11140);
                pc_md5 = pc_md5 + ResourceStrings.dd8ySahTp0(11164);
                pc_md5 = pc_md5 + ResourceStrings.dd8ySahTp0(11290);
                pc_md5 = pc_md5 + ResourceStrings.dd8ySahTp0(11360);
                pc_md5 = pc_md5 + ResourceStrings.dd8ySahTp0(11466);
                pc_md5 = pc_md5 + ResourceStrings.dd8ySahTp0(11576);
                pc_md5 = pc_md5 + ResourceStrings.dd8ySahTp0(11636);
                pc_md5 = pc_md5 + ResourceStrings.dd8ySahTp0(11826);
                pc_md5 = pc_md5 + ResourceStrings.dd8ySahTp0(11922);
                pc_md5 = pc_md5 + ResourceStrings.dd8ySahTp0(12030);
                pc_md5 = pc_md5 + ResourceStrings.dd8ySahTp0(12236);
                pc_md5 = pc_md5 + ResourceStrings.dd8ySahTp0(12444);
                pc_md5 = pc_md5 + ResourceStrings.dd8ySahTp0(12602);
                pc_md5 = pc_md5 + ResourceStrings.dd8ySahTp0(12766);
                pc_md5 = pc_md5 + ResourceStrings.dd8ySahTp0(12962);
                SaveLicenseToRegistry(pc_md5);
            }
            try
            {
                main_vendor_uid = LicenseKey;
                // LicenseKey is decrypted and then gunzipped. If either step throws,
                // main_vendor_uid keeps the raw LicenseKey text assigned just before.
                main_vendor_uid = Decompress(DecryptString(main_vendor_uid));
            }
            catch
            {
            }
            if (!string.IsNullOrEmpty(pc_md5))
            {
                try
                {
                    // The product data is parsed from pc_md5. document.Elements only matches the
                    // root element itself, so the root must carry the dd8ySahTp0(13040) name. A
                    // missing child element throws, and the catch leaves product partly filled.
                    var document = XDocument.Parse(pc_md5);
                    if (document != null)
                    {
                        foreach (var xml1 in document.Elements(ResourceStrings.dd8ySahTp0(13040)))
                        {
                            product.pd_title = xml1.Element(ResourceStrings.dd8ySahTp0(13058)).Value.ToString();
                            product.pd_version = xml1.Element(ResourceStrings.dd8ySahTp0(13078)).Value.ToString();
                            product.pd_buyurl = xml1.Element(ResourceStrings.dd8ySahTp0(13102)).Value.ToString();
                            product.pd_sales = xml1.Element(ResourceStrings.dd8ySahTp0(13124)).Value.ToString();
                            product.pd_support = xml1.Element(ResourceStrings.dd8ySahTp0(13144)).Value.ToString();
                            product.pd_helpurl = xml1.Element(ResourceStrings.dd8ySahTp0(13168)).Value.ToString();

                            product.pd_support_url = xml1.Element(ResourceStrings.dd8ySahTp0(13192)).Value.ToString();
                            product.pd_about_url = xml1.Element(ResourceStrings.dd8ySahTp0(13224)).Value.ToString();
                            product.pd_contact_url = xml1.Element(ResourceStrings.dd8ySahTp0(13252)).Value.ToString();
                            product.pd_demo_url = xml1.Element(ResourceStrings.dd8ySahTp0(13284)).Value.ToString();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            if (!string.IsNullOrEmpty(main_vendor_uid))
            {
                string signature = "";
                try
                {
                    var document = XDocument.Parse(main_vendor_uid);
                    signature = "";
                    if (document != null)
                    {
                        // Unlike the product document, the licence entries are children of the
                        // root rather than the root itself.
                        foreach (var xml1 in document.Root.Elements(ResourceStrings.dd8ySahTp0(1950)))
                        {
                            License.Product = xml1.Element(ResourceStrings.dd8ySahTp0(1968)).Value.ToString();
                            License.Plan = xml1.Element(ResourceStrings.dd8ySahTp0(1986)).Value.ToString();
                            License.email_id = xml1.Element(ResourceStrings.dd8ySahTp0(1998)).Value.ToString();
                            License.machine_id = xml1.Element(ResourceStrings.dd8ySahTp0(2018)).Value.ToString();
                            License.serial_no = xml1.Element(ResourceStrings.dd8ySahTp0(2042)).Value.ToString();
                            License.start_date = xml1.Element(ResourceStrings.dd8ySahTp0(2064)).Value.ToString();
                            License.expire_date = xml1.Element(ResourceStrings.dd8ySahTp0(2088)).Value.ToString();

                            License.STATUS = xml1.Element(ResourceStrings.dd8ySahTp0(2142)).Value.ToString();
                            License.signature = xml1.Element(ResourceStrings.dd8ySahTp0(2114)).Value.ToString();
                            // The expected signature is the dd8ySahTp0(2136) string, then Product,
                            // serial_no, start_date and expire_date, then dd8ySahTp0(2136) again.
                            // The whole string is lower-cased before hashing, and the hex digest
                            // is upper-cased.
                            signature = ResourceStrings.dd8ySahTp0(2136) + License.Product + License.serial_no + License.start_date + License.expire_date + ResourceStrings.dd8ySahTp0(2136);
                            signature = signature.ToLower();
                            signature = ComputeMd5Hex(signature);
                            signature = signature.ToUpper();
                            DateTime dtpi = DateTime.Parse(License.start_date);
                            DateTime dtpo = DateTime.Parse(License.expire_date);
                            if (License.STATUS == ResourceStrings.dd8ySahTp0(2158))
                            {
                                // The comparison is exact and case-sensitive, and a mismatch
                                // returns false straight away.
                                if (License.signature != signature)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
                // Any exception in parsing falls through to here, and the result then depends only
                // on whatever STATUS value License holds.
                if (License.STATUS == ResourceStrings.dd8ySahTp0(2158))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// CreateSubKey opens the per-user key for writing, creating it if needed, and stores the
        /// text as a string value. software_activation reads that value back under the same name.
        /// </summary>
        private void SaveLicenseToRegistry(string get_hklm_xmlvalue)
        {
            string venderkey = RegistrySubKey;
            RegistryKey vkey = Registry.CurrentUser.CreateSubKey(venderkey);
            vkey.SetValue(ResourceStrings.dd8ySahTp0(11016), get_hklm_xmlvalue, RegistryValueKind.String);
        }
        /// <summary>
        /// Hashes the Encoding.Default bytes of the input, which is the ANSI code page on .NET
        /// Framework, so non-ASCII characters hash differently from one machine to another. Each of
        /// the 16 hash bytes is formatted with the dd8ySahTp0(1564) format string.
        /// </summary>
        private string ComputeMd5Hex(string input)
        {
            MD5 md5 = MD5.Create();
            byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(input));
            StringBuilder hex = new StringBuilder();
            for (int index = 0; index < hash.Length; index++)
            {
                hex.Append(hash[index].ToString(ResourceStrings.dd8ySahTp0(1564)));
            }
            return hex.ToString();
        }
        /// <summary>
        /// Expects Base64 text whose first four bytes hold the uncompressed length as an Int32 in
        /// machine byte order. The rest is a gzip stream.
        /// </summary>
        private static string Decompress(string compressedText)
        { // return a string from the gz
            byte[] gzBuffer = Convert.FromBase64String(compressedText);

            using (MemoryStream ms = new MemoryStream())
            {
                // For example, leading bytes 0A 00 00 00 on a little-endian machine give a length
                // of 10, so a 10-byte buffer is decoded as UTF-8.
                int msgLength = BitConverter.ToInt32(gzBuffer, 0);
                ms.Write(gzBuffer, 4, gzBuffer.Length - 4);

                byte[] buffer = new byte[msgLength];
                ms.Position = 0;

                using (GZipStream zip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    zip.Read(buffer, 0, buffer.Length);
                }

                return Encoding.UTF8.GetString(buffer);
            }
        }
        /// <summary>
        /// Encrypts the UTF-16 bytes of the input with AES. The 32-byte key and the 16-byte IV are
        /// taken one after the other from a single Rfc2898DeriveBytes stream (PBKDF2, 1000
        /// iterations by default) over a resource password and a fixed 13-byte salt. The same input
        /// therefore always produces the same Base64 output.
        /// </summary>
        private static string EncryptString(string input)
        {
            string pass = ResourceStrings.dd8ySahTp0(2518);
            var utfD1 = System.Text.Encoding.Unicode.GetBytes(input);
            using (var aes = Aes.Create())
            {
                Rfc2898DeriveBytes rdb = new Rfc2898DeriveBytes(pass, new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C });
                aes.Key = rdb.GetBytes(32);
                aes.IV = rdb.GetBytes(16);
                using (var encryptedStream = new MemoryStream())
                {
                    using (var encryptor = aes.CreateEncryptor())
                    using (var cryptoStream = new CryptoStream(encryptedStream, encryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(utfD1, 0, utfD1.Length);
                        // Closing the CryptoStream writes the final padded block, so ToArray must
                        // be called after it, never before.
                        cryptoStream.Close();
                    }
                    input = Convert.ToBase64String(encryptedStream.ToArray());
                }
            }
            return input;
        }

        /// <summary>
        /// Reverses EncryptString with the same password, salt and derivation order. Wrong input
        /// makes FromBase64String or the final padding check throw, and software_activation catches
        /// that.
        /// </summary>
        private static string DecryptString(string input)
        {
            string pass = ResourceStrings.dd8ySahTp0(2518);
            // Before Base64 decoding, every occurrence of dd8ySahTp0(2574) in the input is
            // replaced with dd8ySahTp0(2580).
            input = input.Replace(ResourceStrings.dd8ySahTp0(2574), ResourceStrings.dd8ySahTp0(2580));
            var encryptedBytes = Convert.FromBase64String(input);
            using (var aes = Aes.Create())
            {
                Rfc2898DeriveBytes rdb = new Rfc2898DeriveBytes(pass, new byte[] { 0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C });
                aes.Key = rdb.GetBytes(32);
                aes.IV = rdb.GetBytes(16);
                using (var decryptedStream = new MemoryStream())
                {
                    using (var decryptor = aes.CreateDecryptor())
                    using (var cryptoStream = new CryptoStream(decryptedStream, decryptor, CryptoStreamMode.Write))
                    {
                        cryptoStream.Write(encryptedBytes, 0, encryptedBytes.Length);
                        cryptoStream.Close();
                    }
                    // The plaintext is decoded as UTF-16 to match Encoding.Unicode in
                    // EncryptString.
                    input = Encoding.Unicode.GetString(decryptedStream.ToArray());
                }
            }
            return input;
        }
        /// <summary>
        /// Creates the file with ADOX using one connection string format. On success it saves, in
        /// oleDbConnectionString, the same 13458/13554 form that the ACCDB method builds. Any
        /// failure returns false and leaves oleDbConnectionString as it was.
        /// </summary>
        public bool CreateNewMBAccessDatabase(string fileName)
        {
            bool result = false;
            ADOX.Catalog cat = new ADOX.CatalogClass();
            try
            {

                cat.Create(ResourceStrings.dd8ySahTp0(13310) + fileName + ResourceStrings.dd8ySahTp0(13404));


                result = true;
                oleDbConnectionString = ResourceStrings.dd8ySahTp0(13458) + fileName + ResourceStrings.dd8ySahTp0(13554);
            }
            catch (Exception)
            {
                result = false;
            }

            cat = null;
            return result;
        }
        /// <summary>
        /// Creates the database and sets oleDbConnectionString from the same prefix and suffix.
        /// Returns false on any exception.
        /// </summary>
        public bool CreateNewACCDBAccessDatabase(string fileName)
        {
            bool result = false;
            ADOX.Catalog cat = new ADOX.CatalogClass();
            try
            {

                cat.Create(ResourceStrings.dd8ySahTp0(13458) + fileName + ResourceStrings.dd8ySahTp0(13554));


                result = true;
                oleDbConnectionString = ResourceStrings.dd8ySahTp0(13458) + fileName + ResourceStrings.dd8ySahTp0(13554);
            }
            catch (Exception)
            {
                result = false;
            }

            cat = null;
            return result;
        }
        /// <summary>
        /// Copies the checked tables into an Access database over one OleDbConnection. The target
        /// is either a newly created file or an existing one at outputPath. Each table follows the
        /// same create-or-extend, then insert-rows sequence as the server imports, with the same
        /// 29-row preview cap.
        /// </summary>
        private void ImportTables()
        {
            try
            {
                #region Access
                bool isCreate = true;
                OleDbConnection oledbConnection = null;
                string databaseFilePath = "";
                // With the default DatabaseType, a new file is built in outputPath. Its name falls
                // back from outputBaseName to databaseNameBox.Text and then to dd8ySahTp0(13582).
                if (DatabaseType == ResourceStrings.dd8ySahTp0(10512))
                {
                    if (string.IsNullOrEmpty(outputBaseName))
                    {
                        outputBaseName = databaseNameBox.Text;
                    }
                    if (string.IsNullOrEmpty(outputBaseName))
                    {
                        outputBaseName = ResourceStrings.dd8ySahTp0(13582);
                    }
                    databaseFilePath = outputPath + ResourceStrings.dd8ySahTp0(13560) + outputBaseName + ResourceStrings.dd8ySahTp0(13566);
                    isCreate = CreateNewMBAccessDatabase(databaseFilePath);
                }
                else
                {
                    // For other types, outputPath is taken to be the database file itself. The
                    // Process.Start call at the end then opens that file instead of a folder.
                    oleDbConnectionString = ResourceStrings.dd8ySahTp0(13458) + outputPath + ResourceStrings.dd8ySahTp0(13554);
                    databaseFilePath = outputPath;
                }

                // If creating the database failed, no import is attempted, but outputPath is still
                // opened below.
                if (isCreate == true)
                {
                    try
                    {
                        oledbConnection = new OleDbConnection(oleDbConnectionString);
                        oledbConnection.Open();
                        foreach (SelectionItem item in tableItems)
                        {
                            if (item.GetNode().Checked && item.GetTable().Columns.Count > 0)
                            {
                                DataTable table = item.GetTable();

                                if (oledbConnection != null)
                                {
                                    #region Create Table from Excel Sheet
                                    OleDbCommand oledbCommand = new OleDbCommand();
                                    oledbCommand.Connection = oledbConnection;
                                    oledbCommand.CommandType = System.Data.CommandType.Text;
                                    string columnList = ResourceStrings.dd8ySahTp0(13622);
                                    foreach (DataColumn dc in table.Columns)
                                    {
                                        string columnName = dc.ColumnName;
                                        string dataType = ResourceStrings.dd8ySahTp0(13628);
                                        // Each column adds the 13648 prefix, the raw name, the
                                        // 13654 separator, the 13628 type and the 13662 separator.
                                        // The last character is trimmed and 13668 is appended.
                                        columnList = columnList + ResourceStrings.dd8ySahTp0(13648) + columnName + ResourceStrings.dd8ySahTp0(13654) + dataType + ResourceStrings.dd8ySahTp0(13662);
                                    }
                                    columnList = columnList.Remove(columnList.Length - 1);
                                    columnList += ResourceStrings.dd8ySahTp0(13668);
                                    oledbCommand.CommandText = ResourceStrings.dd8ySahTp0(13674) + table.TableName + columnList;

                                    try
                                    {
                                        if (AccessTableExists(item.GetTitle(), oledbConnection) == false)
                                        {
                                            oledbCommand.ExecuteNonQuery();

                                        }
                                        else
                                        {
                                            // A null result here makes every ColumnExists call
                                            // throw inside its own catch, so no columns are added.
                                            string[] db_columns = getaccdbColumnsName(oledbConnection, item.GetTitle());
                                            foreach (DataColumn dc in table.Columns)
                                            {
                                                try
                                                {
                                                    if (ColumnExists(db_columns, dc.ColumnName) == false)
                                                    {
                                                        string columnName = dc.ColumnName;
                                                        string dataType = ResourceStrings.dd8ySahTp0(13704);
                                                        oledbCommand.CommandText = ResourceStrings.dd8ySahTp0(13716) + item.GetTitle() + ResourceStrings.dd8ySahTp0(13744) + columnName + ResourceStrings.dd8ySahTp0(2574) + dataType + ResourceStrings.dd8ySahTp0(13554);
                                                        oledbCommand.ExecuteNonQuery();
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
                                        errorLog += ex.Message;
                                    }
                                    #endregion
                                    #region insert rows
                                    int processingindex = 0;
                                    int processingindex_dataTable_rows_Count = table.Rows.Count;

                                    if (tableTree.InvokeRequired)
                                    {
                                        tableTree.Invoke(new MethodInvoker(delegate
                                        {
                                            progressBar.Maximum = processingindex_dataTable_rows_Count;
                                            currentTableLabel.Text = table.TableName;
                                            sourceFileLabel.Text = inputPath;
                                            currentPathLabel.Text = databaseFilePath;
                                        }));
                                    }
                                    else
                                    {
                                        progressBar.Maximum = processingindex_dataTable_rows_Count;
                                        currentTableLabel.Text = table.TableName;
                                        sourceFileLabel.Text = inputPath;
                                        currentPathLabel.Text = databaseFilePath;
                                    }
                                    foreach (DataRow dataRow in table.Rows)
                                    {
                                        processingindex++;
                                        // rowCount is incremented first, so in preview mode at
                                        // most 29 rows are inserted.
                                        if ((previewMode == ResourceStrings.dd8ySahTp0(10500)) && processingindex >= 30)
                                        {
                                            break;
                                        }
                                        string insertSql = ResourceStrings.dd8ySahTp0(13758) + table.TableName + ResourceStrings.dd8ySahTp0(13786);

                                        // Parameters are rebuilt for every row. OleDb binds "?"
                                        // placeholders by position, so values follow ItemArray
                                        // order. Every value is sent as its ToString text, and
                                        // DBNull becomes an empty string.
                                        oledbCommand.Parameters.Clear();
                                        foreach (object value in dataRow.ItemArray)
                                        {
                                            insertSql = insertSql + "?,";
                                            oledbCommand.Parameters.AddWithValue("?", value.ToString());
                                        }
                                        insertSql = insertSql.Remove(insertSql.Length - 1);
                                        insertSql += ResourceStrings.dd8ySahTp0(13668);
                                        oledbCommand.CommandText = insertSql;
                                        try
                                        {
                                            oledbCommand.ExecuteNonQuery();
                                        }
                                        catch (Exception e1)
                                        {
                                            errorLog += e1.Message;
                                            // The first failing insert is logged and the rest of
                                            // the table is skipped. The other tables still run.
                                            break;
                                        }
                                        if (tableTree.InvokeRequired)
                                        {
                                            tableTree.Invoke(new MethodInvoker(delegate
                                            {
                                                progressBar.Value = processingindex;
                                                progressLabel.Text = (processingindex).ToString() + ResourceStrings.dd8ySahTp0(13822) + (processingindex_dataTable_rows_Count).ToString();
                                            }));
                                        }
                                        else
                                        {
                                            progressBar.Value = processingindex;
                                            progressLabel.Text = (processingindex).ToString() + ResourceStrings.dd8ySahTp0(13822) + (processingindex_dataTable_rows_Count).ToString();
                                        }
                                    }

                                    #endregion
                                }
                            }
                        }
                        // The connection is closed only after every table has been processed.
                        oledbConnection.Close();
                        oledbConnection.Dispose();
                    }
                    catch (Exception ex)
                    {
                        errorLog += ex.Message;
                        // After an error the connection is disposed without Close, which still
                        // releases it.
                        if (oledbConnection != null)
                            oledbConnection.Dispose();
                    }
                }
                System.Diagnostics.Process.Start(outputPath);

                #endregion

            }
            catch
            {
            }
        }


    }
}
