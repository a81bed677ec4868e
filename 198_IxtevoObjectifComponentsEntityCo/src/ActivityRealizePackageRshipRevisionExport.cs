/*
 * Exports ActivityRealizePackageRshipRevision entities to XMI by handing attribute writing, file
 * streams, object elements, marking and the Uuid/Ouid/Cuid strings to
 * context.IDependsRelationshipRevisionExportInstance, passing the same entity, writer and context
 * through. Only identity and typing are handled here. GetEntityIdentifier supplies the key,
 * GetXmiId joins it with the revisioned type name, WriteTypeAttribute emits the qualified type,
 * and GetEntity stamps the context's revision point onto each loaded entity. Changes to the shared
 * exporter therefore change this type's output too.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class ActivityRealizePackageRshipRevisionExport : EntityRevisionExportBase<ActivityRealizePackageRshipRevision, RevisionExportContext>
    {
        /// <summary>
        /// This type adds no value attributes of its own, so its attribute set is exactly what the
        /// shared exporter writes for the entity.
        /// </summary>
        public override void WriteXmiValueAttributes(ActivityRealizePackageRshipRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
        }

        public override void WriteXmiReferenceAttributes(ActivityRealizePackageRshipRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(ActivityRealizePackageRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ActivityRealizePackageRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ActivityRealizePackageRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Both dependency and child marking go through the shared exporter, so this type marks
        /// nothing beyond what that exporter finds on the entity.
        /// </summary>
        public override void MarkDependencies(ActivityRealizePackageRshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(ActivityRealizePackageRshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(ActivityRealizePackageRshipRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ActivityRealizePackageRshipRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ActivityRealizePackageRshipRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// GetXmiId uses this key, so returning a different property changes every XMI id emitted
        /// for this type.
        /// </summary>
        public override object GetEntityIdentifier(ActivityRealizePackageRshipRevision entity, RevisionExportContext context)
        {
            return entity.ActivityRealizePackageRshipId;
        }

        /// <summary>
        /// Joins the revisioned entity type name, read from the attribute on the runtime type, with
        /// the identifier. A type name X with identifier 42 gives X_42, and a null identifier
        /// formats as empty, giving X_.
        /// </summary>
        public override string GetXmiId(ActivityRealizePackageRshipRevision entity, RevisionExportContext context)
        {
            var revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            return string.Format("{0}_{1}", revisionedEntityAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ActivityRealizePackageRshipRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
                
            // Writes the type attribute in the XMI namespace with a value qualified by the
            // entities namespace, whose prefix the writer resolves. It must be called while an
            // element start tag is still open.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override ActivityRealizePackageRshipRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);

            // Copies the export's revision point onto the entity the base loader returns. The
            // result is used without a null check, so the base must return an entity.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;

            return entity;
        }
    }
}
