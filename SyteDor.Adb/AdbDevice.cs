namespace SyteDor.Adb;

/// <summary>One device entry reported by adb. Ready is true only for the state that can be used directly.</summary>
public sealed record AdbDevice(string Serial, string State, string Model, string Product)
{
    public bool Ready => State == Process.Constants.StateDevice;

    public string Advice => State switch
    {
        var s when s == Process.Constants.StateDevice => Process.Constants.AdviceReady,
        var s when s == Process.Constants.StateUnauthorized => Process.Constants.AdviceUnauthorized,
        var s when s == Process.Constants.StateOffline => Process.Constants.AdviceOffline,
        var s when s == Process.Constants.StateNoPermissions => Process.Constants.AdviceNoPermissions,
        _ => Process.Constants.AdviceOtherStart + State + Process.Constants.AdviceOtherEnd,
    };
}
