/*
 * Serializable queue states from Waiting 10 to Failure 40; zero matches no member.
 */
using System;

namespace ALTENOR.Data
{
    [Serializable]
    public enum QueueStatusType
    {
        Waiting = 10,
        InProcess = 20,
        Success = 30,
        Failure = 40
    }
}
