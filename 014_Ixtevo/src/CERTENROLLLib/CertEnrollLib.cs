/*
 * COM interop declarations for the certificate-enrollment type library: one interface for encoding
 * X.500 distinguished names and enums whose numeric values are handed unchanged to native calls.
 * Each type carries a TypeIdentifier attribute, which lets the runtime treat it as equivalent to
 * the library's own type with the same identity, so a member's value or position must not change.
 * Several enums are bit sets that callers combine with OR, while others list values that exclude
 * each other.
 */
namespace CERTENROLLLib {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Two values only; 0 means no flags and 1 is the single defined bit.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("728ab348-217d-11da-b2a4-000e7bbb2b09", "CERTENROLLLib.AlgorithmFlags")]
    public enum AlgorithmFlags {
        
        AlgorithmFlagsNone = 0,
        
        AlgorithmFlagsWrap = 1,
    }
    
    /// <summary>
    /// ComImport with a fixed GUID binds this interface to the existing COM interface; calls go
    /// through vtable slots in declaration order, not by name.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("728AB303-217D-11DA-B2A4-000E7BBB2B09")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IX500DistinguishedName {
        
        /// <summary>
        /// This member stands in for a slot ahead of Encode so that Encode lands at the vtable
        /// position the COM object expects; removing or reordering it would route calls to the
        /// wrong native method.
        /// </summary>
        void _VtblGap1_1();
        
        /// <summary>
        /// The name is marshaled as a BSTR; when NameFlags is omitted the default 0
        /// (XCN_CERT_NAME_STR_NONE) is sent.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1610743809)]
        void Encode(
                    [System.Runtime.InteropServices.InAttribute()]
                    [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
                    string strName, 
                    [System.Runtime.InteropServices.InAttribute()]
                    CERTENROLLLib.X500NameFlags NameFlags = CERTENROLLLib.X500NameFlags.XCN_CERT_NAME_STR_NONE);
    }
    
    /// <summary>
    /// Values are distinct powers of two so they can be combined, e.g. 2 | 4 = 6 allows both an
    /// untrusted certificate and an untrusted root.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("728ab348-217d-11da-b2a4-000e7bbb2b09", "CERTENROLLLib.InstallResponseRestrictionFlags")]
    public enum InstallResponseRestrictionFlags {
        
        AllowNone = 0,
        
        AllowNoOutstandingRequest = 1,
        
        AllowUntrustedCertificate = 2,
        
        AllowUntrustedRoot = 4,
    }
    
    /// <summary>
    /// The low 16 bits (mask 65535) hold the group id and higher bits hold flags. LAST_OID_GROUP_ID
    /// aliases 10, and FIRST_ALG (1) to LAST_ALG (4) bracket the hash, encrypt, public-key and sign
    /// groups. The bit-length mask 268369920 is 0x0FFF0000, bits 16 to 27, which matches the shift
    /// of 16, so (value &amp; mask) &gt;&gt; 16 extracts that field. KEY_LENGTH_MASK reuses the
    /// same bits.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("728ab348-217d-11da-b2a4-000e7bbb2b09", "CERTENROLLLib.ObjectIdGroupId")]
    public enum ObjectIdGroupId {
        
        XCN_CRYPT_ANY_GROUP_ID = 0,
        
        XCN_CRYPT_HASH_ALG_OID_GROUP_ID = 1,
        
        XCN_CRYPT_ENCRYPT_ALG_OID_GROUP_ID = 2,
        
        XCN_CRYPT_PUBKEY_ALG_OID_GROUP_ID = 3,
        
        XCN_CRYPT_SIGN_ALG_OID_GROUP_ID = 4,
        
        XCN_CRYPT_RDN_ATTR_OID_GROUP_ID = 5,
        
        XCN_CRYPT_EXT_OR_ATTR_OID_GROUP_ID = 6,
        
        XCN_CRYPT_ENHKEY_USAGE_OID_GROUP_ID = 7,
        
        XCN_CRYPT_POLICY_OID_GROUP_ID = 8,
        
        XCN_CRYPT_TEMPLATE_OID_GROUP_ID = 9,
        
        XCN_CRYPT_KDF_OID_GROUP_ID = 10,
        
        XCN_CRYPT_LAST_OID_GROUP_ID = 10,
        
        XCN_CRYPT_FIRST_ALG_OID_GROUP_ID = 1,
        
        XCN_CRYPT_LAST_ALG_OID_GROUP_ID = 4,
        
        XCN_CRYPT_GROUP_ID_MASK = 65535,
        
        XCN_CRYPT_OID_PREFER_CNG_ALGID_FLAG = 1073741824,
        
        /// <summary>
        /// -2147483648 is bit 31 seen as a signed int, and 1073741824 above is bit 30, so both stay
        /// clear of the group-id and bit-length fields.
        /// </summary>
        XCN_CRYPT_OID_DISABLE_SEARCH_DS_FLAG = -2147483648,
        
        XCN_CRYPT_OID_INFO_OID_GROUP_BIT_LEN_MASK = 268369920,
        
        XCN_CRYPT_OID_INFO_OID_GROUP_BIT_LEN_SHIFT = 16,
        
        XCN_CRYPT_KEY_LENGTH_MASK = 268369920,
    }
    
    /// <summary>
    /// ANY is 0, while the two flags are bits 31 and 30 and may be combined.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("728ab348-217d-11da-b2a4-000e7bbb2b09", "CERTENROLLLib.ObjectIdPublicKeyFlags")]
    public enum ObjectIdPublicKeyFlags {
        
        XCN_CRYPT_OID_INFO_PUBKEY_ANY = 0,
        
        XCN_CRYPT_OID_INFO_PUBKEY_SIGN_KEY_FLAG = -2147483648,
        
        XCN_CRYPT_OID_INFO_PUBKEY_ENCRYPT_KEY_FLAG = 1073741824,
    }
    
    /// <summary>
    /// Sequential choices rather than bits; only one applies at a time.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("728ab348-217d-11da-b2a4-000e7bbb2b09", "CERTENROLLLib.PFXExportOptions")]
    public enum PFXExportOptions {
        
        PFXExportEEOnly = 0,
        
        PFXExportChainNoRoot = 1,
        
        PFXExportChainWithRoot = 2,
    }
    
    /// <summary>
    /// Values 0 to 4 select one output format and are not combined with each other, while the
    /// values from 65536 upward are single bits OR-ed onto a format. AMBIGUOUS_SEPARATOR_FLAGS
    /// 1275068416 equals SEMICOLON 1073741824 + CRLF 134217728 + COMMA 67108864, so it masks all
    /// three separator choices at once.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("728ab348-217d-11da-b2a4-000e7bbb2b09", "CERTENROLLLib.X500NameFlags")]
    // X500NameFlags
    public enum X500NameFlags {
        
        // Type: int
        XCN_CERT_NAME_STR_NONE = 0,
        
        // Type: int
        XCN_CERT_SIMPLE_NAME_STR = 1,
        
        // Type: int
        XCN_CERT_OID_NAME_STR = 2,
        
        // Type: int
        XCN_CERT_X500_NAME_STR = 3,
        
        // Type: int
        XCN_CERT_XML_NAME_STR = 4,
        
        // Type: int
        XCN_CERT_NAME_STR_SEMICOLON_FLAG = 1073741824,
        
        // Type: int
        XCN_CERT_NAME_STR_NO_PLUS_FLAG = 536870912,
        
        // Type: int
        XCN_CERT_NAME_STR_NO_QUOTING_FLAG = 268435456,
        
        // Type: int
        XCN_CERT_NAME_STR_CRLF_FLAG = 134217728,
        
        // Type: int
        XCN_CERT_NAME_STR_COMMA_FLAG = 67108864,
        
        // Type: int
        XCN_CERT_NAME_STR_REVERSE_FLAG = 33554432,
        
        // Type: int
        XCN_CERT_NAME_STR_FORWARD_FLAG = 16777216,
        
        // Type: int
        XCN_CERT_NAME_STR_AMBIGUOUS_SEPARATOR_FLAGS = 1275068416,
        
        // Type: int
        XCN_CERT_NAME_STR_DISABLE_IE4_UTF8_FLAG = 65536,
        
        // Type: int
        XCN_CERT_NAME_STR_ENABLE_T61_UNICODE_FLAG = 131072,
        
        // Type: int
        XCN_CERT_NAME_STR_ENABLE_UTF8_UNICODE_FLAG = 262144,
        
        // Type: int
        XCN_CERT_NAME_STR_FORCE_UTF8_DIR_STR_FLAG = 524288,
        
        // Type: int
        XCN_CERT_NAME_STR_DISABLE_UTF8_DIR_STR_FLAG = 1048576,
        
        // Type: int
        XCN_CERT_NAME_STR_ENABLE_PUNYCODE_FLAG = 2097152,
        
        // Type: int
        XCN_CERT_NAME_STR_DS_ESCAPED = 8388608,
    }
    
    /// <summary>
    /// Sequential context choices, not bits.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("728ab348-217d-11da-b2a4-000e7bbb2b09", "CERTENROLLLib.X509CertificateEnrollmentContext")]
    public enum X509CertificateEnrollmentContext {
        
        ContextNone = 0,
        
        ContextUser = 1,
        
        ContextMachine = 2,
        
        ContextAdministratorForceMachine = 3,
    }
    
    /// <summary>
    /// 0 means no key spec; 1 and 2 pick exchange or signature use.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("728ab348-217d-11da-b2a4-000e7bbb2b09", "CERTENROLLLib.X509KeySpec")]
    public enum X509KeySpec {
        
        XCN_AT_NONE = 0,
        
        XCN_AT_KEYEXCHANGE = 1,
        
        XCN_AT_SIGNATURE = 2,
    }
    
    /// <summary>
    /// 1, 2, 4 and 8 are combinable bits, and ALL_USAGES 16777215 is 0xFFFFFF, the low 24 bits,
    /// which covers all four defined bits.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("728ab348-217d-11da-b2a4-000e7bbb2b09", "CERTENROLLLib.X509PrivateKeyUsageFlags")]
    public enum X509PrivateKeyUsageFlags {
        
        XCN_NCRYPT_ALLOW_USAGES_NONE = 0,
        
        XCN_NCRYPT_ALLOW_DECRYPT_FLAG = 1,
        
        XCN_NCRYPT_ALLOW_SIGNING_FLAG = 2,
        
        XCN_NCRYPT_ALLOW_KEY_AGREEMENT_FLAG = 4,
        
        XCN_NCRYPT_ALLOW_KEY_IMPORT_FLAG = 8,
        
        XCN_NCRYPT_ALLOW_ALL_USAGES = 16777215,
    }
}
