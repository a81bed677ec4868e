/*
 * Holds the identifiers read for one XMI element, with flags computed once in the constructor
 * saying which ones are present.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class XmiEntityInfo
    {
        public XmiEntityInfo(string xmiId, string xmiUuid, string xmiOuid, string xmiCuid)
        {
            XmiId = xmiId;
            XmiUuid = xmiUuid;
            XmiOuid = xmiOuid;
            XmiCuid = xmiCuid;
 
            // Null and empty strings both count as absent.
            HasXmiId = !string.IsNullOrEmpty(XmiId);
            HasUuid = !string.IsNullOrEmpty(XmiUuid);
            HasOuid = !string.IsNullOrEmpty(XmiOuid);
            HasCuid = !string.IsNullOrEmpty(XmiCuid);
 
            // All three of uuid, ouid and cuid must be present, for example uuid and ouid alone
            // give false. The xmi id does not take part.
            SupportsUniqueIdentifiers = HasUuid && HasOuid && HasCuid;
        }
 
        public string XmiCuid { get; }
 
        public string XmiId { get; }
 
        public string XmiUuid { get; }
 
        public string XmiOuid { get; }
 
        public bool HasXmiId { get; }
 
        public bool HasUuid { get; }
 
        public bool HasOuid { get; }
 
        public bool HasCuid { get; }
 
        public bool SupportsUniqueIdentifiers { get; }
    }
}
