// Stand-in data for stubs/ExternalServices: the records and keys a caller or test registers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CalvaTra.Stubs.ExternalServices
{
    public class ApiKey
    {
        public string Provider { get; set; }
        public string Key { get; set; }
        public string Reply { get; set; }
    }

    public class AddressRecord
    {
        public string Id { get; set; }
        public string HouseNumber { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string County { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Zip4 { get; set; }
        public string Country { get; set; }
        public string CountryAlpha3 { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class TwilioAccount
    {
        public string Sid { get; set; }
        public string Token { get; set; }
    }

    public class TwilioMessage
    {
        public string Sid { get; set; }
        public string AccountSid { get; set; }
        public string To { get; set; }
        public string From { get; set; }
        public string Body { get; set; }
        public string StatusCallback { get; set; }
        public string Status { get; set; }
        public DateTime DateCreated { get; set; }
    }

    public class Store
    {
        private readonly object gate = new object();
        private readonly List<ApiKey> keys = new List<ApiKey>();
        private readonly List<AddressRecord> addresses = new List<AddressRecord>();
        private readonly Dictionary<string, string> accounts = new Dictionary<string, string>();
        private readonly List<TwilioMessage> messages = new List<TwilioMessage>();

        public void AddKey(ApiKey key) { lock (gate) keys.Add(key); }
        public void AddAddress(AddressRecord record)
        {
            if (string.IsNullOrEmpty(record.Id)) record.Id = Guid.NewGuid().ToString("N");
            lock (gate) addresses.Add(record);
        }
        public void AddAccount(TwilioAccount account) { lock (gate) accounts[account.Sid] = account.Token; }
        public void AddMessage(TwilioMessage message) { lock (gate) messages.Add(message); }
        public List<TwilioMessage> Messages() { lock (gate) return messages.ToList(); }

        public ApiKey FindKey(string provider, string key)
        {
            lock (gate) return keys.LastOrDefault(k => string.Equals(k.Provider, provider, StringComparison.OrdinalIgnoreCase) && k.Key == key);
        }

        public bool AccountMatches(string sid, string token)
        {
            lock (gate) return sid != null && accounts.TryGetValue(sid, out var t) && t == token;
        }

        /// <summary>
        /// Finds the records an address text names. The text is "street, city state zip" or "street, city, state zip":
        /// the part before the first comma is the street line, the last five-digit group is the ZIP code.
        /// </summary>
        public List<AddressRecord> Find(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new List<AddressRecord>();
            var line = Normalize(text.Split(',')[0]);
            var zip = Regex.Matches(text, @"\b\d{5}\b").Select(m => m.Value).LastOrDefault();
            lock (gate)
            {
                // Only an exact match of the normalized street line is found, plus the ZIP when
                // the text has one: "12 Main St." becomes "12 MAIN ST" and matches a record "12" +
                // "Main St", but "12 Main Street" does not, whereas real geocoders match such
                // variants.
                return addresses.Where(a => Normalize(a.HouseNumber + " " + a.Street) == line && (zip == null || a.Zip == zip)).ToList();
            }
        }

        private static string Normalize(string s) => Regex.Replace((s ?? "").Trim().ToUpperInvariant(), @"[\s\.]+", " ").Trim();
    }
}
