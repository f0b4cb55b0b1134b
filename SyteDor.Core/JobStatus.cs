/*
 * Job states take values 0 to 9 in declaration order, so Queued is the default.
 */
namespace SyteDor.Core
{
    public enum JobStatus
    {
        Queued,
        Analyzing,
        Recovering,
        Repairing,
        Validating,
        Completed,
        CompletedWithWarnings,
        PartialRecovery,
        Failed,
        Cancelled
    }
}
