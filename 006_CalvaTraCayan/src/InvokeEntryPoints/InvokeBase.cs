/*
 * Keeps session objects per user, matched by the user's Number, and routes status, error and
 * result queries to that user's session through its ITrans members. Error text comes first from
 * the local error handler, which also collects exceptions raised while polling.
 */
using CalvaTra.ErrorHandler;
using CalvaTra.Server.Interfaces;
using System;
using System.Collections.Generic;

namespace CalvaTra.Cayan.InvokeEntryPoints
{
    
    public class InvokeBase<TSession>
    {
        //===================================================================================
        public LocalErrorHandler LocalErrorHandler = new LocalErrorHandler();
        public List<TSession> Sessions = new List<TSession>();
        //===================================================================================
        public TSession getSession(IUser user)//get session out
        {
            // When no session matches the user, default(TSession) is returned, which is null for
            // reference types, so the callers below fail when they access its members.
            TSession session = default(TSession);

            if ((Sessions != null) && (Sessions.Count > 0))
            {
                // Each session is cast to ITrans, so a TSession that does not implement it fails
                // here with a null reference.
                session = Sessions.Find(t => (t as ITrans).User.Number == user.Number);
            }

            return session;
        }
        //===================================================================================
        public void removeSession(IUser user)
        {
            // Removes every session whose user Number matches, including duplicates that
            // getSession never returns, since Find only takes the first match.
            Sessions.RemoveAll(t => (t as ITrans).User.Number == user.Number);
        }
        //===================================================================================
        public void ClearError(IUser user)
        {
            LocalErrorHandler.ClearLocalError(user);
        }
        //===================================================================================
        public string GetError(IUser user)
        {
            string Local = LocalErrorHandler.GetLocalError(user);
            // A non-null local message takes precedence, so the session's own task error is
            // reported only when the handler returns null for this user.
            if (Local != null)
                return Local;
            else
                return (getSession(user) as ITrans).Error;
        }
        //===================================================================================
        public string GetResultString(IUser user, string key)
        {
            // Unlike IsComplete and IsFaulted, this catches no exception, so a user without a
            // session gets a NullReferenceException.
            return (getSession(user) as ITrans).GetResultString(key);
        }
        //===================================================================================
        public string GetResultStringChunk(IUser user, string key)
        {
            return (getSession(user) as ITrans).GetResultStringChunk(key);
        }
        //===================================================================================
        public bool IsComplete(IUser user)
        {
            try
            {
                return (getSession(user) as ITrans).IsComplete;
            }
            catch (Exception e)
            {
                // A missing session, or any other error while polling, is stored as this user's
                // local error, so the next GetError reports it and this returns false instead of
                // throwing.
                LocalErrorHandler.SetLocalError(user, e);
                return false;
            }
        }

        public bool IsFaulted(IUser user)
        {
            try
            {
                return (getSession(user) as ITrans).IsFaulted;
            }
            catch (Exception e)
            {
                LocalErrorHandler.SetLocalError(user, e);
                return false;
            }
        }
        //===================================================================================
    }
}
