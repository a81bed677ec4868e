/*
 * Reads export metadata from an XmlReader. Three accessors return the product name, version and
 * schema version attributes of the current element. The collection methods walk the current
 * element's subtree and turn each ProjectExportInfo or OrganizationExportInfo start element into a
 * record, stored in the caller's dictionary under its XmiId. Elements that lack XmiId, Uuid or
 * Ouid, or whose XmiId is already stored, are skipped, so the first record for an id is kept. The
 * ref flags turn true once any newly stored record is external.
 */
using System.Collections.Generic;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Abstractions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Models;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Extensions
{
    public static class XmlReaderExportInfoExtensions
    {
        /// <summary>
        /// XmlReader.GetAttribute returns null when the attribute is absent, and the same holds for
        /// the two accessors below.
        /// </summary>
        public static string GetExportInfoProductName(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute("Product");
        }

        public static string GetExportInfoProductVersion(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute("ProductVersion");
        }

        public static string GetExportInfoProductSchemaVersion(this XmlReader xmlReader)
        {
            return xmlReader.GetAttribute("SchemaVersion");
        }

        public static void CollectProjectOrOrganizationExportInfos(
            this XmlReader xmlReader,
            IDictionary<string, ProjectExportInfo> projects,
            IDictionary<string, OrganizationExportInfo> organizations)
        {
            // The ref overload only ORs into these flags, so they start false and are thrown away
            // afterwards.
            var hasExternalProjects = false;
            var hasExternalOrganizations = false;

            xmlReader.CollectProjectOrOrganizationExportInfos(projects, organizations, ref hasExternalProjects, ref hasExternalOrganizations);
        }

        /// <summary>
        /// The flags are never reset here, so a caller can pass the same variables to several
        /// calls, and a flag that is already true stays true.
        /// </summary>
        public static void CollectProjectOrOrganizationExportInfos(
            this XmlReader xmlReader,
            IDictionary<string, ProjectExportInfo> projects,
            IDictionary<string, OrganizationExportInfo> organizations,
            ref bool hasExternalProjects,
            ref bool hasExternalOrganizations)
        {
            // The subtree reader stops at the end of the current element. Disposing it leaves the
            // outer reader on that element's end tag, so the caller can go on reading after it.
            using (var subTreeReader = xmlReader.ReadSubtree())
            {
                while (subTreeReader.Read())
                {
                    if (!subTreeReader.IsElementNode())
                    {
                        // we are only interested in Start-Elements
                        continue;
                    }

                    // Only the local name is compared, so namespace prefixes do not matter. Other
                    // elements are passed over, but Read still visits their descendants.
                    switch (subTreeReader.LocalName)
                    {
                        case "ProjectExportInfo":
                            var projectExportInfo =
                                subTreeReader
                                    .InitExportedContextInfo
                                        <ProjectExportInfo>(projects);

                            // A null result, from an incomplete element or a repeated XmiId,
                            // leaves the flag as it was: a second record for id P1 that is marked
                            // external does not set it.
                            hasExternalProjects =
                                hasExternalProjects ||
                                (projectExportInfo?.IsExternal == true);
                            break;
                        case "OrganizationExportInfo":
                            var organizationExportInfo =
                                subTreeReader
                                    .InitExportedContextInfo
                                        <OrganizationExportInfo>(organizations);

                            hasExternalOrganizations =
                                hasExternalOrganizations ||
                                (organizationExportInfo?.IsExternal == true);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one record from the current element's attributes and adds it to the collection.
        /// It returns null, leaving the collection untouched, when the element is incomplete or its
        /// XmiId is already present.
        /// </summary>
        private static TContextType InitExportedContextInfo
            <TContextType>(
                this XmlReader subTree,
                IDictionary<string, TContextType> exportedContextCollection)
            where TContextType : class, IContextExportInfo, new()
        {
            var dict = subTree.GetAttributes();
            if (!CanInitExportedContextInfo(dict))
            {
                return null;
            }

            var xmiId = dict["XmiId"];
            if (exportedContextCollection.ContainsKey(xmiId))
            {
                return null;
            }

            var exportInfo =
                new TContextType
                {
                    XmiId = xmiId,
                    Uuid = dict["Uuid"],
                    Ouid = dict["Ouid"]
                };

            // Name and ShortName are optional and are not assigned when their attributes are
            // absent.
            if (dict.ContainsKey("Name"))
            {
                exportInfo.Name = dict["Name"];
            }

            if (dict.ContainsKey("ShortName"))
            {
                exportInfo.ShortName = dict["ShortName"];
            }

            // XmlConvert.ToBoolean accepts true, false, 1 or 0 and throws FormatException on
            // anything else, which ends the whole walk before this record is stored.
            if (dict.ContainsKey("IsTemplate"))
            {
                exportInfo.IsTemplate = XmlConvert.ToBoolean(dict["IsTemplate"]);
            }

            if (dict.ContainsKey("IsExternal"))
            {
                exportInfo.IsExternal = XmlConvert.ToBoolean(dict["IsExternal"]);
            }

            exportInfo.InitMigrationInfo(dict);

            exportInfo.InitAdditionalProperties(dict);

            // The record is added only after every attribute has been read, so a parse failure
            // leaves no partial record. The ContainsKey check above keeps Add from throwing on a
            // duplicate key.
            exportedContextCollection.Add(exportInfo.XmiId, exportInfo);

            return exportInfo;
        }

        /// <summary>
        /// All three identifiers are required: an element with XmiId and Uuid but no Ouid gives
        /// false.
        /// </summary>
        private static bool CanInitExportedContextInfo(Dictionary<string, string> attributes)
        {
            if (!attributes.ContainsKey("XmiId"))
            {
                return false;
            }

            if (!attributes.ContainsKey("Uuid"))
            {
                return false;
            }

            if (!attributes.ContainsKey("Ouid"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Absent migration attributes leave both properties as the new record set them.
        /// </summary>
        private static void InitMigrationInfo<TContextType>(
            this TContextType exportContextInfo,
            Dictionary<string, string> attributes)
            where TContextType : class, IContextExportInfo, new()
        {
            if (attributes.ContainsKey("IsMigratedFromOtherSystem"))
            {
                exportContextInfo.IsMigratedFromOtherSystem =
                    XmlConvert.ToBoolean(attributes["IsMigratedFromOtherSystem"]);
            }

            if (attributes.ContainsKey("MigrationGuid"))
            {
                exportContextInfo.MigrationGuid = attributes["MigrationGuid"];
            }
        }

        private static void InitAdditionalProperties<TContextType>(
            this TContextType exportContextInfo,
            Dictionary<string, string> attributes)
            where TContextType : class, IContextExportInfo, new()
        {
            if (attributes.ContainsKey("IsTemplate"))
            {
                exportContextInfo.IsTemplate =
                    XmlConvert.ToBoolean(attributes["IsTemplate"]);
            }

            if (attributes.ContainsKey("IsExternal"))
            {
                exportContextInfo.IsExternal =
                    XmlConvert.ToBoolean(attributes["IsExternal"]);
            }
        }
    }
}
