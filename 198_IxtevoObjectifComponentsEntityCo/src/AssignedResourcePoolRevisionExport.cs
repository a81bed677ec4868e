/*
 * Exports an assigned-resource-pool revision as an XMI element by filling in the hooks of a
 * generic revision exporter. Before anything is written, MarkDependencies looks up the related
 * project, value stream and resource pool through the context's revision cache. It marks each one
 * for export using the exporter registered for that entity's runtime type, and files this entity
 * as a child of each parent it finds. Writing then emits a single reference attribute that points
 * at the resource pool's XMI id. Value attributes, file streams and nested elements are left
 * empty, and GetEntity stamps each entity it loads with the context's revision point.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class AssignedResourcePoolRevisionExport : EntityRevisionExportBase<AssignedResourcePoolRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes nothing, because this revision has no plain values to export and contributes only
        /// the pool reference written below.
        /// </summary>
        public override void WriteXmiValueAttributes(AssignedResourcePoolRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiReferenceAttributes( AssignedResourcePoolRevision entity, XmlWriter writer, RevisionExportContext context )
        {
            // The id comes from the resource pool exporter, so it matches the id that exporter
            // gives the same pool, which MarkDependencies also marks for export.
            writer.WriteAttributeString( "ResourcePool", context.ResourcePoolRevisionExportInstance.GetXmiId( entity.GetResourcePool( context.RevisionExportCache ), context ) );
        }

        /// <summary>
        /// This revision has no file streams or nested object elements, so this hook and the next
        /// two are empty.
        /// </summary>
        public override void WriteFileStreamReferences(AssignedResourcePoolRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(AssignedResourcePoolRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(AssignedResourcePoolRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies( AssignedResourcePoolRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context )
        {
            //Mark the parent assigned project if it exists
            var parentAssignedProjectEntityIdentifier = GetParentAssignedProjectIdentifier( entity, context );
            // A pool can sit under a project, a value stream or both. Each parent found is marked
            // and gets this entity added to its AssignedResourcePools children, and HasParent
            // becomes true if either parent exists.
            if ( parentAssignedProjectEntityIdentifier != null )
            {
                entityIdentifier.HasParent = true;
                // The exporter is picked by the runtime type stored in the parent's identifier, so
                // each concrete parent type is handled by its own exporter.
                context.GetExporterInstance( parentAssignedProjectEntityIdentifier.Type ).MarkForExport( parentAssignedProjectEntityIdentifier, context );
                AddMarkedChildEntity( parentAssignedProjectEntityIdentifier, "AssignedResourcePools", entityIdentifier, context );   
            }

            //Mark the parent assigned value stream if it exists
            var parentAssignedValueStreamEntityIdentifier = GetParentAssignedValueStreamIdentifier( entity, context );
            if ( parentAssignedValueStreamEntityIdentifier != null )
            {
                entityIdentifier.HasParent = true;
                context.GetExporterInstance( parentAssignedValueStreamEntityIdentifier.Type ).MarkForExport( parentAssignedValueStreamEntityIdentifier, context );
                AddMarkedChildEntity( parentAssignedValueStreamEntityIdentifier, "AssignedResourcePools", entityIdentifier, context);
            }

            // The resource pool is marked on every call, matching the reference attribute to it
            // that WriteXmiReferenceAttributes always writes.
            var associatedResourcePoolEntityIdentifier = GetAssociatedResourcePoolIdentifier( entity, context );
            context.GetExporterInstance(associatedResourcePoolEntityIdentifier.Type).MarkForExport(associatedResourcePoolEntityIdentifier, context);
        }

        /// <summary>
        /// Empty because the links run upward: MarkDependencies registers this entity with its
        /// parents through AddMarkedChildEntity.
        /// </summary>
        public override void MarkChildren( AssignedResourcePoolRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context )
        {
        }

        public override string GetUuid( AssignedResourcePoolRevision entity, RevisionExportContext context )
        {
            // XmlConvert gives a culture-independent XML text form of the value; GetOuid and
            // GetCuid follow the same pattern.
            return XmlConvert.ToString( entity.Uuid );
        }

        /// <summary>
        /// Returns null when the cache holds no assigned project for this revision, which
        /// MarkDependencies treats as having no project parent.
        /// </summary>
        private static EntityIdentifier GetParentAssignedProjectIdentifier( AssignedResourcePoolRevision entity, RevisionExportContext context )
        {
            var parentAssignedProject = entity.GetAssignedProject(context.RevisionExportCache);
            if ( parentAssignedProject != null )
            {
                return new EntityIdentifier( parentAssignedProject.GetType(), EntityManager.GetIdentifier( parentAssignedProject, context ) );
            }

            return null;
        }

        public override string GetOuid( AssignedResourcePoolRevision entity, RevisionExportContext context )
        {
            return XmlConvert.ToString( entity.Ouid );
        }

        public override string GetCuid(AssignedResourcePoolRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        private static EntityIdentifier GetParentAssignedValueStreamIdentifier( AssignedResourcePoolRevision entity, RevisionExportContext context )
        {
            var parentAssignedValueStream = entity.GetAssignedValueStream( context.RevisionExportCache );
            if ( parentAssignedValueStream != null )
            {
                return new EntityIdentifier( parentAssignedValueStream.GetType(), EntityManager.GetIdentifier( parentAssignedValueStream, context ) );
            }

            return null;
        }

        public override object GetEntityIdentifier(AssignedResourcePoolRevision entity, RevisionExportContext context)
        {
            return entity.AssignedResourcePoolId;
        }

        /// <summary>
        /// Builds the identifier from the pool's runtime type and the key EntityManager reports for
        /// it, and returns null when the cache has no pool.
        /// </summary>
        private EntityIdentifier GetAssociatedResourcePoolIdentifier( AssignedResourcePoolRevision entity, RevisionExportContext context )
        {
            var associatedResourcePool = entity.GetResourcePool(context.RevisionExportCache);
            if( associatedResourcePool != null)
            {
                return new EntityIdentifier( associatedResourcePool.GetType(), EntityManager.GetIdentifier( associatedResourcePool, context ) );
            }
            return null;
        }

        public override string GetXmiId( AssignedResourcePoolRevision entity, RevisionExportContext context )
        {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType( entity.GetType() );

            // The prefix is the entity type named by the RevisionedEntityTypeAttribute on the
            // runtime type, not the revision class name. For example, a type named Pool with
            // identifier 7 gives Pool_7.
            return string.Format( "{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier( entity, context ) );
        }

        public override void WriteTypeAttribute( AssignedResourcePoolRevision entity, XmlWriter xmlWriter, RevisionExportContext context )
        {
            var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType( entity.GetType() );
            xmlWriter.WriteStartAttribute( "type", "http://www.omg.org/XMI" );
            // Writes the XMI type attribute as a qualified name: the same entity type name used in
            // GetXmiId, prefixed for the context's entities namespace.
            xmlWriter.WriteQualifiedName( revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace );
            xmlWriter.WriteEndAttribute(); // close type attribute
        }

        public override AssignedResourcePoolRevision GetEntity( EntityIdentifier entityIdentifier, RevisionExportContext context )
        {
            AssignedResourcePoolRevision entity = base.GetEntity( entityIdentifier, context );
            // Each entity handed out here carries the context's revision point id, replacing
            // whatever value the base lookup left on it.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
