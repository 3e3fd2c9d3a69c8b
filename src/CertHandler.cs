/*
 * Validates a server certificate for a Unity web request. It parses the raw bytes, builds a chain
 * and checks the certificate against the host given at construction. Empty data or a parse error
 * rejects the connection.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using UnityEngine.Networking;


/**
 * @brief EN: Class for certificate handling
 *        ES: Clase para el manejo de certificados
 */
public class CertHandler : CertificateHandler
{
    private readonly string host;

    public CertHandler(string host)
    {
        this.host = host;
    }

    protected override bool ValidateCertificate(byte[] certificateData)
    {
        if (certificateData == null || certificateData.Length == 0)
            return false;

        try
        {
            using (X509Certificate2 certificate = new X509Certificate2(certificateData))
            using (X509Chain chain = new X509Chain())
            {
                // Both checks must pass, and the chain is built with the default X509Chain policy.
                return chain.Build(certificate) && certificate.MatchesHostname(host);
            }
        }
        catch (CryptographicException)
        {
            return false;
        }
    }
}
