namespace ExcelDatabaseConverter
{
    /// <summary>
    /// Shows the licence's current state. It cannot activate: there is no activation server, so
    /// the licence check keeps the program in trial mode.
    /// </summary>
    public class ActivationForm : InfoDialog
    {
        public ActivationForm()
            : base("Activation")
        {
        }

        protected override string[] Lines()
        {
            Lisense licence = lc ?? new Lisense();
            return new[]
            {
                pd == null ? "" : pd.pd_title,
                "Licence status: " + (licence.STATUS ?? "not activated"),
                "Serial: " + licence.serial_no,
                "Expires: " + licence.expire_date,
                "Activation is not available: there is no activation server."
            };
        }
    }
}
