/*
 * Exports a multi-review revision into XMI by delegating nearly every step to the shared element
 * exporter held in the context. This class adds only the review's own value attributes, its key,
 * the XMI id, the type attribute and the revision point stamp. Marking, reference attributes, file
 * streams, child elements and the three id strings all come from the shared exporter unchanged.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// An export extension for MultiReviewRevision type entities.
	/// </summary>
	public class MultiReviewRevisionExport : EntityRevisionExportBase<MultiReviewRevision, RevisionExportContext>
	{
		#region Write methods

		/// <summary>
		/// Shared element attributes are written first, then the review's own. ReviewKind and
		/// IsNecessary are always written. Content and CumulativeReviewComments are written only
		/// when the context exports that property and the value is non-null, and DueDate only when
		/// it is exported and set. For example, with DueDate exported but null, no DueDate
		/// attribute appears.
		/// </summary>
		public override void WriteXmiValueAttributes(MultiReviewRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			if (ExportProperty("Content", context) && entity.Content != null)
			{
			    writer.WriteAttributeString("Content", entity.Content);
			}
			if (ExportProperty("DueDate", context))
			{
			    // Utc mode writes the date as UTC with a Z suffix, converting a local time to UTC
			    // first.
			    if(entity.DueDate.HasValue)
			        writer.WriteAttributeString("DueDate", XmlConvert.ToString(entity.DueDate.Value, XmlDateTimeSerializationMode.Utc));
			}
			// ReviewKind is converted by the context's enum converter, so its text follows that
			// converter's rules.
			writer.WriteAttributeString("ReviewKind", context.XmlEnumConvert.ToString(entity.ReviewKind));
			writer.WriteAttributeString("IsNecessary", XmlConvert.ToString(entity.IsNecessary));
			if (ExportProperty("CumulativeReviewComments", context) && entity.CumulativeReviewComments != null)
			{
			    writer.WriteAttributeString("CumulativeReviewComments", entity.CumulativeReviewComments);
			}
		}

		public override void WriteXmiReferenceAttributes(MultiReviewRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(MultiReviewRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(MultiReviewRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(MultiReviewRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		#endregion

		#region Mark methods

		/// <summary>
		/// Dependency and child marking for a review are exactly those of the shared element
		/// exporter, so a review adds no relations of its own.
		/// </summary>
		public override void MarkDependencies(MultiReviewRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(MultiReviewRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		#endregion

		public override string GetUuid(MultiReviewRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(MultiReviewRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(MultiReviewRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// The key is MultiReviewId, which GetXmiId places after the entity type name. For example,
		/// a type named X with id 7 gives X_7.
		/// </summary>
		public override object GetEntityIdentifier(MultiReviewRevision entity, RevisionExportContext context)
		{
			return entity.MultiReviewId;
		}
		
		public override string GetXmiId(MultiReviewRevision entity, RevisionExportContext context)
		{
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return String.Format("{0}_{1}", attribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}
		
		/// <summary>
		/// Writes the type attribute in the XMI namespace as a name qualified by the context's
		/// entities namespace.
		/// </summary>
		public override void WriteTypeAttribute(MultiReviewRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Stamps the entity loaded by the base class with the context's revision point id before
		/// returning it.
		/// </summary>
		public override MultiReviewRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var exportedEntity = base.GetEntity(entityIdentifier, context);
			exportedEntity.ContextRevisionPointId = context.ContextRevisionPointId;
			return exportedEntity;
		}
	}
}
