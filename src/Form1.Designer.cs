namespace ExcelDatabaseConverter {
    public partial class Form1 : System.Windows.Forms.Form {
        /// <summary>
        /// Required designer variable.
        /// </summary>

        private AdvancedWizardControl.Wizard.AdvancedWizard wizard;
        private AdvancedWizardControl.WizardPages.AdvancedWizardPage IntroPage;
        private AdvancedWizardControl.WizardPages.AdvancedWizardPage FinishPage;
        private AdvancedWizardControl.WizardPages.AdvancedWizardPage TablesPage;
        private AdvancedWizardControl.WizardPages.AdvancedWizardPage SourcePage;
        private System.Windows.Forms.TextBox filePathBox;
        private System.Windows.Forms.Label filePathLabel;
        private System.Windows.Forms.Panel contentPanel;
        private System.Windows.Forms.TreeView tableTree;
        private BrightIdeasSoftware.FastObjectListView rowsListView;
        private System.Windows.Forms.ImageList iconList;
        private System.Windows.Forms.RadioButton optionOne;
        private System.Windows.Forms.RadioButton optionTwo;
        private System.Windows.Forms.RadioButton optionThree;
        private System.Windows.Forms.RadioButton optionFour;
        private System.Windows.Forms.RadioButton optionFive;
        private System.Windows.Forms.RadioButton optionSix;
        private System.Windows.Forms.PictureBox iconOne;
        private System.Windows.Forms.PictureBox iconTwo;
        private System.Windows.Forms.PictureBox iconThree;
        private System.Windows.Forms.PictureBox iconFour;
        private System.Windows.Forms.PictureBox iconFive;
        private System.Windows.Forms.PictureBox iconSix;
        private System.Windows.Forms.TableLayoutPanel layoutPanel;
        private System.Windows.Forms.Label statusLabel;
        private AdvancedWizardControl.WizardPages.AdvancedWizardPage progressPage;
        private AdvancedWizardControl.WizardPages.AdvancedWizardPage sixthPage;
        private System.Windows.Forms.Button runButton;
        private System.Windows.Forms.TextBox outputTextBox;
        private System.Windows.Forms.Label messageLabel;
        private System.Windows.Forms.Label progressLabel;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label currentTableLabel;
        private System.Windows.Forms.Label countLabel;
        private System.Windows.Forms.ToolStripMenuItem fileMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
        private System.Windows.Forms.Label currentPathLabel;
        private System.Windows.Forms.Label sourceFileLabel;
        private System.Windows.Forms.Label hintLabel;
        private System.Windows.Forms.Label noteLabel;
        private AdvancedWizardControl.WizardPages.AdvancedWizardPage seventhPage;
        private System.Windows.Forms.Label summaryLabel;
        private System.Windows.Forms.TextBox portBox;
        private System.Windows.Forms.TextBox databaseNameBox;
        private System.Windows.Forms.TextBox passwordBox;
        private System.Windows.Forms.TextBox userBox;
        private System.Windows.Forms.Label labelOne;
        private System.Windows.Forms.Label labelTwo;
        private System.Windows.Forms.Label labelThree;
        private System.Windows.Forms.Label labelFour;
        private System.Windows.Forms.Label labelFive;
        private System.Windows.Forms.Label labelSix;
        private System.Windows.Forms.Label labelSeven;
        private System.Windows.Forms.Label labelEight;
        private System.Windows.Forms.Label labelNine;
        private AdvancedWizardControl.WizardPages.AdvancedWizardPage eighthPage;
        private System.Windows.Forms.Panel optionsPanel;
        private System.Windows.Forms.RadioButton optionA;
        private System.Windows.Forms.RadioButton optionB;
        private System.Windows.Forms.Panel buttonPanel;
        private System.Windows.Forms.Label captionLabelOne;
        private System.Windows.Forms.Label captionLabelTwo;
        private System.Windows.Forms.Label captionLabelThree;
        private System.Windows.Forms.Label captionLabelFour;
        private System.Windows.Forms.TextBox valueTextBoxOne;
        private System.Windows.Forms.TextBox valueTextBoxTwo;
        private System.Windows.Forms.TextBox valueTextBoxThree;
        private System.Windows.Forms.TextBox valueTextBoxFour;
        private System.Windows.Forms.TextBox valueTextBoxFive;
        private System.Windows.Forms.Label hintLabelOne;
        private System.Windows.Forms.Label hintLabelTwo;
        private System.Windows.Forms.PictureBox iconSeven;
        private System.Windows.Forms.Panel panelOne;
        private System.Windows.Forms.Panel panelTwo;
        private System.Windows.Forms.Panel loadingPanel;
        private System.Windows.Forms.Label waitLabel;
        private MRG.Controls.UI.LoadingCircle LoadingSpinner;
        private System.Windows.Forms.Panel panelFour;
        private MRG.Controls.UI.LoadingCircle loadingCircleTwo;
        private System.Windows.Forms.Label errorLabelOne;
        private System.Windows.Forms.Label errorLabelTwo;
        private System.Windows.Forms.ToolStripMenuItem toolMenuItemOne;
        private System.Windows.Forms.ToolStripMenuItem toolMenuItemTwo;
        private System.Windows.Forms.ToolStripMenuItem toolMenuItemThree;
        private System.Windows.Forms.ToolStripMenuItem toolMenuItemFour;
        private System.Windows.Forms.Panel LoadingPanel;
        private System.Windows.Forms.RadioButton optionC;
        private System.Windows.Forms.RadioButton optionD;
        private string inputPath;
        private string outputPath;
        private string fileExtension;
        private string pendingAction;
        private string previewMode;
        private string LicenseKey;
        public Lisense License;
        private Product product;
        private string LicenseDownloadUrl;
        private string RegistrySubKey;
        private System.Data.DataSet workbookData;
        private string outputBaseName;
        private System.Windows.Forms.TreeNode workbookNode;
        private string currentOutput;
        private ADODB.Connection adoConnection;
        private string oleDbConnectionString;
        private System.ComponentModel.BackgroundWorker worker;
        private System.Collections.Generic.List<ConverterModels.SelectionItem> tableItems;
        private AdvancedWizardControl.EventArguments.WizardEventArgs wizardEventArgs;
        private object wizardEventSender;
        private string fileName;
        private bool conversionCompleted;
        private bool conversionCancelled;
        private bool loadFinished;
        private MySql.Data.MySqlClient.MySqlConnection mySqlConnection;
        private System.Data.SqlClient.SqlConnection sqlConnection;
        private string sqlConnectionString;
        private bool mySqlConnected;
        private bool sqlServerConnected;
        private string lastError;
        private string errorLog;
        private string DatabaseType;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
