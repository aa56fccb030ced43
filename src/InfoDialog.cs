using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExcelDatabaseConverter
{
    /// <summary>
    /// A small modal dialog built in code: lines of text over a Close button. The dialogs fill
    /// their lines when they load, after the caller has handed them the product and licence.
    /// </summary>
    public abstract class InfoDialog : Form
    {
        public Product pd;
        public Lisense lc;
        private readonly Label textLabel = new Label();
        private readonly Button closeButton = new Button();

        protected InfoDialog(string caption)
        {
            Text = caption;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 200);
            textLabel.SetBounds(16, 16, 388, 128);
            closeButton.SetBounds(316, 160, 88, 28);
            closeButton.Text = "Close";
            closeButton.DialogResult = DialogResult.OK;
            Controls.Add(textLabel);
            Controls.Add(closeButton);
            AcceptButton = closeButton;
        }

        /// <summary>The text of the dialog, one line each.</summary>
        protected abstract string[] Lines();

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            textLabel.Text = string.Join(Environment.NewLine, Lines());
        }
    }
}
