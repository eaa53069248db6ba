/*
 * Deletes one employee by sending a bodiless DELETE to /api/employees/ followed by the id.
 */
using CalvaTra.Server.Interfaces;

namespace CalvaTra.Server.Web
{
    [System.ComponentModel.Composition.Export]
    internal class Employees : RequestsBase
    {
        public void Delete(IUser user, string employeeId)
        {
            CreateNewRequest(user, $"/api/employees/{employeeId}").Send("DELETE");
        }
    }
}
