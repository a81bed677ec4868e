/*
 * Exports revisions of task configurations and of reviews as XMI elements, with one exporter class
 * per entity type, both built on EntityRevisionExportBase. MarkDependencies gathers related
 * revisions: it finds them through the shared RevisionExportCache and marks them on the exporter
 * that the RevisionExportContext returns for each runtime type. The write methods then emit plain
 * values as attributes and point to related entities by XMI id. The review exporter first passes
 * each step to the context's IElementRevision exporter and then adds its own attributes and
 * associations. GetEntity stamps the context's ContextRevisionPointId onto each revision it
 * returns.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    // ReSharper disable once UnusedMember.Global
    // ReSharper disable once UnusedType.Global
    public class ObjectifTaskConfigurationRevisionExport
        : EntityRevisionExportBase<ObjectifTaskConfigurationRevision, RevisionExportContext>
    {
        #region IEntityRevisionExport members
        /// <summary>
        /// Writes the value attributes in a fixed order. Name, Start, Interval, TaskTypeFullName,
        /// ExtendedTaskConfigurationAsXml, ErrorLog and Disabled are written without any gate. End
        /// and LastExecution appear only when ExportProperty allows that property name for this
        /// context and the nullable value is set.
        /// </summary>
        public override void WriteXmiValueAttributes(ObjectifTaskConfigurationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            {
                writer.WriteAttributeString("Name", entity.Name);
            }

            {
                // Utc mode converts a local-kind DateTime to UTC before formatting, so the
                // attribute holds an ISO 8601 string ending in Z.
                writer.WriteAttributeString("Start", XmlConvert.ToString(entity.Start, XmlDateTimeSerializationMode.Utc));
            }

            // Two tests in a row: a property the context excludes and a property that is null both
            // leave the attribute out, so a reader of the XMI cannot tell them apart.
            if (ExportProperty("End", context))
            {
                if (entity.End != null) // null values are not written to XMI
                {
                    writer.WriteAttributeString("End", XmlConvert.ToString(entity.End.Value, XmlDateTimeSerializationMode.Utc));
                }
            }

            {
                // The enum text comes from the context's XmlEnumConvert, so its spelling is
                // whatever that converter defines for Interval's type.
                writer.WriteAttributeString("Interval", context.XmlEnumConvert.ToString(entity.Interval));
            }

            {
                writer.WriteAttributeString("TaskTypeFullName", entity.TaskTypeFullName);
            }

            {
                writer.WriteAttributeString("ExtendedTaskConfigurationAsXml", entity.ExtendedTaskConfigurationAsXml);
            }

            {
                writer.WriteAttributeString("ErrorLog", entity.ErrorLog);
            }

            {
                // XmlConvert renders the boolean in lowercase, for example "false".
                writer.WriteAttributeString("Disabled", XmlConvert.ToString(entity.Disabled));
            }

            // Same gate as End: the property must be allowed by ExportProperty and must hold a
            // value.
            if (ExportProperty("LastExecution", context))
            {
                if (entity.LastExecution != null) // null values are not written to XMI
                {
                    writer.WriteAttributeString("LastExecution", XmlConvert.ToString(entity.LastExecution.Value, XmlDateTimeSerializationMode.Utc));
                }
            }
        }

        /// <summary>
        /// Reference attributes hold XMI ids of related revisions, not their data. Each one is
        /// resolved through the RevisionExportCache and is left out when the lookup returns null.
        /// Each id is produced by the context's exporter for the related type, so it uses the same
        /// id scheme as that exporter.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ObjectifTaskConfigurationRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            {
                IElementRevision contextElement = entity.GetContextElement(context.RevisionExportCache);
                if (contextElement != null)
                {
                    // ContextElement is typed as the IElementRevision interface, so its id comes
                    // from the shared element exporter and not from a type-specific one.
                    writer.WriteAttributeString("ContextElement", context.IElementRevisionExportInstance.GetXmiId(contextElement, context));
                }
            }

            {
                ExtensionRevision executedExtension = entity.GetExecutedExtension(context.RevisionExportCache);
                if (executedExtension != null)
                {
                    writer.WriteAttributeString("ExecutedExtension", context.ExtensionRevisionExportInstance.GetXmiId(executedExtension, context));
                }
            }

            {
                AvailableDocumentTemplateForStereotypeRevision generatedDocumentTemplate = entity.GetGeneratedDocumentTemplate(context.RevisionExportCache);
                if (generatedDocumentTemplate != null)
                {
                    writer.WriteAttributeString("GeneratedDocumentTemplate", context.AvailableDocumentTemplateForStereotypeRevisionExportInstance.GetXmiId(generatedDocumentTemplate, context));
                }
            }
        }

        /// <summary>
        /// Writes nothing, like the two overrides below: this exporter emits no file stream
        /// references, file streams or nested object elements for a task configuration.
        /// </summary>
        public override void WriteFileStreamReferences(ObjectifTaskConfigurationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(ObjectifTaskConfigurationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ObjectifTaskConfigurationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        /// <summary>
        /// Organization and project are parents. For each one found, this identifier is flagged
        /// HasParent, the parent is marked for export, and this entity is registered in that
        /// parent's "ObjectifTaskConfigurations" collection. If both exist, the entity is
        /// registered under both. The three m:1 associations are only marked for export and never
        /// linked as children.
        /// </summary>
        public override void MarkDependencies(ObjectifTaskConfigurationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            {
                // n:1 parent-to-child associations
                EntityIdentifier parentOrganizationIdentifier = GetParentOrganizationIdentifier(entity, context);
                if (parentOrganizationIdentifier != null)
                {
                    // HasParent is only ever set to true here, so it stays true if either parent
                    // exists.
                    entityIdentifier.HasParent = true;
                    context.GetExporterInstance(parentOrganizationIdentifier.Type).MarkForExport(parentOrganizationIdentifier, context);
                    // The collection name is given as a string; it ties this child to the parent's
                    // collection of that name.
                    AddMarkedChildEntity(parentOrganizationIdentifier, "ObjectifTaskConfigurations", entityIdentifier, context);
                }
            }

            {
                // n:1 parent-to-child associations
                EntityIdentifier parentProjectIdentifier = GetParentProjectIdentifier(entity, context);
                if (parentProjectIdentifier != null)
                {
                    entityIdentifier.HasParent = true;
                    context.GetExporterInstance(parentProjectIdentifier.Type).MarkForExport(parentProjectIdentifier, context);
                    AddMarkedChildEntity(parentProjectIdentifier, "ObjectifTaskConfigurations", entityIdentifier, context);
                }
            }

            {
                // m:1 associations
                EntityIdentifier associatedContextElementIdentifier = GetAssociatedContextElementIdentifier(entity, context);
                if (associatedContextElementIdentifier != null)
                {
                    context.GetExporterInstance(associatedContextElementIdentifier.Type).MarkForExport(associatedContextElementIdentifier, context);
                }
            }

            {
                // m:1 associations
                EntityIdentifier associatedExecutedExtensionIdentifier = GetAssociatedExecutedExtensionIdentifier(entity, context);
                if (associatedExecutedExtensionIdentifier != null)
                {
                    context.GetExporterInstance(associatedExecutedExtensionIdentifier.Type).MarkForExport(associatedExecutedExtensionIdentifier, context);
                }
            }

            {
                // m:1 associations
                EntityIdentifier associatedGeneratedDocumentTemplateIdentifier = GetAssociatedGeneratedDocumentTemplateIdentifier(entity, context);
                if (associatedGeneratedDocumentTemplateIdentifier != null)
                {
                    context.GetExporterInstance(associatedGeneratedDocumentTemplateIdentifier.Type).MarkForExport(associatedGeneratedDocumentTemplateIdentifier, context);
                }
            }
        }

        /// <summary>
        /// Adds no children; a task configuration owns no collections in this export.
        /// </summary>
        public override void MarkChildren(ObjectifTaskConfigurationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }
        #endregion

        #region IEntityExport helper
        /// <summary>
        /// Uuid, Ouid and Cuid are each formatted with XmlConvert, so their text follows XML schema
        /// rules and not the type's ToString.
        /// </summary>
        public override string GetUuid(ObjectifTaskConfigurationRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(ObjectifTaskConfigurationRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns null when the revision has no organization, and MarkDependencies reads that as
        /// having no organization parent. The identifier is built from parent.GetType(), so
        /// GetExporterInstance later picks the exporter for the exact runtime type.
        /// </summary>
        private static EntityIdentifier GetParentOrganizationIdentifier(ObjectifTaskConfigurationRevision entity, RevisionExportContext context)
        {
            OrganizationRevision parent = entity.GetOrganization(context.RevisionExportCache);
            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }

            return null;
        }

        public override string GetCuid(ObjectifTaskConfigurationRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        /// <summary>
        /// Same lookup as the organization case, for the project parent.
        /// </summary>
        private static EntityIdentifier GetParentProjectIdentifier(ObjectifTaskConfigurationRevision entity, RevisionExportContext context)
        {
            ProjectRevision parent = entity.GetProject(context.RevisionExportCache);
            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }

            return null;
        }

        /// <summary>
        /// Returns null when no context element is set, so MarkDependencies skips it. Otherwise it
        /// pairs the runtime type with the identifier from EntityManager.
        /// </summary>
        private EntityIdentifier GetAssociatedContextElementIdentifier(ObjectifTaskConfigurationRevision entity, RevisionExportContext context)
        {
            IElementRevision associatedContextElement = entity.GetContextElement(context.RevisionExportCache);
            if (null == associatedContextElement)
            {
                return null;
            }

            return new EntityIdentifier(associatedContextElement.GetType(), EntityManager.GetIdentifier(associatedContextElement, context));
        }

        /// <summary>
        /// ObjectifTaskConfigurationId is the raw identifier, and it also forms the second half of
        /// the XMI id.
        /// </summary>
        public override object GetEntityIdentifier(ObjectifTaskConfigurationRevision entity, RevisionExportContext context)
        {
            return entity.ObjectifTaskConfigurationId;
        }

        /// <summary>
        /// Joins the entity type name from RevisionedEntityTypeAttribute on the runtime type and
        /// the identifier with an underscore. For example, a type named ObjectifTaskConfiguration
        /// with identifier 42 gives "ObjectifTaskConfiguration_42".
        /// </summary>
        public override string GetXmiId(ObjectifTaskConfigurationRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return $"{entityTypeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        /// <summary>
        /// Writes an XMI "type" attribute whose value is a qualified name in EntitiesNamespace.
        /// WriteQualifiedName takes the prefix from the writer's namespace scope.
        /// </summary>
        public override void WriteTypeAttribute(ObjectifTaskConfigurationRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// The base class loads the revision, and the context's ContextRevisionPointId is then
        /// copied onto it before it is handed back to the export.
        /// </summary>
        public override ObjectifTaskConfigurationRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            ObjectifTaskConfigurationRevision entityToExport = base.GetEntity(entityIdentifier, context);
            entityToExport.ContextRevisionPointId = context.ContextRevisionPointId;
            return entityToExport;
        }

        /// <summary>
        /// Same null-or-identifier pattern as the context element lookup, here for the executed
        /// extension. The method below does the same for the generated document template.
        /// </summary>
        private EntityIdentifier GetAssociatedExecutedExtensionIdentifier(ObjectifTaskConfigurationRevision entity, RevisionExportContext context)
        {
            ExtensionRevision associatedExecutedExtension = entity.GetExecutedExtension(context.RevisionExportCache);
            if (null == associatedExecutedExtension)
            {
                return null;
            }

            return new EntityIdentifier(associatedExecutedExtension.GetType(), EntityManager.GetIdentifier(associatedExecutedExtension, context));
        }

        private EntityIdentifier GetAssociatedGeneratedDocumentTemplateIdentifier(ObjectifTaskConfigurationRevision entity, RevisionExportContext context)
        {
            AvailableDocumentTemplateForStereotypeRevision associatedGeneratedDocumentTemplate = entity.GetGeneratedDocumentTemplate(context.RevisionExportCache);
            if (null == associatedGeneratedDocumentTemplate)
            {
                return null;
            }

            return new EntityIdentifier(associatedGeneratedDocumentTemplate.GetType(), EntityManager.GetIdentifier(associatedGeneratedDocumentTemplate, context));
        }
        #endregion
    }

    // ReSharper disable once UnusedMember.Global
    // ReSharper disable once UnusedType.Global
    public class ReviewRevisionExport
        : EntityRevisionExportBase<ReviewRevision, RevisionExportContext>
    {
        #region IEntityRevisionExport members
        /// <summary>
        /// Writes the inherited element attributes first through the shared IElementRevision
        /// exporter, then the review's own attributes. ReviewKind and IsNecessary are written
        /// without a gate. Content, DueDate and CumulativeReviewComments appear only when
        /// ExportProperty allows them and they are non-null.
        /// </summary>
        public override void WriteXmiValueAttributes(ReviewRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The review is passed as an element revision, so the common element attributes come
            // before the review-specific ones on the same XML element.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

            if (ExportProperty("Content", context))
            {
                if (entity.Content != null) // null values are not written to XMI
                {
                    writer.WriteAttributeString("Content", entity.Content);
                }
            }

            if (ExportProperty("DueDate", context))
            {
                if (entity.DueDate != null) // null values are not written to XMI
                {
                    // A set DueDate is converted to UTC text in the same way as the task
                    // configuration dates.
                    writer.WriteAttributeString("DueDate", XmlConvert.ToString(entity.DueDate.Value, XmlDateTimeSerializationMode.Utc));
                }
            }

            {
                // ReviewKind goes through the context's XmlEnumConvert, like Interval above.
                writer.WriteAttributeString("ReviewKind", context.XmlEnumConvert.ToString(entity.ReviewKind));
            }

            {
                writer.WriteAttributeString("IsNecessary", XmlConvert.ToString(entity.IsNecessary));
            }

            if (ExportProperty("CumulativeReviewComments", context))
            {
                if (entity.CumulativeReviewComments != null) // null values are not written to XMI
                {
                    writer.WriteAttributeString("CumulativeReviewComments", entity.CumulativeReviewComments);
                }
            }
        }

        /// <summary>
        /// Writes the element's references first, then ElementToReview as the XMI id from the
        /// element exporter. The attribute is left out when the cache lookup returns null.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ReviewRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

            {
                IElementRevision elementToReview = entity.GetElementToReview(context.RevisionExportCache);
                if (elementToReview != null)
                {
                    writer.WriteAttributeString("ElementToReview", context.IElementRevisionExportInstance.GetXmiId(elementToReview, context));
                }
            }
        }

        /// <summary>
        /// A review adds no file stream references of its own, so it only passes on what the
        /// element exporter writes. The next two overrides do the same.
        /// </summary>
        public override void WriteFileStreamReferences(ReviewRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(ReviewRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(ReviewRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        /// <summary>
        /// Marks the element-level dependencies first, then the reviewed element as a plain m:1
        /// association. No parent is registered for the review here, so HasParent is set only if
        /// the element exporter sets it.
        /// </summary>
        public override void MarkDependencies(ReviewRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            {
                // m:1 associations
                EntityIdentifier associatedElementToReviewIdentifier = GetAssociatedElementToReviewIdentifier(entity, context);
                if (associatedElementToReviewIdentifier != null)
                {
                    context.GetExporterInstance(associatedElementToReviewIdentifier.Type).MarkForExport(associatedElementToReviewIdentifier, context);
                }
            }
        }

        /// <summary>
        /// Child marking comes only from the element part of the review.
        /// </summary>
        public override void MarkChildren(ReviewRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
        #endregion

        #region IEntityExport helper
        /// <summary>
        /// Uuid, Ouid and Cuid come from the element exporter, while the entity identifier below is
        /// the review's own ReviewId.
        /// </summary>
        public override string GetUuid(ReviewRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(ReviewRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(ReviewRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        public override object GetEntityIdentifier(ReviewRevision entity, RevisionExportContext context)
        {
            return entity.ReviewId;
        }

        /// <summary>
        /// Same id scheme as the task configuration exporter: a type named Review with ReviewId 7
        /// would give "Review_7".
        /// </summary>
        public override string GetXmiId(ReviewRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return $"{entityTypeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
        }

        /// <summary>
        /// Writes the XMI "type" attribute as a qualified name in EntitiesNamespace, in the same
        /// way as the task configuration exporter.
        /// </summary>
        public override void WriteTypeAttribute(ReviewRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// Stamps the context's revision point onto the loaded review, in the same way as the task
        /// configuration exporter.
        /// </summary>
        public override ReviewRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            ReviewRevision entityToExport = base.GetEntity(entityIdentifier, context);
            entityToExport.ContextRevisionPointId = context.ContextRevisionPointId;
            return entityToExport;
        }

        /// <summary>
        /// Returns null when there is nothing to review, which keeps MarkDependencies from marking
        /// anything for that association.
        /// </summary>
        private EntityIdentifier GetAssociatedElementToReviewIdentifier(ReviewRevision entity, RevisionExportContext context)
        {
            IElementRevision associatedElementToReview = entity.GetElementToReview(context.RevisionExportCache);
            if (null == associatedElementToReview)
            {
                return null;
            }

            return new EntityIdentifier(associatedElementToReview.GetType(), EntityManager.GetIdentifier(associatedElementToReview, context));
        }
        #endregion
    }
}
