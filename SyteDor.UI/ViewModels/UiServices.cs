using System;

namespace SyteDor.UI.ViewModels;

/// <summary>
/// Abstraction over the shell UI (dialogs, invoke) so the ViewModels contain no
/// dependency on a concrete UI framework.
/// </summary>
public interface IUiServices
{
    /// <summary>Pick a folder; returns null if canceled.</summary>
    string? PickFolder(string title, string? start = null);
    /// <summary>Pick a file; returns null if canceled.</summary>
    string? PickFile(string title, string filter);
    /// <summary>Yes/No confirmation.</summary>
    bool Confirm(string title, string message);
    /// <summary>Informational alert.</summary>
    void Inform(string title, string message);
    /// <summary>Error alert.</summary>
    void Error(string title, string message);
    /// <summary>Open a file or folder in the shell.</summary>
    void OpenPath(string path);
    /// <summary>Dispatch an action to the UI thread.</summary>
    void OnUi(Action action);
    /// <summary>Copy text to the clipboard.</summary>
    void CopyText(string text);
    /// <summary>Relaunch the app elevated (administrator).</summary>
    void RestartAsAdministrator();
}
