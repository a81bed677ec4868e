/*
 * Finds and creates X.509 certificates on the local machine. The lookup methods read the
 * LocalMachine and CurrentUser stores through GetCertsFromStore and filter by subject, expiry,
 * serial number, thumbprint or subject key identifier. CreateSelfSignedCertificate picks a subject
 * from the DNS host and domain names, generates a key pair and a self-signed certificate through
 * the CERTENROLLLib enrollment objects, and then adds the result to the LocalMachine Root store.
 * The creation path writes to machine-level key and certificate stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;

namespace Ixtevo.Objectif.Components.ServiceComponent.SystemUtils
{
    public static class CertService
    {
        /// <summary>
        /// Returns true only when a non-empty name was produced, and any exception from the lookups
        /// is swallowed and leaves the out value empty.
        /// </summary>
        public static bool TryGetFullyQualifiedDomainName(out string fullyQualifiedDomainName)
        {
            // Assigned before the try so the out parameter is set even if a lookup throws.
            fullyQualifiedDomainName = string.Empty;
            try
            {
                string domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
                string hostName = Dns.GetHostName();
                // The domain is appended unless it is empty or already part of the host name. For
                // example, host "srv01" with domain "corp.local" gives "srv01.corp.local", while
                // host "srv01.corp.local" is kept as is. Contains is a plain substring test, so
                // any host that includes the domain text is left unchanged.
                if (!string.IsNullOrEmpty(domainName) && !hostName.Contains(domainName))
                {
                    fullyQualifiedDomainName = string.Format("{0}.{1}", hostName, domainName);
                }
                else
                {
                    fullyQualifiedDomainName = hostName;
                }
            }
            catch (Exception)
            {
            }
            return !string.IsNullOrEmpty(fullyQualifiedDomainName);
        }

        /// <summary>
        /// Searches both store locations and returns true if any certificate's whole distinguished
        /// name equals "CN=" plus subjectName, ignoring case, and its NotAfter is later than the
        /// current local time. A subject with more attributes, such as "CN=srv01, O=X", does not
        /// match.
        /// </summary>
        public static bool DoesValidCertExist(string subjectName)
        {
            List<X509Certificate2> list = CertService.GetCertsFromStore(StoreLocation.LocalMachine).ToList();
            list.AddRange(CertService.GetCertsFromStore(StoreLocation.CurrentUser));
            return list.Any((X509Certificate2 c) => c.SubjectName.Name != null && c.SubjectName.Name.Equals(string.Format("CN={0}", subjectName), StringComparison.InvariantCultureIgnoreCase) && c.NotAfter > DateTime.Now);
        }

        /// <summary>
        /// Unlike DoesValidCertExist, subjectName is compared as the full distinguished name with
        /// no "CN=" prefix added, and expired certificates are included. The where clause runs
        /// lazily over the list, which is already filled.
        /// </summary>
        public static IEnumerable<X509Certificate2> GetCerts(string subjectName)
        {
            List<X509Certificate2> list = CertService.GetCertsFromStore(StoreLocation.LocalMachine).ToList();
            list.AddRange(CertService.GetCertsFromStore(StoreLocation.CurrentUser));
            return from c in list
                   where c.SubjectName.Name != null && c.SubjectName.Name.Equals(subjectName, StringComparison.InvariantCultureIgnoreCase)
                   select c;
        }

        /// <summary>
        /// LocalMachine certificates come first, followed by CurrentUser ones. Nothing is
        /// de-duplicated, so a certificate present in both locations appears twice.
        /// </summary>
        public static IEnumerable<X509Certificate2> GetCerts()
        {
            List<X509Certificate2> list = CertService.GetCertsFromStore(StoreLocation.LocalMachine).ToList();
            list.AddRange(CertService.GetCertsFromStore(StoreLocation.CurrentUser));
            return list;
        }

        /// <summary>
        /// Reads the personal (My) store at the given location. Because this is an iterator, the
        /// store opens only when enumeration starts and closes after the last certificate is
        /// yielded. The callers here enumerate to the end through ToList or AddRange.
        /// </summary>
        public static IEnumerable<X509Certificate2> GetCertsFromStore(StoreLocation storeLocation)
        {
            X509Store x509Store = new X509Store(storeLocation);
            x509Store.Open(OpenFlags.ReadOnly);
            foreach (X509Certificate2 x509Certificate in x509Store.Certificates)
            {
                yield return x509Certificate;
            }
            x509Store.Close();
            yield break;
        }

        /// <summary>
        /// Uses the fully qualified host name as the subject, or Environment.MachineName when that
        /// lookup yields nothing.
        /// </summary>
        public static X509Certificate2 CreateSelfSignedCertificate()
        {
            string subjectName;
            if (!CertService.TryGetFullyQualifiedDomainName(out subjectName))
            {
                subjectName = Environment.MachineName;
            }
            return CertService.CreateSelfSignedCertificate(subjectName);
        }

        /// <summary>
        /// The certificate is valid for 365 days from today's date. It is added to the LocalMachine
        /// Root store so it sits among the machine's trusted roots. A null result from the inner
        /// call returns null without touching the store.
        /// </summary>
        public static X509Certificate2 CreateSelfSignedCertificate(string subjectName)
        {
            X509Certificate2 x509Certificate = CertService.CreateSelfSignedCertificate(subjectName, TimeSpan.FromDays(365.0));
            if (x509Certificate == null)
            {
                return null;
            }
            X509Store x509Store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
            x509Store.Open(OpenFlags.ReadWrite);
            x509Store.Add(x509Certificate);
            x509Store.Close();
            return x509Certificate;
        }

        /// <summary>
        /// Runs the enrollment sequence. It encodes the subject as CN=name and creates a 2048-bit
        /// exportable key in machine context. It then builds a request certificate that is signed
        /// with SHA512, uses its subject as its issuer and carries one enhanced key usage OID.
        /// Finally it installs that certificate and returns it exported as a PFX with an empty
        /// password.
        /// </summary>
        private static X509Certificate2 CreateSelfSignedCertificate(string subjectName, TimeSpan expirationLength)
        {
            CERTENROLLLib.CX500DistinguishedName cx500DistinguishedName = new CERTENROLLLib.CX500DistinguishedName();
            cx500DistinguishedName.Encode("CN=" + subjectName, CERTENROLLLib.X500NameFlags.XCN_CERT_NAME_STR_NONE);
            CERTENROLLLib.CX509PrivateKey cx509PrivateKey = new CERTENROLLLib.CX509PrivateKey();
            cx509PrivateKey.ProviderName = "Microsoft Strong Cryptographic Provider";
            cx509PrivateKey.Length = 2048;
            cx509PrivateKey.KeySpec = CERTENROLLLib.X509KeySpec.XCN_AT_KEYEXCHANGE;
            cx509PrivateKey.KeyUsage = CERTENROLLLib.X509PrivateKeyUsageFlags.XCN_NCRYPT_ALLOW_DECRYPT_FLAG | CERTENROLLLib.X509PrivateKeyUsageFlags.XCN_NCRYPT_ALLOW_KEY_AGREEMENT_FLAG;
            // The key lives in machine context, matching the ContextMachine enrollment context
            // passed to InitializeFromPrivateKey below.
            cx509PrivateKey.MachineContext = true;
            // Plaintext export lets CreatePFX write the private key into the PFX that is returned.
            cx509PrivateKey.ExportPolicy = CERTENROLLLib.X509PrivateKeyExportFlags.XCN_NCRYPT_ALLOW_PLAINTEXT_EXPORT_FLAG;
            cx509PrivateKey.Create();
            CERTENROLLLib.CObjectId cobjectId = new CERTENROLLLib.CObjectId();
            cobjectId.InitializeFromAlgorithmName(CERTENROLLLib.ObjectIdGroupId.XCN_CRYPT_HASH_ALG_OID_GROUP_ID, CERTENROLLLib.ObjectIdPublicKeyFlags.XCN_CRYPT_OID_INFO_PUBKEY_ANY, CERTENROLLLib.AlgorithmFlags.AlgorithmFlagsNone, "SHA512");
            CERTENROLLLib.CObjectId cobjectId2 = new CERTENROLLLib.CObjectId();
            cobjectId2.InitializeFromValue("1.3.6.1.5.5.7.3.1");
            CERTENROLLLib.CObjectIds cobjectIds = new CERTENROLLLib.CObjectIds();
            cobjectIds.Add(cobjectId2);
            CERTENROLLLib.CX509ExtensionEnhancedKeyUsage cx509ExtensionEnhancedKeyUsage = new CERTENROLLLib.CX509ExtensionEnhancedKeyUsage();
            cx509ExtensionEnhancedKeyUsage.InitializeEncode(cobjectIds);
            CERTENROLLLib.CX509CertificateRequestCertificate cx509CertificateRequestCertificate = new CERTENROLLLib.CX509CertificateRequestCertificate();
            cx509CertificateRequestCertificate.InitializeFromPrivateKey(CERTENROLLLib.X509CertificateEnrollmentContext.ContextMachine, cx509PrivateKey, "");
            cx509CertificateRequestCertificate.Subject = cx500DistinguishedName;
            // Issuer equals Subject, so the certificate is signed by its own key.
            cx509CertificateRequestCertificate.Issuer = cx500DistinguishedName;
            // Validity starts at midnight of the current local date. A certificate made at 15:00
            // with the 365-day length therefore runs from 00:00 that day to 00:00 365 days later.
            cx509CertificateRequestCertificate.NotBefore = DateTime.Now.Date;
            cx509CertificateRequestCertificate.NotAfter = cx509CertificateRequestCertificate.NotBefore + expirationLength;
            cx509CertificateRequestCertificate.HashAlgorithm = cobjectId;
            cx509CertificateRequestCertificate.X509Extensions.Add(cx509ExtensionEnhancedKeyUsage);
            cx509CertificateRequestCertificate.Encode();
            CERTENROLLLib.CX509Enrollment cx509Enrollment = new CERTENROLLLib.CX509Enrollment();
            cx509Enrollment.InitializeFromRequest(cx509CertificateRequestCertificate);
            cx509Enrollment.CertificateFriendlyName = subjectName;
            // The request is fed straight back to InstallResponse. AllowUntrustedCertificate lets
            // the self-issued certificate install even though no trusted authority signed it.
            string request = cx509Enrollment.CreateRequest(CERTENROLLLib.EncodingType.XCN_CRYPT_STRING_BASE64);
            cx509Enrollment.InstallResponse(CERTENROLLLib.InstallResponseRestrictionFlags.AllowUntrustedCertificate, request, CERTENROLLLib.EncodingType.XCN_CRYPT_STRING_BASE64, "");
            // The Base64 PFX is decoded and loaded with an empty password. MachineKeySet and
            // PersistKeySet keep the private key in the machine key store, and Exportable allows
            // exporting it again.
            return new X509Certificate2(Convert.FromBase64String(cx509Enrollment.CreatePFX("", CERTENROLLLib.PFXExportOptions.PFXExportChainWithRoot, CERTENROLLLib.EncodingType.XCN_CRYPT_STRING_BASE64)), "", X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
        }

        /// <summary>
        /// Parses the store location and name case-insensitively, and returns null if either is not
        /// a member name or number. It then returns the first certificate in that store matching
        /// findValue by the method named in x509FindType. The subject is compared exactly and
        /// case-sensitively against the whole distinguished name. Serial number, thumbprint and
        /// subject key identifier are compared ordinally, ignoring case.
        /// </summary>
        public static X509Certificate2 FindCertificate(string storeLocation, string storeName, string findValue, string x509FindType)
        {
            StoreLocation storeLocation2;
            if (!Enum.TryParse<StoreLocation>(storeLocation, true, out storeLocation2))
            {
                return null;
            }
            StoreName storeName2;
            if (!Enum.TryParse<StoreName>(storeName, true, out storeName2))
            {
                return null;
            }
            X509Certificate2 x509Certificate = null;
            X509Store x509Store = new X509Store(storeName2, storeLocation2);
            x509Store.Open(OpenFlags.ReadOnly);
            foreach (X509Certificate2 current in x509Store.Certificates)
            {
                // Ends the scan on the iteration after a match. The break inside the subject key
                // identifier loop leaves only that inner loop.
                if (x509Certificate != null)
                {
                    break;
                }
                switch (x509FindType)
                {
                    case "FindBySubjectName":
                        X500DistinguishedName subjectName = current.SubjectName;
                        string name = ((subjectName != null) ? subjectName.Name : null);
                        if (name == findValue)
                        {
                            x509Certificate = current;
                        }
                        break;
                    case "FindBySerialNumber":
                        if (string.Equals(current.SerialNumber, findValue, StringComparison.OrdinalIgnoreCase))
                        {
                            x509Certificate = current;
                        }
                        break;
                    case "FindByThumbprint":
                        if (string.Equals(current.Thumbprint, findValue, StringComparison.OrdinalIgnoreCase))
                        {
                            x509Certificate = current;
                        }
                        break;
                    case "FindBySubjectKeyIdentifier":
                        foreach (X509Extension extension in current.Extensions)
                        {
                            X509SubjectKeyIdentifierExtension x509SubjectKeyIdentifierExtension = extension as X509SubjectKeyIdentifierExtension;
                            if (x509SubjectKeyIdentifierExtension != null && string.Equals(x509SubjectKeyIdentifierExtension.SubjectKeyIdentifier, findValue, StringComparison.OrdinalIgnoreCase))
                            {
                                x509Certificate = current;
                                break;
                            }
                        }
                        break;
                    default:
                        // An unrecognised x509FindType returns null on the first certificate. An
                        // empty store never enters the loop and also yields null.
                        return null;
                }
            }
            x509Store.Close();
            return x509Certificate;
        }
    }
}
