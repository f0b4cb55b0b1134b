/*
 * Grades evidence as Info, Warning or Error, with implicit values 0 to 2.
 */
using System.Text.Json.Serialization;

namespace SyteDor.Core
{
    public enum EvidenceLevel
    {
        Info,
        Warning,
        Error
    }
}
