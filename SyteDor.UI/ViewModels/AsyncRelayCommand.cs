/*
 * Runs an async delegate as a command that reports itself unavailable while a run is in flight,
 * raising CanExecuteChanged at start and finish so bound controls disable and re-enable.
 */
using System.Windows.Input;

namespace SyteDor.UI.ViewModels;

/// <summary>Async ICommand that disables itself while running.</summary>
public sealed class AsyncRelayCommand : ICommand
{
    private readonly Func<Task> run;
    private readonly Func<bool>? can;
    private bool busy;

    public AsyncRelayCommand(Func<Task> run, Func<bool>? can = null)
    {
        this.run = run;
        this.can = can;
    }

    public event EventHandler? CanExecuteChanged;

    public bool IsRunning => busy;

    public bool CanExecute(object? parameter) => !busy && (can?.Invoke() ?? true);

    public async void Execute(object? parameter) => await ExecuteAsync();

    public async Task ExecuteAsync()
    {
        // A call while a run is in flight returns at once, so runs never overlap.
        if (!CanExecute(null)) return;
        busy = true;
        Refresh();
        // The finally clears busy and notifies even if run throws.
        try { await run(); }
        finally { busy = false; Refresh(); }
    }

    public void Refresh() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
}
