/*
 * Key shared by connection, command and file entries: an id plus the owning user's number.
 */
namespace CalvaTra.ExternalDatabase
{
    public class BaseInfo
    {
        public string Id { get; set; }
        public int UserNumber { get; set; }
    }
}
