/*
 * Exports a stereotype behaviour revision to XMI. It writes no value attributes, and its single
 * reference attribute holds the XMI id of its stereotype revision, fetched through the export
 * cache. MarkDependencies marks the parent state machine for export and records this revision as
 * its child under StereoTypeBehaviours. It then marks the stereotype revision. The remaining
 * members supply the XMI, uid and entity ids, the xmi:type attribute, and a loaded entity stamped
 * with the export's revision point.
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
	public class StereoTypeBehaviourRevisionExport : EntityRevisionExportBase<StereoTypeBehaviourRevision, RevisionExportContext>
	{
        /// <summary>
        /// No plain values are exported for this type. Its content is the stereotype reference and
        /// its place under the state machine.
        /// </summary>
        public override void WriteXmiValueAttributes(StereoTypeBehaviourRevision entity, XmlWriter writer, RevisionExportContext context)
		{
        }
        public override void WriteXmiReferenceAttributes(StereoTypeBehaviourRevision entity, XmlWriter writer, RevisionExportContext context)
        {
            // The stereotype is fetched through the export cache, and its id is built by the
            // stereotype revision exporter held by the context.
            writer.WriteAttributeString("StereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(entity.GetStereoType(context.RevisionExportCache), context));
        }
        
        /// <summary>
        /// This override and the next two write nothing, because the type has no file streams or
        /// nested object elements.
        /// </summary>
        public override void WriteFileStreamReferences(StereoTypeBehaviourRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
		}
        
        public override void WriteFileStreams(StereoTypeBehaviourRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
        {
        }

		public override void WriteXmiObjectElements(StereoTypeBehaviourRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
        }

        public override void MarkDependencies(StereoTypeBehaviourRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            // The parent state machine is marked first and this revision is recorded as its child
            // under StereoTypeBehaviours. The stereotype is marked afterwards.
            var parentStateMachineIdentifier = GetParentStateMachineIdentifier(entity, context);

			// HasParent is set here without any condition on the lookup result.
			entityIdentifier.HasParent = true;

            context.GetExporterInstance(parentStateMachineIdentifier.Type).MarkForExport(parentStateMachineIdentifier, context);

            AddMarkedChildEntity(parentStateMachineIdentifier, "StereoTypeBehaviours", entityIdentifier, context);

            var stereoTypeRevisionIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);

            context.GetExporterInstance(stereoTypeRevisionIdentifier.Type).MarkForExport(stereoTypeRevisionIdentifier, context);

        }

		/// <summary>
		/// This type marks no children.
		/// </summary>
		public override void MarkChildren(StereoTypeBehaviourRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
        }

        public override string GetUuid(StereoTypeBehaviourRevision entity, RevisionExportContext context)
        {   
            // The uid getters format through XmlConvert so the text is culture-independent.
            return XmlConvert.ToString(entity.Uuid);
        }

        /// <summary>
        /// Builds an identifier from the state machine's runtime type and its EntityManager id, or
        /// returns null when the revision has no state machine.
        /// </summary>
        private static EntityIdentifier GetParentStateMachineIdentifier(StereoTypeBehaviourRevision entity, RevisionExportContext context)
        {
            var parent = entity.GetStateMachine(context.RevisionExportCache);

            if (parent != null)
            {
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }

            return null;
        }		

		public override string GetOuid(StereoTypeBehaviourRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Ouid);
        }

        /// <summary>
        /// Returns null when no stereotype is found; otherwise it returns an identifier from the
        /// stereotype's runtime type and EntityManager id.
        /// </summary>
        private EntityIdentifier GetAssociatedStereoTypeIdentifier(StereoTypeBehaviourRevision entity, RevisionExportContext context)
        {
            var stereoTypeRevision = entity.GetStereoType(context.RevisionExportCache);

            if (stereoTypeRevision == null)
            {
                return null;
            }

            return new EntityIdentifier(stereoTypeRevision.GetType(), EntityManager.GetIdentifier(stereoTypeRevision, context));
        }		

        public override string GetCuid(StereoTypeBehaviourRevision entity, RevisionExportContext context)
        {
            return XmlConvert.ToString(entity.Cuid);    
        }	

		public override object GetEntityIdentifier(StereoTypeBehaviourRevision entity, RevisionExportContext context)
        {
            // StereoTypeBehaviourId is the key that GetXmiId also uses.
            return entity.StereoTypeBehaviourId;
        }		

		public override string GetXmiId(StereoTypeBehaviourRevision entity, RevisionExportContext context)
        {
            // The name comes from the RevisionedEntityTypeAttribute on the revision class. For
            // example, an EntityType named StereoTypeBehaviour and an id of 5 give
            // StereoTypeBehaviour_5.
            var revisionEntityInfo = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            return string.Format("{0}_{1}", revisionEntityInfo.EntityType.Name, GetEntityIdentifier(entity, context));
        }		

        public override void WriteTypeAttribute(StereoTypeBehaviourRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
        {
            var revisionEntityInfo = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Writes xmi:type in the XMI namespace, as a qualified name resolved for
            // context.EntitiesNamespace.
            xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
            xmlWriter.WriteQualifiedName(revisionEntityInfo.EntityType.Name, context.EntitiesNamespace);
            xmlWriter.WriteEndAttribute();
        }

        public override StereoTypeBehaviourRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
			// The base loads the entity, and the export's revision point is then set on it before
			// it is returned.
			var entity = base.GetEntity(entityIdentifier, context);
			entity.ContextRevisionPointId = context.ContextRevisionPointId;

			return entity;
        }
	}
}
