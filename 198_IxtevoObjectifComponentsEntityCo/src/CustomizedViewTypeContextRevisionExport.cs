/*
 * Exports CustomizedViewTypeContextRevision entities to XMI. Most steps are forwarded to
 * context.IDependsRelationshipRevisionExportInstance, including reference attributes, file
 * streams, object elements, dependency and child marking, and the Uuid/Ouid/Cuid strings. The
 * type's own contribution is two extra value attributes, Hierarchical and IsSource, written after
 * the shared ones. Identity and typing are local: GetEntityIdentifier feeds GetXmiId,
 * WriteTypeAttribute emits the qualified type, and GetEntity copies the context's revision point
 * onto each loaded entity.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    public class CustomizedViewTypeContextRevisionExport : EntityRevisionExportBase<CustomizedViewTypeContextRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(CustomizedViewTypeContextRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The shared attributes are written first and the two flags are appended. Their names
            // must not clash with any the shared exporter writes, because an element cannot carry
            // the same attribute twice.
            context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // XmlConvert gives culture-independent XML Schema text, so a boolean is written as
            // true or false regardless of the thread culture.
            writer.WriteAttributeString("Hierarchical", XmlConvert.ToString(entity.Hierarchical));
            writer.WriteAttributeString("IsSource", XmlConvert.ToString(entity.IsSource));
        }

        public override void WriteXmiReferenceAttributes(CustomizedViewTypeContextRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }

        public override void WriteFileStreamReferences(CustomizedViewTypeContextRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(CustomizedViewTypeContextRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(CustomizedViewTypeContextRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Marking is left entirely to the shared exporter; the flags written above add no
        /// dependencies or children.
        /// </summary>
        public override void MarkDependencies(CustomizedViewTypeContextRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(CustomizedViewTypeContextRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(CustomizedViewTypeContextRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(CustomizedViewTypeContextRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(CustomizedViewTypeContextRevision entity, RevisionExportContext context)
        {
            return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// This key is used by GetXmiId below, so every XMI id for this type depends on
        /// CustomizedViewTypeContextId.
        /// </summary>
        public override object GetEntityIdentifier(CustomizedViewTypeContextRevision entity, RevisionExportContext context)
        {
            return entity.CustomizedViewTypeContextId;
        }

        /// <summary>
        /// Builds "TypeName_Identifier" from the revisioned type attribute on the runtime type. For
        /// example, a type named X with identifier 7 gives X_7, and a null identifier leaves X_.
        /// </summary>
        public override string GetXmiId(CustomizedViewTypeContextRevision entity, RevisionExportContext context)
        {
            var revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            return string.Format("{0}_{1}", revisionedEntityAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(CustomizedViewTypeContextRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
                
            // The attribute sits in the XMI namespace and its value is a qualified name in the
            // entities namespace; WriteQualifiedName takes the prefix from the writer's in-scope
            // declarations.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override CustomizedViewTypeContextRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);

            // The entity from the base loader is stamped with the export's revision point before
            // being returned, and it is dereferenced without a null check.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;

            return entity;
        }
    }
}
