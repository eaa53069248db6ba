/*
 * SMS feature contract built on Twilio.AspNet request types, covering inbound messages, outbound
 * sends, status callbacks and conversation queries.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalvaTra.DataModels.DTOs;
using Twilio.AspNet.Common;

namespace CalvaTra.Server.Features.SMS;

public interface ISMSService : IFeature
{
    Task ReceivedMessageAsync(SmsRequest incomingMessage);
    /// <summary>
    /// Sends take a company id, table name and transaction id alongside the sender and recipient
    /// details.
    /// </summary>
    Task SendMessageAsync(string senderName, string companyId, string toName, string toNumber, string body, string tableName, string transactionId);
    /// <summary>
    /// Takes a Twilio status callback for the message identified by id.
    /// </summary>
    Task UpdateStatusAsync(string id, SmsStatusCallbackRequest status);
    Task<List<SMSConversationDTO>> GetConversationsAsync();
    /// <summary>
    /// Finds one conversation by phone number, work order and invoice.
    /// </summary>
    Task<SMSConversationDTO> GetConversationAsync(string phoneNumber, string workOrder, string invoice);

    public static IFeatureDescriptor FeatureDescriptor =>
        new FeatureDescriptor("sms.platform", "SMS Messaging", 
            "Allows sending and receiving SMS and MMS messages.", "SMS Provider");
}
