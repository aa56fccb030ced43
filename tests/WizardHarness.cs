/*
 * Hosts a Form1 for tests and answers its modal dialogs from a 50 ms Windows Forms timer, so a
 * test can click through the wizard on one thread. The timer ticks only while messages are pumped,
 * which Click, Pump and the modal dialogs' own loops do. Form1's controls and fields are reached
 * by name through reflection, and the wizard's buttons are found by the resource string on their
 * text. Tests run one at a time under the assembly attribute, since every harness scans all of
 * Application.OpenForms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AdvancedWizardControl.WizardPages;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ExcelDatabaseConverter.Tests
{
    /// <summary>
    /// Form1 shown as Program shows it, with a timer that answers its modal dialogs as a user
    /// would: message boxes get Answer (their text is kept in Messages), file dialogs get
    /// FileAnswer typed in, folder dialogs get FileAnswer chosen, and the program's own
    /// dialogs are closed after their text is kept in Messages.
    /// </summary>
    public sealed class WizardHarness : IDisposable
    {
        public readonly Form1 Form = new Form1();
        public readonly List<string> Messages = new List<string>();
        public DialogResult Answer = DialogResult.OK;
        public string FileAnswer;
        private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };

        public WizardHarness()
        {
            timer.Tick += AnswerDialogs;
            timer.Start();
            Form.Show();
            // The constructor returns only after the first dialog has been answered and recorded,
            // and fails after 20 seconds otherwise.
            Assert.True(Pump(() => Messages.Count > 0), "the evaluation dialog did not show");
        }

        public static string Data(string name)
        {
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(WizardHarness).Assembly.Location), "data", name);
        }

        public static string Lookup(int id)
        {
            return ProgressFormatting.ResourceStrings.Get(id);
        }

        private static FieldInfo Field(string name)
        {
            // Instance fields are looked up whether public or not; an unknown name gives null
            // here.
            return typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }

        public T Get<T>(string field)
        {
            return (T)Field(field).GetValue(Form);
        }

        public void Set(string field, object value)
        {
            Field(field).SetValue(Form, value);
        }

        public AdvancedWizardControl.Wizard.AdvancedWizard Wizard
        {
            get { return Get<AdvancedWizardControl.Wizard.AdvancedWizard>("wizard"); }
        }

        public AdvancedWizardPage Page
        {
            // The current page is taken to be the first visible one; the result is null if none is
            // visible.
            get { return Wizard.WizardPages.FirstOrDefault(p => p.Visible); }
        }

        /// <summary>Clicks the wizard's button that shows the hidden string of this id.</summary>
        public void Click(int buttonTextId)
        {
            // Single throws unless there is exactly one FlowLayoutPanel holding exactly one button
            // with that text. DoEvents then runs the work that the click queued.
            Wizard.Controls.OfType<FlowLayoutPanel>().Single().Controls.OfType<Button>().Single(b => b.Text == Lookup(buttonTextId)).PerformClick();
            Application.DoEvents();
        }

        public void Next()
        {
            Click(3160);
        }

        public string LastMessage
        {
            get { return Messages.LastOrDefault(); }
        }

        /// <summary>Loads a workbook from tests/data through Browse and Next.</summary>
        public void LoadWorkbook(string name)
        {
            FileAnswer = Data(name);
            Get<Button>("browseButton").PerformClick();
            Next();
            Assert.Same(Get<AdvancedWizardPage>("tablesPage"), Page);
        }

        /// <summary>Checks a target radio and moves on from the target page.</summary>
        public void ChooseTarget(string radio)
        {
            Next();
            Assert.Same(Get<AdvancedWizardPage>("targetPage"), Page);
            Get<RadioButton>(radio).Checked = true;
            Next();
        }

        public bool Pump(Func<bool> until, int milliseconds = 20000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every 20 ms and runs DoEvents so the timer and the wizard's work can go on.
            // The condition is tested once more after the loop, so the result is right even if it
            // became true just as time ran out.
            while (!until() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return until();
        }

        public void WaitForFinishPage()
        {
            Assert.True(Pump(() => Page == Get<AdvancedWizardPage>("finishedPage")), "the export did not reach the finish page");
        }

        private void AnswerDialogs(object sender, EventArgs e)
        {
            // OpenForms is copied first because answering a dialog closes it, which would change
            // the collection while it is being enumerated.
            foreach (Form dialog in new ArrayList(Application.OpenForms))
            {
                if (dialog == Form || !dialog.Visible)
                {
                    continue;
                }
                // A form with a private msgbox_text field is treated as a message box, and one
                // with a private owner field as a file or folder dialog. Any other visible form is
                // treated as one of the program's own dialogs.
                FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                FieldInfo owner = dialog.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
                if (text != null)
                {
                    Messages.Add((string)text.GetValue(dialog));
                    // Setting DialogResult closes the modal message box with the test's chosen
                    // Answer.
                    dialog.DialogResult = Answer;
                }
                else if (owner != null && owner.GetValue(dialog) is FolderBrowserDialog)
                {
                    ((FolderBrowserDialog)owner.GetValue(dialog)).SelectedPath = FileAnswer;
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                }
                else if (owner != null)
                {
                    // A file dialog is answered by typing FileAnswer into its editable combo box
                    // and clicking Open.
                    dialog.Controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = FileAnswer;
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
                }
                else
                {
                    // Only the first label's text is kept, prefixed with the form's type name, as
                    // in "AboutBox: ".
                    Messages.Add(dialog.GetType().Name + ": " + dialog.Controls.OfType<Label>().First().Text);
                    dialog.Close();
                }
            }
        }

        public void Dispose()
        {
            // The timer is stopped before the form is disposed, so no tick looks for dialogs of a
            // disposed form.
            timer.Stop();
            timer.Dispose();
            Form.Dispose();
        }
    }
}
