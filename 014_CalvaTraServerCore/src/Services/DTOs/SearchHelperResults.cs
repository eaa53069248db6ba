namespace CalvaTra.Server.Core.Services.DTOs
{
    public class SearchHelperResults
    {
        public string Sql { get; set; }
        public object[] Parameters { get; set; }
    }
}
