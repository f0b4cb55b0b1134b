/*
 * Keeps an append-only, hash-chained record of log entries in memory and, when given a folder,
 * mirrors each entry to a JSON-lines file and a readable text file. Each entry's SHA-256 hash
 * covers the previous entry's hash plus its own fields, starting from a fixed seed string. Verify
 * replays a file and reports the first break in the chain. One lock serializes writes, and the
 * Written event fires after the lock is released.
 */
using System.Collections.Generic; using System.Globalization; using System.IO; using System.Security.Cryptography; using System.Text; using System.Text.Json;
namespace SyteDor.Core;
public sealed record EvidenceEntry(long Sequence, DateTime TimeUtc, EvidenceLevel Level, string Category, string Message, string Hash);
public sealed class EvidenceLog {
 readonly string? path, decodedPath; const string Genesis="SYTEDOR-EVIDENCE-LOG-V1"; readonly List<EvidenceEntry> items=new();
 readonly object gate=new(); string last=Genesis;
 public const string System="System",Intake="Intake",Agent="Agent";
 public event Action<EvidenceEntry>? Written;
 public EvidenceLog(){}
 /// <summary>
 /// Reloads stored entries so that new writes continue the sequence and chain from the last stored
 /// hash. The text file is not read back.
 /// </summary>
 public EvidenceLog(string folder){Directory.CreateDirectory(folder);path=Path.Combine(folder,"evidence.jsonl");decodedPath=Path.Combine(folder,"evidence-log.txt");if(File.Exists(path))foreach(var e in Parse(path)){items.Add(e);last=e.Hash;} }
 public IReadOnlyList<EvidenceEntry> Entries { get { lock(gate) return items.ToArray(); } }
 public void Info(string category,string message)=>Write(EvidenceLevel.Info,category,message);
 public void Warn(string category,string message)=>Write(EvidenceLevel.Warning,category,message);
 public void Error(string category,string message)=>Write(EvidenceLevel.Error,category,message);
 public EvidenceEntry Write(EvidenceLevel level,string category,string message)
 {
  EvidenceEntry e;
  // The sequence is the count plus one, so the third write gets 3. Hashing and appending happen
  // under the lock, so concurrent writers cannot reuse a sequence or a prior hash.
  lock(gate){ var time=DateTime.UtcNow; var seq=items.Count+1L; message=Clean(message); var hash=Digest(last,seq,time,level,category,message); e=new(seq,time,level,category,message,hash); items.Add(e); last=hash; if(path!=null){File.AppendAllText(path,JsonSerializer.Serialize(e)+"\n",Encoding.UTF8);File.AppendAllText(decodedPath!,FormatLine(e)+Environment.NewLine,Encoding.UTF8);} }
  Written?.Invoke(e);return e;
 }
 public static string FormatLine(EvidenceEntry e)=>$"[{e.TimeUtc.ToLocalTime():yyyy-MM-dd HH:mm:ss}] {(e.Level==EvidenceLevel.Info?"":e.Level.ToString().ToUpperInvariant()+": ")}{e.Message}";
 public static string? Verify(string jsonlPath)
 {
  // Returns null when every entry chains correctly, including for an empty file.
  var last=Genesis; long expected=1; foreach(var e in Parse(jsonlPath)){ if(e.Sequence!=expected)return $"Expected sequence {expected}, found {e.Sequence}."; if(Digest(last,e.Sequence,e.TimeUtc,e.Level,e.Category,e.Message)!=e.Hash)return $"Hash mismatch at sequence {e.Sequence}."; last=e.Hash; expected++; } return null;
 }
 public void ExportText(string path)=>File.WriteAllLines(path,Entries.Select(FormatLine),Encoding.UTF8);
 static IEnumerable<EvidenceEntry> Parse(string c){foreach(var line in File.ReadLines(c))if(!string.IsNullOrWhiteSpace(line)&&JsonSerializer.Deserialize<EvidenceEntry>(line) is {} e)yield return e;}
 /// <summary>
 /// Joins the fields with newlines, hashes the UTF-8 bytes and returns uppercase hex.
 /// </summary>
 static string Digest(string prior,long seq,DateTime time,EvidenceLevel level,string cat,string msg){var s=$"{prior}\n{seq}\n{time:O}\n{level}\n{cat}\n{msg}";return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(s)));}
 /// <summary>
 /// Turns every control character, including newlines, into a space, so each message stays on one
 /// text line.
 /// </summary>
 static string Clean(string s){var sb=new StringBuilder(s.Length);foreach(var ch in s)sb.Append(char.IsControl(ch)?' ':ch);return sb.ToString();}
}
