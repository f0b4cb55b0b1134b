// STAND-IN for the purchase-code activation server (not the real one): an HTTPS endpoint on 127.0.0.1 that
// refuses every request with {"ok":false,"message":...} and HTTP 403. It never issues a licence key, so nothing
// gets past the licence check through it. HttpsLicenseService reaches it through its endpoint argument; the
// HttpClient from CreateClient trusts this server's own self-signed certificate and nothing else.
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Security.Authentication;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace SyteDor.Stubs;

public sealed class ActivationServerStandIn : IDisposable
{
    public const string RefusalMessage = "This purchase code is not registered for this product.";

    private readonly TcpListener _listener = new(IPAddress.Loopback, 0);
    private readonly X509Certificate2 _certificate;
    private readonly CancellationTokenSource _stop = new();

    public ActivationServerStandIn()
    {
        using var key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
        var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256);
        using var self = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddDays(1));
        _certificate = X509CertificateLoader.LoadPkcs12(self.Export(X509ContentType.Pfx), null);
        _listener.Start();
        _ = Task.Run(ServeAsync);
    }

    /// <summary>The activation URL, as HttpsLicenseService's endpoint.</summary>
    public string Url => $"https://127.0.0.1:{((IPEndPoint)_listener.LocalEndpoint).Port}/api/android-license/activate/";

    public HttpClient CreateClient() => new(new HttpClientHandler
    {
        ServerCertificateCustomValidationCallback = (_, cert, _, _) => cert is not null && cert.Thumbprint == _certificate.Thumbprint,
    });

    private async Task ServeAsync()
    {
        while (!_stop.IsCancellationRequested)
        {
            TcpClient client;
            try { client = await _listener.AcceptTcpClientAsync(_stop.Token); }
            catch (Exception e) when (e is OperationCanceledException or ObjectDisposedException or SocketException) { return; }
            _ = Task.Run(() => AnswerAsync(client));
        }
    }

    private async Task AnswerAsync(TcpClient client)
    {
        using var _ = client;
        try
        {
            await using var ssl = new SslStream(client.GetStream());
            await ssl.AuthenticateAsServerAsync(_certificate);
            // Read the whole request (its body is sent with Content-Length or chunked) before answering.
            var request = "";
            var buffer = new byte[4096];
            while (!Complete(request))
            {
                int n = await ssl.ReadAsync(buffer);
                if (n == 0) return;
                request += Encoding.UTF8.GetString(buffer, 0, n);
            }

            var body = Encoding.UTF8.GetBytes($"{{\"ok\":false,\"licenseKey\":null,\"message\":\"{RefusalMessage}\"}}");
            var head = $"HTTP/1.1 403 Forbidden\r\nContent-Type: application/json\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n";
            await ssl.WriteAsync(Encoding.ASCII.GetBytes(head));
            await ssl.WriteAsync(body);
        }
        catch (Exception e) when (e is IOException or AuthenticationException or SocketException) { }
    }

    private static bool Complete(string request)
    {
        int headerEnd = request.IndexOf("\r\n\r\n", StringComparison.Ordinal);
        if (headerEnd < 0) return false;
        var headers = request[..headerEnd].Split("\r\n");
        var body = request[(headerEnd + 4)..];
        if (headers.Any(h => h.Equals("Transfer-Encoding: chunked", StringComparison.OrdinalIgnoreCase)))
            return body.EndsWith("0\r\n\r\n", StringComparison.Ordinal);
        var length = headers.FirstOrDefault(h => h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase));
        return length is null || Encoding.UTF8.GetByteCount(body) >= int.Parse(length[15..].Trim());
    }

    public void Dispose()
    {
        _stop.Cancel();
        _listener.Stop();
        _certificate.Dispose();
    }
}
