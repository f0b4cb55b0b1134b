namespace SyteDor.Adb;

/// <summary>One device entry reported by adb. Ready is true only for the state that can be used directly.</summary>
public sealed record AdbDevice(string Serial, string State, string Model, string Product)
{
    public bool Ready => State == Process.Constants.A();

    public string Advice => State switch
    {
        var s when s == Process.Constants.A() => Process.Constants.C(),
        var s when s == Process.Constants.a() => Process.Constants.c(),
        var s when s == Process.Constants.B() => Process.Constants.D(),
        var s when s == Process.Constants.b() => Process.Constants.d(),
        _ => Process.Constants.E() + State + Process.Constants.e(),
    };
}
