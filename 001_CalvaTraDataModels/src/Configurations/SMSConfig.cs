/*
 * Named SMS account settings with three required credentials, and a callback URL that is stored
 * without slashes at either end.
 */
using System.ComponentModel.DataAnnotations;

namespace CalvaTra.DataModels.Configurations
{
    public class SMSConfig : BaseNamedModel
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string AuthToken { get; set; }

        [Required]
        public string PhoneNumber { get; set; }

        private string statusCallback;

        [Url]
        public string StatusCallback
        {
            get => statusCallback;
            // Trim('/') turns "/cb/" into "cb", and a null value stays null.
            set => statusCallback = value?.Trim('/');
        }
    }
}
