/*
 * Wizard and menu event handlers for the main form. ValidateWizardPage checks the page currently
 * shown against page names held in resource strings. It blocks the move with a message when input
 * is missing; otherwise it loads the workbook on a second thread, builds the rest of the page
 * sequence from pendingAction, or starts a BackgroundWorker wired to OnWorkerDoWork and
 * OnWorkerProgressChanged. pendingAction, DatabaseType and previewMode are shared form state: the
 * Select* handlers and CheckSoftwareActivation set them, and ValidateWizardPage,
 * BrowseForOutputPath and ShowEvaluationsDialog read them. The tree handlers keep check marks
 * consistent down a subtree and fill previewList from the chosen table.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Data.OleDb;
using MySql.Data.MySqlClient;
using System.Management;
using System.Windows.Forms;
using System.IO.IsolatedStorage;
using System.Security.Cryptography;
using ADODB;
using AdvancedWizardControl;


namespace ExcelDatabaseConverter {
	public partial class Form1:Form {
		/// <summary>
		/// Runs for the page the wizard currently shows and decides through e.AllowPageChange
		/// whether the move goes ahead. Each branch matches one page name from the resource
		/// strings, so at most one branch runs. Every branch but the last turns Finish off, and the
		/// last turns it on.
		/// </summary>
		private void ValidateWizardPage(object sender, AdvancedWizardControl.EventArguments.WizardEventArgs e) {
            // The latest event and its sender are stored in fields before any check runs.
            wizardEventArgs = e;
            wizardEventSender = sender;
            string pageName = wizard.WizardPages[e.CurrentPageIndex].Name;
            if(pageName == ProgressFormatting.ResourceStrings.Get(5514)) {
                wizard.FinishButtonEnabled = false;
                if(!string.IsNullOrEmpty(inputPath)) {
                    // Both flags are reset before the loader starts, so the wait below cannot end
                    // on a value left from an earlier load, and the output page will start a new
                    // worker.
                    conversionCompleted = false;
                    loadFinished = false;
                    // LoadWorkbookIntoTree runs on its own thread. The loop below polls
                    // loadFinished every 100 ms while Application.DoEvents keeps the form painting
                    // and responding, and the page change is allowed only after the flag turns
                    // true.
                    System.Threading.Thread loader = new System.Threading.Thread(new System.Threading.ThreadStart(LoadWorkbookIntoTree));
                    loader.Start();
                    while(!loadFinished) {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(100);
                    }
                    e.AllowPageChange = true;
                }
                else {
                    MessageBox.Show(ProgressFormatting.ResourceStrings.Get(14654), ProgressFormatting.ResourceStrings.Get(14772));
                    e.AllowPageChange = false;
                }
            }
            else if(pageName == ProgressFormatting.ResourceStrings.Get(5116)) {
                wizard.FinishButtonEnabled = false;
                // tableItems is rebuilt by BeginTreeLoad; when it has no entries there is nothing
                // to convert, so the move is refused.
                if(tableItems.Count == 0) {
                    MessageBox.Show(ProgressFormatting.ResourceStrings.Get(14844), ProgressFormatting.ResourceStrings.Get(14772));
                    e.AllowPageChange = false;
                }
                else {
                    e.AllowPageChange = true;
                }
            }
            else if(pageName == ProgressFormatting.ResourceStrings.Get(3950)) {
                wizard.FinishButtonEnabled = false;
                // An empty pendingAction means none of the target radios' Select*Target handlers
                // has run yet.
                if(pendingAction == "") {
                    MessageBox.Show(ProgressFormatting.ResourceStrings.Get(14914), ProgressFormatting.ResourceStrings.Get(14772));
                    e.AllowPageChange = false;
                }
                else {
                    // Each value compared here is the one a Select*Target handler stores: this
                    // branch matches SelectMdbTarget and the next matches SelectAccdbTarget. Both
                    // show workingPanel and insert outputPage and progressPage ahead of the
                    // finished page.
                    if(pendingAction == ProgressFormatting.ResourceStrings.Get(10490)) {
                        workingPanel.Visible = true;
                        // finishedPage is removed and added back after the target-specific pages, so
                        // it always stays the last page.
                        wizard.WizardPages.Remove(finishedPage);
                        wizard.WizardPages.Add(outputPage);
                        wizard.WizardPages.Add(progressPage);
                        wizard.WizardPages.Add(finishedPage);
                    }
                    else if(pendingAction == ProgressFormatting.ResourceStrings.Get(14450)) {
                        workingPanel.Visible = true;
                        wizard.WizardPages.Remove(finishedPage);
                        wizard.WizardPages.Add(outputPage);
                        wizard.WizardPages.Add(progressPage);
                        wizard.WizardPages.Add(finishedPage);
                    }
                    else if(pendingAction == ProgressFormatting.ResourceStrings.Get(14464)) {
                        // SelectXmlTarget's value is refused in preview mode, which is the
                        // previewMode value CheckSoftwareActivation sets when
                        // software_activation() returns false. The early return leaves the page
                        // list unchanged.
                        if(previewMode == ProgressFormatting.ResourceStrings.Get(10500)) {
                            MessageBox.Show(ProgressFormatting.ResourceStrings.Get(14958), product.pd_title);
                            e.AllowPageChange = false;
                            return;
                        }
                        wizard.WizardPages.Remove(finishedPage);
                        wizard.WizardPages.Add(outputPage);
                        wizard.WizardPages.Add(progressPage);
                        wizard.WizardPages.Add(finishedPage);
                    }
                    else if(pendingAction == ProgressFormatting.ResourceStrings.Get(14474)) {
                        // SelectSqlFilesTarget's value gets the same page sequence as the first
                        // two targets, but workingPanel is not shown.
                        wizard.WizardPages.Remove(finishedPage);
                        wizard.WizardPages.Add(outputPage);
                        wizard.WizardPages.Add(progressPage);
                        wizard.WizardPages.Add(finishedPage);
                    }
                    else if(pendingAction == ProgressFormatting.ResourceStrings.Get(14496)) {
                        // SelectMySqlTarget's value inserts connectionPage where the file targets
                        // insert outputPage.
                        wizard.WizardPages.Remove(finishedPage);
                        wizard.WizardPages.Add(connectionPage);
                        wizard.WizardPages.Add(progressPage);
                        wizard.WizardPages.Add(finishedPage);
                    }
                    else if(pendingAction == ProgressFormatting.ResourceStrings.Get(14510)) {
                        // SelectSqlServerTarget's value inserts connectionModePage instead.
                        wizard.WizardPages.Remove(finishedPage);
                        wizard.WizardPages.Add(connectionModePage);
                        wizard.WizardPages.Add(progressPage);
                        wizard.WizardPages.Add(finishedPage);
                    }
                    // A pendingAction that matches none of the six values still allows the page
                    // change, with no pages added.
                    e.AllowPageChange = true;
                }
            }
            else if(pageName == ProgressFormatting.ResourceStrings.Get(7092)) {
                wizard.FinishButtonEnabled = false;
                // The required fields are checked in a fixed order: server, user, database name,
                // then port. Only the first empty one is reported and focused.
                if(string.IsNullOrEmpty(serverBox.Text)) {
                    MessageBox.Show(ProgressFormatting.ResourceStrings.Get(15054), ProgressFormatting.ResourceStrings.Get(14772));
                    serverBox.Focus();
                    e.AllowPageChange = false;
                }
                else {
                    if(string.IsNullOrEmpty(userBox.Text)) {
                        MessageBox.Show(ProgressFormatting.ResourceStrings.Get(15190), ProgressFormatting.ResourceStrings.Get(14772));
                        userBox.Focus();
                        e.AllowPageChange = false;
                    }
                    else {
                        if(string.IsNullOrEmpty(databaseNameBox.Text)) {
                            MessageBox.Show(ProgressFormatting.ResourceStrings.Get(15306), ProgressFormatting.ResourceStrings.Get(14772));
                            databaseNameBox.Focus();
                            e.AllowPageChange = false;
                        }
                        else {
                            if(string.IsNullOrEmpty(portBox.Text)) {
                                MessageBox.Show(ProgressFormatting.ResourceStrings.Get(15362), ProgressFormatting.ResourceStrings.Get(14772));
                                portBox.Focus();
                                e.AllowPageChange = false;
                            }
                            else {
                                // Only the result of TryOpenMySqlConnection decides whether the
                                // move is allowed; in preview mode the user gets a notice but is
                                // not stopped. The worker starts only if mySqlConnected is also
                                // true, and the same OnWorkerDoWork and OnWorkerProgressChanged
                                // pair serves every target.
                                if(TryOpenMySqlConnection()) {
                                    if(previewMode == ProgressFormatting.ResourceStrings.Get(10500)) {
                                        MessageBox.Show(ProgressFormatting.ResourceStrings.Get(15426), product.pd_title);
                                    }
                                    connectionNoteValueLabel.Text = ProgressFormatting.ResourceStrings.Get(15608);
                                    e.AllowPageChange = true;
                                    if(mySqlConnected) {
                                        worker = new System.ComponentModel.BackgroundWorker();
                                        worker.DoWork += new System.ComponentModel.DoWorkEventHandler(OnWorkerDoWork);
                                        worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(OnWorkerProgressChanged);
                                        worker.WorkerReportsProgress = true;
                                        worker.RunWorkerAsync();
                                    }
                                }
                                else {
                                    // On failure the current lastError text is appended to the
                                    // message, so it shows whatever that field holds after the
                                    // connect attempt.
                                    MessageBox.Show(ProgressFormatting.ResourceStrings.Get(15642) + lastError, ProgressFormatting.ResourceStrings.Get(14772));
                                    e.AllowPageChange = false;
                                }
                            }
                        }
                    }
                }
            }
            else if(pageName == ProgressFormatting.ResourceStrings.Get(5936)) {
                wizard.FinishButtonEnabled = false;
                // When fieldsModeRadio is checked, the connection string is built from the separate
                // fields. Otherwise textModeBox is taken as the whole connection string.
                if(fieldsModeRadio.Checked) {
                    // Each of these four checks returns early, so the connection attempt after the
                    // if/else runs only once sqlConnectionString has been set. Unlike the MySQL
                    // page, a password is required here.
                    if(string.IsNullOrEmpty(sqlServerBox.Text)) {
                        MessageBox.Show(ProgressFormatting.ResourceStrings.Get(15712), ProgressFormatting.ResourceStrings.Get(14772));
                        sqlServerBox.Focus();
                        e.AllowPageChange = false;
                        return;
                    }
                    else {
                        if(string.IsNullOrEmpty(sqlUserBox.Text)) {
                            MessageBox.Show(ProgressFormatting.ResourceStrings.Get(15786), ProgressFormatting.ResourceStrings.Get(14772));
                            sqlUserBox.Focus();
                            e.AllowPageChange = false;
                            return;
                        }
                        else {
                            if(string.IsNullOrEmpty(sqlDatabaseBox.Text)) {
                                MessageBox.Show(ProgressFormatting.ResourceStrings.Get(15306), ProgressFormatting.ResourceStrings.Get(14772));
                                sqlDatabaseBox.Focus();
                                e.AllowPageChange = false;
                                return;
                            }
                            else {
                                if(string.IsNullOrEmpty(sqlPasswordBox.Text)) {
                                    MessageBox.Show(ProgressFormatting.ResourceStrings.Get(15834), ProgressFormatting.ResourceStrings.Get(14772));
                                    sqlPasswordBox.Focus();
                                    e.AllowPageChange = false;
                                    return;
                                }
                                else {
                                    // The field values are joined between fixed resource fragments
                                    // in the order server, database, user, password.
                                    sqlConnectionString = ProgressFormatting.ResourceStrings.Get(15890) + sqlServerBox.Text + ProgressFormatting.ResourceStrings.Get(15918) + sqlDatabaseBox.Text + ProgressFormatting.ResourceStrings.Get(15956) + sqlUserBox.Text + ProgressFormatting.ResourceStrings.Get(15978) + sqlPasswordBox.Text + ProgressFormatting.ResourceStrings.Get(13554);
                                }
                            }
                        }
                    }
                }
                else {
                    if(string.IsNullOrEmpty(textModeBox.Text)) {
                        MessageBox.Show(ProgressFormatting.ResourceStrings.Get(16002), ProgressFormatting.ResourceStrings.Get(14772));
                        textModeBox.Focus();
                        e.AllowPageChange = false;
                        return;
                    }
                    else {
                        sqlConnectionString = textModeBox.Text;
                    }
                }
                // Follows the same rules as the MySQL branch: preview mode only adds a notice, and
                // the worker needs sqlServerConnected as well as a successful
                // TryOpenSqlConnection.
                if(TryOpenSqlConnection()) {
                    if(previewMode == ProgressFormatting.ResourceStrings.Get(10500)) {
                        MessageBox.Show(ProgressFormatting.ResourceStrings.Get(15426), product.pd_title);
                    }
                    modeNoteValueLabel.Text = ProgressFormatting.ResourceStrings.Get(16066);
                    e.AllowPageChange = true;
                    if(sqlServerConnected) {
                        worker = new System.ComponentModel.BackgroundWorker();
                        worker.DoWork += new System.ComponentModel.DoWorkEventHandler(OnWorkerDoWork);
                        worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(OnWorkerProgressChanged);
                        worker.WorkerReportsProgress = true;
                        worker.RunWorkerAsync();
                    }
                }
                else {
                    MessageBox.Show(ProgressFormatting.ResourceStrings.Get(16088) + lastError, ProgressFormatting.ResourceStrings.Get(14772));
                    e.AllowPageChange = false;
                }
            }
            else if(pageName == ProgressFormatting.ResourceStrings.Get(3340)) {
                wizard.FinishButtonEnabled = false;
                // outputPath holds a folder or a file path, depending on the dialog used in
                // BrowseForOutputPath.
                if(!string.IsNullOrEmpty(outputPath)) {
                    if(previewMode == ProgressFormatting.ResourceStrings.Get(10500)) {
                        MessageBox.Show(ProgressFormatting.ResourceStrings.Get(15426), product.pd_title);
                    }
                    e.AllowPageChange = true;
                    // conversionCompleted is set by the finished page and by
                    // AdvanceWizardAfterLoad, and it is cleared when a workbook is reloaded.
                    // Passing this page again after a run therefore starts no second worker.
                    if(!conversionCompleted) {
                        worker = new System.ComponentModel.BackgroundWorker();
                        worker.DoWork += new System.ComponentModel.DoWorkEventHandler(OnWorkerDoWork);
                        worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(OnWorkerProgressChanged);
                        worker.WorkerReportsProgress = true;
                        worker.RunWorkerAsync();
                    }
                }
                else {
                    MessageBox.Show(ProgressFormatting.ResourceStrings.Get(16164), ProgressFormatting.ResourceStrings.Get(14772));
                    e.AllowPageChange = false;
                }
            }
            else if(pageName == ProgressFormatting.ResourceStrings.Get(7884)) {
                // This is the only branch that enables Finish; it also marks the conversion as
                // done and turns Back off.
                wizard.FinishButtonEnabled = true;
                conversionCompleted = true;
                wizard.BackButtonEnabled = false;
                e.AllowPageChange = true;
            }
		}

		/// <summary>
		/// Finds the SelectionItem whose node is the tree's selected node and rebuilds previewList
		/// from its DataTable. When no item matches, the list keeps what it showed before. The loop
		/// does not stop at a match, so if two items share the node, the last one is used.
		/// </summary>
		private void ShowSelectedTable(object sender, TreeViewEventArgs e) {
			TreeNode selectedNode = tableTree.SelectedNode;
			ConverterModels.SelectionItem selected = null;
			foreach(ConverterModels.SelectionItem item in tableItems) {
				if(item.GetNode() == selectedNode) {
					selected = item;
				}
			}
			if(selected != null) {
				// Columns and objects are cleared before the new table's columns are added, so a
				// table with fewer columns leaves none of the previous table's columns behind.
				previewList.Columns.Clear();
				previewList.ClearObjects();
				DataTable table = selected.GetTable();
				for(int index = 0; index<table.Columns.Count; ++index) {
					string columnName = table.Columns[index].ToString();
					// An exception while building a single column is swallowed and that column is
					// left out; the rows are still added afterwards.
					try {
						BrightIdeasSoftware.OLVColumn column = new BrightIdeasSoftware.OLVColumn();
						column.Width = 100;
						column.Text = columnName;
						column.AspectName=columnName;
						column.Groupable = true;
						column.HeaderForeColor = Color.FromArgb(100, 150, 75);
						column.Searchable = true;
						column.UseFiltering = true;
						previewList.Columns.Add(column);
					
					}catch{}
				}
				// Rows are added only after all columns exist. Every column is 100 pixels wide and
				// can be grouped, searched and filtered.
				previewList.AddObjects(table.Rows);
			 }

		}

		private void OnPanelPaint(object sender, PaintEventArgs e) {
		}

		/// <summary>
		/// Shows one fixed resource message, with no caption, whichever page raised the event.
		/// </summary>
		private void ShowWizardPageMessage(object sender, AdvancedWizardControl.EventArguments.WizardPageEventArgs e) {
            MessageBox.Show(ProgressFormatting.ResourceStrings.Get(16232));
        }

        /// <summary>
        /// Asks for confirmation only when the wizard is on page index 2. On any other page
        /// e.AllowPageChange is left as it arrived.
        /// </summary>
        private void ConfirmPageChange(object sender, AdvancedWizardControl.EventArguments.WizardEventArgs e) {
            if(e.CurrentPageIndex == 2) {
                DialogResult answer = MessageBox.Show(ProgressFormatting.ResourceStrings.Get(16264), product.pd_title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                e.AllowPageChange = !(answer == DialogResult.Cancel);
            }
        }

        /// <summary>
        /// Uses the same prompt as ConfirmPageChange but on every page; only Cancel blocks the
        /// move.
        /// </summary>
        private void ConfirmWizardNavigation(object sender, AdvancedWizardControl.EventArguments.WizardEventArgs e) {
            DialogResult answer = MessageBox.Show(ProgressFormatting.ResourceStrings.Get(16264), product.pd_title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            e.AllowPageChange = !(answer == DialogResult.Cancel);
        }

        /// <summary>
        /// Closes the form only after the user confirms; Cancel leaves it open.
        /// </summary>
        private void ConfirmAndExit(object sender, EventArgs e) {
            DialogResult answer = MessageBox.Show(ProgressFormatting.ResourceStrings.Get(16312), product.pd_title, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if(answer == DialogResult.Cancel) {
                return;
            }
            this.Close();
        }


		/// <summary>
		/// Applies the node's new check state to all of its descendants. BeginTreeUpdate and
		/// EndTreeUpdate go through tableTree.Invoke, which runs them synchronously on the
		/// control's thread, so the tree redraws once after the whole subtree is set rather than
		/// once per node.
		/// </summary>
		private void CheckChildNodes(object sender, TreeViewEventArgs e) {
			tableTree.Invoke(new MethodInvoker(BeginTreeUpdate));
			if(e.Node.Checked) {
				SetNodeCheckedRecursive(e.Node, true);
			} else {
				SetNodeCheckedRecursive(e.Node, false);
			}
			tableTree.Invoke(new MethodInvoker(EndTreeUpdate));
		}

        /// <summary>
        /// Works depth-first: it sets each child and then recurses into it. A leaf returns false,
        /// and a parent returns true only if a child call did, so every call returns false and the
        /// whole subtree is visited. Example: for a root with children A and B, where A has child
        /// A1, the order is A, then A1, then B.
        /// </summary>
        private bool SetNodeCheckedRecursive(TreeNode node, bool isChecked) {
            if(node.Nodes.Count == 0) {
                return false;
            }
            foreach(TreeNode child in node.Nodes) {
                child.Checked = isChecked;
                if(SetNodeCheckedRecursive(child, isChecked)) {
                    return true;
                }
            }
            return false;
        }


		/// <summary>
		/// Each target handler stores the resource value that ValidateWizardPage compares against
		/// to choose the pages that follow. The handler that ran last decides the target.
		/// </summary>
		private void SelectMdbTarget(object sender, EventArgs e) {
			pendingAction = ProgressFormatting.ResourceStrings.Get(10490);
		}

		private void SelectAccdbTarget(object sender, EventArgs e) {
			pendingAction = ProgressFormatting.ResourceStrings.Get(14450);
		}

		private void SelectSqlServerTarget(object sender, EventArgs e) {
			pendingAction = ProgressFormatting.ResourceStrings.Get(14510);
		}

		private void SelectMySqlTarget(object sender, EventArgs e) {
			pendingAction = ProgressFormatting.ResourceStrings.Get(14496);
		}

		private void SelectSqlFilesTarget(object sender, EventArgs e) {
			pendingAction = ProgressFormatting.ResourceStrings.Get(14474);
		}

		private void SelectXmlTarget(object sender, EventArgs e) {
			pendingAction = ProgressFormatting.ResourceStrings.Get(14464);
		}

		/// <summary>
		/// For the SelectAccdbTarget and SelectMdbTarget targets, the DatabaseType set by
		/// SelectNewDatabase gets a folder picker. Any other DatabaseType, including one never set,
		/// gets an OpenFileDialog with a resource filter. Every other target gets a folder picker.
		/// outputPath and outputPathBox always change together, and cancelling a dialog leaves both
		/// unchanged.
		/// </summary>
		private void BrowseForOutputPath(object sender, EventArgs e) {
			if(pendingAction == ProgressFormatting.ResourceStrings.Get(14450) || pendingAction == ProgressFormatting.ResourceStrings.Get(10490)) {
				if(DatabaseType == ProgressFormatting.ResourceStrings.Get(10512)) {
                    FolderBrowserDialog folderDialog = new FolderBrowserDialog();
					if(folderDialog.ShowDialog() == DialogResult.OK) {
						outputPath = folderDialog.SelectedPath;
						outputPathBox.Text = outputPath;
					}
				}
                else {
                    OpenFileDialog fileDialog = new OpenFileDialog();
                    fileDialog.Filter = ProgressFormatting.ResourceStrings.Get(16364);
					if(fileDialog.ShowDialog() == DialogResult.OK) {
						outputPath = fileDialog.FileName;
						outputPathBox.Text = outputPath;
					}
				}
			}
            else {
                FolderBrowserDialog folderDialog = new FolderBrowserDialog();
				if(folderDialog.ShowDialog() == DialogResult.OK) {
					outputPath = folderDialog.SelectedPath;
					outputPathBox.Text = outputPath;
				}
			}
		}

		private void ExitApplication(object sender, EventArgs e) {
			this.Close();
		}

		private void OnGroupPaint(object sender, PaintEventArgs e) {
		}

		/// <summary>
		/// fieldsPanel and textPanel are kept mutually exclusive: exactly one is enabled.
		/// </summary>
		private void ToggleFieldsModeInput(object sender, EventArgs e) {
			// Also runs when the radio becomes unchecked, so the else branch hands control back to
			// textPanel.
			if(fieldsModeRadio.Checked) {
				fieldsPanel.Enabled = true;
				textPanel.Enabled = false;
			}
            else {
				fieldsPanel.Enabled = false;
				textPanel.Enabled = true;
			}
		}

		/// <summary>
		/// Mirrors ToggleFieldsModeInput, keyed on textModeRadio; the two give the same panel state
		/// whenever exactly one of the two radios is checked.
		/// </summary>
		private void ToggleTextModeInput(object sender, EventArgs e) {
			if(textModeRadio.Checked) {
				fieldsPanel.Enabled = false;
				textPanel.Enabled = true;
			}
            else {
				fieldsPanel.Enabled = true;
				textPanel.Enabled = false;
			}
		}

		/// <summary>
		/// Opens the product's help address through Process.Start; nothing happens when product or
		/// its help URL is null.
		/// </summary>
		private void OpenHelpUrl(object sender, EventArgs e) {
			if(product != null&&product.pd_helpurl != null) {
				System.Diagnostics.Process.Start(product.pd_helpurl);
			}
		}

		private void CancelAndClose(object sender, EventArgs e) {
			this.Close();
		}

		/// <summary>
		/// Reuses BrowseForExcelFile, passing null for both the sender and the arguments.
		/// </summary>
		private void BrowseForExcelFileFromMenu(object sender, EventArgs e) {
			BrowseForExcelFile(null, null);
		}

		/// <summary>
		/// Does the same as OpenHelpUrl.
		/// </summary>
		private void OpenHelpLink(object sender, EventArgs e) {
            if(product != null && product.pd_helpurl != null) {
                System.Diagnostics.Process.Start(product.pd_helpurl);
            }
        }

		/// <summary>
		/// The box receives the product and License objects before it opens. ShowDialog blocks
		/// until the box closes, and it is disposed right after; the OnAboutClosed handler it gets
		/// is empty.
		/// </summary>
		private void ShowAboutBox(object sender, EventArgs e) {
            AboutBox aboutBox = new AboutBox();
            aboutBox.StartPosition = FormStartPosition.CenterParent;
            aboutBox.pd = product;
            aboutBox.lc = License;
            aboutBox.FormClosed += OnAboutClosed;
            aboutBox.ShowDialog();
            aboutBox.Dispose();
        }

		/// <summary>
		/// Follows the same pattern as ShowAboutBox, so the activation form is modal and disposed
		/// once closed.
		/// </summary>
		private void ShowActivationForm(object sender, EventArgs e) {
            ActivationForm activationForm = new ActivationForm();
            activationForm.StartPosition = FormStartPosition.CenterParent;
            activationForm.pd = product;
            activationForm.lc = License;
            activationForm.FormClosed += OnActivationClosed;
            activationForm.ShowDialog();
            activationForm.Dispose();
        }

		/// <summary>
		/// Opens the product's purchase address, with the same null guards as the help handlers.
		/// </summary>
		private void OpenPurchaseUrl(object sender, EventArgs e) {
            if(product != null && product.pd_buyurl != null) {
                System.Diagnostics.Process.Start(product.pd_buyurl);
            }
        }

		/// <summary>
		/// In this file, DatabaseType is read only by BrowseForOutputPath, where this value selects
		/// the folder picker.
		/// </summary>
		private void SelectNewDatabase(object sender, EventArgs e) {
			DatabaseType = ProgressFormatting.ResourceStrings.Get(10512);
		}

		private void SelectExistingDatabase(object sender, EventArgs e) {
			DatabaseType = ProgressFormatting.ResourceStrings.Get(16438);
		}

		/// <summary>
		/// Sets previewMode and the window title from software_activation(). A false result stores
		/// the previewMode value that ValidateWizardPage and ShowEvaluationsDialog treat as preview
		/// mode. An exception from either assignment is shown in a message box; if the title
		/// assignment throws, previewMode has already changed.
		/// </summary>
		private void CheckSoftwareActivation() {
			if(software_activation()) {
				try{
					previewMode = ProgressFormatting.ResourceStrings.Get(10662);
					this.Text = ProgressFormatting.ResourceStrings.Get(10674);
				}catch(Exception ao)
				{
					MessageBox.Show(ao.Message);
				}
			} else {
				try{
					previewMode = ProgressFormatting.ResourceStrings.Get(10500);
					this.Text = ProgressFormatting.ResourceStrings.Get(16458);
				}catch(Exception ap)
				{
					MessageBox.Show(ap.Message);
				}
			}
		}

		/// <summary>
		/// Shows EvaluationsDlg modally, owned by this form, and only in preview mode. The dialog
		/// is disposed once ShowDialog returns.
		/// </summary>
		private void ShowEvaluationsDialog() {
            if(previewMode == ProgressFormatting.ResourceStrings.Get(10500)) {
                EvaluationsDlg ao = new EvaluationsDlg();
                ao.Owner = (Form)this;
                ao.pd = product;
                ao.StartPosition = FormStartPosition.CenterParent;
                ao.FormClosed += OnEvaluationsClosed;
                ao.ShowDialog();
                ao.Dispose();
            }
        }

		private static void HandleDialogClosed(object sender, FormClosedEventArgs e) {
		}

		private static void OnEvaluationsClosed(object sender, FormClosedEventArgs e) {
		}

		/// <summary>
		/// Resets the table list and the tree before a load. The root node takes fileName as both
		/// key and text and uses image index 0 whether or not it is selected. Items added after
		/// this call hang under workbookNode.
		/// </summary>
		private void BeginTreeLoad() {
			loadingPanel.Visible = true;
			tableItems = new List<ConverterModels.SelectionItem>();
			tableTree.Nodes.Clear();
			workbookNode = tableTree.Nodes.Add(fileName, fileName, 0, 0);
		}

		/// <summary>
		/// Expands every node once loading is done and hides the loading panel.
		/// </summary>
		private void EndTreeLoad() {
			tableTree.ExpandAll();
			loadingPanel.Visible = false;
		}

		/// <summary>
		/// Turns off all three navigation buttons at once.
		/// </summary>
		private void DisableWizardButtons() {
			wizard.BackButtonEnabled = false;
			wizard.NextButtonEnabled = false;
			wizard.FinishButtonEnabled = false;
		}

		/// <summary>
		/// A non-empty errorLog is appended to a resource prefix in statusLabel. Back is switched
		/// off a second time after ClickNext, so it ends disabled on the page that the click moves
		/// to.
		/// </summary>
		private void AdvanceWizardAfterLoad() {
            if(!string.IsNullOrEmpty(errorLog)) {
                statusLabel.Text = ProgressFormatting.ResourceStrings.Get(14524) + errorLog;
            }
            conversionCompleted = true;
            wizard.BackButtonEnabled = false;
            wizard.NextButtonEnabled = true;
            wizard.FinishButtonEnabled = true;
            wizard.ClickNext();
            wizard.BackButtonEnabled = false;
        }

		/// <summary>
		/// These wrappers let CheckChildNodes pass BeginUpdate and EndUpdate to Invoke as
		/// MethodInvoker delegates.
		/// </summary>
		private void BeginTreeUpdate() {
			tableTree.BeginUpdate();
		}

		private void EndTreeUpdate() {
			tableTree.EndUpdate();
		}

		private static void OnAboutClosed(object sender, FormClosedEventArgs e) {
		}

		private static void OnActivationClosed(object sender, FormClosedEventArgs e) {
		}
	}
}
