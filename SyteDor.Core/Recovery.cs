/*
 * Two enums grade recoverability and confidence, with NotAssessed and Confirmed as their zero
 * defaults.
 */
using System.Text.Json.Serialization;

namespace SyteDor.Core
{
    public enum Recoverability
    {
        NotAssessed,
        Recoverable,
        PartiallyRecoverable,
        Unrecoverable
    }

    public enum Confidence
    {
        Confirmed,
        Probable,
        Partial,
        Uncertain
    }
}
