/*
 * Immutable record holding a navigation entry's key, title and glyph.
 */
namespace SyteDor.UI.ViewModels;

public sealed record NavItem(string Key, string Title, string Glyph);
