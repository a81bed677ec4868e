// Stand-in for the Windows CertEnroll COM classes (CERTENROLLLib), which exist only on Windows.
// It holds the classes and members that the product calls and does their work with BouncyCastle:
// an RSA key, a self-signed X.509 certificate signed with the requested hash, installed into the
// certificate store of the enrollment context and exported as PKCS#12 (the friendly name is the
// PKCS#12 alias).
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using BcCertificate = Org.BouncyCastle.X509.X509Certificate;

namespace CERTENROLLLib
{
    public enum EncodingType
    {
        XCN_CRYPT_STRING_BASE64HEADER = 0,
        XCN_CRYPT_STRING_BASE64 = 1,
        XCN_CRYPT_STRING_BINARY = 2,
    }

    [Flags]
    public enum X509PrivateKeyExportFlags
    {
        XCN_NCRYPT_ALLOW_EXPORT_NONE = 0,
        XCN_NCRYPT_ALLOW_EXPORT_FLAG = 1,
        XCN_NCRYPT_ALLOW_PLAINTEXT_EXPORT_FLAG = 2,
        XCN_NCRYPT_ALLOW_ARCHIVING_FLAG = 4,
        XCN_NCRYPT_ALLOW_PLAINTEXT_ARCHIVING_FLAG = 8,
    }

    internal static class Encoding
    {
        public static string ToText(byte[] data, EncodingType encoding)
        {
            string base64 = Convert.ToBase64String(data);
            // Any encoding other than XCN_CRYPT_STRING_BASE64HEADER gives plain base64 in this
            // stub, so XCN_CRYPT_STRING_BINARY also yields base64 text, whereas CertEnroll returns
            // the raw DER bytes packed into the string for that value.
            return encoding == EncodingType.XCN_CRYPT_STRING_BASE64HEADER
                ? "-----BEGIN CERTIFICATE-----\r\n" + base64 + "\r\n-----END CERTIFICATE-----\r\n"
                : base64;
        }

        public static byte[] FromText(string text)
        {
            // The text is always read as base64 with an optional certificate header, because the
            // Encoding argument of InstallResponse is never passed here; a binary response
            // therefore fails in Convert.FromBase64String, whereas CertEnroll decodes the response
            // by the encoding it is given.
            string body = text.Replace("-----BEGIN CERTIFICATE-----", "").Replace("-----END CERTIFICATE-----", "");
            return Convert.FromBase64String(body.Trim());
        }
    }

    public class CX500DistinguishedName
    {
        internal X509Name Name { get; private set; }

        /// <summary>
        /// NameFlags is ignored and the string is parsed by BouncyCastle's X509Name, whereas
        /// CertEnroll applies the flags when it parses the name.
        /// </summary>
        public void Encode(string strName, X500NameFlags NameFlags = X500NameFlags.XCN_CERT_NAME_STR_NONE)
        {
            Name = new X509Name(strName);
        }
    }

    public class CX509PrivateKey
    {
        public string ProviderName { get; set; }
        public int Length { get; set; } = 2048;
        public X509KeySpec KeySpec { get; set; }
        public X509PrivateKeyUsageFlags KeyUsage { get; set; }
        public bool MachineContext { get; set; }
        public X509PrivateKeyExportFlags ExportPolicy { get; set; }

        internal AsymmetricCipherKeyPair KeyPair { get; private set; }

