/*
 * Exports revisions of diagram element properties as XMI, as one typed exporter in the generic
 * EntityRevisionExportBase pipeline. Two steps share the RevisionExportContext. MarkDependencies
 * makes sure the owning diagram element is exported and records this property as its child under
 * "DiagramElementProperties". The write methods emit the property's own attributes. A value may
 * sit in several typed slots, and a slot is written only when it is non-null and the context's
 * ExportProperty filter allows it. The identity strings come straight from the entity's own ids,
 * formatted with XmlConvert.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System;
    using System.Xml;

    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;

    public class IDiagramElementPropertyRevisionExport : EntityRevisionExportBase<IDiagramElementPropertyRevision, RevisionExportContext>
    {
        public override void WriteXmiValueAttributes(IDiagramElementPropertyRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
            // PropertyName is always written and is not subject to the ExportProperty filter. Each
            // typed value below is written only when the filter allows it and the slot holds a
            // value, so an unset slot produces no attribute rather than an empty one.
            writer.WriteAttributeString("PropertyName", entity.PropertyName);
            if (ExportProperty("ValueAsString", context))
            {
                if (entity.ValueAsString != default(string))
                {
                    writer.WriteAttributeString("ValueAsString", entity.ValueAsString);
                }
            }

            if (ExportProperty("ValueAsBool", context))
            {
                if (entity.ValueAsBool != null)
                {
                    // XmlConvert produces culture-independent XML Schema text: true becomes
                    // "true", 42L becomes "42", and 0.5 becomes "0.5" whatever the current
                    // culture's decimal separator is.
                    writer.WriteAttributeString("ValueAsBool", XmlConvert.ToString(entity.ValueAsBool.Value));
                }
            }
            if (ExportProperty("ValueAsLong", context))
            {
                if (entity.ValueAsLong != null)
                {
                    writer.WriteAttributeString("ValueAsLong", XmlConvert.ToString(entity.ValueAsLong.Value));
                }
            }
            if (ExportProperty("ValueAsDouble", context))
            {
                if (entity.ValueAsDouble != null)
                {
                    writer.WriteAttributeString("ValueAsDouble", XmlConvert.ToString(entity.ValueAsDouble.Value));
                }
            }
        }

        /// <summary>
        /// A diagram element property has no references, file streams, nested object elements or
        /// children of its own, so this override and the next three write nothing, and MarkChildren
        /// marks nothing.
        /// </summary>
        public override void WriteXmiReferenceAttributes(IDiagramElementPropertyRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(IDiagramElementPropertyRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(IDiagramElementPropertyRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(IDiagramElementPropertyRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(IDiagramElementPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // GetParentDiagramElementIdentifier returns null when no diagram element is found; no
            // parent is then marked.
            var parentEntityID = GetParentDiagramElementIdentifier(entity, context);
            if (parentEntityID == null)
            {
                return;
            }

            // Flags the property as having a parent. The parent diagram element is then marked for
            // export through the exporter chosen by its runtime type, and this property is
            // registered among that parent's children under "DiagramElementProperties".
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(parentEntityID.Type).MarkForExport(parentEntityID, context);
            AddMarkedChildEntity(parentEntityID, "DiagramElementProperties", entityIdentifier, context);
        }

        public override void MarkChildren(IDiagramElementPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(IDiagramElementPropertyRevision entity, RevisionExportContext context)
        {
            // Uuid, Ouid and Cuid are each converted with XmlConvert, so the resulting strings do
            // not depend on the current culture.
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(IDiagramElementPropertyRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(IDiagramElementPropertyRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override object GetEntityIdentifier(IDiagramElementPropertyRevision entity, RevisionExportContext context)
        {
            return entity.IDiagramElementPropertyId;
        }

        public override string GetXmiId(IDiagramElementPropertyRevision entity, RevisionExportContext context)
        {
            // The revision class must carry RevisionedEntityTypeAttribute, because the result is
            // dereferenced without a check. The id joins the declared entity type name and
            // IDiagramElementPropertyId with an underscore: for a type named Foo and id 42 the
            // result is "Foo_42", which keeps ids apart across entity types that share numeric
            // keys.
            var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            return string.Format(
                "{0}_{1}",
                revisionedEntityType.EntityType.Name,
                this.GetEntityIdentifier(entity, context));
        }

        public override void WriteTypeAttribute(IDiagramElementPropertyRevision entity, System.Xml.XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Writes the element's XMI type attribute. Its value is the declared entity type name,
            // qualified with the prefix bound to context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");

            xmlWriter.WriteQualifiedName(revisionedEntityType.EntityType.Name, context.EntitiesNamespace);

            xmlWriter.WriteEndAttribute();
        }

        private static EntityIdentifier GetParentDiagramElementIdentifier(IDiagramElementPropertyRevision entity, RevisionExportContext context)
        {
            // Looks the diagram element up through the export cache. The identifier is built from
            // the element's runtime type and the id EntityManager gives it in this context, and
            // that type later picks the parent's exporter.
            var entityInstance = entity.GetDiagramElement(context.RevisionExportCache);
            if (entityInstance != null)
            {
                return new EntityIdentifier(entityInstance.GetType(), EntityManager.GetIdentifier(entityInstance, context));
            }

            return null;
        }

        /// <summary>
        ///     Gets the entity corresponding to given identifier.
        /// </summary>
        /// <param name="entityIdentifier">The entity identifier.</param>
        /// <param name="context">The export context.</param>
        /// <returns>The import entity.</returns>
        public override IDiagramElementPropertyRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            var resultEntity = base.GetEntity(entityIdentifier, context);

            // The loaded revision takes on the revision point of the current export context before
            // it is returned.
            resultEntity.ContextRevisionPointId = context.ContextRevisionPointId;

            return resultEntity;
        }
    }
}
