/*
 * Exports a recently-setting revision to XMI. Its value attributes carry the setting time, the
 * default flag and the pattern execution kind. Its reference attributes carry the XMI ids of its
 * setting context element and its recently setting element, each written only when it resolves
 * through the export cache. MarkDependencies flags the parent setting group and both referenced
 * element revisions for export, so they are exported with it. GetXmiId, the uid getters and
 * WriteTypeAttribute supply the written element's identity and xmi:type, and GetEntity stamps each
 * loaded entity with the export's revision point.
 */
#region

using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class RecentlySettingRevisionExport : EntityRevisionExportBase<RecentlySettingRevision, RevisionExportContext>
	{
        public override void WriteXmiValueAttributes(RecentlySettingRevision entity, XmlWriter writer, RevisionExportContext context)
		{
            // SettingTime is converted to UTC and written in XML date-time form, so the text does
            // not depend on the exporting machine's time zone.
            writer.WriteAttributeString("SettingTime", XmlConvert.ToString(entity.SettingTime, XmlDateTimeSerializationMode.Utc));
			// XmlConvert writes the flag as lowercase true or false, whatever the culture.
			writer.WriteAttributeString("IsDefaultSetting", XmlConvert.ToString(entity.IsDefaultSetting));
			// The enum goes through the context's converter rather than ToString, so its text
			// matches the converter the export context holds.
			writer.WriteAttributeString("PatternExecutionKind", context.XmlEnumConvert.ToString(entity.PatternExecutionKind));
        }
        public override void WriteXmiReferenceAttributes(RecentlySettingRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // Each reference is resolved through the export cache. A missing reference leaves its
            // attribute out instead of writing an empty id.
            var settingContextElementRevision = entity.GetSettingContextElement(context.RevisionExportCache);

            if (settingContextElementRevision != null)
            {
                // The id is built by the element revision exporter held by the context, so it
                // follows that exporter's id scheme.
                writer.WriteAttributeString("SettingContextElement", context.IElementRevisionExportInstance.GetXmiId(settingContextElementRevision, context));
            }

            var recentlySettingElementRevision = entity.GetRecentlySettingElement(context.RevisionExportCache);

            if (recentlySettingElementRevision != null)
            {
                writer.WriteAttributeString("RecentlySettingElement", context.IElementRevisionExportInstance.GetXmiId(recentlySettingElementRevision, context));
            }
        }
        
        /// <summary>
        /// Nothing is written here or in the next two overrides: this type has no file streams or
        /// nested object elements, so all its data is in attributes.
        /// </summary>
        public override void WriteFileStreamReferences(RecentlySettingRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }
        
        public override void WriteFileStreams(RecentlySettingRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

		public override void WriteXmiObjectElements(RecentlySettingRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
        }

        public override void MarkDependencies(RecentlySettingRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // If the revision has no setting group this returns null, and no parent is marked.
            var parentSettingGroupIdentifier = GetParentSettingGroupIdentifier(entity, context);

            if (parentSettingGroupIdentifier != null)
            {
			// HasParent is set only when a setting group exists; otherwise it keeps whatever value
			// it already had.
			entityIdentifier.HasParent = true;

            context.GetExporterInstance(parentSettingGroupIdentifier.Type).MarkForExport(parentSettingGroupIdentifier, context);

            // Registers this revision as a marked child of the setting group under the name
            // RecentlySettings.
            AddMarkedChildEntity(parentSettingGroupIdentifier, "RecentlySettings", entityIdentifier, context);
            }

            // The two element references are marked independently of the parent, so they are
            // marked even when no setting group exists.
            var settingContextElementRevisionIdentifier = GetAssociatedSettingContextElementIdentifier(entity, context);

            if (settingContextElementRevisionIdentifier != null)
            {
                context.GetExporterInstance(settingContextElementRevisionIdentifier.Type).MarkForExport(settingContextElementRevisionIdentifier, context);
            }

            var recentlySettingElementRevisionIdentifier = GetAssociatedRecentlySettingElementIdentifier(entity, context);

            if (recentlySettingElementRevisionIdentifier != null)
            {
                context.GetExporterInstance(recentlySettingElementRevisionIdentifier.Type).MarkForExport(recentlySettingElementRevisionIdentifier, context);
            }

        }

		/// <summary>
		/// This type marks no children.
		/// </summary>
		public override void MarkChildren(RecentlySettingRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(RecentlySettingRevision entity, RevisionExportContext context)
        {   
            // The uid getters format through XmlConvert so the text is culture-independent.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Builds an identifier from the group's runtime type and its EntityManager id. It returns
        /// null when there is no setting group, and MarkDependencies tests for that before marking.
        /// </summary>
        private static EntityIdentifier GetParentSettingGroupIdentifier(RecentlySettingRevision entity, RevisionExportContext context)
        {
            var parent = entity.GetSettingGroup(context.RevisionExportCache);

            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }

            return null;
        }		

		public override string GetOuid(RecentlySettingRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(RecentlySettingRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);    
        }	

        /// <summary>
        /// Same pattern as the parent lookup: null when the revision has no setting context
        /// element, otherwise an identifier from the element's runtime type and EntityManager id.
        /// </summary>
        private EntityIdentifier GetAssociatedSettingContextElementIdentifier(RecentlySettingRevision entity, RevisionExportContext context)
        {
            var settingContextElementRevision = entity.GetSettingContextElement(context.RevisionExportCache);

            if (settingContextElementRevision == null)
            {
                return null;
            }

            return new EntityIdentifier(settingContextElementRevision.GetType(), EntityManager.GetIdentifier(settingContextElementRevision, context));
        }		

		/// <summary>
		/// RecentlySettingId is the key that GetXmiId also uses.
		/// </summary>
		public override object GetEntityIdentifier(RecentlySettingRevision entity, RevisionExportContext context)
        {
            return entity.RecentlySettingId;
        }		

        private EntityIdentifier GetAssociatedRecentlySettingElementIdentifier(RecentlySettingRevision entity, RevisionExportContext context)
        {
            var recentlySettingElementRevision = entity.GetRecentlySettingElement(context.RevisionExportCache);

            if (recentlySettingElementRevision == null)
            {
                return null;
            }

            return new EntityIdentifier(recentlySettingElementRevision.GetType(), EntityManager.GetIdentifier(recentlySettingElementRevision, context));
        }		

		public override string GetXmiId(RecentlySettingRevision entity, RevisionExportContext context)
        {
            // The name comes from the RevisionedEntityTypeAttribute on the revision class, not
            // from the revision class itself. For example, an EntityType named RecentlySetting and
            // an id of 42 give RecentlySetting_42.
            var revisionEntityInfo = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            return string.Format("{0}_{1}", revisionEntityInfo.EntityType.Name, GetEntityIdentifier(entity, context));
        }		

        public override void WriteTypeAttribute(RecentlySettingRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionEntityInfo = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Writes xmi:type in the XMI namespace. Its value is a qualified name whose prefix the
            // writer resolves for context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionEntityInfo.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override RecentlySettingRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
			// The base loads the entity, and the export's revision point is then set on it before
			// it is returned.
			var entity = base.GetEntity(entityIdentifier, context);
			entity.ContextRevisionPointId = context.ContextRevisionPointId;

			return entity;
        }
	}
}
