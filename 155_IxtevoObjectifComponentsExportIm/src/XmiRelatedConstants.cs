/*
 * Names and namespaces used to read and write XMI documents: the root element and its version, the
 * xmi attributes for ids and type, and a second prefix and namespace for the framework's own
 * IsStub and LastRevisionId attributes. XmlReaderExtensions looks attributes up with these names.
 */
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class XmiRelatedConstants
    {
        #region Constants

        public const string XmiRootElement = "XMI";
        public const string XmiVersionAttributeName = "version";

        public const string XmiPrefix = "xmi";

        public const string XmiVersion = "2.1";
        public const string XmiNamespace = "http://www.omg.org/XMI";

        public const string XsdNamespace = "http://www.w3.org/2001/XMLSchema";

        /// <summary>
        /// The reader extensions look up id, uuid, ouid, cuid, type, isBuildIn and
        /// isVariantInProject in XmiNamespace.
        /// </summary>
        public const string XmiIdAttributeLocalName = "id";
        public const string XmiIsBuildInAttributeLocalName = "isBuildIn";
        public const string XmiUuidAttributeLocalName = "uuid";

        /// <summary>
        /// These two migration attributes, like nil, are read without a namespace.
        /// </summary>
        public const string IsMigratedFromOtherSystemAttributeLocalName = "IsMigratedFromOtherSystem";
        public const string MigrationGuidAttributeLocalName = "MigrationGuid";

        public const string XmiOuidAttributeLocalName = "ouid";
        public const string XmiCuidAttributeLocalName = "cuid";
        public const string XmiIsVariantInProjectAttributeLocalName = "isVariantInProject";

        public const string XmiTypeAttributeLocalName = "type";
        public const string XmiIdrefAttributeLocalName = "idref";
        public const string XmiHrefAttributeLocalName = "href";
        public const string XmiNilAttributeLocalName = "nil";

        /// <summary>
        /// GetEntityTypeName accepts an xmi:type value only when the part before its colon equals
        /// this prefix.
        /// </summary>
        public const string EntitiesPrefix = "entities";
        public const string IxtevoEntityFrameworkPrefix = "mT";
        public const string IxtevoIsStubLocalName = "IsStub";
        public const string IxtevoLastRevisionIdLocalName = "LastRevisionId";
        public const string IxtevoEntityFrameworkNamespace = "http://www.ixtevo.de/2010/XMIImportExport";

        #endregion Constants
    }
}
