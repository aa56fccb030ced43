/*
 * Checks a freshly shown Form1: the first kept message comes from EvaluationsDlg and mentions
 * trial mode, and sourcePage is the visible page. It also checks that previewMode holds the string
 * of id 10500 and that the wizard holds four pages before any target adds its own.
 */
using AdvancedWizardControl.WizardPages;
using Xunit;

namespace ExcelDatabaseConverter.Tests
{
    public class StartTests
    {
        [Fact]
        public void OpensOnTheSourcePageInTrialModeBehindTheEvaluationDialog()
        {
            using (WizardHarness ui = new WizardHarness())
            {
                Assert.StartsWith("EvaluationsDlg: ", ui.Messages[0]);
                Assert.Contains("trial mode", ui.Messages[0]);
                Assert.Same(ui.Get<AdvancedWizardPage>("sourcePage"), ui.Page);
                Assert.Equal(WizardHarness.Lookup(10500), ui.Get<string>("previewMode"));
                Assert.Equal(4, ui.Wizard.WizardPages.Count);
            }
        }
    }
}
