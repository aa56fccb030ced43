namespace ExcelDatabaseConverter
{
    /// <summary>
    /// The product's title, version and support, and the licence's status, serial and expiry.
    /// </summary>
    public class AboutBox : InfoDialog
    {
        public AboutBox()
            : base("About")
        {
        }

        protected override string[] Lines()
        {
            Product product = pd ?? new Product();
            Lisense licence = lc ?? new Lisense();
            return new[]
            {
                product.pd_title,
                "Version: " + product.pd_version,
                "Support: " + product.pd_support,
                "Licence status: " + licence.STATUS,
                "Serial: " + licence.serial_no,
                "Expires: " + licence.expire_date
            };
        }
    }
}
