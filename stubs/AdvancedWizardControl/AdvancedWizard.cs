// Stand-in for the AdvancedWizardControl library: a wizard control that shows one page of
// WizardPages at a time, each page with a header (HeaderTitle, SubTitle, HeaderImage), over a row
// of Back, Next, Finish, Cancel and Help buttons. Next raises Next and, if the page change is
// still allowed, moves to the next page in WizardPages; Back raises Back and, if allowed, moves
// to the current page's PreviousPage. Moving to a page enables Back on every page but the first.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using AdvancedWizardControl.Enums;
using AdvancedWizardControl.EventArguments;
using AdvancedWizardControl.WizardPages;

namespace AdvancedWizardControl.Enums
{
    public enum ButtonLayoutKind
    {
        Office97
    }
}

namespace AdvancedWizardControl.EventArguments
{
    public class WizardEventArgs : EventArgs
    {
        public WizardEventArgs(int currentPageIndex)
        {
            CurrentPageIndex = currentPageIndex;
            AllowPageChange = true;
        }

        public int CurrentPageIndex { get; private set; }
        public bool AllowPageChange { get; set; }
    }

    public class WizardPageEventArgs : EventArgs
    {
    }
}

namespace AdvancedWizardControl.WizardPages
{
    public class AdvancedWizardPage : Panel
    {
        public bool Header { get; set; }
        public Color HeaderBackgroundColor { get; set; }
        public Font HeaderFont { get; set; }
        public Image HeaderImage { get; set; }
        public bool HeaderImageVisible { get; set; }
        public string HeaderTitle { get; set; }
        public string SubTitle { get; set; }
        public Font SubTitleFont { get; set; }
        public int PreviousPage { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!Header)
            {
                return;
            }
            using (Brush background = new SolidBrush(HeaderBackgroundColor))
            using (Brush text = new SolidBrush(ForeColor))
            {
                e.Graphics.FillRectangle(background, 0, 0, Width, 64);
                e.Graphics.DrawString(HeaderTitle, HeaderFont ?? Font, text, 12, 12);
                e.Graphics.DrawString(SubTitle, SubTitleFont ?? Font, text, 24, 36);
            }
            if (HeaderImageVisible && HeaderImage != null)
            {
                e.Graphics.DrawImage(HeaderImage, Width - HeaderImage.Width - 8, 4);
            }
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, 64, Width, 64);
        }
    }

    public class WizardPageCollection : Collection<AdvancedWizardPage>
    {
        private readonly Wizard.AdvancedWizard owner;

        internal WizardPageCollection(Wizard.AdvancedWizard owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, AdvancedWizardPage item)
        {
            base.InsertItem(index, item);
            owner.ShowPage(owner.PageIndex);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            owner.ShowPage(owner.PageIndex);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            owner.ShowPage(0);
        }
    }
}

namespace AdvancedWizardControl.Wizard
{
    public class AdvancedWizard : UserControl
    {
        private readonly FlowLayoutPanel buttonRow = new FlowLayoutPanel();
        private readonly Button backButton = new Button();
        private readonly Button nextButton = new Button();
        private readonly Button finishButton = new Button();
        private readonly Button cancelButton = new Button();
        private readonly Button helpButton = new Button();

        public AdvancedWizard()
        {
            WizardPages = new WizardPageCollection(this);
            Padding = new Padding(0, 0, 0, 40);
            buttonRow.FlowDirection = FlowDirection.RightToLeft;
            buttonRow.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            buttonRow.Controls.AddRange(new Control[] { cancelButton, finishButton, nextButton, backButton, helpButton });
            Controls.Add(buttonRow);
            backButton.Click += delegate { ClickBack(); };
            nextButton.Click += delegate { ClickNext(); };
            finishButton.Click += delegate { Raise(Finish); };
            cancelButton.Click += delegate { Raise(Cancel); };
            helpButton.Click += delegate { Raise(Help); };
        }

        public event EventHandler Finish;
        public event EventHandler Cancel;
        public event EventHandler Help;
        public event EventHandler<WizardEventArgs> Back;
        public event EventHandler<WizardEventArgs> Next;

        public WizardPageCollection WizardPages { get; private set; }
        internal int PageIndex { get; private set; }

        public string BackButtonText { get { return backButton.Text; } set { backButton.Text = value; } }
        public string NextButtonText { get { return nextButton.Text; } set { nextButton.Text = value; } }
        public string FinishButtonText { get { return finishButton.Text; } set { finishButton.Text = value; } }
        public string CancelButtonText { get { return cancelButton.Text; } set { cancelButton.Text = value; } }
        public string HelpButtonText { get { return helpButton.Text; } set { helpButton.Text = value; } }
        public bool BackButtonEnabled { get { return backButton.Enabled; } set { backButton.Enabled = value; } }
        public bool NextButtonEnabled { get { return nextButton.Enabled; } set { nextButton.Enabled = value; } }
        public bool FinishButtonEnabled { get { return finishButton.Enabled; } set { finishButton.Enabled = value; } }
        public bool FinishButton { get { return finishButton.Visible; } set { finishButton.Visible = value; } }
        public bool CancelButton { get { return cancelButton.Visible; } set { cancelButton.Visible = value; } }
        public bool HelpButton { get { return helpButton.Visible; } set { helpButton.Visible = value; } }
        public bool ButtonsVisible { get { return buttonRow.Visible; } set { buttonRow.Visible = value; } }
        public ButtonLayoutKind ButtonLayout { get; set; }
        public bool CurrentPageIsFinishPage { get; set; }
        public bool ProcessKeys { get; set; }
        public bool TouchScreen { get; set; }

        public FlatStyle FlatStyle
        {
            get { return nextButton.FlatStyle; }
            set
            {
                foreach (Button button in buttonRow.Controls)
                {
                    button.FlatStyle = value;
                }
            }
        }

        /// <summary>Does what the Next button does.</summary>
        public void ClickNext()
        {
            WizardEventArgs args = new WizardEventArgs(PageIndex);
            if (Next != null)
            {
                Next(this, args);
            }
            if (args.AllowPageChange && PageIndex + 1 < WizardPages.Count)
            {
                ShowPage(PageIndex + 1);
            }
        }

        private void ClickBack()
        {
            WizardEventArgs args = new WizardEventArgs(PageIndex);
            if (Back != null)
            {
                Back(this, args);
            }
            int previous = WizardPages[PageIndex].PreviousPage;
            if (args.AllowPageChange && previous < WizardPages.Count)
            {
                ShowPage(previous);
            }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        internal void ShowPage(int index)
        {
            PageIndex = index < WizardPages.Count ? index : 0;
            AdvancedWizardPage current = WizardPages.Count > 0 ? WizardPages[PageIndex] : null;
            foreach (Control control in Controls)
            {
                if (control is AdvancedWizardPage)
                {
                    control.Visible = control == current;
                }
            }
            BackButtonEnabled = PageIndex > 0;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            buttonRow.SetBounds(0, ClientSize.Height - 38, ClientSize.Width, 36);
        }
    }
}
