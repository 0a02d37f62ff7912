using UnityEngine.Networking;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;


public class CalritixCertificateHandler : CertificateHandler
{
    private readonly string host;

    public CalritixCertificateHandler(string url)
    {
        host = new System.Uri(url).IdnHost;
    }

    /// <summary>
    /// Accepts the server certificate only if a chain can be built for it and it names the
    /// requested host; revocation is not checked.
    /// </summary>
    protected override bool ValidateCertificate(byte[] certificateData)
    {
        if (certificateData == null || certificateData.Length == 0)
            return false;
        try
        {
            using (X509Certificate2 certificate = new X509Certificate2(certificateData))
            using (X509Chain chain = new X509Chain())
            {
                chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                return chain.Build(certificate) && certificate.MatchesHostname(host);
            }
        }
        catch (CryptographicException)
        {
            // Certificate bytes that cannot be parsed count as a rejection.
            return false;
        }
    }
    
}
