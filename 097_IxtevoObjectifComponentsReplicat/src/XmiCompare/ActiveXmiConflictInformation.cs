/*
 * Holds the shared state of one comparison between two exported XMI documents: the entity maps
 * built from each document, an export/import object whose import context both describes entity
 * types and collects the resulting conflicts, and two revision point ids. Its lookup methods turn
 * an XMI type name into attribute names, reference names or an entity type by asking the import
 * context for a matching importer. They also turn a subtype name attribute into a known entity
 * wrapper type. Each answer is cached per name in its own dictionary for the lifetime of the
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport.Converters;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.XmiCompare
{
    public class ActiveXmiConflictInformation
    {
        // Used to store references to document XML revision hierarchy and revision + uuid
        public XmiEntityMap XmiDictionaryOfRevision;

        // Used to store references to document XML original or revision hierarchy and uuid
        public XmiEntityMap XmiDictionaryOfOriginalOrRevision { get; set; }

        // Used to handle imports and evaluation of XML Conflict
        public EntitiesExportImport Import { get; private set; }

        // Revision point id of the currently compared revision
        public long? RevisionRevisionPointId { get; set; }

        // Revision point id of the revision or the origin of the revision
        public long? RevisionOrOriginalRevisionPointId { get; set; }

        private IDictionary<string, IList<string>> typeAttributeCache = new Dictionary<string, IList<string>>();

        private IDictionary<string, IList<string>> typeReferenceCache = new Dictionary<string, IList<string>>();

        private IDictionary<string, Type> typeTypeCache = new Dictionary<string, Type>();

        private IDictionary<string, Type> domainTypeCache = new Dictionary<string, Type>();

        public ActiveXmiConflictInformation()
        {
            // Both maps start empty; the analyzer replaces them with maps read from the two files
            // before any comparison runs.
            XmiDictionaryOfRevision = new XmiEntityMap();
            XmiDictionaryOfOriginalOrRevision = new XmiEntityMap();
            // Conflicts found by the analyzer are appended to this import context's
            // EntitiesToMerge.
            Import = new EntitiesExportImport { ImportContext = new ImportContext { XmlEnumConvert = new XmiImportEnumConverter() } };
        }

        public IList<string> GetTypeAttributes(string xmiType)
        {
            IList<string> attributes;
            if (typeAttributeCache.TryGetValue(xmiType, out attributes))
            {
                return attributes;
            }

            // A failed lookup throws before anything is cached, so a later call with the same name
            // asks the import context again; GetTypeReferences and GetTypeType follow the same
            // pattern.
            var importer = Import.ImportContext.GetImporterInstanceByName(xmiType);
            if (importer == null)
            {
                throw new Exception("Could not find import information for " + xmiType + " type");
            }

            // The names are copied into a new list, so the cached value is fixed at first use.
            attributes = importer.GetAttributeNames(Import.ImportContext).ToList();
            typeAttributeCache.Add(xmiType, attributes);
            return attributes;
        }

        public IList<string> GetTypeReferences(string xmiType)
        {
            IList<string> references;
            if (typeReferenceCache.TryGetValue(xmiType, out references))
            {
                return references;
            }

            var importer = Import.ImportContext.GetImporterInstanceByName(xmiType);
            if (importer == null)
            {
                throw new Exception("Could not find import information for " + xmiType + " type");
            }

            references = importer.GetReferenceNames(Import.ImportContext).ToList();
            typeReferenceCache.Add(xmiType, references);
            return references;
        }

        public Type GetTypeType(string xmiType)
        {
            Type type;
            if (typeTypeCache.TryGetValue(xmiType, out type))
            {
                return type;
            }

            var importer = Import.ImportContext.GetImporterInstanceByName(xmiType);
            if (importer == null)
            {
                throw new Exception("Could not find import information for " + xmiType + " type");
            }

            type = importer.GetEntityType();
            typeTypeCache.Add(xmiType, type);
            return type;
        }

        public Type GetDomainType(Dictionary<string, string> attributes)
        {
            var subtypeName = Helpers.XmiAttributeHelper.GetSubtypeNameAttribute(attributes);
            if (string.IsNullOrWhiteSpace(subtypeName))
            {
                return null;
            }

            Type type;
            if (domainTypeCache.TryGetValue(subtypeName, out type))
            {
                return type;
            }

            // Matches the subtype name against each known wrapper type's full name, exactly and
            // case-sensitively. Only a hit is cached, so an unknown name repeats the scan on every
            // call, and a blank name returns null without any lookup.
            type = EntityService.GetKnownEntityWrapperTypes().FirstOrDefault(t => t.FullName == subtypeName);
            if (type != null)
            {
                domainTypeCache.Add(subtypeName, type);
            }

            return type;
        }
    }
}
