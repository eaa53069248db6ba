/*
 * Defines the keys of two link tables that join dispatches to rentals and to work orders. Each
 * table gets a composite primary key and two foreign keys, and deleting either parent row cascades
 * to its link rows.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Migrations.Operations.Builders;

namespace CalvaTra.Server.Data.CompanyDb.Migrations
{
    public partial class Restructure_Dispatching : Migration
    {
        private sealed partial class TableConstraints
        {
            internal void ConfigureRentalDispatches(CreateTableBuilder<RentalDispatchColumns<OperationBuilder<AddColumnOperation>, OperationBuilder<AddColumnOperation>>> table)
            {
                // The composite key lets a rental be linked to a given dispatch only once, while
                // either id may repeat across rows.
                table.PrimaryKey("pk_rental_dispatches", x => new { x.dispatch_id, x.rental_id });
                // A null principal schema targets the default schema; parent id updates are not
                // propagated, but deleting a dispatch deletes its link rows.
                table.ForeignKey("fk_rental_dispatches_dispatches_dispatch_id", x => x.dispatch_id, "dispatches", "id", null, ReferentialAction.NoAction, ReferentialAction.Cascade);
                table.ForeignKey("fk_rental_dispatches_rentals_rental_id", x => x.rental_id, "rentals", "id", null, ReferentialAction.NoAction, ReferentialAction.Cascade);
            }

            internal void ConfigureWorkOrderDispatches(CreateTableBuilder<WorkOrderDispatchColumns<OperationBuilder<AddColumnOperation>, OperationBuilder<AddColumnOperation>>> table)
            {
                // Same pattern as the rental table: each dispatch and work order pair appears at
                // most once.
                table.PrimaryKey("pk_work_order_dispatches", x => new { x.dispatch_id, x.work_order_id });
                table.ForeignKey("fk_work_order_dispatches_dispatches_dispatch_id", x => x.dispatch_id, "dispatches", "id", null, ReferentialAction.NoAction, ReferentialAction.Cascade);
                // For example, deleting the work_order row with id 7 removes every link row whose
                // work_order_id is 7.
                table.ForeignKey("fk_work_order_dispatches_work_order_work_order_id", x => x.work_order_id, "work_order", "id", null, ReferentialAction.NoAction, ReferentialAction.Cascade);
            }
        }
    }
}
