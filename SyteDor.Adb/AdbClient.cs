using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace SyteDor.Adb;

/// <summary>Outcome of a finished adb invocation (stdout/stderr arrive complete).</summary>
public sealed record AdbResult(int ExitCode, string StdOut, string StdErr)
{
    public bool Ok => ExitCode == 0;
}

/// <summary>Plain, non-async process wrapper around the system ADB binary.</summary>
public sealed class AdbClient
{
    /// <summary>absolute path of the ADB executable to drive.</summary>
    public string AdbPath { get; }

    public AdbClient(string? adbPath = null) =>
        AdbPath = adbPath ?? Locate() ?? throw new FileNotFoundException(Process.Constants.AdbNotFound);

    public static string? Locate()
    {
        var beside = AppContext.BaseDirectory;
        var bundled = new[]
        {
            Path.Combine(beside, Process.Constants.PlatformToolsFolder, Process.Constants.AdbExe),
            Path.Combine(beside, Process.Constants.AdbExe),
        };
        foreach (var candidate in bundled)
        {
            if (File.Exists(candidate))
                return candidate;
        }

        var env = Environment.GetEnvironmentVariable(Process.Constants.PathVariable) ?? "";
        foreach (var rawDir in env.Split(Path.PathSeparator))
        {
            try
            {
                var exe = Path.Combine(rawDir.Trim('"'), Process.Constants.AdbExe);
                if (File.Exists(exe))
                    return exe;
            }
            catch (ArgumentException)
            {
            }
        }

        return null;
    }

    /// <summary> capped synchronous run bounded by timeout — never inherits ADB output.</summary>
    public AdbResult Run(IEnumerable<string> args, TimeSpan? timeout = null,
        Stream? binaryOut = null, CancellationToken ct = default)
    {
        var psi = new System.Diagnostics.ProcessStartInfo(AdbPath)
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            CreateNoWindow = true,
            StandardOutputEncoding = binaryOut == null ? Encoding.UTF8 : null,
        };
        foreach (var a in args)
            psi.ArgumentList.Add(a);

        using var process = System.Diagnostics.Process.Start(psi)
                            ?? throw new InvalidOperationException(Process.Constants.AdbNotStarted);
        var stderrTask = process.StandardError.ReadToEndAsync(ct);
        string stdoutText = "";

        var stdoutTask = binaryOut != null
            ? process.StandardOutput.BaseStream.CopyToAsync(binaryOut, ct)
            : process.StandardOutput.ReadToEndAsync(ct).ContinueWith(t => stdoutText = t.Result,
                ct);
        using var kill = ct.Register(() => { try { process.Kill(true); } catch (InvalidOperationException) { } });   // a cancel ends the wait
        if (!process.WaitForExit((int)(timeout ?? TimeSpan.FromMinutes(10)).TotalMilliseconds))
        {
            try
            {
                process.Kill(true);
            }
            catch (InvalidOperationException)
            {
            }

            return new AdbResult(-1, "", Process.Constants.AdbTimedOut);
        }

        stdoutTask.Wait(ct); // stdout is read concurrently so a large payload never blocks the pipe
        process.WaitForExit();

        return new AdbResult(process.ExitCode, stdoutText, stderrTask.Result);
    }

    /// <summary>reads stderr on its own task while stdout is handed to consume. no timeout and never echoes output.</summary>
    public int RunStream(IEnumerable<string> args, Action<Stream> consume,
        CancellationToken ct = default)
    {
        var psi = new System.Diagnostics.ProcessStartInfo(AdbPath)
        {
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            CreateNoWindow = true,
        };
        foreach (var a in args)
            psi.ArgumentList.Add(a);

        using var process = System.Diagnostics.Process.Start(psi)
                            ?? throw new InvalidOperationException(Process.Constants.AdbNotStarted);
        var stderrTask = process.StandardError.ReadToEndAsync(ct);
        var token = ct.Register(() =>
        {
            try
            {
                process.Kill(true);
            }
            catch (InvalidOperationException)
            {
            }
        });
        try
        {
            try
            {
                consume(process.StandardOutput.BaseStream);
            }
            catch (Exception) when (ct.IsCancellationRequested)
            {
                // adb was killed for the cancel: the reader's broken stream is that, not a failure.
            }
            finally
            {
                // Drain even on an early reader throw so adb finishes cleanly and the stderr task terminates before Dispose.
                try
                {
                    process.StandardOutput.BaseStream.CopyTo(Stream.Null);
                }
                catch (IOException)
                {
                }

                process.WaitForExit();
            }

            ct.ThrowIfCancellationRequested();
            return process.ExitCode;
        }
        finally
        {
            token.Dispose();
        }
    }

    /// <summary>runs command on the given device through adb shell, passed as one separate argument.</summary>
    public AdbResult Shell(string serial, string command, TimeSpan? timeout = null) =>
        Run([Process.Constants.ArgSerial, serial, Process.Constants.CmdShell, command],
            timeout ?? TimeSpan.FromMinutes(2));

    /// <summary>single-quote a value for inclusion in an adb shell command string.</summary>
    public static string Quote(string s) => Process.Constants.Quote + s.Replace(Process.Constants.Quote, Process.Constants.QuoteEscaped) + Process.Constants.Quote;

    public List<AdbDevice> Devices() =>
        ParseDevices(Run([Process.Constants.CmdDevices, Process.Constants.ArgLong], TimeSpan.FromSeconds(20)).StdOut);

    /// <summary>isolated parsing so device list output can be unit-tested with no device attached.</summary>
    public static List<AdbDevice> ParseDevices(string output)
    {
        var devices = new List<AdbDevice>();
        foreach (var raw in output.Split('\n').Select(s => s.Trim()))
        {
            if (raw.Length == 0 || raw.StartsWith(Process.Constants.DevicesBanner) || raw.StartsWith('*'))
                continue; // banners like `* daemon started successfully`
            var parts = raw.Split((char[])null!, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
                continue;
            var state = parts[1] == Process.Constants.NoPermissionsFirstWord && parts.Length > 2 ? Process.Constants.StateNoPermissions : parts[1];
            devices.Add(new AdbDevice(parts[0], state,
                Field(Process.Constants.FieldModel, parts) ?? "",
                Field(Process.Constants.FieldProduct, parts) ?? ""));
        }

        return devices;

        static string? Field(string key, string[] segments)
        {
            var hit = segments.FirstOrDefault(p => p.StartsWith(key + Process.Constants.FieldSeparator));
            return hit is null ? null : hit[(key.Length + 1)..].Replace('_', ' ');
        }
    }
}
