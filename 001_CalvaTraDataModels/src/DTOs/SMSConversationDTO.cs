/*
 * Carries one SMS conversation to callers: who it is with, both phone numbers, the linked invoice
 * and work order references, the first message and the full message list.
 */
using System;
using System.Collections.Generic;
using HotChocolate.Types;
using CalvaTra.DataModels.Contacts;

namespace CalvaTra.DataModels.DTOs
{
    public class SMSConversationDTO
    {
        public DateTime Date {get;set;}
        public string Name { get; set; }
        public string Phone { get; set; }
        public string LocalNumber { get; set; }
        public string Invoice { get; set; }
        public string WorkOrder { get; set; }
        public SMSMessage OriginalMessage { get; set; }
        public List<SMSMessage> Messages { get; set; }
    }
}
