using SyteDor.Licensing;
using SyteDor.UI.ViewModels;

namespace SyteDor.Tests;

/// <summary>The UI services for the tests: pickers answer from queues, Confirm answers <see cref="Yes"/>, and every
/// dialog, open and copy is recorded in <see cref="Said"/>.</summary>
public sealed class TestUi : IUiServices
{
    public Queue<string> Folders { get; } = new();
    public Queue<string> Files { get; } = new();
    public bool Yes { get; set; }
    public List<string> Said { get; } = [];

    public string? PickFolder(string title, string? start = null) => Folders.TryDequeue(out var f) ? f : null;
    public string? PickFile(string title, string filter) => Files.TryDequeue(out var f) ? f : null;
    public bool Confirm(string title, string message) { Said.Add($"confirm: {title} | {message}"); return Yes; }
    public void Inform(string title, string message) => Said.Add($"inform: {title} | {message}");
    public void Error(string title, string message) => Said.Add($"error: {title} | {message}");
    public void OpenPath(string path) => Said.Add("open: " + path);
    public void OnUi(Action action) => action();
    public void CopyText(string text) => Said.Add("copy: " + text);
    public void RestartAsAdministrator() => Said.Add("restart");
}

/// <summary>The program as App.OnStartup joins it: a TRIAL licence store, settings with a cases root, the session and the shell.</summary>
public sealed class ProgramHost : IDisposable
{
    public TempDir Dir { get; } = new();
    public TestUi Ui { get; } = new();
    public Session Session { get; }
    public ShellViewModel Shell { get; }

    public ProgramHost()
    {
        Session = new Session(Ui, new LicenseManager(new LicenseStore(Dir["licence"])), new AppSettings { CasesRoot = Dir["cases"] });
        Shell = new ShellViewModel(Session);
        Shell.Navigate("dashboard");
    }

    public T Open<T>(string key)
    {
        Shell.Navigate(key);
        return (T)Shell.Current!;
    }

    /// <summary>Scans a copy of a phone through the Scan page.</summary>
    public async Task<ScanViewModel> ScanAsync(bool appData = true)
    {
        Session.Source = new SyteDor.Sources.LocalFolderSource(Fixtures.PhoneCopy(Dir["phone"], appData), null);
        var scan = Open<ScanViewModel>("scan");
        await scan.StartCommand.ExecuteAsync();
        return scan;
    }

    public static async Task Until(Func<bool> condition)
    {
        for (int i = 0; i < 200 && !condition(); i++) await Task.Delay(25);
        Assert.True(condition());
    }

    public void Dispose()
    {
        Session.Dispose();
        Dir.Dispose();
    }
}
