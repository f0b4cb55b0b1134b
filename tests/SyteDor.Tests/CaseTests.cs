using SyteDor.Core;

namespace SyteDor.Tests;

public class CaseTests
{
    [Fact]
    public void CaseFolderKeepsAHashChainedLogThatSurvivesReopening()
    {
        using var dir = new TempDir();
        var kase = CaseFolder.Create(dir.Path, new CaseInfo { CaseId = "AS-D-test", CustomerName = "Dana", Technician = "Eli" });
        kase.Log.Info(EvidenceLog.Intake, "phone received");
        kase.Log.Warn("Scan", "one scope cut short");

        var reopened = CaseFolder.Open(kase.Root);
        reopened.Log.Info(EvidenceLog.Agent, "report written");
        var log = Path.Combine(kase.Logs, "evidence.jsonl");

        Assert.Equal("Dana", reopened.Info.CustomerName);
        Assert.Equal(CaseFolder.SubFolders, CaseFolder.SubFolders.Where(s => Directory.Exists(Path.Combine(kase.Root, s))));
        Assert.Equal([1L, 2, 3, 4, 5], reopened.Log.Entries.Select(e => e.Sequence));
        Assert.Null(EvidenceLog.Verify(log));
        Assert.Throws<InvalidOperationException>(() => CaseFolder.Create(dir.Path, new CaseInfo { CaseId = "AS-D-test" }));

        var lines = File.ReadAllLines(log);
        lines[2] = lines[2].Replace("one scope cut short", "nothing cut short");
        File.WriteAllLines(log, lines);
        Assert.Equal("Hash mismatch at sequence 3.", EvidenceLog.Verify(log));
        File.WriteAllLines(log, lines.Where((_, i) => i != 1));
        Assert.Equal("Expected sequence 2, found 3.", EvidenceLog.Verify(log));
    }
}
