using System.Globalization;

namespace SyteDor.App;

public sealed partial class NavSelectedConverter
{
    /// <summary>True when the navigation item's key (values[0]) is the shell's current key (values[1]).</summary>
    public object Convert(object[] values, Type t, object p, CultureInfo c) =>
        values.Length == 2 && values[0] is string key && key == values[1] as string;
}
