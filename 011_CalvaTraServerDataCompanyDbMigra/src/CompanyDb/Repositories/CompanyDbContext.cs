/*
 * Sets up the Entity Framework model of one company's PostgreSQL database and opens it, optionally
 * with a 30-minute command timeout. OnModelCreating works in a fixed order. It drops the view
 * types, then gives keys by reflection over each CLR type's public properties, then sets explicit
 * keys, relations and column names. After that it marks string columns as jsonb by property and
 * type name, maps list properties to jsonb through Newtonsoft.Json, and last leaves the raw-SQL
 * row types keyless and unmapped. The explicit steps run after the reflection pass, so a key they
 * set for a type replaces the one the pass gave it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalvaTra.DataModels;
using CalvaTra.DataModels.Accounts;
using CalvaTra.DataModels.Bills;
using CalvaTra.DataModels.Cabinets;
using CalvaTra.DataModels.Configurations;
using CalvaTra.DataModels.Contacts;
using CalvaTra.DataModels.Deposits;
using CalvaTra.DataModels.Dispatching;
using CalvaTra.DataModels.Documents;
using CalvaTra.DataModels.FormTemplates;
using CalvaTra.DataModels.Forms;
using CalvaTra.DataModels.Invoices;
using CalvaTra.DataModels.Items;
using CalvaTra.DataModels.Jobs;
using CalvaTra.DataModels.Ledgers;
using CalvaTra.DataModels.PurchaseOrders;
using CalvaTra.DataModels.Rentals;
using CalvaTra.DataModels.RepairOrders;
using CalvaTra.DataModels.Reports;
using CalvaTra.DataModels.SalesLeads;
using CalvaTra.DataModels.SalesOrders;
using CalvaTra.DataModels.Salespeople;
using CalvaTra.DataModels.Shipping;
using CalvaTra.DataModels.TimeCards;
using CalvaTra.DataModels.Tools;
using CalvaTra.DataModels.Trucking;
using CalvaTra.DataModels.Users;
using CalvaTra.DataModels.WorkOrders;
using CalvaTra.Server.Data.Entities;
using CalvaTra.Server.Data.GraphQL.DTOs;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using Address = CalvaTra.DataModels.Addresses.Address;
using Log = CalvaTra.DataModels.Reports.Log;
using ScaleTicketEntity = CalvaTra.DataModels.ScaleTicket.ScaleTicket;

namespace CalvaTra.Server.Data.CompanyDb.Repositories
{
    /// <summary>
    /// The database of one company. Every set is named after its table (the naming convention snake-cases the name),
    /// so the set names follow the tables the migrations create.
    /// </summary>
    public class CompanyDbContext : DbContext
    {
        /// <summary>
        /// With longTimeout false nothing changes, so commands keep the timeout that the options or
        /// the provider give them; only true raises it to 30 minutes, and only for this context
        /// instance.
        /// </summary>
        public CompanyDbContext(DbContextOptions<CompanyDbContext> options, bool longTimeout) : base(options)
        {
            if (longTimeout)
            {
                // Imports, backups and migrations run far longer than a page request
                Database.SetCommandTimeout(TimeSpan.FromMinutes(30));
            }
        }

        // Accounts and ledgers
        public DbSet<AccountsPayableCheck> AccountsPayableCheck { get; set; }
        public DbSet<BankReconciliation> BankReconciliation { get; set; }
        public DbSet<BankReconciliationPosted> BankReconciliationPosted { get; set; }
        public DbSet<BankStatement> BankStatements { get; set; }
        public DbSet<GlAccount> GlAccount { get; set; }
        public DbSet<GlAccountPosted> GlAccountPosted { get; set; }
        public DbSet<Ledger> Ledger { get; set; }
        public DbSet<LedgerATransaction> LedgerATransaction { get; set; }
        public DbSet<LedgerATransactionDetail> LedgerATransactionDetail { get; set; }
        public DbSet<LedgerATransactionPosted> LedgerATransactionPosted { get; set; }
        public DbSet<LedgerBTransaction> LedgerBTransaction { get; set; }
        public DbSet<LedgerBTransactionDetail> LedgerBTransactionDetail { get; set; }
        public DbSet<LedgerBTransactionPosted> LedgerBTransactionPosted { get; set; }
        public DbSet<LedgerCTransaction> LedgerCTransaction { get; set; }
        public DbSet<LedgerCTransactionDetail> LedgerCTransactionDetail { get; set; }
        public DbSet<LedgerCTransactionPosted> LedgerCTransactionPosted { get; set; }
        public DbSet<LedgerDTransaction> LedgerDTransaction { get; set; }
        public DbSet<LedgerDTransactionDetail> LedgerDTransactionDetail { get; set; }
        public DbSet<LedgerDTransactionPosted> LedgerDTransactionPosted { get; set; }
        public DbSet<LedgerETransaction> LedgerETransaction { get; set; }
        public DbSet<LedgerETransactionDetail> LedgerETransactionDetail { get; set; }
        public DbSet<LedgerETransactionPosted> LedgerETransactionPosted { get; set; }
        public DbSet<LedgerFTransaction> LedgerFTransaction { get; set; }
        public DbSet<LedgerFTransactionDetail> LedgerFTransactionDetail { get; set; }
        public DbSet<LedgerFTransactionPosted> LedgerFTransactionPosted { get; set; }
        public DbSet<LedgerGTransaction> LedgerGTransaction { get; set; }
        public DbSet<LedgerGTransactionDetail> LedgerGTransactionDetail { get; set; }
        public DbSet<LedgerGTransactionPosted> LedgerGTransactionPosted { get; set; }
        public DbSet<LedgerBankTransaction> LedgerBankTransactions { get; set; }
        public DbSet<LedgerDetail> LedgerDetail { get; set; }
        public DbSet<LedgerTransaction> LedgerTransaction { get; set; }
        public DbSet<LedgerTransactionCloseoutIndex> LedgerTransactionCloseoutIndex { get; set; }
        public DbSet<LedgerTransactionDetail> LedgerTransactionDetail { get; set; }
        public DbSet<LedgerTransactionPosted> LedgerTransactionPosted { get; set; }
        public DbSet<Paycheck> Paycheck { get; set; }
        public DbSet<PaycheckDetail> PaycheckDetail { get; set; }
        public DbSet<PaycheckPosted> PaycheckPosted { get; set; }
        public DbSet<PayrollCategory> PayrollCategory { get; set; }
        public DbSet<PayrollCategoryDetail> PayrollCategoryDetail { get; set; }
        public DbSet<PayrollCategoryPosted> PayrollCategoryPosted { get; set; }
        public DbSet<PrintIndex> PrintIndex { get; set; }

        // Bills, deposits, purchase orders
        public DbSet<Bill> Bill { get; set; }
        public DbSet<BillDetail> BillDetail { get; set; }
        public DbSet<BillModified> BillModified { get; set; }
        public DbSet<BillPosted> BillPosted { get; set; }
        public DbSet<CreditCardTransaction> CreditCardTransaction { get; set; }
        public DbSet<Deposit> Deposit { get; set; }
        public DbSet<DepositDetail> DepositDetail { get; set; }
        public DbSet<PurchaseOrder> PurchaseOrder { get; set; }
        public DbSet<PurchaseOrderDetail> PurchaseOrderDetail { get; set; }
        public DbSet<PurchaseOrderPosted> PurchaseOrderPosted { get; set; }

        // Cabinets and sales leads
        public DbSet<Cabinet> Cabinet { get; set; }
        public DbSet<CabinetFormula> CabinetFormula { get; set; }
        public DbSet<CabinetFormulaDetail> CabinetFormulaDetail { get; set; }
        public DbSet<CabinetOrder> CabinetOrder { get; set; }
        public DbSet<CabinetShopOrder> CabinetShopOrder { get; set; }
        public DbSet<CabinetShopOrderPosted> CabinetShopOrderPosted { get; set; }
        public DbSet<CabinetShopOrderUnit> CabinetShopOrderUnit { get; set; }
        public DbSet<CabinetShopOrderUnitDetail> CabinetShopOrderUnitDetail { get; set; }
        public DbSet<SalesLead> SalesLead { get; set; }
        public DbSet<SalesLeadSource> SalesLeadSource { get; set; }
        public DbSet<SalesLeadStatusReason> SalesLeadStatusReason { get; set; }

        // Configuration
        public DbSet<Configuration> Configurations { get; set; }
        public DbSet<SMSConfig> SMSConfigs { get; set; }
        public DbSet<SystemSetup> SystemSetup { get; set; }
        public DbSet<SystemSetupPosted> SystemSetupPosted { get; set; }
        public DbSet<EmailAccount> EmailAccounts { get; set; }
        public DbSet<Email> Emails { get; set; }
        public DbSet<EmailAttachment> EmailAttachments { get; set; }
        public DbSet<FormTemplate> FormTemplates { get; set; }

        // Contacts
        public DbSet<Customer> Customer { get; set; }
        public DbSet<CustomerPosted> CustomerPosted { get; set; }
        public DbSet<CustomerSearchTerms> CustomerSearchTerms { get; set; }
        public DbSet<CustomerType> CustomerType { get; set; }
        public DbSet<Employee> Employee { get; set; }
        public DbSet<EmployeeAdditionalInfo> EmployeeAdditionalInfo { get; set; }
        public DbSet<EmployeeDetail> EmployeeDetail { get; set; }
        public DbSet<EmployeePosted> EmployeePosted { get; set; }
        public DbSet<EmployeeSearchTerms> EmployeeSearchTerms { get; set; }
        public DbSet<EmployerFile> EmployerFile { get; set; }
        public DbSet<Location> Locations { get; set; }
        public DbSet<MessageLog> MessageLog { get; set; }
        public DbSet<Name> Name { get; set; }
        public DbSet<NamePosted> NamePosted { get; set; }
        public DbSet<NameSearchTerms> NameSearchTerms { get; set; }
        public DbSet<PhoneLog> PhoneLog { get; set; }
        public DbSet<PostalCode> PostalCodes { get; set; }
        public DbSet<SingleNameCode> SingleNameCode { get; set; }
        public DbSet<SingleNameCodePosted> SingleNameCodePosted { get; set; }
        public DbSet<SMSMessage> SMSMessages { get; set; }
        public DbSet<Vendor> Vendor { get; set; }
        public DbSet<VendorPosted> VendorPosted { get; set; }
        public DbSet<VendorSearchTerms> VendorSearchTerms { get; set; }
        public DbSet<ZipCode> ZipCode { get; set; }
        public DbSet<ZipCodeSearchTerms> ZipCodeSearchTerms { get; set; }

        // Dispatching and trucking
        public DbSet<Address> Addresses { get; set; }
        public DbSet<DispatcherPinColor> DispatcherPinColors { get; set; }
        public DbSet<DispatcherPinConfiguration> DispatcherPinConfigurations { get; set; }
        public DbSet<DispatcherPinIcon> DispatcherPinIcons { get; set; }
        public DbSet<Driver> Drivers { get; set; }
        public DbSet<InvoiceDate> InvoiceDates { get; set; }
        public DbSet<InvoiceShipment> InvoiceShipments { get; set; }
        public DbSet<Load> Loads { get; set; }
        public DbSet<LoadLog> LoadLogs { get; set; }
        public DbSet<OrderLoadMap> OrderLoadMaps { get; set; }
        public DbSet<RentalDate> RentalDates { get; set; }
        public DbSet<RentalShipment> RentalShipments { get; set; }
        public DbSet<Shipment> Shipments { get; set; }
        public DbSet<ShipmentLog> ShipmentLogs { get; set; }
        public DbSet<TruckLoad> TruckLoads { get; set; }
        public DbSet<Vehicle> Vehicle { get; set; }
        public DbSet<WorkOrderDate> WorkOrderDates { get; set; }
        public DbSet<WorkOrderShipment> WorkOrderShipments { get; set; }

        // Documents, forms, holidays, time cards
        public DbSet<TransactionNote> TransactionNotes { get; set; }
        public DbSet<Form1099> Form1099 { get; set; }
        public DbSet<Holiday> Holiday { get; set; }
        public DbSet<TimeCard> TimeCard { get; set; }
        public DbSet<TimeCardDetail> TimeCardDetail { get; set; }

        // Invoices, work orders, sales orders, scale tickets
        public DbSet<Invoice> Invoice { get; set; }
        public DbSet<InvoiceDetail> InvoiceDetail { get; set; }
        public DbSet<InvoiceLoaded> InvoicesLoaded { get; set; }
        public DbSet<InvoicePosted> InvoicePosted { get; set; }
        public DbSet<WorkOrder> WorkOrder { get; set; }
        public DbSet<WorkOrderDetail> WorkOrderDetail { get; set; }
        public DbSet<WorkOrderPosted> WorkOrderPosted { get; set; }
        public DbSet<SalesOrder> SalesOrders { get; set; }
        public DbSet<SalesOrderLineItem> SalesOrderLineItems { get; set; }
        public DbSet<WebStore> WebStores { get; set; }
        /// <summary>
        /// ScaleTicketEntity is the using alias for CalvaTra.DataModels.ScaleTicket.ScaleTicket;
        /// the alias is needed because the class has the same name as its namespace.
        /// </summary>
        public DbSet<ScaleTicketEntity> ScaleTicket { get; set; }

        /// <summary>The invoices, under the name the dispatcher's queries read them by (same table as <see cref="Invoice"/>).</summary>
        public DbSet<Invoice> Invoices => Invoice;
        /// <summary>The work orders, under the name the dispatcher's queries read them by (same table as <see cref="WorkOrder"/>).</summary>
        public DbSet<WorkOrder> WorkOrders => WorkOrder;

        // Items
        public DbSet<CalvaTra.DataModels.Items.Assembly> Assembly { get; set; }
        public DbSet<AssemblyDetail> AssemblyDetail { get; set; }
        public DbSet<FixedAsset> FixedAsset { get; set; }
        public DbSet<Item> Item { get; set; }
        public DbSet<ItemDetail> ItemDetail { get; set; }
        public DbSet<ItemPosted> ItemPosted { get; set; }
        public DbSet<ItemPriorQuantitySold> ItemPriorQuantitySold { get; set; }
        public DbSet<ItemPriorQuantitySoldPosted> ItemPriorQuantitySoldPosted { get; set; }
        public DbSet<QuotedPrice> QuotedPrice { get; set; }
        public DbSet<QuotedPricePosted> QuotedPricePosted { get; set; }
        public DbSet<RevisionCrossReference> RevisionCrossReference { get; set; }
        public DbSet<SerialNumber> SerialNumber { get; set; }
        public DbSet<SerialNumberPosted> SerialNumberPosted { get; set; }
        public DbSet<ShippingCharges> ShippingCharges { get; set; }
        public DbSet<ShippingChargesDetail> ShippingChargesDetail { get; set; }
        public DbSet<StockAdjustment> StockAdjustment { get; set; }
        public DbSet<StockAdjustmentDetail> StockAdjustmentDetail { get; set; }

        // Jobs
        public DbSet<Department> Department { get; set; }
        public DbSet<Job> Job { get; set; }
        public DbSet<JobClass> JobClass { get; set; }
        public DbSet<JobCost> JobCost { get; set; }
        public DbSet<JobCostPosted> JobCostPosted { get; set; }
        public DbSet<JobDetail> JobDetail { get; set; }
        public DbSet<JobPosted> JobPosted { get; set; }
        public DbSet<LaborBillingRate> LaborBillingRate { get; set; }
        public DbSet<Material> Material { get; set; }
        public DbSet<MaterialDetail> MaterialDetail { get; set; }

        // Rentals and repair orders
        public DbSet<ItemLogImage> ItemLogImages { get; set; }
        public DbSet<Rental> Rentals { get; set; }
        public DbSet<RentalContract> RentalContracts { get; set; }
        public DbSet<RentalContractSignature> RentalContractSignatures { get; set; }
        public DbSet<RentalDetail> RentalDetails { get; set; }
        public DbSet<RentalGroup> RentalGroups { get; set; }
        public DbSet<RentalItemLog> RentalItemLogs { get; set; }
        public DbSet<RentalSurcharge> RentalSurcharges { get; set; }
        public DbSet<RentalTypeTemplate> RentalTypeTemplates { get; set; }
        public DbSet<RepairOrder> RepairOrders { get; set; }
        public DbSet<RepairOrderDetail> RepairOrderDetails { get; set; }
        public DbSet<RepairOrderState> RepairOrderStates { get; set; }
        public DbSet<Tool> Tools { get; set; }

        // Reports
        public DbSet<PrintChannel> PrintChannels { get; set; }
        public DbSet<Report> Reports { get; set; }
        public DbSet<ReportAuthorizationRule> ReportAuthorizationRules { get; set; }
        public DbSet<Category> ReportCategories { get; set; }
        /// <summary>
        /// ReportCategory is not a category but the link row between a Category and a Report, keyed
        /// by both in OnModelCreating, hence the set's name.
        /// </summary>
        public DbSet<ReportCategory> ReportCategoryLinks { get; set; }
        /// <summary>
        /// Log resolves to CalvaTra.DataModels.Reports.Log through the alias at the top, so no
        /// other Log type from the imported namespaces can be picked up here.
        /// </summary>
        public DbSet<Log> ReportLogs { get; set; }
        public DbSet<ReportSnapshot> ReportSnapshots { get; set; }
        public DbSet<Stylesheet> ReportStylesheets { get; set; }

        // Salespeople, shipping
        public DbSet<Salesperson> Salesperson { get; set; }
        public DbSet<SalespersonPosted> SalespersonPosted { get; set; }
        public DbSet<Manifest> Manifest { get; set; }
        public DbSet<ShippingZone> ShippingZone { get; set; }

        // Users
        public DbSet<UserAuthorization> UserAuthorizations { get; set; }
        public DbSet<UserCredential> UserCredential { get; set; }
        public DbSet<UserGroup> UserGroups { get; set; }

        // Rows of raw SQL queries (no table)
        public DbSet<RentalSearchResult> RentalSearchResults { get; set; }
        public DbSet<WorkOrderSearchResult> WorkOrderSearchResults { get; set; }
        public DbSet<InvoiceSearchResult> InvoiceSearchResults { get; set; }
        public DbSet<CashProjectionCustomerInvoiceQueryRow> CashProjectionCustomerInvoices { get; set; }
        public DbSet<OutstandingTransactionReportItem> OutstandingTransactionReportItems { get; set; }

        /// <summary>
        /// Each step builds on the model the earlier ones leave: the ignored types must be gone
        /// before the loops walk the entity types, and the explicit keys must come after the
        /// reflection pass so that they override it.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            // Views of the sales orders: no table of their own and nothing reads them through this context
            modelBuilder.Ignore<SalesOrderView>();
            modelBuilder.Ignore<SalesOrderLineItemView>();
            // Invoice and work order shipments are two tables, not one hierarchy
            modelBuilder.Ignore<SalesTransactionShipment>();

            // The entity types are copied to a list first, because configuring keys inside the
            // loop changes the model that would otherwise be enumerated.
            foreach (var entityType in modelBuilder.Model.GetEntityTypes().ToList())
            {
                var clrType = entityType.ClrType;
                // The tests below look at the CLR type's public instance properties by exact,
                // case-sensitive name, not at the EF model, so only properties literally named Id
                // and LineNum count; a property called LineNumber or ID does not.
                var properties = clrType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                // FirstOrDefault gives null when the type has no LineNum property, and the test
                // below relies on that null.
                var lineNum = properties.FirstOrDefault(p => p.Name == "LineNum");

                // Line tables: one id per record, one row per line
                if (lineNum != null && properties.Any(p => p.Name == "Id"))
                {
                    // Example: record A100 with three lines is stored as rows (A100, 1), (A100, 2)
                    // and (A100, 3), so the same Id repeats and only the pair is unique. A type
                    // with LineNum but no Id skips this branch and falls to the field-0 search
                    // below. A type with Id but no LineNum gets no call here, and EF's convention
                    // makes Id its key.
                    modelBuilder.Entity(clrType).HasKey("Id", "LineNum");
                }
                else if (!properties.Any(p => p.Name == "Id"))
                {
                    // Cram tables without an Id are keyed by their field 0
                    var keyProperty = properties.FirstOrDefault(p => p.GetCustomAttributes()
                        .Any(a => a.GetType().Name == "CramFieldAttribute" && (int)a.GetType().GetProperty("Number").GetValue(a) == 0));
                    // The attribute is matched by its class name and its Number property is read
                    // by reflection, so an attribute named CramFieldAttribute from any namespace
                    // counts. When no property is field 0, no key is set here and the type is left
                    // to EF's conventions.
                    if (keyProperty != null)
                    {
                        modelBuilder.Entity(clrType).HasKey(keyProperty.Name);
                    }
                }
            }

            // Id alone is not unique: the same Id can be stored once with IsCustom false and once
            // with IsCustom true, so every reference to a report below needs both columns.
            modelBuilder.Entity<Report>().HasKey(r => new { r.Id, r.IsCustom });
            // The default is set in the database, and EF leaves the column out of an insert when
            // the value is the CLR default, so a new report with PrintChannelId 0 is saved with 1.
            modelBuilder.Entity<Report>().Property(r => r.PrintChannelId).HasDefaultValue(1);
            // There is one link per category and report pair; linking the same report to the same
            // category twice breaks the key.
            modelBuilder.Entity<ReportCategory>().HasKey(l => new { l.CategoryId, l.ReportId, l.ReportIsCustom });
            // The foreign key has two columns because it must match the two-column key of Report
            // set above.
            modelBuilder.Entity<ReportCategory>().HasOne(l => l.Report).WithMany(r => r.CategoryLinks)
                .HasForeignKey(l => new { l.ReportId, l.ReportIsCustom });
            modelBuilder.Entity<ReportCategory>().HasOne(l => l.Category).WithMany(c => c.ReportLinks)
                .HasForeignKey(l => l.CategoryId);
            // WithMany() puts no collection on Report, so each rule points at its report while a
            // report does not list its rules.
            modelBuilder.Entity<ReportAuthorizationRule>().HasOne(r => r.Report).WithMany()
                .HasForeignKey(r => new { r.ReportId, r.ReportIsCustom });
            // A date row points at its record by the record's own column name
            modelBuilder.Entity<InvoiceDate>().Property(d => d.RecordId).HasColumnName("invoice_id");
            modelBuilder.Entity<WorkOrderDate>().Property(d => d.RecordId).HasColumnName("work_order_id");
            // This follows the same rule as the invoice and work order rows above: the shared
            // RecordId property is stored as rental_id in this table.
            modelBuilder.Entity<RentalDate>().Property(d => d.RecordId).HasColumnName("rental_id");

            // The posted balances of a customer share its id
            modelBuilder.Entity<Customer>().HasOne(c => c.CustomerPosted).WithOne()
                .HasForeignKey<CustomerPosted>(p => p.Id).OnDelete(DeleteBehavior.Cascade);
            // A configuration value is unique only by module, namespace, id and key together.
            modelBuilder.Entity<Configuration>().HasKey(c => new { c.Module, c.Namespace, c.Id, c.Key });
            // There is one row per pair of work order and truck load, so a work order can sit on
            // several loads and a load can carry several work orders.
            modelBuilder.Entity<OrderLoadMap>().HasKey(m => new { m.WorkOrderId, m.TruckLoadId });

            // Columns the legacy server writes as JSON and the database functions read with ->>
            foreach (var entityType in modelBuilder.Model.GetEntityTypes().ToList())
            {
                // Only string properties are considered, so a matching name on a non-string
                // property keeps its usual type.
                foreach (var property in entityType.GetProperties().Where(p => p.ClrType == typeof(string)))
                {
                    // The short CLR name is tested with StartsWith, so Terms becomes jsonb on
                    // Bill, BillDetail, BillModified and BillPosted alike, and on Vendor. UPC
                    // becomes jsonb only on Item, while the names in JsonColumns count on every
                    // type.
                    var typeName = entityType.ClrType.Name;
                    if (JsonColumns.Contains(property.Name)
                        || (property.Name == "Terms" && (typeName.StartsWith("Bill") || typeName == "Vendor"))
                        || (property.Name == "UPC" && typeName == "Item"))
                    {
                        // Only the database type changes; the property stays a string, so whatever
                        // is written to it must already be valid JSON, which PostgreSQL checks on
                        // insert and update.
                        property.SetColumnType("jsonb");
                    }
                }
            }

            // Unlike the string columns above, these are List properties converted to and from
            // JSON text by Json below; each call takes the property's element type as T.
            Json(modelBuilder.Entity<Invoice>().Property(i => i.Forms));
            Json(modelBuilder.Entity<WorkOrder>().Property(w => w.Forms));
            Json(modelBuilder.Entity<Bill>().Property(b => b.Forms));
            Json(modelBuilder.Entity<PurchaseOrder>().Property(p => p.Forms));
            // A form template's schema and its valid tables both go to jsonb; because Json accepts
            // only a List property, FormTemplate must declare both as lists.
            Json(modelBuilder.Entity<FormTemplate>().Property(f => f.Schema));
            Json(modelBuilder.Entity<FormTemplate>().Property(f => f.ValidTables));
            Json(modelBuilder.Entity<Location>().Property(l => l.Verifications));
            Json(modelBuilder.Entity<PostalCode>().Property(p => p.Verifications));

            // Rows of raw SQL
            modelBuilder.Entity<RentalSearchResult>().HasNoKey().ToView(null);
            modelBuilder.Entity<WorkOrderSearchResult>().HasNoKey().ToView(null);
            modelBuilder.Entity<InvoiceSearchResult>().HasNoKey().ToView(null);
            modelBuilder.Entity<CashProjectionCustomerInvoiceQueryRow>().HasNoKey().ToView(null);
            modelBuilder.Entity<OutstandingTransactionReportItem>().HasNoKey().ToView(null);
        }

        /// <summary>
        /// These property names are matched with the default, case-sensitive string comparison on
        /// any entity type; a listed name is turned into jsonb only where the property is a string.
        /// </summary>
        private static readonly HashSet<string> JsonColumns = new()
        {
            "TaxableAndWeight", "QuotePricing", "JobClassIdAndSerialNumbers", "LotSerialNumbers", "TenderedDetails"
        };

        /// <summary>Stores a list as a jsonb document.</summary>
        private static void Json<T>(PropertyBuilder<List<T>> property)
        {
            // Writes go through SerializeObject and reads through DeserializeObject. The comparer
            // makes change tracking work on the list's contents. Equality and hash use the
            // serialized text, and the snapshot is a deep copy made by a JSON round trip. As a
            // result, adding to a tracked list or editing one of its elements is seen at
            // SaveChanges; with a reference comparison, such in-place edits would go unsaved.
            property.HasColumnType("jsonb").HasConversion(
                v => JsonConvert.SerializeObject(v),
                v => JsonConvert.DeserializeObject<List<T>>(v),
                new ValueComparer<List<T>>(
                    (a, b) => JsonConvert.SerializeObject(a) == JsonConvert.SerializeObject(b),
                    v => JsonConvert.SerializeObject(v).GetHashCode(),
                    v => JsonConvert.DeserializeObject<List<T>>(JsonConvert.SerializeObject(v))));
        }
    }
}
