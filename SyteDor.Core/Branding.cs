/*
 * Holds the fixed product identity strings used across the app and its reports, and works out a
 * display version from the assembly at run time.
 */
using System.Reflection;

namespace SyteDor.Core;

/// <summary>Product identity. Single place the white-label name is referenced.</summary>
public static class Branding
{
    public const string ProductName = "Brightlane Android Phone Recovery";
    public const string Category = "Android phone recovery — WhatsApp, deleted messages, call recordings";
    public const string Company = "Brightlane IT";
    public const string RecoveryBrand = "BRIGHTLANE LABS";
    public const string Website = "https://brightlane.example/";
    public const string WebsiteDisplay = "BRIGHTLANE.example";
    public const string RecoveryWebsite = "https://labs.brightlane.example/";
    public const string SupportEmail = "info@brightlane.example";
    public const string Copyright = "© Brightlane IT / Brightlane Labs. All Rights Reserved.";
    public const string BuyUrl = "https://brightlane.example/software/android-phone-recovery/";
    public const string ReportTitle = "BRIGHTLANE LABS — ANDROID PHONE RECOVERY REPORT";

    public static string Version
    {
        get
        {
            var v = typeof(Branding).Assembly.GetName().Version;
            return v is null ? "1.0" : $"{v.Major}.{v.Minor}.{v.Build}";
        }
    }
}
