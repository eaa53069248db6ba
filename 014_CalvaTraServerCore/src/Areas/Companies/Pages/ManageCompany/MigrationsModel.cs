namespace CalvaTra.Server.Core.Areas.Companies.Pages.ManageCompany
{
    public class MigrationsModel
    {
        /// <summary>
        /// The answer of an import or seeding handler.
        /// </summary>
        public class ImportResult
        {
            public bool Succeeded { get; set; }
            public string Message { get; set; }
        }
    }
}
