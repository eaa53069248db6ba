/*
 * Defines the flat user shape sent to the users grid and list, along with the mapper that fills it
 * from the User entity field by field.
 */
using System;
using CalvaTra.Server.Core.Data.Models.Users;

namespace CalvaTra.Server.Core.Areas.Users.Models
{
    /// <summary>
    /// A user as the users grid and list show it.
    /// </summary>
    public class UserDTO
    {
        public string Id { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public bool EmailConfirmed { get; set; }
        public string PhoneNumber { get; set; }
        /// <summary>
        /// Copied as is, so the grid itself has to compare it with the current time to tell a
        /// running lockout from one that has passed.
        /// </summary>
        public DateTimeOffset? LockoutEnd { get; set; }
    }

    public class UserDTOMapper
    {
        public UserDTO Map(User user)
        {
            return new UserDTO
            {
                Id = user.Id,
                Username = user.UserName,
                Email = user.Email,
                EmailConfirmed = user.EmailConfirmed,
                PhoneNumber = user.PhoneNumber,
                LockoutEnd = user.LockoutEnd
            };
        }
    }
}
