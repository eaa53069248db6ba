/*
 * Error text stored for one user number in BaseMethods' error list.
 */
namespace CalvaTra.ExternalDatabase
{
    public class ErrorInfo
    {
        public int UserNumber { get; set; }
        public string Error { get; set; } 
        
    }
}
