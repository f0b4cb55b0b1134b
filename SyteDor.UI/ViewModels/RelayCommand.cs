/*
 * Wraps a synchronous action and optional predicate as a command; CanExecuteChanged fires only
 * when Refresh is called.
 */
using System.Windows.Input;

namespace SyteDor.UI.ViewModels;

/// <summary>Synchronous ICommand.</summary>
public sealed class RelayCommand : ICommand
{
    private readonly Action<object?> execute;
    private readonly Func<object?, bool>? canExecute;

    public RelayCommand(Action<object?> run, Func<object?, bool>? can = null)
    {
        execute = run;
        canExecute = can;
    }

    /// <summary>
    /// Adapts parameterless delegates by ignoring the parameter; a null predicate stays null, so
    /// CanExecute falls back to true.
    /// </summary>
    public RelayCommand(Action run, Func<bool>? can = null)
        : this(_ => run(), can is null ? null : _ => can())
    {
    }

    public event EventHandler? CanExecuteChanged;

    public bool CanExecute(object? parameter) => canExecute?.Invoke(parameter) ?? true;

    public void Execute(object? parameter) => execute(parameter);

    /// <summary>Ask WPF to re-query CanExecute.</summary>
    public void Refresh() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}
