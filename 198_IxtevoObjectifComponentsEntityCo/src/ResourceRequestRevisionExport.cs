/*
 * Writes a resource request revision into an XMI export. Plain fields become XML attributes, and
 * the creating user and resource pool become XMI id references. Nearly every override first hands
 * the entity to the element revision exporter held in the context, which writes the shared element
 * data, and then adds request-specific output. MarkDependencies queues the same user and pool that
 * WriteXmiReferenceAttributes refers to. Each element's XMI id joins the revisioned entity type
 * name with ResourceRequestId.
 */
using System;
using System.Xml;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class ResourceRequestRevisionExport : EntityRevisionExportBase<ResourceRequestRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(ResourceRequestRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The shared element attributes are written before the request-specific ones.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// Optional properties are written only when ExportProperty allows them for this
			// context and the value is non-null. A null value produces no attribute at all, not an
			// empty one.
			if (ExportProperty("CreationDate", context) && (entity.CreationDate != null))
			{
				writer.WriteAttributeString("CreationDate", entity.CreationDate);
			}

			if (ExportProperty("RequestDescription", context) && (entity.RequestDescription != null))
			{
				writer.WriteAttributeString("RequestDescription", entity.RequestDescription);
			}

			if (ExportProperty("DateFrom", context))
			{
				if (entity.DateFrom.HasValue)
				{
					// The value is converted to UTC and formatted by XmlConvert in Utc mode, with
					// a trailing Z. For example, a local 10:00 on a UTC+2 machine is written as
					// 08:00:00Z. A value of Unspecified kind is treated as local by
					// ToUniversalTime.
					writer.WriteAttributeString("DateFrom", XmlConvert.ToString(((DateTime)entity.DateFrom).ToUniversalTime(), XmlDateTimeSerializationMode.Utc));
				}
			}

			if (ExportProperty("DateTo", context))
			{
				if (entity.DateTo.HasValue)
				{
					writer.WriteAttributeString("DateTo", XmlConvert.ToString(((DateTime)entity.DateTo).ToUniversalTime(), XmlDateTimeSerializationMode.Utc));
				}
			}

			// WorkTime, ConfirmedWorkingTime and Probability are not gated by ExportProperty and
			// are always written. XmlConvert gives culture-invariant text.
			writer.WriteAttributeString("WorkTime", XmlConvert.ToString(entity.WorkTime));

			if (ExportProperty("Parameter", context) && (entity.Parameter != null))
			{
				writer.WriteAttributeString("Parameter", entity.Parameter);
			}

			writer.WriteAttributeString("ConfirmedWorkingTime", XmlConvert.ToString(entity.ConfirmedWorkingTime));

			writer.WriteAttributeString("Probability", XmlConvert.ToString(entity.Probability));

		}

		public override void WriteXmiReferenceAttributes(ResourceRequestRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

			// The creating user is optional. The attribute is omitted when the export cache
			// resolves no user.
			UserRevision scopeConnectedToEntity = entity.GetCreatingUser(context.RevisionExportCache);
			if (scopeConnectedToEntity != null)
				writer.WriteAttributeString("CreatingUser", context.UserRevisionExportInstance.GetXmiId(scopeConnectedToEntity, context));

			// Unlike CreatingUser, the ResourcePool reference is always written.
			writer.WriteAttributeString("ResourcePool", context.ResourcePoolRevisionExportInstance.GetXmiId(entity.GetResourcePool(context.RevisionExportCache), context));
		}

		/// <summary>
		/// File streams, object elements and children come only from the shared element exporter. A
		/// resource request adds nothing of its own to them.
		/// </summary>
		public override void WriteFileStreamReferences(ResourceRequestRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(ResourceRequestRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(ResourceRequestRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(ResourceRequestRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

			// Each related entity is marked through the exporter matched to its identifier's
			// runtime Type. The creating user is marked only when present, and the resource pool
			// is always marked.
			EntityIdentifier scopeConnectedToEntity = GetAssociatedCreatingUserIdentifier(entity, context);
			if (scopeConnectedToEntity != null)
				context.GetExporterInstance(scopeConnectedToEntity.Type).MarkForExport(scopeConnectedToEntity, context);

			EntityIdentifier entityResourcePoolIdentifier = GetAssociatedResourcePoolIdentifier(entity, context);
			context.GetExporterInstance(entityResourcePoolIdentifier.Type).MarkForExport(entityResourcePoolIdentifier, context);
		}

		public override void MarkChildren(ResourceRequestRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <summary>
		/// The Uuid, Ouid and Cuid are all taken from the shared element exporter.
		/// </summary>
		public override string GetUuid(ResourceRequestRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(ResourceRequestRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(ResourceRequestRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// The raw ResourceRequestId also forms the numeric part of the XMI id.
		/// </summary>
		public override object GetEntityIdentifier(ResourceRequestRevision entity, RevisionExportContext context)
		{
			return entity.ResourceRequestId;
		}

		public override string GetXmiId(ResourceRequestRevision entity, RevisionExportContext context)
		{
			// The name comes from the revisioned-entity attribute, not from the revision class.
			// For example, an EntityType named ResourceRequest with id 42 gives
			// "ResourceRequest_42".
			var entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return String.Format("{0}_{1}", entityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(ResourceRequestRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Writes an xmi:type attribute in the OMG XMI namespace. Its value is a qualified name
			// in EntitiesNamespace, and the writer chooses or declares the prefixes.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(entityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Returns an identifier built from the Project's runtime type and its EntityManager id, or
		/// null when the request has no project.
		/// </summary>
		private static EntityIdentifier GetParentProjectIdentifier(
			ResourceRequestRevision entity,
			RevisionExportContext context)
		{
			ProjectRevision parent = entity.Project;
			if (parent != null)
				return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));

			return null;
		}

		public override ResourceRequestRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			ResourceRequestRevision result = base.GetEntity(entityIdentifier, context);
			// Every entity fetched through this exporter carries the revision point of the current
			// export context.
			result.ContextRevisionPointId = context.ContextRevisionPointId;
			return result;
		}

		/// <summary>
		/// Builds the identifier from the user's runtime type and its EntityManager id. Returns
		/// null when the cache yields no creating user.
		/// </summary>
		private EntityIdentifier GetAssociatedCreatingUserIdentifier(ResourceRequestRevision entity, RevisionExportContext context)
		{
			UserRevision scopeConnectedToEntity = entity.GetCreatingUser(context.RevisionExportCache);
			return scopeConnectedToEntity == null ? null : new EntityIdentifier(scopeConnectedToEntity.GetType(), EntityManager.GetIdentifier(scopeConnectedToEntity, context));
		}

		/// <summary>
		/// Works the same way for the resource pool, returning null when none is found.
		/// </summary>
		private EntityIdentifier GetAssociatedResourcePoolIdentifier(ResourceRequestRevision entity, RevisionExportContext context)
		{
			ResourcePoolRevision scopeConnectedToEntity = entity.GetResourcePool(context.RevisionExportCache);
			return scopeConnectedToEntity == null ? null : new EntityIdentifier(scopeConnectedToEntity.GetType(), EntityManager.GetIdentifier(scopeConnectedToEntity, context));
		}
	}
}
