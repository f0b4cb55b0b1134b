namespace SyteDor.Licensing;

/// <summary>The tier a licence key grants; no key is TRIAL.</summary>
public enum Edition { Trial, Professional, Enterprise }

/// <summary>What a paid tier unlocks (see <see cref="LicenseManager.Allows"/>).</summary>
public enum Feature { ExportFiles, Batch, BulkExport, DeepScan, ViewCase }
