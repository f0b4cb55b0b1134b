namespace SyteDor.Core;

/// <summary>A progress step of a long copy or hash: what is being done, and how far it has got.</summary>
public sealed record WorkProgress(string Text, long Done, long Total);
