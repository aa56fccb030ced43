namespace ExcelDatabaseConverter
{
    /// <summary>
    /// Tells the user that this copy runs in trial mode.
    /// </summary>
    public class EvaluationsDlg : InfoDialog
    {
        public EvaluationsDlg()
            : base("Evaluation")
        {
        }

        protected override string[] Lines()
        {
            return new[] { (pd == null ? "" : pd.pd_title), "This copy runs in trial mode." };
        }
    }
}
