/*
 * Holds two SQLTable references, one header and one posted.
 */
namespace CalvaTra.Server
{
    internal class ExportTable
    {
        public SQLTable Header { get; set; }
        public SQLTable Posted { get; set; }
    }
}
