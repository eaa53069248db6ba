using CalvaTra.DataModels.Trucking;
using CalvaTra.Server.Data.CompanyDb.Repositories;

namespace CalvaTra.Server.Data.Repositories
{
    /// <summary>The drivers of the dispatch board.</summary>
    public class DriversRepository : Repository<Driver, CompanyDbContext>
    {
        public DriversRepository(CompanyDbContext context) : base(context)
        {
        }
    }

    /// <summary>The trucks of the dispatch board.</summary>
    public class VehiclesRepository : Repository<Vehicle, CompanyDbContext>
    {
        public VehiclesRepository(CompanyDbContext context) : base(context)
        {
        }
    }
}
