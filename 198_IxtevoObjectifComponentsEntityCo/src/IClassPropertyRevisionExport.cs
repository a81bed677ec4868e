/*
 * Exports class-property revisions to XMI. The work is split between the element-revision exporter
 * held in the context and this class's own property output. Each write and mark method first calls
 * the same-named method on context.IElementRevisionExportInstance, so element-level output comes
 * before the property's own. Plain values are converted with XmlConvert or the context's
 * XmlEnumConvert. The attribute and type links are looked up through context.RevisionExportCache
 * and written as XMI ids, and the same lookups drive MarkDependencies so those targets are
 * selected for export. Uuid, ouid and cuid come from the element exporter, while the XMI id joins
 * the runtime entity type name to IClassPropertyId.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

/*CUSTOM-SECTION-END*/
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Keeps no fields of its own, so every value it reads arrives through the
    /// RevisionExportContext passed to each call.
    /// </summary>
    public class IClassPropertyRevisionExport : EntityRevisionExportBase<IClassPropertyRevision, RevisionExportContext>
    {
#region Export single entity methods
        /// <summary>
        /// Write XMI attributes having a value as value (no references).
        /// </summary>
        public override void WriteXmiValueAttributes(IClassPropertyRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Element-level attributes are written first, so the property attributes below are
            // appended to the same start tag after them.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

/*CUSTOM-SECTION-START(WriteXmiValueAttributes)*/
            writer.WriteAttributeString("TechnicalName", entity.TechnicalName);

            // Note is left out in two cases: when ExportProperty reports that Note is not exported
            // in this context, and when the value is null. A missing Note attribute can therefore
            // mean either case.
            if (ExportProperty("Note", context))
            {
                if (entity.Note != null)
                {
                    writer.WriteAttributeString("Note", entity.Note);
                }
            }
            // Booleans and numbers go through XmlConvert, which uses XML schema forms; for
            // example, a true flag is written as "true", not "True".
            writer.WriteAttributeString("HasGetterCode", XmlConvert.ToString(entity.HasGetterCode));
            writer.WriteAttributeString("HasSetterCode", XmlConvert.ToString(entity.HasSetterCode));
            writer.WriteAttributeString("StdAttribute", XmlConvert.ToString(entity.StdAttribute));
            // Access types are converted by the context's XmlEnumConvert rather than XmlConvert,
            // so their text depends on that converter.
            writer.WriteAttributeString("GetterAccessType", context.XmlEnumConvert.ToString(entity.GetterAccessType));
            writer.WriteAttributeString("SetterAccessType", context.XmlEnumConvert.ToString(entity.SetterAccessType));
            writer.WriteAttributeString("IsAutoImplemented", XmlConvert.ToString(entity.IsAutoImplemented));
            writer.WriteAttributeString("HasAutoAttribute", XmlConvert.ToString(entity.HasAutoAttribute));
            writer.WriteAttributeString("MddId", XmlConvert.ToString(entity.MddId));
            writer.WriteAttributeString("AccessType", context.XmlEnumConvert.ToString(entity.AccessType));
            writer.WriteAttributeString("Specifiers", XmlConvert.ToString(entity.Specifiers));
/*CUSTOM-SECTION-END*/
        }
        /// <summary>
        /// Write XMI attributes referencing another object by its uuid or ouid.
        /// </summary>
        public override void WriteXmiReferenceAttributes(IClassPropertyRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The element exporter writes its reference attributes before the attribute and type
            // references added here.
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

/*CUSTOM-SECTION-START(WriteXmiReferenceAttributes)*/
            //plain attribute references (Attribute, Type)

            IAttributeRevision attribute = entity.GetAttribute(context.RevisionExportCache);

            // When the attribute or the type is not found, that XMI attribute is omitted entirely
            // rather than written empty.
            if (attribute != null)
            {
                // The reference text is requested from the context's attribute-revision exporter,
                // not built here.
                writer.WriteAttributeString("Attribute", context.IAttributeRevisionExportInstance.GetXmiId(attribute, context));
            }

            // This is the entity's own GetType overload taking the cache, which looks up its type
            // revision; it is not System.Object.GetType, which is what the no-argument calls
            // further down use.
            ITypeRevision type = entity.GetType(context.RevisionExportCache);

            if (type != null)
            {
                writer.WriteAttributeString("Type", context.ITypeRevisionExportInstance.GetXmiId(type, context));
            }

/*CUSTOM-SECTION-END*/
        }
        /// <summary>
        /// Class properties add no file-stream references, so the output is exactly what the
        /// element exporter writes.
        /// </summary>
        public override void WriteFileStreamReferences(IClassPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

/*CUSTOM-SECTION-START(WriteFileStreamReferences)*/
/*CUSTOM-SECTION-END*/
        }
        /// <summary>
        /// No property-specific file streams; only the element-level ones are written.
        /// </summary>
        public override void WriteFileStreams(IClassPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

/*CUSTOM-SECTION-START(WriteFileStreams)*/
/*CUSTOM-SECTION-END*/
        }
        /// <summary>
        /// Write XMI references to object's own (composite) children.
        /// </summary>
        public override void WriteXmiObjectElements(IClassPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            // No composite children beyond those the element exporter writes.
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

/*CUSTOM-SECTION-START(WriteXmiObjectElements)*/
/*CUSTOM-SECTION-END*/
        }
        /// <summary>
        /// Mark children and referenced objects for export.
        /// </summary>
        public override void MarkDependencies(IClassPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Element dependencies are marked first. Then the attribute and type are marked using
            // the same cache lookups as WriteXmiReferenceAttributes, so whenever a reference is
            // written there, its target is also marked here.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

/*CUSTOM-SECTION-START(MarkDependencies)*/
            var associatedAttributeIdentifier = GetAssociatedAttributeIdentifier(entity, context);
            if (associatedAttributeIdentifier != null)
            {
                // The exporter is chosen from the identifier's Type, which holds the runtime class
                // of the resolved attribute revision.
                context.GetExporterInstance(associatedAttributeIdentifier.Type).MarkForExport(associatedAttributeIdentifier, context);
            }

            // Same pattern for the type link: nothing is marked when the property has no type
            // revision.
            var associatedTypeIdentifier = GetAssociatedTypeIdentifier(entity, context);
            if (associatedTypeIdentifier != null)
            {
                context.GetExporterInstance(associatedTypeIdentifier.Type).MarkForExport(associatedTypeIdentifier, context);
            }
/*CUSTOM-SECTION-END*/
        }
        /// <summary>
        /// Mark children and referenced objects for export.
        /// </summary>
        public override void MarkChildren(IClassPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // Only element-level children are marked; a property adds none.
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);

/*CUSTOM-SECTION-START(MarkChildren)*/
/*CUSTOM-SECTION-END*/
        }
