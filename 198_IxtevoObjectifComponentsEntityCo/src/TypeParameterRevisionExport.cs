/*
 * Exports one revision of a type parameter as an XMI object. Each step is passed to the type
 * exporter in the RevisionExportContext, and this class appends one value attribute, Specifiers.
 * Dependency and child marking, file streams, nested elements and the three uids are the type
 * exporter's, unchanged. The XMI id and type attribute come from the revisioned entity type
 * attribute on the runtime type plus TypeParameterId, and GetEntity stamps each loaded revision
 * with the context's revision point.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Xml;
    using System.Xml.XPath;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    public class TypeParameterRevisionExport : EntityRevisionExportBase<TypeParameterRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(TypeParameterRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The inherited type values are written first, so Specifiers comes after them on the
            // element.
            context.ITypeRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            
            // XmlConvert.ToString gives the culture-invariant XML Schema text for the value, so
            // the output does not change with the current culture.
            writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));
        }

        public override void WriteXmiReferenceAttributes(TypeParameterRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.ITypeRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
        }


        public override void WriteFileStreamReferences(TypeParameterRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.ITypeRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(TypeParameterRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.ITypeRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(TypeParameterRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.ITypeRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(TypeParameterRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // No type-parameter link is marked here, so the export set is exactly what the type
            // exporter marks.
            context.ITypeRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
        }

        public override void MarkChildren(TypeParameterRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.ITypeRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(TypeParameterRevision entity, RevisionExportContext context)
        {
            return context.ITypeRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(TypeParameterRevision entity, RevisionExportContext context)
        {
            return context.ITypeRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(TypeParameterRevision entity, RevisionExportContext context)
        {
            return context.ITypeRevisionExportInstance.GetCuid(entity, context);
        }

        public override object GetEntityIdentifier(TypeParameterRevision entity, RevisionExportContext context)
        {
            // GetXmiId appends this value after the type name.
            return entity.TypeParameterId;
        }

        public override string GetXmiId(TypeParameterRevision entity, RevisionExportContext context)
        {
            var entityType = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, a type name of TypeParameter with identifier 3 gives "TypeParameter_3".
            return string.Format("{0}_{1}", entityType.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(TypeParameterRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var entityType = RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            // The value is the entity type name qualified by the prefix the writer has bound to
            // context.EntitiesNamespace, written inside an attribute in the XMI namespace.
            xmlWriter.WriteQualifiedName(entityType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override TypeParameterRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var entity = base.GetEntity(entityIdentifier, context);
            // Any revision point set by the base load is replaced with the context's before the
            // revision is returned.
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
