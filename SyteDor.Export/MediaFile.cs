/*
 * Pairs a phone file with its kind, a deleted flag and an optional linked message.
 */
namespace SyteDor.Export;

/// <summary>
/// LinkedMessage is nullable, so a media file need not link to a message.
/// </summary>
public sealed record MediaFile(SyteDor.Sources.PhoneFile File, string Kind, bool Deleted, string? LinkedMessage);
