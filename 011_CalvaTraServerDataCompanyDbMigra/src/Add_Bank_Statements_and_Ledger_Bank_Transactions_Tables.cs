using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using NetTopologySuite.Geometries;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    using Repositories;

    public partial class Add_Bank_Statements_and_Ledger_Bank_Transactions_Tables : Migration
    {

    }
}
