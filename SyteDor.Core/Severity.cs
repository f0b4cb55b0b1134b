/*
 * Four severity levels, valued 0 to 3 from Info to Critical.
 */
using System.Text.Json.Serialization;

namespace SyteDor.Core
{
    public enum Severity
    {
        Info,
        Warning,
        Error,
        Critical
    }
}
