using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using SyteDor.Licensing;
using SyteDor.Stubs;

namespace SyteDor.Tests;

public class LicensingTests
{
    private const string PurchaseCode = "0a1b2c3d-1111-2222-3333-444455556666";

    [Fact]
    public void WithoutAKeyTheProgramIsTrialAndRefusesEveryFeature()
    {
        using var dir = new TempDir();
        var licence = new LicenseManager(new LicenseStore(dir.Path));

        Assert.Equal("TRIAL", licence.Status.EditionName);
        Assert.False(licence.Status.IsLicensed);
        Assert.All(Enum.GetValues<Feature>(), f => Assert.False(licence.Allows(f)));
    }

    [Fact]
    public void MalformedAndForeignKeysAreRefused()
    {
        using var dir = new TempDir();
        var licence = new LicenseManager(new LicenseStore(dir.Path));
        using var foreign = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var foreignKey = LicenseKey.Sign(new LicensePayload { LicenseId = "X", Name = "Someone", Machines = [licence.MachineId] }, foreign);

        Assert.Equal("That doesn't look like a valid SyteDor licence key.", licence.Activate("NOT-A-KEY-0189"));
        Assert.Equal("That doesn't look like a valid SyteDor licence key.", licence.Activate(foreignKey));
        Assert.Equal("TRIAL", licence.Status.EditionName);
        Assert.False(File.Exists(Path.Combine(dir.Path, "license.key")));
    }

    [Fact]
    public async Task ACodeThatIsNotAPurchaseCodeIsRefusedBeforeAnyRequest()
    {
        var handler = new CountingHandler();
        ILicenseService service = new HttpsLicenseService(new HttpClient(handler), "https://127.0.0.1:9/activate/");

        var result = await service.ActivateAsync("hello", "AAAA-BBBB-CCCC-DDDD");

        Assert.False(result.Success);
        Assert.Equal("That does not look like an Envato purchase code.", result.Message);
        Assert.Equal(0, handler.Requests);
    }

    [Fact]
    public async Task TheActivationServersRefusalComesBack()
    {
        using var server = new ActivationServerStandIn();
        ILicenseService service = new HttpsLicenseService(server.CreateClient(), server.Url);

        var activation = await service.ActivateAsync(PurchaseCode, "AAAA-BBBB-CCCC-DDDD");
        var check = await service.ValidateAsync(PurchaseCode, "AAAA-BBBB-CCCC-DDDD");

        Assert.False(activation.Success);
        Assert.Null(activation.LicenseKey);
        Assert.Equal(ActivationServerStandIn.RefusalMessage, activation.Message);
        Assert.Equal(OnlineCheck.Revoked, check);                // a definitive refusal drops a revoked licence
        Assert.Equal(ActivationServerStandIn.RefusalMessage, check.Message);
        Assert.False(await service.DeactivateAsync(PurchaseCode, "AAAA-BBBB-CCCC-DDDD"));
    }

    [Fact]
    public async Task AnUnreachableServerIsSaidSo()
    {
        ILicenseService service = new HttpsLicenseService(new HttpClient(), $"https://127.0.0.1:{ClosedPort()}/activate/");

        var activation = await service.ActivateAsync(PurchaseCode, "AAAA-BBBB-CCCC-DDDD");

        Assert.Equal("Could not reach the activation server right now.", activation.Message);
        Assert.Equal(OnlineCheck.Unreachable, await service.ValidateAsync(PurchaseCode, "AAAA-BBBB-CCCC-DDDD"));
        Assert.NotEqual(OnlineCheck.Revoked, OnlineCheck.Unreachable);
    }

    /// <summary>A loopback port nothing listens on.</summary>
    public static int ClosedPort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private sealed class CountingHandler : HttpMessageHandler
    {
        public int Requests;
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken ct)
        {
            Requests++;
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK));
        }
    }
}
