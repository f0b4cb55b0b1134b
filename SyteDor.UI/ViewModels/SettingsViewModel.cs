/*
 * Exposes the theme and cases-root settings for binding, writing changes straight into the shared
 * Session.Settings.
 */
using System;
using SyteDor.Core;

namespace SyteDor.UI.ViewModels;

/// <summary>Settings: dark theme, cases root, version.</summary>
public sealed class SettingsViewModel : ObservableObject
{
    private readonly Session _s;
    public event Action<bool>? ThemeChanged;

    public SettingsViewModel(Session s) { _s = s; ChooseCasesRootCommand = new RelayCommand(Choose); }

    public bool DarkTheme
    {
        get => _s.Settings.DarkTheme;
        set
        {
            _s.Settings.DarkTheme = value;
            OnPropertyChanged(nameof(DarkTheme));
            // Raised with the new value on every assignment, including one that does not change
            // it.
            ThemeChanged?.Invoke(value);
        }
    }

    public string CasesRoot { get => _s.Settings.CasesRoot; }
    public string Version { get => "Version " + Branding.Version; }

    public RelayCommand ChooseCasesRootCommand { get; }

    private void Choose()
    {
        string? f = _s.Ui.PickFolder("Choose the folder that holds the cases", CasesRoot);
        // A null pick leaves the root as it is; CasesRoot has no setter, so its change
        // notification is raised by hand here.
        if (f != null) { _s.Settings.CasesRoot = f; OnPropertyChanged(nameof(CasesRoot)); }
    }
}
