/*
 * Builds, on every call, a fresh tree of Policy objects describing the permissions that can be
 * granted in a company. The private factory P fills defaults so every node has a description, a
 * report-category list and a child list. Nesting P calls through its params argument forms the
 * tree. Only the seven top-level area policies carry report category ids. CompanyAdmin and
 * CompanyAssociate come first and have neither categories nor children.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalvaTra.Server.Core.Authorization.Attributes
{
    public static class Helpers
    {
        /// <summary>
        /// The catalogue of the policies a user can be given in a company. The top-level ids
        /// Inventory, Purchases, Sales, Financial, Jobs, Utilities and Functions are the parent
        /// policies the report categories name (report_categories.parent_policy_id).
        /// </summary>
        public static List<Policy> GetAuthorizationPolicies()
        {
            // A new list is built per call, so a caller may change the result without affecting
            // other callers.
            return new List<Policy>
            {
                P("CompanyAdmin", "Company Administrator", "Every policy in the company, and its management."),
                P("CompanyAssociate", "Company Associate", "Member of the company."),
                P("Sales", "Sales", "Sales reports and screens.", new[] { "3" },
                    P("CustomersRead", "Read Customers"),
                    P("InvoicesRead", "Read Invoices"),
                    P("InvoicesUpdate", "Update Invoices"),
                    P("WorkOrdersRead", "Read Work Orders"),
                    P("WorkOrdersUpdate", "Update Work Orders"),
                    P("RentalsRead", "Read Rentals"),
                    P("Sales.Dispatcher", "Dispatcher", "Dispatching.", null,
                        P("Sales.Dispatcher.View", "View Dispatcher"),
                        P("Sales.Dispatcher.Add", "Add Dispatches"),
                        P("Sales.Dispatcher.Update", "Update Dispatches"),
                        P("Sales.Dispatcher.Delete", "Delete Dispatches")),
                    P("Sales.SalesOrders", "Sales Orders", "Sales orders.", null,
                        P("Sales.SalesOrders.Add", "Add Sales Orders"),
                        P("Sales.SalesOrders.Update", "Update Sales Orders"),
                        P("Sales.SalesOrders.Delete", "Delete Sales Orders"))),
                P("Purchases", "Purchases", "Purchasing reports and screens.", new[] { "2" },
                    P("VendorsRead", "Read Vendors"),
                    P("PurchaseOrdersRead", "Read Purchase Orders"),
                    P("BillsRead", "Read Bills")),
                P("Inventory", "Inventory", "Inventory reports and screens.", new[] { "1" },
                    P("ItemsRead", "Read Items"),
                    P("ItemsReadCost", "Read Item Costs")),
                P("Financial", "Financial", "Financial reports and screens.", new[] { "4" },
                    P("PaymentsRead", "Read Payments"),
                    P("BankStatementReconciliation", "Bank Statement Reconciliation", "Bank statement reconciliation.", null,
                        P("BankStatementReconciliationRead", "Read Bank Statement Reconciliations"),
                        P("BankStatementReconciliationAdd", "Add Bank Statement Reconciliations"),
                        P("BankStatementReconciliationUpdate", "Update Bank Statement Reconciliations"),
                        P("BankStatementReconciliationDelete", "Delete Bank Statement Reconciliations"))),
                P("Jobs", "Jobs", "Job reports.", new[] { "5" }),
                P("Utilities", "Utilities", "Utility reports and shared lists.", new[] { "6" },
                    P("NamesRead", "Read Names"),
                    P("EmployeesRead", "Read Employees"),
                    P("ZipCodesRead", "Read Zip Codes"),
                    P("SystemSetupRead", "Read System Setup")),
                P("Functions", "Functions", "Function reports.", new[] { "8" }),
            };
        }

        /// <summary>
        /// Example: P("ItemsRead", "Read Items") gives Description "Read Items", an empty
        /// ReportCategories and an empty ChildPolicies, because params with no arguments yields an
        /// empty array.
        /// </summary>
        private static Policy P(string id, string name, string description = null, string[] reportCategories = null, params Policy[] children)
        {
            return new Policy
            {
                Id = id,
                Name = name,
                Description = description ?? name,
                ReportCategories = reportCategories?.ToList() ?? new List<string>(),
                ChildPolicies = children.ToList()
            };
        }
    }
}
