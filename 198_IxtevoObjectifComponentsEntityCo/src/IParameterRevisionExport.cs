/*
 * Exports parameter revisions to XMI. Most of the work is handed to the context's element-revision
 * exporter: the shared attributes, references, file streams, child objects and identifiers. This
 * class adds only the parameter-specific parts. The value step writes Constant, TechnicalName and
 * Specifiers, and the reference step writes a Type attribute when the parameter has an associated
 * type. MarkDependencies queues that same type for export, so the referenced id has a matching
 * exported entity. Entities loaded through GetEntity get the context's revision point before they
 * are used.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    public class IParameterRevisionExport : EntityRevisionExportBase<IParameterRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(IParameterRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The shared element attributes are written before the parameter ones, so they come
            // first on the XML element.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // XmlConvert gives the culture-invariant XML text form of the value rather than a
            // locale-dependent ToString.
            writer.WriteAttributeString("Constant", XmlConvert.ToString(entity.Constant));
            writer.WriteAttributeString("TechnicalName", entity.TechnicalName);
            writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));
        }

        public override void WriteXmiReferenceAttributes(IParameterRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            var type = entity.GetType(context.RevisionExportCache);
            // A parameter without a type gets no Type attribute. This is the same lookup that
            // GetAssociatedTypeIdentifier uses, so the reference written here matches the
            // dependency marked for export.
            if (type != null)
            {
                writer.WriteAttributeString("Type", context.ITypeRevisionExportInstance.GetXmiId(type, context));
            }
        }

        public override void WriteFileStreamReferences(IParameterRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IParameterRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IParameterRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(IParameterRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            var typeIdentifier = this.GetAssociatedTypeIdentifier(entity, context);
            if (typeIdentifier != null)
            {
                // The exporter is chosen by the runtime class of the type entity, so each concrete
                // type kind is marked by its own exporter.
                context.GetExporterInstance(typeIdentifier.Type).MarkForExport(typeIdentifier, context);
            }
        }

        public override void MarkChildren(IParameterRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(IParameterRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IParameterRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(IParameterRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        public override object GetEntityIdentifier(IParameterRevision entity, RevisionExportContext context)
        {
            // The parameter's own IParameterId is the identifier, and GetXmiId builds on it.
            return entity.IParameterId;
        }

        public override string GetXmiId(IParameterRevision entity, RevisionExportContext context)
        {
            var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // For example, if the attribute names entity type "IParameter" and the id is 42, the
            // XMI id is "IParameter_42".
            return string.Format("{0}_{1}", revisionedEntityType.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(IParameterRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // This writes the standard xmi:type attribute in the XMI namespace. WriteQualifiedName
            // then emits the entity type name with whatever prefix the writer has bound to the
            // entities namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        private EntityIdentifier GetAssociatedTypeIdentifier(IParameterRevision entity, RevisionExportContext context)
        {
            var type = entity.GetType(context.RevisionExportCache);

            if (type != null)
            {
                // Here type.GetType() is object.GetType, the runtime class of the type entity.
                // This differs from entity.GetType(cache) above, which returns the parameter's
                // associated type.
                return new EntityIdentifier(type.GetType(), EntityManager.GetIdentifier(type, context));
            }

            return null;
        }

        public override IParameterRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var iparameterRevision = base.GetEntity(entityIdentifier, context);
            // The revision loaded by the base class is stamped with the current export's revision
            // point before it is returned to the caller.
            iparameterRevision.ContextRevisionPointId = context.ContextRevisionPointId;
            return iparameterRevision;
        }
    }
}
