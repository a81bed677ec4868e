/*
 * Rebuilds entities from the attribute dictionaries EntityExport wrote. GetAttributes and
 * GetReferences keep only the names the mapping of TEntity knows, UpdateAttributes converts value
 * text through FromXml, and UpdateReferences turns xmi ids back into entities. Find looks an xmi
 * id up in the context's xmi-id mapping, then in the external project and organization references,
 * and loads the entity through EntityManager. A reference not found yet is recorded on the context
 * so it can be set later, and a missing required reference makes UpdateRequiredReferences register
 * the element as dependent and report MissingReference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using NHibernate.Type;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Imports an entity of any mapped type from an element EntityExport wrote: the values from
    /// its attributes, the references from the xmi ids they hold. A reference to an entity not
    /// imported yet is set once that entity is; an entity whose required (not nullable) reference
    /// waits is itself created once the referenced entity is.
    /// </summary>
    public class EntityImport<TEntity> : EntityImportBase<TEntity, ImportContext> where TEntity : class, new()
    {
        public override RequiredReferencesState UpdateRequiredReferences(TEntity entity, object entityId, string xmiId, EntityIdentifier parentEntity,
            string parentChildPropertyName, Dictionary<string, string> references, XmlReader xmlReader, ElementImportMode elementImportMode, ImportContext context)
        {
            var metadata = MappedEntity.Metadata(entity.GetType(), context);
            // PropertyNullability runs parallel to PropertyNames, so IndexOf finds each
            // reference's flag; only references that may not be null are checked.
            foreach (var property in MappedEntity.References(metadata).Where(p => !metadata.PropertyNullability[Array.IndexOf(metadata.PropertyNames, p)]))
            {
                string referencedXmiId;
                // A reference absent from the attributes counts as resolved; only one named in the
                // file but not findable yet holds the entity back.
                if (references.TryGetValue(property, out referencedXmiId) && Find(referencedXmiId, metadata.GetPropertyType(property).ReturnedClass, context) == null)
                {
                    // The context receives the reader, parent and import mode so the element can
                    // be taken up again once the referenced entity exists.
                    context.AddDependentUnsavedEntity(referencedXmiId, xmiId, parentEntity, parentChildPropertyName, elementImportMode, xmlReader);
                    // Returns at the first missing required reference, so any later ones are not
                    // checked in this pass.
                    return RequiredReferencesState.MissingReference;
                }
            }
            return RequiredReferencesState.AllResolved;
        }

        public override string GetUuid(TEntity entity, ImportContext context)
        {
            return MappedEntity.GetUniqueId(entity, MappedEntity.Uuid, context);
        }

        public override bool SupportsUniqueIdentifiers(ImportContext context)
        {
            // Decided by the mapping of TEntity alone, not by the runtime type of an entity.
            return MappedEntity.Metadata(typeof(TEntity), context).PropertyNames.Contains(MappedEntity.Uuid);
        }

        public override string GetOuid(TEntity entity, ImportContext context)
        {
            return MappedEntity.GetUniqueId(entity, MappedEntity.Ouid, context);
        }

        public override string GetCuid(TEntity entity, ImportContext context)
        {
            return MappedEntity.GetUniqueId(entity, MappedEntity.Cuid, context);
        }

        public override void SetUuid(TEntity entity, string xmiIdValue, ImportContext context)
        {
            // SetUniqueId does nothing for a null or empty value or a type without the property;
            // any other value must parse as a Guid, or XmlConvert.ToGuid throws.
            MappedEntity.SetUniqueId(entity, MappedEntity.Uuid, xmiIdValue, context);
        }

        public override void SetOuid(TEntity entity, string xmiIdValue, ImportContext context)
        {
            MappedEntity.SetUniqueId(entity, MappedEntity.Ouid, xmiIdValue, context);
        }

        public override void SetCuid(TEntity entity, string xmiIdValue, ImportContext context)
        {
            MappedEntity.SetUniqueId(entity, MappedEntity.Cuid, xmiIdValue, context);
        }

        public override void SetIsStub(TEntity entity, bool value, ImportContext context)
        {
            var metadata = MappedEntity.Metadata(entity.GetType(), context);
            // On a type with no mapped Stub property the flag is dropped.
            if (metadata.PropertyNames.Contains(MappedEntity.Stub))
            {
                metadata.SetPropertyValue(entity, MappedEntity.Stub, value);
            }
        }

        public override void UpdateAttributes(TEntity entity, Dictionary<string, string> attributes, ImportContext context)
        {
            var metadata = MappedEntity.Metadata(entity.GetType(), context);
            foreach (var property in MappedEntity.Values(metadata))
            {
                string value;
                if (attributes.TryGetValue(property, out value))
                {
                    // Text is converted to the declared property type; text that does not parse
                    // makes FromXml throw, and properties whose names are absent keep their
                    // current value.
                    metadata.SetPropertyValue(entity, property, MappedEntity.FromXml(value, metadata.GetPropertyType(property).ReturnedClass));
                }
            }
        }

        /// <summary>
        /// With removeReferences the references the attributes leave out are cleared; without, the
        /// ones given are added (a referenced entity imported later).
        /// </summary>
        public override void UpdateReferences(TEntity entity, string xmiId, Dictionary<string, string> references, bool removeReferences, ImportContext context)
        {
            var metadata = MappedEntity.Metadata(entity.GetType(), context);
            foreach (var property in MappedEntity.References(metadata))
            {
                string referencedXmiId;
                if (references.TryGetValue(property, out referencedXmiId))
                {
                    // Resolve gives null when the referenced entity is not imported yet, so the
                    // property is null for now and the recorded missing reference fills it later.
                    metadata.SetPropertyValue(entity, property, Resolve(entity, xmiId, property, referencedXmiId, metadata.GetPropertyType(property).ReturnedClass, context));
                }
                else if (removeReferences)
                {
                    // Only with removeReferences is a reference left out of the attributes
                    // cleared; otherwise it keeps its value.
                    metadata.SetPropertyValue(entity, property, null);
                }
            }

            foreach (var property in MappedEntity.ReferenceCollections(metadata, context))
            {
                // A collection that is null or not an IList, such as a mapped set, is skipped
                // entirely, even with removeReferences.
                var collection = metadata.GetPropertyValue(entity, property) as IList;
                if (collection == null)
                {
                    continue;
                }
                if (removeReferences)
                {
                    // Clearing first makes the collection hold exactly the file's list after the
                    // adds below.
                    collection.Clear();
                }
                string referencedXmiIds;
                if (references.TryGetValue(property, out referencedXmiIds))
                {
                    // The element type comes from the collection persister of the property's role,
                    // since the property type itself is the collection.
                    var elementType = context.NHibernateSession.SessionFactory.GetCollectionMetadata(((CollectionType)metadata.GetPropertyType(property)).Role).ElementType.ReturnedClass;
                    // Unresolved ids (null, recorded by Resolve) are skipped and entries already
                    // present are not added again, so "A_1 A_1" adds one entity.
                    foreach (var referenced in referencedXmiIds.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(id => Resolve(entity, xmiId, property, id, elementType, context)).Where(e => e != null && !collection.Contains(e)))
                    {
                        collection.Add(referenced);
                    }
                }
            }
        }

        /// <summary>
        /// Owned entities are elements of the content like any other and are matched by their own
        /// unique id, so no children are read to match nested elements against.
        /// </summary>
        public override void ReadChildEntities(EntityIdentifier entityIdentifier, ImportContext context)
        {
        }

        public override Dictionary<string, string> GetAttributes(Dictionary<string, string> xmlAttributes, ImportContext context)
        {
            var names = MappedEntity.Values(MappedEntity.Metadata(typeof(TEntity), context));
            // Only value property names of TEntity survive; reference and unknown attributes are
            // dropped here.
            return xmlAttributes.Where(a => names.Contains(a.Key)).ToDictionary(a => a.Key, a => a.Value);
        }

        public override Dictionary<string, string> GetReferences(Dictionary<string, string> xmlReferences, ImportContext context)
        {
            var metadata = MappedEntity.Metadata(typeof(TEntity), context);
            // Both single references and non-owned entity collections are kept, matching what
            // EntityExport writes.
            var names = MappedEntity.References(metadata).Concat(MappedEntity.ReferenceCollections(metadata, context));
            return xmlReferences.Where(a => names.Contains(a.Key)).ToDictionary(a => a.Key, a => a.Value);
        }

        /// <summary>The referenced entity; null, recorded as missing until it is imported, when it is not yet.</summary>
        private static object Resolve(TEntity entity, string xmiId, string property, string referencedXmiId, Type type, ImportContext context)
        {
            var referenced = Find(referencedXmiId, type, context);
            if (referenced == null)
            {
                // The missing reference is recorded with the entity and property so it can be set
                // once referencedXmiId is imported.
                context.AddMissingReferenceAttribute(referencedXmiId, entity, xmiId, property);
            }
            return referenced;
        }

        /// <summary>An entity imported under the xmi id, or the existing one an external project or organization of the file stands for.</summary>
        private static object Find(string xmiId, Type type, ImportContext context)
        {
            object id;
            // Lookups run in order, imported entities first, then external projects, then external
            // organizations; the first hit gives the id loaded as type.
            return context.XmiIdToEntityIdMapping.TryGetEntityIdByXmiId(xmiId, out id)
                || context.ExternalProjectReferences.TryGetValue(xmiId, out id)
                || context.ExternalOrganizationReferences.TryGetValue(xmiId, out id)
                ? EntityManager.Get(type, id, context)
                : null;
        }
    }
}
