/*
 * Exports an extension parameter revision to XMI as a flat set of value attributes, with no
 * references, child elements or file streams. Its only link in the export graph points upward to
 * its extension. MarkDependencies queues the owning extension and records the parameter under that
 * extension's ExtensionParameters collection, so marking a parameter also pulls in its extension.
 * Uuid, Ouid, Cuid and the XMI id are built from the parameter's own fields.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using System;
    using System.Xml;

    public class ExtensionParameterRevisionExport : EntityRevisionExportBase<ExtensionParameterRevision, RevisionExportContext>
    {
        /// <summary>
        /// Attributes are written in the order of these statements. Name, IsBuiltIn, Type,
        /// IsDynamic and IsRequired are always written. ValueAsString and SemanticName need
        /// ExportProperty to allow them and a non-null value.
        /// </summary>
        public override void WriteXmiValueAttributes(ExtensionParameterRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            writer.WriteAttributeString("Name", entity.Name);
            writer.WriteAttributeString("IsBuiltIn", XmlConvert.ToString(entity.IsBuiltIn));
            if (ExportProperty("ValueAsString", context) && entity.ValueAsString != null)
            {
                writer.WriteAttributeString("ValueAsString", entity.ValueAsString);
            }
            // ValueAsBool and ValueAsDouble also need ExportProperty to allow them. When the
            // nullable holds no value, the attribute is left out, so an unset value is not written
            // as false or zero.
            if (ExportProperty("ValueAsBool", context))
            {
                if (entity.ValueAsBool.HasValue)
                {
                    writer.WriteAttributeString("ValueAsBool", XmlConvert.ToString(entity.ValueAsBool.Value));
                }
            }
            if (ExportProperty("ValueAsDouble", context))
            {
                if (entity.ValueAsDouble.HasValue)
                {
                    // XmlConvert writes doubles in invariant XML form: 1.5 stays 1.5 in any
                    // locale, and positive infinity becomes INF.
                    writer.WriteAttributeString("ValueAsDouble", XmlConvert.ToString(entity.ValueAsDouble.Value));
                }
            }
            // The enum's text comes from the context's XmlEnumConvert, not from Enum.ToString.
            writer.WriteAttributeString("Type", context.XmlEnumConvert.ToString(entity.Type));
            if (ExportProperty("SemanticName", context) && entity.SemanticName != null)
            {
                writer.WriteAttributeString("SemanticName", entity.SemanticName);
            }
            writer.WriteAttributeString("IsDynamic", XmlConvert.ToString(entity.IsDynamic));
            writer.WriteAttributeString("IsRequired", XmlConvert.ToString(entity.IsRequired));
        }

        /// <summary>
        /// The parameter has no reference attributes, streams or nested elements, so this override
        /// and the three after it are empty.
        /// </summary>
        public override void WriteXmiReferenceAttributes(ExtensionParameterRevision entity, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreamReferences(ExtensionParameterRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteFileStreams(ExtensionParameterRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void WriteXmiObjectElements(ExtensionParameterRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

        public override void MarkDependencies(ExtensionParameterRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The parent extension is resolved through the cache and queued for export. HasParent
            // flags the parameter's identifier as owned, and AddMarkedChildEntity files it under
            // the extension's ExtensionParameters collection.
            EntityIdentifier extensionIdentifier = GetParentExtensionIdentifier(entity, context);
            entityIdentifier.HasParent = true;
            context.GetExporterInstance(extensionIdentifier.Type).MarkForExport(extensionIdentifier, context);
            AddMarkedChildEntity(extensionIdentifier, "ExtensionParameters", entityIdentifier, context);
        }

        /// <summary>
        /// The parameter has no children to mark.
        /// </summary>
        public override void MarkChildren(ExtensionParameterRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(ExtensionParameterRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Uuid);
        }

        public override string GetOuid(ExtensionParameterRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }
        
        /// <summary>
        /// Returns null when no extension is found. Otherwise it pairs the extension's runtime type
        /// with EntityManager's identifier, so that GetExporterInstance can choose its exporter.
        /// </summary>
        private static EntityIdentifier GetParentExtensionIdentifier(ExtensionParameterRevision entity, RevisionExportContext context)
        {
            ExtensionRevision parent = entity.GetExtension(context.RevisionExportCache);
            if (parent != null) 
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }
            return null;
        }

        public override string GetCuid(ExtensionParameterRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);
        }

        public override Object GetEntityIdentifier(ExtensionParameterRevision entity, RevisionExportContext context)
        {
            return entity.ExtensionParameterId;
        }

        /// <summary>
        /// For example, a type name Widget with ExtensionParameterId 3 gives Widget_3. A null id
        /// would print as empty and give Widget_.
        /// </summary>
        public override string GetXmiId(ExtensionParameterRevision entity, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute typeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", typeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
        }

        /// <summary>
        /// Writes xmi:type as the revisioned entity type name, qualified by the context's entities
        /// namespace.
        /// </summary>
        public override void WriteTypeAttribute(ExtensionParameterRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute typeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(typeAttribute.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        /// <summary>
        /// As in the other exporters, the export's revision point is stamped onto the fetched
        /// parameter before it is returned.
        /// </summary>
        public override ExtensionParameterRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            ExtensionParameterRevision entity = base.GetEntity(entityIdentifier, context);
            entity.ContextRevisionPointId = context.ContextRevisionPointId;
            return entity;
        }
    }
}
