using System.Threading.Tasks;
using CalvaTra.DataModels.Contacts;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Microsoft.AspNetCore.SignalR;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.Areas.SMS.Hubs
{
    /// <summary>
    /// The SMS screens' live connection (/api/hubs/sms/hub). The server pushes "MessageRecieved" and "MessageSent"
    /// (SMSService); a client that shows an incoming message reports it back with "MessageWasReceived".
    /// </summary>
    public class SMSHub : Hub
    {
        private readonly CompanyDbContext context;

        public SMSHub(CompanyDbContext context)
        {
            this.context = context;
        }

        public async Task MessageWasReceived(SMSMessage message)
        {
            var stored = await context.SMSMessages.FirstOrDefaultAsync(m => m.Id == message.Id);
            if (stored == null)
                return;
            stored.WasViewed = true;
            await context.SaveChangesAsync();
        }
    }
}
