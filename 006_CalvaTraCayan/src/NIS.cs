/*
 * Exposes per-user payment operations as MEF exports, each holding a session object through
 * InvokeBase's Sessions, getSession and removeSession. Calls that start a flow drop the user's
 * current session, build a new request object from their arguments and add it. Follow-up calls
 * fetch that session and act on it. Every public method catches all exceptions and records them
 * with LocalErrorHandler.SetLocalError for the user. It then reports failure as false or an empty
 * string instead of throwing.
 */
using System;
using System.ComponentModel.Composition;

using CalvaTra.Server;
using CalvaTra.Server.Interfaces;

using CalvaTra.Cayan.InvokeEntryPoints;
using CalvaTra.Cayan.Implementation;


namespace CalvaTra.Cayan 
{
    using System.Collections.Generic;

    [Export]
    public class ExtendedFunctions : InvokeBase<ITrans>
    {
        public bool Status(IUser user, string url)
        {
            try
            {
                // Removal comes first, so if the Status constructor throws, the user is left with
                // no session at all rather than the old one.
                removeSession(user);
                var status = new Status(user, url);
                Sessions.Add(status);
                return true;
            }
            catch (Exception e)
            {
                LocalErrorHandler.SetLocalError(user, e);
                return false;
            }
		}
    }
    
	[Export]
	public class LineItemDisplay : InvokeBase<LIDManager>
	{
		/// <summary>
		/// Filled in by MEF composition; it must be set before Update creates a manager, which
		/// receives this reference.
		/// </summary>
		[Import]
		public IDatabase Database { get; set; }

		public bool CancelIfActive(IUser user)
		{
			try
			{
				var lid = getSession(user);
				// No active manager counts as success, since there is nothing to cancel.
				if (lid == null) return true;
				var result = lid.Cancel();
				// The session is dropped whatever Cancel returned, but not if Cancel throws,
				// because the catch skips this line.
				removeSession(user);
                return result;
			}
			catch (Exception E)
			{
				LocalErrorHandler.SetLocalError(user, E);
				return false;
			}
		}

		public bool EndOrder(IUser user, string paymentType)
		{
			try
			{
				var lid = getSession(user);
				// Reaching this throw ends as a logged error and a false return, not an exception
				// to the caller.
				if (lid == null) throw new ArgumentNullException("No Line Item Manager is active for this user.");
				return lid.EndOrder(paymentType);
			}
			catch (Exception E)
			{
				LocalErrorHandler.SetLocalError(user, E);
				return false;
			}
		}

		public bool Update(IUser user, string url, string tableName)
		{
			try
			{
				var lid = getSession(user);
				// The manager is created on the first Update for a user. Later calls reuse it, so
				// their url and tableName arguments are ignored until CancelIfActive removes it.
				if (lid == null)
				{
					lid = new LIDManager(user, url, tableName, Database);
					Sessions.Add(lid);
				}
				return lid.Update();
			}
			catch (Exception E)
			{
				LocalErrorHandler.SetLocalError(user, E);
				return false;
			}
		}
	}

	[Export]
	public class Transactions : InvokeBase<ITrans>
	{
		/// <summary>
		/// Starts the transaction flow. GetTransportKey, GetValidationKey, Initiate, InitiateKeyed
		/// and Cancel all cast the session to Transaction, so they depend on this method or
		/// GetSignature having stored one.
		/// </summary>
		public bool Stage(IUser user, string merchantName, string merchantSiteId, string merchantKey, string transType, string amount, string clerkId, string orderNumber, string DBA, string softwareName, string softwareVersion, string terminalId, string transactionId, string forceDuplicate, string customerCode, string PONumber, string taxAmount, string cardholder, string addressLine1, string zipId, string redirectLocation = "", string defaultSwiped = "N")
		{
			try
			{
				removeSession(user);
				var stage = new Transaction(user, merchantName, merchantSiteId, merchantKey, transType, amount, clerkId, orderNumber, DBA, softwareName, softwareVersion, terminalId, transactionId, forceDuplicate, customerCode, PONumber, taxAmount, cardholder, addressLine1, zipId, redirectLocation, defaultSwiped);
				Sessions.Add(stage);
				return true;
			}
			catch (Exception E)
			{
				LocalErrorHandler.SetLocalError(user, E);
				return false;
			}
		}

		public string GetTransportKey(IUser user)
		{
			try
			{
				// The as cast yields null when the user has no session or holds another kind, such
				// as a Refund. The resulting exception is caught and logged, giving an empty key.
				return (getSession(user) as Transaction).GetTransportKey();
			}
			catch (Exception E)
			{
				LocalErrorHandler.SetLocalError(user, E);
				return "";
			}
		}

		public string GetValidationKey(IUser user)
		{
			try
			{
				// Fails the same way as GetTransportKey when no Transaction is stored.
				return (getSession(user) as Transaction).GetValidationKey();
			}
			catch (Exception E)
			{
				LocalErrorHandler.SetLocalError(user, E);
				return "";
			}
		}

		public bool GetDetailsByTransportKey(IUser user, string merchantName, string merchantSiteId, string merchantKey, string transKey)
		{
			try
			{
				removeSession(user);
				// Stores an object built from the merchant credentials and transKey as the user's
				// new session, replacing whatever was there.
				var GetByTransKey = new GetDetailsByTransportKey(user, merchantName, merchantSiteId, merchantKey, transKey);
				Sessions.Add(GetByTransKey);
				return true;
			}
			catch (Exception E)
			{
				LocalErrorHandler.SetLocalError(user, E);
				return false;
			}
		}

