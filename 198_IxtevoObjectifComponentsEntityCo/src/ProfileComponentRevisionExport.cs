/*
 * Exports a profile component revision to XMI in two phases. The mark phase (MarkDependencies,
 * MarkChildren) goes up to the owning profile and down to five kinds of child entities. For each
 * entity it looks up an exporter by runtime type, marks the entity and records the parent–child
 * link under a role name such as "ProfileViewTypes". The write phase emits the component's own
 * attributes. WriteXmiObjectElements then asks the context for the children recorded under those
 * same role names and hands each one to its own exporter. Entities are loaded through GetEntity,
 * and child lists come from the context's RevisionExportCache.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Holds no state of its own; everything shared between the mark and write phases travels in
    /// the RevisionExportContext passed to each call.
    /// </summary>
    public class ProfileComponentRevisionExport : EntityRevisionExportBase<ProfileComponentRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the component's value fields as plain attributes, formatted by XmlConvert so the
        /// text does not depend on the current culture.
        /// </summary>
        public override void WriteXmiValueAttributes(ProfileComponentRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("IsActive", XmlConvert.ToString(entity.IsActive));
            writer.WriteAttributeString("ComponentUuid", XmlConvert.ToString(entity.ComponentUuid));
        }
        /// <summary>
        /// Reference attributes, file-stream references and file streams are left empty, so a
        /// profile component adds none of these to the output.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ProfileComponentRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }
        public override void WriteFileStreamReferences(ProfileComponentRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }
        public override void WriteFileStreams(ProfileComponentRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }
        /// <summary>
        /// Emits nested child elements in a fixed order: view types, view attributes, command
        /// types, view type extensions, then view type compositions. Each role string here must
        /// match the one MarkChildren passes to AddMarkedChildEntity, because the children are
        /// looked up by that name. Each child is written by the exporter registered for its own
        /// runtime type.
        /// </summary>
        public override void WriteXmiObjectElements(ProfileComponentRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ProfileViewTypes", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type)
                    .Write(childEntityIdentifier, "ProfileViewTypes", writer, context);
            }
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ProfileViewAttributes", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type)
                    .Write(childEntityIdentifier, "ProfileViewAttributes", writer, context);
            }
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ProfileCommandTypes", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type)
                    .Write(childEntityIdentifier, "ProfileCommandTypes", writer, context);
            }
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ProfileViewTypeExtensions", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type)
                    .Write(childEntityIdentifier, "ProfileViewTypeExtensions", writer, context);
            }
            foreach (var childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ProfileViewTypeCompositions", context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type)
                    .Write(childEntityIdentifier, "ProfileViewTypeCompositions", writer, context);
            }
        }
        /// <summary>
        /// Links the component upward. When a profile exists, the component is flagged as having a
        /// parent and the profile is marked through MarkForExport, unlike children, which use
        /// MarkForExportWithChildren. The component is also recorded in the profile's
        /// "ProfileComponents" role.
        /// </summary>
        public override void MarkDependencies(ProfileComponentRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
                // GetParentProfileIdentifier returns null when the component has no profile; no
                // parent is then marked.
                var parentIdentifier = GetParentProfileIdentifier(entity, context);
                if (parentIdentifier == null)
                {
                    return;
                }
                // HasParent is only ever set here, after a profile was found; for a component
                // without one it is left untouched.
                entityIdentifier.HasParent = true;
                context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier, context);
                AddMarkedChildEntity(parentIdentifier, "ProfileComponents", entityIdentifier, context);
        }
        /// <summary>
        /// Walks the five child collections. Each child is first marked together with its own
        /// children, then recorded under the role name that WriteXmiObjectElements later reads. An
        /// empty collection adds nothing for its role.
        /// </summary>
        public override void MarkChildren(ProfileComponentRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            foreach (var childEntityIdentifier in GetChildProfileViewTypesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ProfileViewTypes", childEntityIdentifier, context);
            }
            foreach (var childEntityIdentifier in GetChildProfileViewAttributesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ProfileViewAttributes", childEntityIdentifier, context);
            }
            foreach (var childEntityIdentifier in GetChildProfileCommandTypesIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ProfileCommandTypes", childEntityIdentifier, context);
            }
            foreach (var childEntityIdentifier in GetChildProfileViewTypeExtensionsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ProfileViewTypeExtensions", childEntityIdentifier, context);
            }
            foreach (var childEntityIdentifier in GetChildProfileViewTypeCompositionsIdentifiers(entity, context))
            {
                context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
                AddMarkedChildEntity(entityIdentifier, "ProfileViewTypeCompositions", childEntityIdentifier, context);
            }
        }
        /// <summary>
        /// GetUuid, GetOuid and GetCuid each return one of the entity's ids as XmlConvert text.
        /// </summary>
        public override string GetUuid(ProfileComponentRevision entity, RevisionExportContext context)
        {
            
            return XmlConvert.ToString(entity.Uuid);
        }
        public override string GetOuid(ProfileComponentRevision entity, RevisionExportContext context)
        {
            
            return XmlConvert.ToString(entity.Ouid);
        }
        public override string GetCuid(ProfileComponentRevision entity, RevisionExportContext context)
        {
            
            return XmlConvert.ToString(entity.Cuid);
        }
        /// <summary>
        /// Returns the raw ProfileComponentId boxed as object; GetXmiId uses it as the suffix of
        /// the element id.
        /// </summary>
        public override object GetEntityIdentifier(ProfileComponentRevision entity, RevisionExportContext context)
        {
            
            return entity.ProfileComponentId;
        }
        /// <summary>
        /// Builds the id from the entity type named by the revision class's
        /// RevisionedEntityTypeAttribute, not from the revision class itself, plus the identifier.
        /// For example, a type named A with identifier 42 gives "A_42".
        /// </summary>
        public override string GetXmiId(ProfileComponentRevision entity, RevisionExportContext context)
        {
            var revisionAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", revisionAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }
        /// <summary>
        /// Collects identifiers of the component's view types from the export cache. The predicate
        /// accepts every child, so nothing is filtered out. Results are copied into a Collection,
        /// so callers get a fixed list and enumerating it again does not query the cache. Each
        /// identifier pairs the child's runtime type, which selects its exporter, with the id from
        /// EntityManager.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildProfileViewTypesIdentifiers(ProfileComponentRevision entity, RevisionExportContext context)
        {
            var includeProfileViewTypesPredicate = new System.Func<ProfileViewTypeRevision, bool>(
                childEntityInstance =>
                {
                        return true;
                });
            var profileViewTypesIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetProfileViewTypes(context.RevisionExportCache).Where(includeProfileViewTypesPredicate))
            {
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                profileViewTypesIdentifiers.Add(childEntityIdentifier);
            }
            return profileViewTypesIdentifiers;
        }
        /// <summary>
        /// Writes the type attribute in the XMI namespace. Its value is the entity type name from
        /// the attribute, qualified by context.EntitiesNamespace, which is the same name GetXmiId
        /// uses as its prefix.
        /// </summary>
        public override void WriteTypeAttribute(ProfileComponentRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }
        /// <summary>
        /// Follows the same pattern as GetChildProfileViewTypesIdentifiers, for view attributes;
        /// its predicate also accepts every child.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildProfileViewAttributesIdentifiers(ProfileComponentRevision entity, RevisionExportContext context)
        {
            var includeProfileViewAttributesPredicate = new System.Func<ProfileViewAttributeRevision, bool>(
                childEntityInstance =>
                {
                        return true;
                });
            var profileViewAttributesIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetProfileViewAttributes(context.RevisionExportCache).Where(includeProfileViewAttributesPredicate))
            {
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                profileViewAttributesIdentifiers.Add(childEntityIdentifier);
            }
            return profileViewAttributesIdentifiers;
        }
        /// <summary>
        /// Follows the same pattern for command types; every child is included.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildProfileCommandTypesIdentifiers(ProfileComponentRevision entity, RevisionExportContext context)
        {
            var includeProfileCommandTypesPredicate = new System.Func<ProfileCommandTypeRevision, bool>(
                childEntityInstance =>
                {
                        return true;
                });
            var profileCommandTypesIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetProfileCommandTypes(context.RevisionExportCache).Where(includeProfileCommandTypesPredicate))
            {
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                profileCommandTypesIdentifiers.Add(childEntityIdentifier);
            }
            return profileCommandTypesIdentifiers;
        }
        /// <summary>
        /// Loads the revision through the base class, then sets ContextRevisionPointId from the
        /// context before returning. Every entity this exporter hands out therefore carries the
        /// context's revision point.
        /// </summary>
        public override ProfileComponentRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
        /// <summary>
        /// Follows the same pattern for view type extensions; every child is included.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildProfileViewTypeExtensionsIdentifiers(ProfileComponentRevision entity, RevisionExportContext context)
        {
            var includeProfileViewTypeExtensionsPredicate = new System.Func<ProfileViewTypeExtensionRevision, bool>(
                childEntityInstance =>
                {
                        return true;
                });
            var profileViewTypeExtensionsIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetProfileViewTypeExtensions(context.RevisionExportCache).Where(includeProfileViewTypeExtensionsPredicate))
            {
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                profileViewTypeExtensionsIdentifiers.Add(childEntityIdentifier);
            }
            return profileViewTypeExtensionsIdentifiers;
        }
        /// <summary>
        /// Follows the same pattern for view type compositions; every child is included.
        /// </summary>
        private IEnumerable<EntityIdentifier> GetChildProfileViewTypeCompositionsIdentifiers(ProfileComponentRevision entity, RevisionExportContext context)
        {
            var includeProfileViewTypeCompositionsPredicate = new System.Func<ProfileViewTypeCompositionRevision, bool>(
                childEntityInstance =>
                {
                        return true;
                });
            var profileViewTypeCompositionsIdentifiers = new Collection<EntityIdentifier>();
            foreach (var childEntityInstance in entity.GetProfileViewTypeCompositions(context.RevisionExportCache).Where(includeProfileViewTypeCompositionsPredicate))
            {
                var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
                profileViewTypeCompositionsIdentifiers.Add(childEntityIdentifier);
            }
            return profileViewTypeCompositionsIdentifiers;
        }
        /// <summary>
        /// Builds the identifier from the profile's runtime type, so that the exporter looked up
        /// for it matches the actual class.
        /// </summary>
        private static EntityIdentifier GetParentProfileIdentifier(ProfileComponentRevision entity, RevisionExportContext context)
        {
            var parentEntity = entity.GetProfile(context.RevisionExportCache);
            if (parentEntity != null)
            {
                return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
            }
            return null;
        }
    }
}
