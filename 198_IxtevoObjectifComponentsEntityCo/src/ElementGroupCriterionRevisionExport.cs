/*
 * Exports a single element group criterion revision to XMI, writing only a stereotype reference
 * attribute and its identity values, with no value attributes, file streams or child elements. The
 * work is split between marking and writing, which share the context. MarkDependencies queues the
 * criterion's parent element group and its stereotype through their own exporters and records the
 * criterion as a child of the group. The write methods then emit the stereotype's XMI id.
 * GetEntity stamps the context's revision point on each loaded revision, and GetXmiId and
 * WriteTypeAttribute both use the revisioned entity type name rather than the revision class.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	using System;
	using System.Xml;
	using System.Linq;
	using System.Xml.Serialization;
	using Ixtevo.RiaFramework.RiaDiagramEnums;
	
	using log4net;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport;

	public class ElementGroupCriterionRevisionExport : EntityRevisionExportBase<ElementGroupCriterionRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(ElementGroupCriterionRevision entity, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void WriteXmiReferenceAttributes(ElementGroupCriterionRevision entity, XmlWriter writer, RevisionExportContext context)
		{
            // General attributes.
            writer.WriteAttributeString("StereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(entity.GetStereoType(context.RevisionExportCache), context));
        }

		public override void WriteFileStreamReferences(ElementGroupCriterionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void WriteFileStreams(ElementGroupCriterionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void WriteXmiObjectElements(ElementGroupCriterionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void MarkDependencies(ElementGroupCriterionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var parentEntityIdentifier = GetParentElementGroupIdentifier(entity, context);

			// Flags the criterion as owned. The group is then marked for export through the
			// exporter chosen from the group's runtime type, and the criterion is registered under
			// the group's ElementGroupCriteria collection.
			entityIdentifier.HasParent = true;

			context.GetExporterInstance(parentEntityIdentifier.Type).MarkForExport(parentEntityIdentifier, context);
			AddMarkedChildEntity(parentEntityIdentifier, "ElementGroupCriteria", entityIdentifier, context);

            // The stereotype is marked as well because WriteXmiReferenceAttributes writes its XMI
            // id, so the referenced element is queued in the same export.
            var stereoTypeEntityIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
            context.GetExporterInstance(stereoTypeEntityIdentifier.Type).MarkForExport(stereoTypeEntityIdentifier, context);

        }

		public override void MarkChildren(ElementGroupCriterionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
		}

		public override string GetUuid(ElementGroupCriterionRevision entity, RevisionExportContext context)
		{
			// XmlConvert gives the culture-independent XML text form of the value; GetOuid and
			// GetCuid do the same for their identifiers.
			return XmlConvert.ToString(entity.Uuid);
		}

        /// <summary>
        /// Builds the parent identifier from the group's runtime type and the identifier
        /// EntityManager gives it within this context, and returns null when the cache yields no
        /// element group.
        /// </summary>
        private static EntityIdentifier GetParentElementGroupIdentifier(ElementGroupCriterionRevision entity, RevisionExportContext context)
		{
			var parent = entity.GetElementGroup(context.RevisionExportCache);

			if (parent != null)
			{
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }

			return null;
		}

		public override string GetOuid(ElementGroupCriterionRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

        /// <summary>
        /// Gets the Identifier from stereoType of given entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="context">The context.</param>
        private EntityIdentifier GetAssociatedStereoTypeIdentifier(ElementGroupCriterionRevision entity, RevisionExportContext context)
        {
            // Follows the same pattern as the parent lookup: the stereotype's runtime type later
            // picks its exporter, and null comes back when no stereotype is found.
            IStereoTypeRevision stereoType = entity.GetStereoType(context.RevisionExportCache);
            if (stereoType != null)
            {
                return new EntityIdentifier(stereoType.GetType(), EntityManager.GetIdentifier(stereoType, context));
            }
            return null;
        }

        public override string GetCuid(ElementGroupCriterionRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override object GetEntityIdentifier(ElementGroupCriterionRevision entity, RevisionExportContext context)
		{
			// The criterion's own id is the value that GetXmiId appends after the entity type
			// name.
			return entity.ElementGroupCriterionId;
		}

		public override string GetXmiId(ElementGroupCriterionRevision entity, RevisionExportContext context)
		{
            // If this entity is a revision, the name of the entity type has to be used
            RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

            // Example: if the attribute names an entity type Criterion and the id is 7, the result
            // is Criterion_7.
            return String.Format("{0}_{1}", attribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(ElementGroupCriterionRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			// If this entity is a revision, the name of the entity type has to be used
			RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// Writes the type attribute in the XMI namespace, with the entity type name qualified
			// by the prefix the writer has in scope for context.EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

        public override ElementGroupCriterionRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
        {
            ElementGroupCriterionRevision criterionRevision = base.GetEntity(entityIdentifier, context);
            // Every revision this exporter loads carries the revision point of the current export
            // before it is returned.
            criterionRevision.ContextRevisionPointId = context.ContextRevisionPointId;
            return criterionRevision;
        }
    }
}
