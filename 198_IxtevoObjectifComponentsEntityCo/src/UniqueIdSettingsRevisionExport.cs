/*
 * Exports a unique-id settings revision to XMI. The identifier pattern, identity seed and identity
 * increment are written as value attributes, and the XMI id of its stereotype revision as a
 * reference attribute. MarkDependencies checks two possible parents, an organization and a
 * project. For each one present, it marks that parent for export and records this revision as its
 * child under UniqueIdSettings, and it then marks the stereotype revision. The other members
 * supply the XMI, uid and entity ids, the xmi:type attribute, and a loaded entity stamped with the
 * export's revision point.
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
	public class UniqueIdSettingsRevisionExport : EntityRevisionExportBase<UniqueIdSettingsRevision, RevisionExportContext>
	{
        public override void WriteXmiValueAttributes(UniqueIdSettingsRevision entity, XmlWriter writer, RevisionExportContext context)
		{
            // The pattern is written as stored. Seed and increment go through XmlConvert, so their
            // text is culture-independent.
            writer.WriteAttributeString("IdentifierPattern", entity.IdentifierPattern);
			writer.WriteAttributeString("IdentitySeed", XmlConvert.ToString(entity.IdentitySeed));
			writer.WriteAttributeString("IdentityIncrement", XmlConvert.ToString(entity.IdentityIncrement));
        }
        public override void WriteXmiReferenceAttributes(UniqueIdSettingsRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The stereotype id is built by the stereotype revision exporter held by the context,
            // using the revision fetched through the export cache.
            writer.WriteAttributeString("StereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(entity.GetStereoType(context.RevisionExportCache), context));
        }
        
        /// <summary>
        /// This override and the next two write nothing, because the type has no file streams or
        /// nested object elements.
        /// </summary>
        public override void WriteFileStreamReferences(UniqueIdSettingsRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
		}
        
        public override void WriteFileStreams(UniqueIdSettingsRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

		public override void WriteXmiObjectElements(UniqueIdSettingsRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
        }

        public override void MarkDependencies(UniqueIdSettingsRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The two parents are tested separately. With only one, the revision is registered
            // under that one. With both, it is registered under each with the same
            // UniqueIdSettings name. With neither, HasParent keeps its previous value.
            var parentParentAsOrganizationIdentifier = GetParentParentAsOrganizationIdentifier(entity, context);

			if (parentParentAsOrganizationIdentifier != null)
			{
				entityIdentifier.HasParent = true;

                context.GetExporterInstance(parentParentAsOrganizationIdentifier.Type).MarkForExport(parentParentAsOrganizationIdentifier, context);

				AddMarkedChildEntity(parentParentAsOrganizationIdentifier, "UniqueIdSettings", entityIdentifier, context);
			}
            // The project check runs after the organization check whatever its result, so a
            // revision with both parents is marked under both.
            var parentParentAsProjectIdentifier = GetParentParentAsProjectIdentifier(entity, context);

			if (parentParentAsProjectIdentifier != null)
			{
				entityIdentifier.HasParent = true;

                context.GetExporterInstance(parentParentAsProjectIdentifier.Type).MarkForExport(parentParentAsProjectIdentifier, context);

				AddMarkedChildEntity(parentParentAsProjectIdentifier, "UniqueIdSettings", entityIdentifier, context);
			}

			// The stereotype is marked whichever parent was found, including when there is none.
			var stereoTypeRevisionIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);

            context.GetExporterInstance(stereoTypeRevisionIdentifier.Type).MarkForExport(stereoTypeRevisionIdentifier, context);

        }

		/// <summary>
		/// This type marks no children.
		/// </summary>
		public override void MarkChildren(UniqueIdSettingsRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(UniqueIdSettingsRevision entity, RevisionExportContext context)
        {   
            // The uid getters format through XmlConvert so the text is culture-independent.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Returns an identifier built from the organization's runtime type and EntityManager id,
        /// or null when the revision has no organization parent.
        /// </summary>
        private static EntityIdentifier GetParentParentAsOrganizationIdentifier(UniqueIdSettingsRevision entity, RevisionExportContext context)
        {
            var parent = entity.GetParentAsOrganization(context.RevisionExportCache);

            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }

            return null;
        }		

		public override string GetOuid(UniqueIdSettingsRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        public override string GetCuid(UniqueIdSettingsRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);    
        }	

		public override object GetEntityIdentifier(UniqueIdSettingsRevision entity, RevisionExportContext context)
        {
            // UniqueIdSettingsId is the key that GetXmiId also uses.
            return entity.UniqueIdSettingsId;
        }		

		public override string GetXmiId(UniqueIdSettingsRevision entity, RevisionExportContext context)
        {
            // The name comes from the RevisionedEntityTypeAttribute on the revision class. For
            // example, an EntityType named UniqueIdSettings and an id of 7 give
            // UniqueIdSettings_7.
            var revisionEntityInfo = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            return string.Format("{0}_{1}", revisionEntityInfo.EntityType.Name, GetEntityIdentifier(entity, context));
        }		

        /// <summary>
        /// Returns null when no stereotype is found; otherwise it returns an identifier from the
        /// stereotype's runtime type and EntityManager id.
        /// </summary>
        private EntityIdentifier GetAssociatedStereoTypeIdentifier(UniqueIdSettingsRevision entity, RevisionExportContext context)
        {
            var stereoTypeRevision = entity.GetStereoType(context.RevisionExportCache);

            if (stereoTypeRevision == null)
            {
                return null;
            }

            return new EntityIdentifier(stereoTypeRevision.GetType(), EntityManager.GetIdentifier(stereoTypeRevision, context));
        }		

        public override void WriteTypeAttribute(UniqueIdSettingsRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionEntityInfo = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Writes xmi:type in the XMI namespace, as a qualified name resolved for
            // context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionEntityInfo.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override UniqueIdSettingsRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
			// The base loads the entity, and the export's revision point is then set on it before
			// it is returned.
			var entity = base.GetEntity(entityIdentifier, context);
			entity.ContextRevisionPointId = context.ContextRevisionPointId;

			return entity;
        }
        /// <summary>
        /// The project counterpart of the organization lookup: it returns null when there is no
        /// project parent, and MarkDependencies tests for that before marking.
        /// </summary>
        private static EntityIdentifier GetParentParentAsProjectIdentifier(UniqueIdSettingsRevision entity, RevisionExportContext context)
        {
            var parent = entity.GetParentAsProject(context.RevisionExportCache);

            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }

            return null;
        }
	}
}