		public bool Initiate(IUser user, string url, string key)
		{
			try
			{
				(getSession(user) as Transaction).Initiate(url, key);
				// true means only that Initiate did not throw; the same holds for InitiateKeyed
				// and Cancel below.
				return true;
			}
			catch (Exception E)
			{
				LocalErrorHandler.SetLocalError(user, E);
				return false;
			}
		}

		public bool InitiateKeyed(IUser user, string url)
		{
			try
			{
				(getSession(user) as Transaction).InitiateKeyed(url);
				return true;
			}
			catch (Exception E)
			{
				LocalErrorHandler.SetLocalError(user, E);
				return false;
			}
		}

		public bool Cancel(IUser user, string url)
		{
			try
			{
				(getSession(user) as Transaction).Cancel(url);
				return true;
			}
			catch (Exception E)
			{
				LocalErrorHandler.SetLocalError(user, E);
				return false;
			}
		}

		public bool GetSignature(IUser user, string url, string RequestID, string Title)
		{
			try
			{
				removeSession(user);
				// Unlike Stage, this builds a Transaction from the user alone and runs the
				// signature request before storing it. If GetSignature throws, the new session is
				// never added and the previous one is already gone.
				var sig = new Transaction(user);
				// Each parameter is a Name=value string built by plain concatenation, so a
				// RequestID of "7" becomes "RequestID=7".
				var parameters = new List<string>()
				{
					"Action=GetSignature",
					"RequestID=" + RequestID,
					"Title=" + Title
				};
				sig.GetSignature(url, parameters);
				Sessions.Add(sig);
				return true;
			}
			catch (Exception E)
			{
				LocalErrorHandler.SetLocalError(user, E);
				return false;
			}
		}
	

        public bool GiftActivateCardKeyed(IUser user, string merchantName, string merchantSiteId,
            string merchantKey, string cardNumber, string amount, string invoiceId,
            string extraData = "")
        {
            try
            {
                removeSession(user);
                // amount stays a string here and is handed to the constructor unparsed; the gift
                // calls below follow the same replace-the-session pattern.
                var card = new GiftActivateCardKeyed(user, merchantName, merchantSiteId, merchantKey, cardNumber, amount, invoiceId, extraData);
                Sessions.Add(card);
                return true;
            }
            catch (Exception E)
            {
                LocalErrorHandler.SetLocalError(user, E);
                return false;
            }
        }

        public bool GiftAddValueKeyed(IUser user, string merchantName, string merchantSiteId,
                     string merchantKey, string cardNumber, string amount, string invoiceId,
                     string extraData = "")
        {
            try
            {
                removeSession(user);
                var card = new GiftAddValueKeyed(user, merchantName, merchantSiteId, merchantKey, cardNumber, amount, invoiceId, extraData);                
                Sessions.Add(card);
                return true;
            }
            catch (Exception E)
            {
                LocalErrorHandler.SetLocalError(user, E);
                return false;
            }
        }

        public bool GiftBalanceInquiryKeyed(IUser user, string merchantName, string merchantSiteId,
            string merchantKey, string cardNumber, string invoiceId = "",
            string extraData = "")
        {
            try
            {
                removeSession(user);
                // invoiceId is optional here, unlike in activation and add-value.
                var card = new GiftBalanceInquiryKeyed(user, merchantName, merchantSiteId, merchantKey, cardNumber, invoiceId, extraData);
                Sessions.Add(card);
                return true;
            }
            catch (Exception E)
            {
                LocalErrorHandler.SetLocalError(user, E);
                return false;
            }
        }

        public bool Repeat(IUser user, string merchantName, string merchantSiteId,
    string merchantKey, string token, string overrideAmount ="", string registerId = "",
    string merchantTransId = "", string invoiceId = "", string expirationDate = "", string streetAddress = "", string zipId = "")
        {
            try
            {
                removeSession(user);
                // The Repeat constructor takes invoiceId before token and puts registerId and
                // merchantTransId last. The arguments are therefore reordered from this method's
                // parameter order, so keep both lists aligned when changing either.
                var repeat = new Repeat(user, merchantName, merchantSiteId, merchantKey, invoiceId, token, overrideAmount, expirationDate, streetAddress, zipId, registerId, merchantTransId);                
                Sessions.Add(repeat);
                return true;
            }
            catch (Exception E)
            {
                LocalErrorHandler.SetLocalError(user, E);
                return false;
            }
        }

        public bool Refund(IUser user, string merchantName, string merchantSiteId,
                    string merchantKey, string token, string invoiceNumber ="", string overrideAmount = "", string registerNumber = "",
                    string merchantTransactionId = "")
        {
            try
            {
                removeSession(user);
                // The Refund constructor likewise takes invoiceNumber before token.
                var refund = new Refund(user, merchantName, merchantSiteId, merchantKey, invoiceNumber, token, overrideAmount, registerNumber, merchantTransactionId);
                Sessions.Add(refund);
                return true;
            }
            catch (Exception E)
            {
                LocalErrorHandler.SetLocalError(user, E);
                return false;
            }
        }

        public bool Void(IUser user, string merchantName, string merchantSiteId,
            string merchantKey, string token, string registerNumber = "", string merchantTransactionId ="")
        {
            try
            {
                removeSession(user);
                // Qualified because using System also imports System.Void, so the bare name would
                // be ambiguous.
                var Void = new Implementation.Void(user, merchantName, merchantSiteId, merchantKey, token, registerNumber, merchantTransactionId);
                Sessions.Add(Void);
                return true;
            }
            catch (Exception E)
            {
                LocalErrorHandler.SetLocalError(user, E);
                return false;
            }
        }
    }
}
