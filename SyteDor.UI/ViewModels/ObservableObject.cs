using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace SyteDor.UI.ViewModels;

/// <summary>Minimal INPC base.</summary>
public abstract class ObservableObject : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>Raise PropertyChanged for the named property.</summary>
    protected void OnPropertyChanged([CallerMemberName] string? name = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

    /// <summary>Set-and-notify helper; returns true when the value changed.</summary>
    protected bool Set<T>(ref T field, T value, [CallerMemberName] string? name = null)
    {
        // Equal values, by the default comparer, leave the field as is and raise no
        // PropertyChanged.
        if (EqualityComparer<T>.Default.Equals(field, value)) return false;
        field = value;
        // Without an explicit name, this is the calling property's name.
        OnPropertyChanged(name);
        return true;
    }
}
