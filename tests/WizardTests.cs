/*
 * Walks Form1's wizard page by page through WizardHarness and checks each page's rules. These are
 * which page shows after Next or Back, which message is kept when a page refuses to move on, which
 * string a radio stores and which pages a target adds. Messages are compared with resource strings
 * by id, so the tests hold whatever those strings say. The tables-page and workbook tests also
 * read the tree and preview list built from the workbooks in tests/data.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AdvancedWizardControl.WizardPages;
using Xunit;

namespace ExcelDatabaseConverter.Tests
{
    public class WizardTests
    {
        [Theory]
        [InlineData("workbook.xlsx", false)]
        [InlineData("workbook.xls", true)]
        public void ChoosingAWorkbookLoadsItsSheetsIntoTheTree(string workbook, bool fromMenu)
        {
            using (WizardHarness ui = new WizardHarness())
            {
                // With no workbook chosen, Next keeps sourcePage and shows message 14654.
                ui.Next();
                Assert.Equal(WizardHarness.Lookup(14654), ui.LastMessage);
                Assert.Same(ui.Get<AdvancedWizardPage>("sourcePage"), ui.Page);

                ui.FileAnswer = WizardHarness.Data(workbook);
                // The .xls case opens the file from the menu and the .xlsx case from the button,
                // so both routes and both formats must fill filePathBox the same way.
                if (fromMenu)
                {
                    ui.Get<ToolStripMenuItem>("openWorkbookMenuItem").PerformClick();
                }
                else
                {
                    ui.Get<Button>("browseButton").PerformClick();
                }
                Assert.Equal(ui.FileAnswer, ui.Get<TextBox>("filePathBox").Text);
                ui.Next();

                Assert.Same(ui.Get<AdvancedWizardPage>("tablesPage"), ui.Page);
                // The tree holds one root named after the workbook file, with one child per sheet
                // in sheet order, all checked on load.
                TreeNode book = ui.Get<TreeView>("tableTree").Nodes.Cast<TreeNode>().Single();
                Assert.Equal(workbook, book.Text);
                Assert.Equal(new[] { "Customers", "Orders" }, book.Nodes.Cast<TreeNode>().Select(n => n.Text));
                Assert.All(book.Nodes.Cast<TreeNode>(), n => Assert.True(n.Checked));
            }
        }

        [Fact]
        public void TheTablesPageChecksSheetsWithTheirWorkbookAndPreviewsTheSelectedSheet()
        {
            using (WizardHarness ui = new WizardHarness())
            {
                ui.LoadWorkbook("workbook.xlsx");
                TreeView tree = ui.Get<TreeView>("tableTree");
                TreeNode book = tree.Nodes[0];
                // The book is checked first so that unchecking it starts from a known state.
                // Unchecking clears every sheet, and checking again sets them all.
                book.Checked = true;
                book.Checked = false;
                Assert.All(book.Nodes.Cast<TreeNode>(), n => Assert.False(n.Checked));
                book.Checked = true;
                Assert.All(book.Nodes.Cast<TreeNode>(), n => Assert.True(n.Checked));

                tree.SelectedNode = book.Nodes[0];
                BrightIdeasSoftware.FastObjectListView list = ui.Get<BrightIdeasSoftware.FastObjectListView>("previewList");
                Assert.Equal(new[] { "Name", "City" }, list.Columns.Cast<ColumnHeader>().Select(c => c.Text));
                // Selecting Customers previews its columns Name and City, with 32 rows. The list
                // is virtual, so the row count is read from VirtualListSize.
                Assert.Equal(32, list.VirtualListSize);
                ListViewItem first = list.Items[0];
                Assert.Equal(new[] { "Name1", "City1" }, first.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));

                tree.SelectedNode = book.Nodes[1];
                // Selecting Orders replaces the preview with that sheet's rows.
                Assert.Equal(new[] { "1", "Apple", "2.5" }, list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
            }
        }

        [Fact]
        public void AnUnreadableWorkbookLeavesNoTablesAndTheTablesPageRefusesNext()
        {
            string broken = Path.Combine(Path.GetTempPath(), "broken.xlsx");
            // Plain text under a .xlsx name cannot be read as a workbook.
            File.WriteAllText(broken, "not a workbook");
            using (WizardHarness ui = new WizardHarness())
            {
                ui.FileAnswer = broken;
                ui.Get<Button>("browseButton").PerformClick();
                ui.Next();
                // Two kept messages means the evaluation dialog plus one more from the failed
                // load. The wizard still shows tablesPage, where Next is then refused with message
                // 14844.
                Assert.Equal(2, ui.Messages.Count);
                ui.Next();
                Assert.Equal(WizardHarness.Lookup(14844), ui.LastMessage);
                Assert.Same(ui.Get<AdvancedWizardPage>("tablesPage"), ui.Page);
            }
        }

        [Fact]
        public void EachTargetRadioSetsItsMode()
        {
            using (WizardHarness ui = new WizardHarness())
            {
                // The radios are checked straight from the start page, without visiting
                // targetPage. Each one stores its string in pendingAction at once.
                foreach (var target in new[] { ("leftOptionMiddle", 14450), ("leftOptionBottom", 14510), ("rightOptionTop", 14496), ("rightOptionMiddle", 14474), ("rightOptionBottom", 14464), ("leftOptionTop", 10490) })
                {
                    ui.Get<RadioButton>(target.Item1).Checked = true;
                    Assert.Equal(WizardHarness.Lookup(target.Item2), ui.Get<string>("pendingAction"));
                }
            }
        }

        [Theory]
        [InlineData("leftOptionTop", "outputPage")]
        [InlineData("leftOptionMiddle", "outputPage")]
        [InlineData("rightOptionMiddle", "outputPage")]
        [InlineData("rightOptionTop", "connectionPage")]
        [InlineData("leftOptionBottom", "connectionModePage")]
        public void NextOnTheTargetPageAddsThatTargetsPages(string radio, string targetPage)
        {
            using (WizardHarness ui = new WizardHarness())
            {
                ui.LoadWorkbook("workbook.xlsx");
                ui.ChooseTarget(radio);
                Assert.Same(ui.Get<AdvancedWizardPage>(targetPage), ui.Page);
                // The wizard starts with four pages. Next on targetPage inserts the chosen
                // target's page between targetPage and progressPage, giving these six in this
                // order.
                Assert.Equal(new[] { "sourcePage", "tablesPage", "targetPage", targetPage, "progressPage", "finishedPage" }.Select(ui.Get<AdvancedWizardPage>), ui.Wizard.WizardPages);
            }
        }

        [Fact]
        public void TheXmlTargetIsRefusedInTrialMode()
        {
            using (WizardHarness ui = new WizardHarness())
            {
                ui.LoadWorkbook("workbook.xlsx");
                // rightOptionBottom is refused: message 14958 is shown, targetPage stays and no
                // page is added.
                ui.ChooseTarget("rightOptionBottom");
                Assert.Equal(WizardHarness.Lookup(14958), ui.LastMessage);
                Assert.Same(ui.Get<AdvancedWizardPage>("targetPage"), ui.Page);
                Assert.Equal(4, ui.Wizard.WizardPages.Count);
            }
        }

        [Fact]
        public void TheOutputPageAsksForAFolderOrAFileAndNeedsAPath()
        {
            using (WizardHarness ui = new WizardHarness())
            {
                ui.LoadWorkbook("workbook.xlsx");
                ui.ChooseTarget("leftOptionMiddle");
                // Next with no output path is refused with message 16164.
                ui.Next();
                Assert.Equal(WizardHarness.Lookup(16164), ui.LastMessage);
                Assert.Same(ui.Get<AdvancedWizardPage>("outputPage"), ui.Page);

                // The two radios store different DatabaseType strings: 16438 for an existing
                // database and 10512 for a new one.
                ui.Get<RadioButton>("existingDatabaseRadio").Checked = true;
                Assert.Equal(WizardHarness.Lookup(16438), ui.Get<string>("DatabaseType"));
                ui.Get<RadioButton>("newDatabaseRadio").Checked = true;
                Assert.Equal(WizardHarness.Lookup(10512), ui.Get<string>("DatabaseType"));
                // The trailing '/' of the temp path is dropped before it is given to the folder
                // dialog, and outputPathBox must then hold that exact string.
                ui.FileAnswer = Path.GetTempPath().TrimEnd('/');
                ui.Get<Button>("outputBrowseButton").PerformClick();
                Assert.Equal(ui.FileAnswer, ui.Get<TextBox>("outputPathBox").Text);
            }
        }

        [Fact]
        public void BackGoesToThePreviousPageAndAsksWhenLeavingTheTargetPage()
        {
            using (WizardHarness ui = new WizardHarness())
            {
                ui.LoadWorkbook("workbook.xlsx");
                ui.Next();
                // Messages are counted here so that only the messages from the Back clicks below
                // are tallied.
                int messages = ui.Messages.Count;
                ui.Answer = DialogResult.Cancel;
                // Back from targetPage asks with message 16264. A Cancel answer keeps targetPage,
                // and an OK answer goes back to tablesPage. Back from tablesPage asks nothing,
                // which gives two new messages in all.
                ui.Click(3060);
                Assert.Equal(WizardHarness.Lookup(16264), ui.LastMessage);
                Assert.Same(ui.Get<AdvancedWizardPage>("targetPage"), ui.Page);
                ui.Answer = DialogResult.OK;
                ui.Click(3060);
                Assert.Same(ui.Get<AdvancedWizardPage>("tablesPage"), ui.Page);
                ui.Click(3060);
                Assert.Same(ui.Get<AdvancedWizardPage>("sourcePage"), ui.Page);
                Assert.Equal(messages + 2, ui.Messages.Count);
            }
            // From a target's own page, connectionPage or connectionModePage, Back returns to
            // targetPage.
            foreach (string radio in new[] { "rightOptionTop", "leftOptionBottom" })
            {
                using (WizardHarness ui = new WizardHarness())
                {
                    ui.LoadWorkbook("workbook.xlsx");
                    ui.ChooseTarget(radio);
                    ui.Click(3060);
                    Assert.Same(ui.Get<AdvancedWizardPage>("targetPage"), ui.Page);
                }
            }
        }

        [Fact]
        public void CancelAsksAndClosesOnlyOnOk()
        {
            using (WizardHarness ui = new WizardHarness())
            {
                ui.Answer = DialogResult.Cancel;
                // Cancel asks with message 16312: a Cancel answer leaves the form open, and an OK
                // answer disposes it.
                ui.Click(3076);
                Assert.Equal(WizardHarness.Lookup(16312), ui.LastMessage);
                Assert.True(ui.Form.Visible);
                ui.Answer = DialogResult.OK;
                ui.Click(3076);
                Assert.True(ui.Form.IsDisposed);
            }
        }

        [Theory]
        [InlineData("finish")]
        [InlineData("closeMenuItem")]
        public void FinishAndExitClose(string control)
        {
            using (WizardHarness ui = new WizardHarness())
            {
                if (control == "finish")
                {
                    // The button with id 3094 and closeMenuItem must both leave the form disposed.
                    ui.Click(3094);
                }
                else
                {
                    ui.Get<ToolStripMenuItem>(control).PerformClick();
                }
                Assert.True(ui.Form.IsDisposed);
            }
        }

        [Fact]
        public void AboutAndActivationShowTheProductAndLicence()
        {
            using (WizardHarness ui = new WizardHarness())
            {
                // The harness records the about box and the activation form as their type name
                // plus their first label's text, which is what these asserts match.
                ui.Get<ToolStripMenuItem>("aboutMenuItem").PerformClick();
                Assert.StartsWith("AboutBox: ", ui.LastMessage);
                Assert.Contains("Licence status: ", ui.LastMessage);
                ui.Get<ToolStripMenuItem>("activationMenuItem").PerformClick();
                Assert.StartsWith("ActivationForm: ", ui.LastMessage);
                Assert.Contains("not activated", ui.LastMessage);
            }
        }
    }
}