        /// <summary>
        /// ProviderName, KeySpec, MachineContext and ExportPolicy play no part in key creation and
        /// the RSA pair lives only in this object, whereas CertEnroll creates and persists the key
        /// in the named provider.
        /// </summary>
        public void Create()
        {
            RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), Length));
            KeyPair = generator.GenerateKeyPair();
        }
    }

    public class CObjectId
    {
        private static readonly Dictionary<string, string> HashAlgorithms = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "SHA1", "1.3.14.3.2.26" },
            { "SHA256", "2.16.840.1.101.3.4.2.1" },
            { "SHA384", "2.16.840.1.101.3.4.2.2" },
            { "SHA512", "2.16.840.1.101.3.4.2.3" },
        };

        public string Value { get; private set; }

        internal string AlgorithmName { get; private set; }

        /// <summary>
        /// AlgorithmName stays unset here, so an object made this way and used as HashAlgorithm
        /// makes Encode sign with SHA256 whatever the OID, unlike CertEnroll, which signs with the
        /// hash that the OID names.
        /// </summary>
        public void InitializeFromValue(string strValue)
        {
            Value = strValue;
        }

        /// <summary>
        /// GroupId, KeyFlags and AlgFlags are ignored and only the four hash names in
        /// HashAlgorithms are known, whereas CertEnroll looks the name up among all algorithms
        /// registered with CryptoAPI for the given group.
        /// </summary>
        public void InitializeFromAlgorithmName(ObjectIdGroupId GroupId, ObjectIdPublicKeyFlags KeyFlags, AlgorithmFlags AlgFlags, string strAlgorithmName)
        {
            string oid;
            if (!HashAlgorithms.TryGetValue(strAlgorithmName, out oid))
            {
                throw new ArgumentException("Unknown algorithm: " + strAlgorithmName, "strAlgorithmName");
            }
            Value = oid;
            AlgorithmName = strAlgorithmName.ToUpperInvariant();
        }
    }

    public class CObjectIds : List<CObjectId>
    {
    }

    public class CX509Extension
    {
        internal DerObjectIdentifier Oid { get; set; }
        internal bool Critical { get; set; }
        internal Asn1Encodable Value { get; set; }
    }

    public class CX509ExtensionEnhancedKeyUsage : CX509Extension
    {
        public void InitializeEncode(CObjectIds pValue)
        {
            List<DerObjectIdentifier> purposes = new List<DerObjectIdentifier>();
            foreach (CObjectId id in pValue)
            {
                purposes.Add(new DerObjectIdentifier(id.Value));
            }
            Oid = X509Extensions.ExtendedKeyUsage;
            Value = new ExtendedKeyUsage(purposes);
        }
    }

    public class CX509Extensions : List<CX509Extension>
    {
    }

    public class CX509CertificateRequestCertificate
    {
        public CX500DistinguishedName Subject { get; set; }
        public CX500DistinguishedName Issuer { get; set; }
        public DateTime NotBefore { get; set; }
        public DateTime NotAfter { get; set; }
        public CObjectId HashAlgorithm { get; set; }
        public CX509Extensions X509Extensions { get; } = new CX509Extensions();

        internal X509CertificateEnrollmentContext Context { get; private set; }
        internal CX509PrivateKey PrivateKey { get; private set; }
        internal BcCertificate Certificate { get; private set; }

        /// <summary>
        /// strTemplateName is ignored, whereas CertEnroll takes settings from the named certificate
        /// template.
        /// </summary>
        public void InitializeFromPrivateKey(X509CertificateEnrollmentContext Context, CX509PrivateKey pValue, string strTemplateName)
        {
            this.Context = Context;
            PrivateKey = pValue;
        }

        /// <summary>
        /// Builds the certificate and signs it with the request's own private key.
        /// </summary>
        public void Encode()
        {
            X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ProbablePrime(120, new SecureRandom()));
            generator.SetSubjectDN(Subject.Name);
            generator.SetIssuerDN(Issuer.Name);
            generator.SetNotBefore(NotBefore.ToUniversalTime());
            generator.SetNotAfter(NotAfter.ToUniversalTime());
            generator.SetPublicKey(PrivateKey.KeyPair.Public);
            int usage = KeyUsageOf(PrivateKey.KeyUsage);
            if (usage != 0)
            {
                generator.AddExtension(Org.BouncyCastle.Asn1.X509.X509Extensions.KeyUsage, false, new KeyUsage(usage));
            }
            foreach (CX509Extension extension in X509Extensions)
            {
                generator.AddExtension(extension.Oid, extension.Critical, extension.Value);
            }
            string hash = HashAlgorithm != null && HashAlgorithm.AlgorithmName != null ? HashAlgorithm.AlgorithmName : "SHA256";
            Certificate = generator.Generate(new Asn1SignatureFactory(hash + "WITHRSA", PrivateKey.KeyPair.Private));
        }

        private static int KeyUsageOf(X509PrivateKeyUsageFlags flags)
        {
            int usage = 0;
            if ((flags & X509PrivateKeyUsageFlags.XCN_NCRYPT_ALLOW_DECRYPT_FLAG) != 0)
            {
                usage |= KeyUsage.KeyEncipherment | KeyUsage.DataEncipherment;
            }
            if ((flags & X509PrivateKeyUsageFlags.XCN_NCRYPT_ALLOW_SIGNING_FLAG) != 0)
            {
                usage |= KeyUsage.DigitalSignature;
            }
            if ((flags & X509PrivateKeyUsageFlags.XCN_NCRYPT_ALLOW_KEY_AGREEMENT_FLAG) != 0)
            {
                usage |= KeyUsage.KeyAgreement;
            }
            return usage;
        }
    }

    public class CX509Enrollment
    {
        private CX509CertificateRequestCertificate _request;

        public string CertificateFriendlyName { get; set; }

        public void InitializeFromRequest(CX509CertificateRequestCertificate pRequest)
        {
            _request = pRequest;
        }

        /// <summary>
        /// A self-signed request is its own certificate: the request text is that certificate.
        /// </summary>
        public string CreateRequest(EncodingType Encoding = EncodingType.XCN_CRYPT_STRING_BASE64)
        {
            return CERTENROLLLib.Encoding.ToText(_request.Certificate.GetEncoded(), Encoding);
        }

        /// <summary>
        /// Installs the issued certificate, with the request's private key, into the personal store
        /// of the enrollment context (machine or user), the default store that X509Store opens.
        /// </summary>
        public void InstallResponse(InstallResponseRestrictionFlags Restrictions, string strResponse, EncodingType Encoding, string strPassword)
        {
            BcCertificate issued = new X509CertificateParser().ReadCertificate(CERTENROLLLib.Encoding.FromText(strResponse));
            bool selfSigned = issued.IssuerDN.Equivalent(issued.SubjectDN);
            if (selfSigned && (Restrictions & (InstallResponseRestrictionFlags.AllowUntrustedCertificate | InstallResponseRestrictionFlags.AllowUntrustedRoot)) == 0)
            {
                throw new InvalidOperationException("The certificate chain is not trusted.");
            }
            if (!issued.Equals(_request.Certificate))
            {
                throw new InvalidOperationException("The response is not the certificate of this request.");
            }
            StoreLocation location = _request.Context == X509CertificateEnrollmentContext.ContextUser ? StoreLocation.CurrentUser : StoreLocation.LocalMachine;
            X509KeyStorageFlags keyFlags = location == StoreLocation.LocalMachine ? X509KeyStorageFlags.MachineKeySet : X509KeyStorageFlags.UserKeySet;
            X509Certificate2 certificate = new X509Certificate2(Pkcs12(strPassword ?? ""), strPassword ?? "", keyFlags | X509KeyStorageFlags.PersistKeySet | X509KeyStorageFlags.Exportable);
            X509Store store = new X509Store(location);
            store.Open(OpenFlags.ReadWrite);
            store.Add(certificate);
            store.Close();
        }

        /// <summary>
        /// ExportOptions is ignored, so the PFX always holds only this certificate and its key,
        /// whereas CertEnroll includes the chain that the option asks for.
        /// </summary>
        public string CreatePFX(string strPassword, PFXExportOptions ExportOptions = PFXExportOptions.PFXExportChainWithRoot, EncodingType Encoding = EncodingType.XCN_CRYPT_STRING_BASE64)
        {
            X509PrivateKeyExportFlags exportable = X509PrivateKeyExportFlags.XCN_NCRYPT_ALLOW_EXPORT_FLAG | X509PrivateKeyExportFlags.XCN_NCRYPT_ALLOW_PLAINTEXT_EXPORT_FLAG;
            if ((_request.PrivateKey.ExportPolicy & exportable) == 0)
            {
                throw new InvalidOperationException("The private key is not exportable.");
            }
            return CERTENROLLLib.Encoding.ToText(Pkcs12(strPassword ?? ""), Encoding);
        }

        private byte[] Pkcs12(string password)
        {
            string alias = string.IsNullOrEmpty(CertificateFriendlyName) ? "certificate" : CertificateFriendlyName;
            Pkcs12Store store = new Pkcs12StoreBuilder().Build();
            X509CertificateEntry entry = new X509CertificateEntry(_request.Certificate);
            store.SetKeyEntry(alias, new AsymmetricKeyEntry(_request.PrivateKey.KeyPair.Private), new[] { entry });
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                store.Save(stream, password.ToCharArray(), new SecureRandom());
                return stream.ToArray();
            }
        }
    }
}
