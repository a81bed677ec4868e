/*
 * Serializes one association revision into XMI through an XmlWriter, and marks the revisions it
 * points at so they are exported too. Each override first hands the entity to the element revision
 * exporter held by the context, which handles the element part, and then adds association-specific
 * data. Value attributes come straight from the entity's fields. Reference attributes are XMI ids
 * of related property, class and attribute revisions, resolved through the context's
 * RevisionExportCache. MarkDependencies resolves the same six related revisions and queues each
 * one with the exporter that the context returns for its runtime type.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    /// <summary>
    /// Exporter for IAssociationRevision entities. It keeps no fields of its own, so all state
    /// comes from the RevisionExportContext passed to each call.
    /// </summary>
    public class IAssociationRevisionExport : EntityRevisionExportBase<IAssociationRevision, RevisionExportContext>
    {
        /// <summary>
        /// Writes the element attributes first, then the two ends of the association. Booleans go
        /// through XmlConvert, so they come out as the XML Schema literals "true" and "false".
        /// </summary>
        public override void WriteXmiValueAttributes(IAssociationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

            writer.WriteAttributeString("FirstCardinality", entity.FirstCardinality);
            writer.WriteAttributeString("FirstIsOrdered", XmlConvert.ToString(entity.FirstIsOrdered));
            writer.WriteAttributeString("FirstIsUnique", XmlConvert.ToString(entity.FirstIsUnique));
            writer.WriteAttributeString("FirstIsStandard", XmlConvert.ToString(entity.FirstIsStandard));
            writer.WriteAttributeString("SecondCardinality", entity.SecondCardinality);
            writer.WriteAttributeString("SecondIsOrdered", XmlConvert.ToString(entity.SecondIsOrdered));
            writer.WriteAttributeString("SecondIsUnique", XmlConvert.ToString(entity.SecondIsUnique));
            writer.WriteAttributeString("SecondIsStandard", XmlConvert.ToString(entity.SecondIsStandard));
            writer.WriteAttributeString("FirstRoleName", entity.FirstRoleName);
            writer.WriteAttributeString("SecondRoleName", entity.SecondRoleName);

            // Constraints and Note are optional. Each is written only when ExportProperty accepts
            // that property name for this context and the value is non-null. Otherwise the
            // attribute is left out entirely rather than written empty.
            if (ExportProperty(nameof(entity.Constraints), context) && entity.Constraints != null)
            {
                writer.WriteAttributeString("Constraints", entity.Constraints);
            }
            if (ExportProperty(nameof(entity.Note), context) && entity.Note != null)
            {
                writer.WriteAttributeString("Note", entity.Note);
            }
        }

        /// <summary>
        /// Writes the related revisions as XMI ids, each produced by the exporter for that related
        /// type. The ids are not nested elements, so a reader must match them against the ids of
        /// the exported property, class and attribute revisions.
        /// </summary>
        public override void WriteXmiReferenceAttributes(IAssociationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // Property and attribute ends may be absent. A null from the getter means the
            // attribute is skipped, not written.
            IClassPropertyRevision firstProperty = entity.GetFirstProperty(context.RevisionExportCache);
            if (firstProperty != null)
            {
                writer.WriteAttributeString("FirstProperty", context.IClassPropertyRevisionExportInstance.GetXmiId(firstProperty, context));
            }
            IClassPropertyRevision secondProperty = entity.GetSecondProperty(context.RevisionExportCache);
            if (secondProperty != null)
            {
                writer.WriteAttributeString("SecondProperty", context.IClassPropertyRevisionExportInstance.GetXmiId(secondProperty, context));
            }
            // Both class ends are written with no null guard. The GetXmiId of the class exporter
            // receives whatever the getter returns.
            writer.WriteAttributeString("FirstClass", context.IClassRevisionExportInstance.GetXmiId(entity.GetFirstClass(context.RevisionExportCache), context));
            writer.WriteAttributeString("SecondClass", context.IClassRevisionExportInstance.GetXmiId(entity.GetSecondClass(context.RevisionExportCache), context));
            IAttributeRevision firstAttribute = entity.GetFirstAttribute(context.RevisionExportCache);
            if (firstAttribute != null)
            {
                writer.WriteAttributeString("FirstAttribute", context.IAttributeRevisionExportInstance.GetXmiId(firstAttribute, context));
            }
            IAttributeRevision secondAttribute = entity.GetSecondAttribute(context.RevisionExportCache);
            if (secondAttribute != null)
            {
                writer.WriteAttributeString("SecondAttribute", context.IAttributeRevisionExportInstance.GetXmiId(secondAttribute, context));
            }
        }

        /// <summary>
        /// File stream references, file streams and child object elements all come from the element
        /// exporter alone. An association adds nothing of its own to these parts.
        /// </summary>
        public override void WriteFileStreamReferences(IAssociationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(IAssociationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(IAssociationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Mirrors WriteXmiReferenceAttributes over the same six related revisions. It marks each
        /// one for export so the ids written there have matching entities in the output.
        /// </summary>
        public override void MarkDependencies(IAssociationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            EntityIdentifier firstPropertyIdentifier = GetAssociatedFirstPropertyIdentifier(entity, context);
            if (firstPropertyIdentifier != null)
            {
                // The exporter is chosen by identifier.Type, which the helper below takes from the
                // related revision's runtime GetType(). A subtype is therefore handled by its own
                // exporter.
                context.GetExporterInstance(firstPropertyIdentifier.Type).MarkForExport(firstPropertyIdentifier, context);
            }
            EntityIdentifier secondPropertyIdentifier = GetAssociatedSecondPropertyIdentifier(entity, context);
            if (secondPropertyIdentifier != null)
            {
                context.GetExporterInstance(secondPropertyIdentifier.Type).MarkForExport(secondPropertyIdentifier, context);
            }
            // Unlike the property and attribute ends, the class identifiers are passed on without
            // a null check. This matches the unconditional FirstClass and SecondClass attributes.
            EntityIdentifier firstClassIdentifier = GetAssociatedFirstClassIdentifier(entity, context);
            context.GetExporterInstance(firstClassIdentifier.Type).MarkForExport(firstClassIdentifier, context);
            EntityIdentifier secondClassIdentifier = GetAssociatedSecondClassIdentifier(entity, context);
            context.GetExporterInstance(secondClassIdentifier.Type).MarkForExport(secondClassIdentifier, context);
            EntityIdentifier firstAttributeIdentifier = GetAssociatedFirstAttributeIdentifier(entity, context);
            if (firstAttributeIdentifier != null)
            {
                context.GetExporterInstance(firstAttributeIdentifier.Type).MarkForExport(firstAttributeIdentifier, context);
            }
            EntityIdentifier secondAttributeIdentifier = GetAssociatedSecondAttributeIdentifier(entity, context);
            if (secondAttributeIdentifier != null)
            {
                context.GetExporterInstance(secondAttributeIdentifier.Type).MarkForExport(secondAttributeIdentifier, context);
            }
        }

        /// <summary>
        /// Children are marked only through the element exporter. The related classes, properties
        /// and attributes are treated as dependencies, not children.
        /// </summary>
        public override void MarkChildren(IAssociationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }

        /// <summary>
        /// All three of the UUID, OUID and CUID values are taken from the element exporter
        /// unchanged.
        /// </summary>
        public override string GetUuid(IAssociationRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(IAssociationRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(IAssociationRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        /// <summary>
        /// The association id is the identity used by GetXmiId below. It is returned boxed as
        /// object.
        /// </summary>
        public override object GetEntityIdentifier(IAssociationRevision entity, RevisionExportContext context)
        {
            return entity.IAssociationId;
        }

        /// <summary>
        /// Takes the type name from the RevisionedEntityTypeAttribute on the runtime type and joins
        /// it to the identifier with an underscore. For example, an EntityType named IAssociation
        /// and an id of 42 give "IAssociation_42". string.Format uses the current culture for the
        /// id.
        /// </summary>
        public override string GetXmiId(IAssociationRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes the XMI type attribute as a qualified name. The type name is paired with the
        /// context's EntitiesNamespace, and the writer resolves that namespace to a prefix from the
        /// declarations in scope.
        /// </summary>
        public override void WriteTypeAttribute(IAssociationRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Builds the identifier that MarkDependencies needs. It combines the runtime type and the
        /// EntityManager identifier, and returns null when the association has no first property so
        /// the caller can skip it.
        /// </summary>
        private EntityIdentifier GetAssociatedFirstPropertyIdentifier(IAssociationRevision entity, RevisionExportContext context)
        {
            IClassPropertyRevision firstProperty = entity.GetFirstProperty(context.RevisionExportCache);
            return firstProperty != null ? new EntityIdentifier(firstProperty.GetType(), EntityManager.GetIdentifier(firstProperty, context)) : null;
        }

        /// <summary>
        /// Same as the first-property helper, for the second end.
        /// </summary>
        private EntityIdentifier GetAssociatedSecondPropertyIdentifier(IAssociationRevision entity, RevisionExportContext context)
        {
            IClassPropertyRevision secondProperty = entity.GetSecondProperty(context.RevisionExportCache);
            return secondProperty != null ? new EntityIdentifier(secondProperty.GetType(), EntityManager.GetIdentifier(secondProperty, context)) : null;
        }

        /// <summary>
        /// Loads the entity through the base class. It then stamps the context's
        /// ContextRevisionPointId onto the entity before returning it, so the loaded revision
        /// carries the export context's revision point.
        /// </summary>
        public override IAssociationRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            IAssociationRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }

        /// <summary>
        /// Same pattern for the class ends. The null branch is never taken by the callers, since
        /// MarkDependencies reads .Type directly.
        /// </summary>
        private EntityIdentifier GetAssociatedFirstClassIdentifier(IAssociationRevision entity, RevisionExportContext context)
        {
            IClassRevision firstClass = entity.GetFirstClass(context.RevisionExportCache);
            return firstClass != null ? new EntityIdentifier(firstClass.GetType(), EntityManager.GetIdentifier(firstClass, context)) : null;
        }

        /// <summary>
        /// Second class end, built the same way as the first.
        /// </summary>
        private EntityIdentifier GetAssociatedSecondClassIdentifier(IAssociationRevision entity, RevisionExportContext context)
        {
            IClassRevision secondClass = entity.GetSecondClass(context.RevisionExportCache);
            return secondClass != null ? new EntityIdentifier(secondClass.GetType(), EntityManager.GetIdentifier(secondClass, context)) : null;
        }

        /// <summary>
        /// Attribute ends follow the property-end pattern. Here a null result is checked by the
        /// caller.
        /// </summary>
        private EntityIdentifier GetAssociatedFirstAttributeIdentifier(IAssociationRevision entity, RevisionExportContext context)
        {
            IAttributeRevision firstAttribute = entity.GetFirstAttribute(context.RevisionExportCache);
            return firstAttribute != null ? new EntityIdentifier(firstAttribute.GetType(), EntityManager.GetIdentifier(firstAttribute, context)) : null;
        }

        /// <summary>
        /// Second attribute end, built the same way as the first.
        /// </summary>
        private EntityIdentifier GetAssociatedSecondAttributeIdentifier(IAssociationRevision entity, RevisionExportContext context)
        {
            IAttributeRevision secondAttribute = entity.GetSecondAttribute(context.RevisionExportCache);
            return secondAttribute != null ? new EntityIdentifier(secondAttribute.GetType(), EntityManager.GetIdentifier(secondAttribute, context)) : null;
        }
    }
}
