/*
 * Mutable holder pairing a session id byte array with its expiry time. Both can be set at once
 * through the constructor or Replace, or one at a time through the properties.
 */
using System;
namespace ALTENOR.Security
{
    public class SessionKey
    {
        /// <summary>
        /// The caller's array reference is stored as given, so later changes to that array show
        /// through this key.
        /// </summary>
        byte[] sessionId;
        /// <summary>
        /// This stays DateTime.MinValue when the parameterless constructor is used.
        /// </summary>
        DateTime sessionExpirationTime;
        public SessionKey() 
        {
        }
        public SessionKey(byte[] sessionId, DateTime sessionExpirationTime)
        {
            this.sessionId = sessionId;
            this.sessionExpirationTime = sessionExpirationTime;
        }
        public byte[] SessionId
        {
            get
            {
                return sessionId;
            }
            set
            {
                sessionId = value;
            }
        }

        public DateTime SessionExpirationTime
        {
            get
            {
                return sessionExpirationTime;
            }
            set
            {
                sessionExpirationTime = value;
            }
        }
        /// <summary>
        /// Overwrites both values in one call. Nothing checks the expiry against the current time.
        /// </summary>
        public void Replace(byte[] sessionId, DateTime sessionExpirationTime)
        {
            this.sessionId = sessionId;
            this.sessionExpirationTime = sessionExpirationTime;
        }

    }

}
