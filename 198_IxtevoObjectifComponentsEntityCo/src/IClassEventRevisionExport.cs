/*
 * Exports class event revisions to XMI. Generic element handling is delegated to the element
 * exporter on the shared RevisionExportContext. On top of that it writes the event's own value
 * attributes: technical name, optional note, add/remove flag, MddId, access type and specifiers.
 * It also writes an optional reference to the event's type. MarkDependencies passes that type,
 * when present, to the exporter for its runtime type. Ids are built as type name plus event id,
 * and GetEntity stamps loaded revisions with the context's revision point id.
 */
using System;
using System.Xml;

using log4net;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;  

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{   
   /// <summary>
   /// Stateless exporter; all state comes from the RevisionExportContext passed to each call.
   /// </summary>
   public class IClassEventRevisionExport : EntityRevisionExportBase<EntityRevisions.IClassEventRevision, RevisionExportContext>
    {
        #region Write Xmi

        public override void WriteXmiValueAttributes(EntityRevisions.IClassEventRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The shared element attributes are written before the event-specific ones, so they
            // come first on the element.
            context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
            writer.WriteAttributeString("TechnicalName", entity.TechnicalName);
            // Note is left out when ExportProperty rejects the "Note" property for this context,
            // and also when the value is null.
            if (ExportProperty("Note", context)
            && entity.Note != null)
            {
                writer.WriteAttributeString("Note", entity.Note);
            }
            // XmlConvert yields XML Schema lexical forms, so a true flag is written as "true".
            writer.WriteAttributeString("HasAddRemoveCode", System.Xml.XmlConvert.ToString(entity.HasAddRemoveCode));
            writer.WriteAttributeString("MddId", System.Xml.XmlConvert.ToString(entity.MddId));
            // AccessType goes through the context's XmlEnumConvert rather than XmlConvert, so its
            // text form is decided by that converter.
            writer.WriteAttributeString("AccessType", context.XmlEnumConvert.ToString(entity.AccessType));
            writer.WriteAttributeString("Specifiers", System.Xml.XmlConvert.ToString(entity.Specifiers));
        }

        public override void WriteXmiReferenceAttributes(EntityRevisions.IClassEventRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
            // This GetType overload takes the export cache and returns the event's type revision;
            // it is not object.GetType.
            EntityRevisions.ITypeRevision TypeRevision = entity.GetType(context.RevisionExportCache);
            // The type link is optional. With no type revision, no Type attribute is written.
            if (TypeRevision != null)
            {
                writer.WriteAttributeString("Type", context.ITypeRevisionExportInstance.GetXmiId(TypeRevision, context));
            }
        }

        public override void WriteFileStreamReferences(EntityRevisions.IClassEventRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer,
            RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
        }

        public override void WriteFileStreams(EntityRevisions.IClassEventRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer,
            RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
        }

        public override void WriteXmiObjectElements(EntityRevisions.IClassEventRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer,
            RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
        }

        #endregion Write Xmi

        #region Dependency Resolution
        
        public override void MarkDependencies(EntityRevisions.IClassEventRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The element dependencies are marked first. The event's type is then handed to its
            // exporter only when one exists, because the helper returns null otherwise.
            context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

            EntityIdentifier typeRevisionIdentifier = GetAssociatedTypeIdentifier(entity, context);
            if (typeRevisionIdentifier != null)
            {
                context.GetExporterInstance(typeRevisionIdentifier.Type).MarkForExport(typeRevisionIdentifier, context);
            }
        }

        public override void MarkChildren(EntityRevisions.IClassEventRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
        }
        #endregion Dependency Resolution

        #region "Identification"
        public override string GetUuid(EntityRevisions.IClassEventRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetUuid(entity, context);
        }

        public override string GetOuid(EntityRevisions.IClassEventRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetOuid(entity, context);
        }

        public override string GetCuid(EntityRevisions.IClassEventRevision entity, RevisionExportContext context)
        {
            return context.IElementRevisionExportInstance.GetCuid(entity, context);
        }

        public override object GetEntityIdentifier(EntityRevisions.IClassEventRevision entity, RevisionExportContext context)
        {
            // The raw event id; GetXmiId embeds it after the type name.
            return entity.IClassEventId;
        }

        public override string GetXmiId(EntityRevisions.IClassEventRevision entity, RevisionExportContext context)
        {
            // For example, an EntityType.Name of N with event id 12 yields "N_12".
            RevisionedEntityTypeAttribute entityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            return string.Format("{0}_{1}", entityType.EntityType.Name, GetEntityIdentifier(entity, context));
        }
        #endregion "Identification"

        #region Xmi elements

        public override void WriteTypeAttribute(EntityRevisions.IClassEventRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            RevisionedEntityTypeAttribute entityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
            // Writes xmi:type with the entity type name, qualified by the writer's prefix for
            // context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(entityType.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        #endregion

        #region Load

        /// <summary>
        /// Reads the type revision through the export cache and pairs its runtime type with its
        /// EntityManager identifier. Returns null when there is no type.
        /// </summary>
        private EntityIdentifier GetAssociatedTypeIdentifier(EntityRevisions.IClassEventRevision entity, RevisionExportContext context)
        {
            EntityRevisions.ITypeRevision TypeRevision = entity.GetType(context.RevisionExportCache);
            return (TypeRevision != null) ? new EntityIdentifier(TypeRevision.GetType(), EntityManager.GetIdentifier(TypeRevision, context)) : null;
        }

        public override EntityRevisions.IClassEventRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // After the base load, the context's revision point id is copied onto the revision, so
            // the write and mark methods receive an entity tied to the exported revision point.
            EntityRevisions.IClassEventRevision retval = base.GetEntity(entityIdentifier, context);
            retval.ContextRevisionPointId = context.ContextRevisionPointId;
            return retval;
        }

        #endregion
    }
}
