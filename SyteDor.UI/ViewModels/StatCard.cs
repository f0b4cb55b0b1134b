namespace SyteDor.UI.ViewModels;

/// <summary>One stat tile on the dashboard.</summary>
/// <param name="Title">Tile title</param>
/// <param name="Value">Big number / value</param>
/// <param name="Detail">Supporting line</param>
/// <param name="Tone">Optional theme key, e.g. "Good" | "Warn" | "Accent" (defaults to Ink).</param>
public sealed record StatCard(string Title, string Value, string Detail, string Tone = "Ink");
