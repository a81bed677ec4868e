/*
 * Exports an entity-duplication-settings revision, whose values are an entity type name and a
 * configuration string, as an XMI element. MarkDependencies first marks the owning project and
 * records this entity among that project's EntityDuplicationSettings children. It then marks the
 * context stereotype and the project user, but only when they exist. WriteXmiReferenceAttributes
 * writes references for the same two optional relations, so every id it writes belongs to an
 * entity that was marked. All relations are read through the context's revision export cache, and
 * ids use the same type-name, underscore, key form as AssignedResourcePoolRevisionExport.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Xml;
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class EntityDuplicationSettingsRevisionExport : EntityRevisionExportBase<EntityDuplicationSettingsRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(EntityDuplicationSettingsRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Both values are written as attributes in this order, passed straight through with no
            // conversion.
            writer.WriteAttributeString( "EntityTypeName", entity.EntityTypeName );
            writer.WriteAttributeString("Configuration", entity.Configuration );
        }

        public override void WriteXmiReferenceAttributes( EntityDuplicationSettingsRevision entity, XmlWriter writer, RevisionExportContext context )
        {
            // Each reference is optional: its attribute is left out entirely when the cache
            // returns no related revision.
            IStereoTypeRevision contextStereoType = entity.GetContextStereoType( context.RevisionExportCache );
            if ( contextStereoType != null )
            {
                // The stereotype is typed by its interface, so its id comes from the
                // interface-level stereotype exporter held by the context.
                writer.WriteAttributeString( "ContextStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId( contextStereoType, context ) );
            }

            ProjectUserRevision projectUser = entity.GetProjectUser( context.RevisionExportCache );
            if ( projectUser != null )
            {
                writer.WriteAttributeString( "ProjectUser", context.ProjectUserRevisionExportInstance.GetXmiId( projectUser, context ) );
            }
        }

        /// <summary>
        /// This revision has no file streams or nested object elements, so this hook and the next
        /// two are empty.
        /// </summary>
        public override void WriteFileStreamReferences(EntityDuplicationSettingsRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(EntityDuplicationSettingsRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(EntityDuplicationSettingsRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies( EntityDuplicationSettingsRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context )
        {
            EntityIdentifier parentProjectEntityIdentifier = GetParentProjectIdentifier( entity, context );
            // The project is the only parent here, and HasParent is set to true on every call
            // before the project is marked. This entity is then registered under the project's
            // EntityDuplicationSettings collection.
            entityIdentifier.HasParent = true;
            context.GetExporterInstance( parentProjectEntityIdentifier.Type ).MarkForExport( parentProjectEntityIdentifier, context );
            AddMarkedChildEntity( parentProjectEntityIdentifier, "EntityDuplicationSettings", entityIdentifier, context );
            // The stereotype's exporter is looked up from the concrete runtime type of the
            // revision behind the interface, not from the interface itself.
            EntityIdentifier associatedContextStereoTypeEntityIdentifier = GetAssociatedContextStereoTypeIdentifier( entity, context );
            if ( associatedContextStereoTypeEntityIdentifier != null )
            {
                context.GetExporterInstance( associatedContextStereoTypeEntityIdentifier.Type ).MarkForExport( associatedContextStereoTypeEntityIdentifier, context );
            }

            // The project user is marked only when present, matching the optional ProjectUser
            // attribute written above.
            EntityIdentifier associatedProjectUserEntityIdentifier = GetAssociatedProjectUserIdentifier( entity, context );
            if ( associatedProjectUserEntityIdentifier != null )
            {
                context.GetExporterInstance( associatedProjectUserEntityIdentifier.Type ).MarkForExport( associatedProjectUserEntityIdentifier, context );
            }
        }

        /// <summary>
        /// Empty because this entity attaches itself to its project from MarkDependencies rather
        /// than having children of its own.
        /// </summary>
        public override void MarkChildren( EntityDuplicationSettingsRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context )
        {
        }

        public override string GetUuid( EntityDuplicationSettingsRevision entity, RevisionExportContext context )
        {
            return XmlConvert.ToString( entity.Uuid );
        }

        /// <summary>
        /// Returns null when the cache holds no project for this revision; otherwise it pairs the
        /// project's runtime type with the key EntityManager gives it.
        /// </summary>
        private static EntityIdentifier GetParentProjectIdentifier( EntityDuplicationSettingsRevision entity, RevisionExportContext context )
        {
            var parentProject = entity.GetProject(context.RevisionExportCache);
            if( parentProject != null)
            {
                return new EntityIdentifier( parentProject.GetType(), EntityManager.GetIdentifier( parentProject, context ) );
            }
            return null;
        }

        public override string GetOuid( EntityDuplicationSettingsRevision entity, RevisionExportContext context )
        {
            return XmlConvert.ToString( entity.Ouid );
        }

        public override string GetCuid( EntityDuplicationSettingsRevision entity, RevisionExportContext context )
        {
            return XmlConvert.ToString( entity.Cuid );
        }

        /// <summary>
        /// Uses the same null-or-identifier pattern as the project lookup, so MarkDependencies can
        /// skip a missing stereotype.
        /// </summary>
        private EntityIdentifier GetAssociatedContextStereoTypeIdentifier( EntityDuplicationSettingsRevision entity, RevisionExportContext context )
        {
            var associatedContextStereoType = entity.GetContextStereoType(context.RevisionExportCache);
            if ( associatedContextStereoType != null )
            {
                return new EntityIdentifier( associatedContextStereoType.GetType(), EntityManager.GetIdentifier( associatedContextStereoType, context ) );
            }
            return null;
        }

        public override object GetEntityIdentifier(EntityDuplicationSettingsRevision entity, RevisionExportContext context)
        {
            // This key is the part after the underscore in GetXmiId. For example, a type named
            // Settings with key 12 gives Settings_12.
            return entity.EntityDuplicationSettingsId;
        }
        private EntityIdentifier GetAssociatedProjectUserIdentifier( EntityDuplicationSettingsRevision entity, RevisionExportContext context )
        {
            var associatedProjectUser = entity.GetProjectUser(context.RevisionExportCache);
            if ( associatedProjectUser != null )
            {
                return new EntityIdentifier( associatedProjectUser.GetType(), EntityManager.GetIdentifier( associatedProjectUser, context ) );
            }
            return null;
        }

        public override string GetXmiId( EntityDuplicationSettingsRevision entity, RevisionExportContext context )
        {
            // The type name comes from the attribute on the runtime revision type, so subclasses
            // resolve to whatever entity type their own attribute names.
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType( entity.GetType() );

            return string.Format( "{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier( entity, context ) );
        }

        public override void WriteTypeAttribute( EntityDuplicationSettingsRevision entity, XmlWriter xmlWriter, RevisionExportContext context )
        {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType( entity.GetType() );
            xmlWriter.WriteStartAttribute( "type", "http://www.omg.org/XMI" );
            // Writes the name qualified for the context's entities namespace, so it uses the same
            // type name that GetXmiId puts before the underscore.
            xmlWriter.WriteQualifiedName( revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace );
            xmlWriter.WriteEndAttribute(); // close type attribute
        }

        public override EntityDuplicationSettingsRevision GetEntity( EntityIdentifier entityIdentifier, RevisionExportContext context )
        {
            EntityDuplicationSettingsRevision entity = base.GetEntity( entityIdentifier, context );
            // The entity loaded by the base class is given the context's revision point id before
            // it is returned, replacing any earlier value.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
