using System.Threading;
using System.Threading.Tasks;

namespace SyteDor.Licensing;

/// <summary>The activation server: exchanges a purchase code for a licence key, re-checks it and frees the seat.</summary>
public interface ILicenseService
{
    Task<OnlineActivationResult> ActivateAsync(string purchaseCode, string machineId, CancellationToken ct = default);
    Task<OnlineCheck> ValidateAsync(string purchaseCode, string machineId, CancellationToken ct = default);
    Task<bool> DeactivateAsync(string purchaseCode, string machineId, CancellationToken ct = default);
}

public enum OnlineOutcome { Accepted, Rejected, Unreachable }

/// <summary>The server's answer to a re-check. Two checks are equal when their outcome is, whatever the server said with it.</summary>
public sealed record OnlineCheck(OnlineOutcome Outcome, string? Message = null)
{
    public static OnlineCheck Accepted { get; } = new(OnlineOutcome.Accepted);
    public static OnlineCheck Unreachable { get; } = new(OnlineOutcome.Unreachable);
    /// <summary>A definitive rejection: the licence was revoked or never issued for this code.</summary>
    public static OnlineCheck Revoked { get; } = new(OnlineOutcome.Rejected);

    public bool Equals(OnlineCheck? other) => other is not null && Outcome == other.Outcome;
    public override int GetHashCode() => Outcome.GetHashCode();
}
