/*
 * Exports type revisions to XMI. It adds only Scope and TechnicalName to what the element-revision
 * exporter in the context writes. Every write and mark method first delegates to
 * context.IElementRevisionExportInstance; apart from the value attributes, nothing is added.
 * References, file streams, children and dependencies are therefore exactly the element's. Uuid,
 * ouid and cuid are delegated as well, while the XMI id joins the runtime entity type name to
 * ITypeId.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

/*CUSTOM-SECTION-END*/
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Has no fields; everything it uses comes from the RevisionExportContext given to each call.
    /// </summary>
    public class ITypeRevisionExport : EntityRevisionExportBase<ITypeRevision, RevisionExportContext>
    {
#region Export single entity methods
        /// <summary>
        /// Write XMI attributes having a value as value (no references).
        /// </summary>
        public override void WriteXmiValueAttributes(ITypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Element attributes come first, so Scope and TechnicalName follow them on the same
            // start tag.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

/*CUSTOM-SECTION-START(WriteXmiValueAttributes)*/
            writer.WriteAttributeString("Scope", context.XmlEnumConvert.ToString(entity.Scope));
            // TechnicalName is written with no ExportProperty check and no null test, unlike
            // optional values such as a class property's Note.
            writer.WriteAttributeString("TechnicalName", entity.TechnicalName);
/*CUSTOM-SECTION-END*/
        }
        /// <summary>
        /// Write XMI attributes referencing another object by its uuid or ouid.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ITypeRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Types add no reference attributes of their own.
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

/*CUSTOM-SECTION-START(WriteXmiReferenceAttributes)*/
/*CUSTOM-SECTION-END*/
        }
        /// <summary>
        /// No type-specific file-stream references; only the element's are written.
        /// </summary>
        public override void WriteFileStreamReferences(ITypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

/*CUSTOM-SECTION-START(WriteFileStreamReferences)*/
/*CUSTOM-SECTION-END*/
        }
        /// <summary>
        /// No type-specific file streams; only the element's are written.
        /// </summary>
        public override void WriteFileStreams(ITypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

/*CUSTOM-SECTION-START(WriteFileStreams)*/
/*CUSTOM-SECTION-END*/
        }
        /// <summary>
        /// Write XMI references to object's own (composite) children.
        /// </summary>
        public override void WriteXmiObjectElements(ITypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // No composite children beyond those the element exporter writes.
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

/*CUSTOM-SECTION-START(WriteXmiObjectElements)*/
/*CUSTOM-SECTION-END*/
        }
        /// <summary>
        /// Mark children and referenced objects for export.
        /// </summary>
        public override void MarkDependencies(ITypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Dependencies are only those of the element; a type marks nothing further.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

/*CUSTOM-SECTION-START(MarkDependencies)*/
/*CUSTOM-SECTION-END*/
        }
        /// <summary>
        /// Mark children and referenced objects for export.
        /// </summary>
        public override void MarkChildren(ITypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Only element-level children are marked.
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);

/*CUSTOM-SECTION-START(MarkChildren)*/
/*CUSTOM-SECTION-END*/
        }
#endregion

        /// <summary>
        /// Identity strings are delegated, so types share the element's uuid, ouid and cuid rules.
        /// </summary>
        public override string GetUuid(ITypeRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ITypeRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ITypeRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// ITypeId is the key appended to the XMI id; it is returned boxed as object.
        /// </summary>
        public override object GetEntityIdentifier(ITypeRevision entity, RevisionExportContext context)
        {
            return entity.ITypeId;
        }

        public override string GetXmiId(ITypeRevision entity, RevisionExportContext context)
        {
            // System.Object.GetType yields the runtime class, whose RevisionedEntityTypeAttribute
            // names the entity type.
            RevisionedEntityTypeAttribute revisionedEntityTypeAtt = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Example: an entity type named Foo with ITypeId 7 gives the XMI id "Foo_7".
            return string.Format("{0}_{1}", revisionedEntityTypeAtt.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(ITypeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAtt = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // The value is the entity type name qualified by context.EntitiesNamespace, written
            // with the writer's prefix for that namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAtt.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override ITypeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // After the base lookup, ContextRevisionPointId is copied from the context, so the
            // returned type revision carries the revision point of the current export.
            var entity = base.GetEntity(entityIdentifier, context);

            entity.ContextRevisionPointId = context.ContextRevisionPointId;

            return entity;
        }

/*CUSTOM-SECTION-START(OTHER METHODS)*/
/*CUSTOM-SECTION-END*/
    }
}
