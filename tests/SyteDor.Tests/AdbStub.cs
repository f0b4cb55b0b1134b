namespace SyteDor.Tests;

/// <summary>Points the environment at stubs/adb.exe serving a phone folder. Tests that use it share the "adb" collection, so they run one at a time.</summary>
public static class AdbStub
{
    public const string Serial = "STUB0001";

    public static void Serve(string folder, bool rootGranted = false, string? unauthorized = null)
    {
        var stubs = Path.Combine(Root(), "stubs");
        var path = Environment.GetEnvironmentVariable("PATH") ?? "";
        if (!path.Split(Path.PathSeparator).Contains(stubs)) Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + path);
        Environment.SetEnvironmentVariable("ADB_STUB_FOLDER", folder);
        Environment.SetEnvironmentVariable("ADB_STUB_SERIAL", Serial);
        Environment.SetEnvironmentVariable("ADB_STUB_SU", rootGranted ? "1" : null);
        Environment.SetEnvironmentVariable("ADB_STUB_UNAUTHORIZED", unauthorized);
    }

    private static string Root()
    {
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir is not null; dir = dir.Parent)
            if (File.Exists(Path.Combine(dir.FullName, "SyteDor.sln"))) return dir.FullName;
        throw new DirectoryNotFoundException("SyteDor.sln not found above the test assembly.");
    }
}

[CollectionDefinition("adb")]
public sealed class AdbCollection;
