/*
 * States a company database migration can be in, from Pending to Failed.
 */
namespace CalvaTra.Server.Core.Data.Models.Companies
{
    public enum MigrationStatus
    {
        Pending,
        Scheduled,
        Applying,
        Applied,
        Completed,
        Cascading,
        Failed
    }
}
