/*
 * A string-keyed search model that inherits everything from BaseSearchModel<string> and adds
 * nothing.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.DataModels.Contacts
{
    public class EmployeeSearchTerms : BaseSearchModel<string> 
    {

    }
}