#endregion

        /// <summary>
        /// Uuid, ouid and cuid are all delegated to the element exporter, so a property follows the
        /// same identity rules as its element.
        /// </summary>
        public override string GetUuid(IClassPropertyRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IClassPropertyRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(IClassPropertyRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// IClassPropertyId is the key that GetXmiId appends; it is returned boxed as object.
        /// </summary>
        public override object GetEntityIdentifier(IClassPropertyRevision entity, RevisionExportContext context)
        {
            return entity.IClassPropertyId;
        }

        public override string GetXmiId(IClassPropertyRevision entity, RevisionExportContext context)
        {
            // System.Object.GetType gives the runtime class, whose RevisionedEntityTypeAttribute
            // supplies the entity type name.
            RevisionedEntityTypeAttribute revisionedEntityTypeAtt = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Example: an entity type named Foo with IClassPropertyId 42 gives the XMI id
            // "Foo_42".
            return string.Format("{0}_{1}", revisionedEntityTypeAtt.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(IClassPropertyRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAtt = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Writes a "type" attribute in the XMI namespace. Its value is the entity type name
            // qualified by context.EntitiesNamespace, written with the prefix the writer has
            // mapped to that namespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionedEntityTypeAtt.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

/*CUSTOM-SECTION-START(UTILITY)*/
        private EntityIdentifier GetAssociatedAttributeIdentifier(IClassPropertyRevision entity, RevisionExportContext context)
        {
            // Builds the identifier MarkDependencies needs from the attribute's runtime class and
            // the key EntityManager reports for it. Returns null when the property has no
            // attribute in the cache.
            IAttributeRevision attribute = entity.GetAttribute(context.RevisionExportCache);

            if (attribute != null)
            {
                return new EntityIdentifier(attribute.GetType(), EntityManager.GetIdentifier(attribute, context));
            }

            return null;
        }

        private EntityIdentifier GetAssociatedTypeIdentifier(IClassPropertyRevision entity, RevisionExportContext context)
        {
            // Same shape as the attribute helper, but for the property's type revision; returns
            // null when none is found.
            ITypeRevision type = entity.GetType(context.RevisionExportCache);

            if (type != null)
            {
                return new EntityIdentifier(type.GetType(), EntityManager.GetIdentifier(type, context));
            }

            return null;
        }
/*CUSTOM-SECTION-END*/

        public override IClassPropertyRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // After the base lookup, ContextRevisionPointId is set from the context, so the
            // returned revision carries the revision point of the current export.
            var entity = base.GetEntity(entityIdentifier, context);

            entity.ContextRevisionPointId = context.ContextRevisionPointId;

            return entity;
        }

/*CUSTOM-SECTION-START(OTHER METHODS)*/
        private static EntityIdentifier GetAssociatedImplementedContainerAggregationIdentifier(IClassPropertyRevision entity, RevisionExportContext context)
        {
            IAggregationRevision aggregation = entity.ImplementedContainerAggregation;
            if (aggregation != null)
            {
                return new EntityIdentifier(aggregation.GetType(), EntityManager.GetIdentifier(aggregation, context));
            }
            return null;
        }

        private static EntityIdentifier GetAssociatedImplementedPartAggregationIdentifier(IClassPropertyRevision entity, RevisionExportContext context)
        {
            IAggregationRevision aggregation = entity.ImplementedPartAggregation;
            if (aggregation != null)
            {
                return new EntityIdentifier(aggregation.GetType(), EntityManager.GetIdentifier(aggregation, context));
            }
            return null;
        }

        private static EntityIdentifier GetAssociatedImplementedSecondAssociationIdentifier(IClassPropertyRevision entity, RevisionExportContext context)
        {
            IAssociationRevision association = entity.ImplementedSecondAssociation;
            if (association != null)
            {

                return new EntityIdentifier(association.GetType(), EntityManager.GetIdentifier(association, context));
            }
            return null;
        }

        private static EntityIdentifier GetAssociatedImplementedFirstAssociationIdentifier(IClassPropertyRevision entity, RevisionExportContext context)
        {
            IAssociationRevision association = entity.ImplementedFirstAssociation;
            if (association != null)
            {

                return new EntityIdentifier(association.GetType(), EntityManager.GetIdentifier(association, context));
            }
            return null;
        }
/*CUSTOM-SECTION-END*/
    }
}
