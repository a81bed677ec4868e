/*
 * Exports a generalisation revision to XMI by layering its own attributes on top of the shared
 * element exporter reached through the context. Value and reference attributes, file streams,
 * object elements, child marking and the three id strings are handled first, or wholly, by
 * context.IElementRevisionExportInstance, so an element-level change reaches this type too. The
 * super class, resolved from context.RevisionExportCache, is written as a SuperClass reference and
 * is also marked for export. The id written here therefore names an entity that the marking pass
 * also queues.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    public class IGeneralisationRevisionExport : EntityRevisionExportBase<IGeneralisationRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(IGeneralisationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The shared element attributes are written before the generalisation's own, so they
            // come first on the element.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            // AccessType goes through the context's enum converter instead of ToString, so its
            // text follows the mapping that converter applies.
            writer.WriteAttributeString("AccessType", context.XmlEnumConvert.ToString(entity.AccessType));
            // XmlConvert writes booleans in the XML Schema form, lowercase true or false.
            writer.WriteAttributeString("Virtual", XmlConvert.ToString(entity.Virtual));
            writer.WriteAttributeString("IsImplementsRelationship", XmlConvert.ToString(entity.IsImplementsRelationship));

            // Note is written only when the ExportProperty check passes and the value is non-null.
            // A null note leaves the attribute out altogether.
            if (this.ExportProperty("Note", context))
            {
                if (entity.Note != null)
                {
                    writer.WriteAttributeString("Note", entity.Note);
                }
            }
        }

        public override void WriteXmiReferenceAttributes(IGeneralisationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // The reference is written only when the super class resolves from the export cache.
            // With none, the element carries no SuperClass attribute.
            IClassRevision superClass = entity.GetSuperClass(context.RevisionExportCache);
            if (superClass != null)
            {
                // The id is taken from the class exporter rather than built here.
                writer.WriteAttributeString("SuperClass", context.IClassRevisionExportInstance.GetXmiId(superClass, context));
            }
        }

        public override void WriteFileStreamReferences(IGeneralisationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IGeneralisationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IGeneralisationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        public override void MarkDependencies(IGeneralisationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
            // Marking the super class pulls it into the export, so the SuperClass reference
            // written above points at an exported entity. With no super class, nothing extra is
            // marked.
            EntityIdentifier associatedSuperClassIdentifier = GetAssociatedSuperClassIdentifier(entity, context);
            if (associatedSuperClassIdentifier != null)
            {
                // The exporter is picked by the type stored in the identifier.
                // GetAssociatedSuperClassIdentifier takes that type from superClass.GetType(), the
                // runtime type, not from IClassRevision.
                context.GetExporterInstance(associatedSuperClassIdentifier.Type).MarkForExport(associatedSuperClassIdentifier, context);
            }
        }

        public override void MarkChildren(IGeneralisationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        public override string GetUuid(IGeneralisationRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IGeneralisationRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(IGeneralisationRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        public override object GetEntityIdentifier(IGeneralisationRevision entity, RevisionExportContext context)
        {
            // This raw identifier is the part after the underscore in GetXmiId.
            return entity.IGeneralisationId;
        }

        public override string GetXmiId(IGeneralisationRevision entity, RevisionExportContext context)
        {
            // Worked example: if the attribute on the revision's runtime type names an entity type
            // Foo and IGeneralisationId is 7, the result is Foo_7.
            var revisionAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", revisionAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(IGeneralisationRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes a type attribute in the OMG XMI namespace. Its value is the entity type name,
            // qualified by the prefix the writer holds for context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        private EntityIdentifier GetAssociatedSuperClassIdentifier(IGeneralisationRevision entity, RevisionExportContext context)
        {
            var superClass = entity.GetSuperClass(context.RevisionExportCache);
            if (superClass != null)
            {
                // Both the type and the identifier come from the resolved super class, and
                // MarkDependencies uses the pair to find the exporter.
                return new EntityIdentifier(superClass.GetType(), EntityManager.GetIdentifier(superClass, context));
            }

            return null;
        }

        public override IGeneralisationRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            IGeneralisationRevision revision = base.GetEntity(entityIdentifier, context);
            // The base loads the revision, and each revision handed out here then carries the
            // context's ContextRevisionPointId.
            revision.ContextRevisionPointId = context.ContextRevisionPointId;
            return revision;
        }
    }
}
