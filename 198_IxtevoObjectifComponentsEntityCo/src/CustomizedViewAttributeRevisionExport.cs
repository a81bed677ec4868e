/*
 * Serializes one customized view attribute revision into XMI and adds the entities it depends on
 * to the same export. Scalar values are written as XML attributes, and some of them are gated by
 * ExportProperty on the shared context. Links to the stereotype property type and to the view type
 * path are written as XMI ids that come from those types' own exporters. MarkDependencies marks
 * the owning customized view type and both linked entities for export, and records this entity as
 * a child of its owner. Every lookup of a related entity goes through context.RevisionExportCache.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class CustomizedViewAttributeRevisionExport : EntityRevisionExportBase<CustomizedViewAttributeRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(CustomizedViewAttributeRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			writer.WriteAttributeString("DisplayName", entity.DisplayName);
			// This attribute is written only when the context allows the property and the value is
			// non-null, so a null value produces no attribute at all rather than an empty one.
			if (ExportProperty("AttributeUuid", context))
			{
				if (entity.AttributeUuid != null)
				{
					writer.WriteAttributeString("AttributeUuid", XmlConvert.ToString(entity.AttributeUuid.Value));
				}
			}
			writer.WriteAttributeString("CustomizedAttributeUuid", XmlConvert.ToString(entity.CustomizedAttributeUuid));
			// Enum values go through the context's XmlEnumConvert, so the text in the file follows
			// that converter's mapping.
			writer.WriteAttributeString("AttributeKind", context.XmlEnumConvert.ToString(entity.AttributeKind));
			writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
			if (ExportProperty("SortIndex", context))
			{
				if (entity.SortIndex != null)
				{
					writer.WriteAttributeString("SortIndex", XmlConvert.ToString(entity.SortIndex.Value));
				}
			}
			writer.WriteAttributeString("SortOrder", context.XmlEnumConvert.ToString(entity.SortOrder));
			writer.WriteAttributeString("DateTimeFormat", context.XmlEnumConvert.ToString(entity.DateTimeFormat));
			// This uses the same gate as AttributeUuid and SortIndex, folded into one condition;
			// an empty string passes the null check and is still written.
			if (ExportProperty("CalculatedPropertyFullTypeName", context) && entity.CalculatedPropertyFullTypeName != null)
			{
				writer.WriteAttributeString("CalculatedPropertyFullTypeName", entity.CalculatedPropertyFullTypeName);
			}
			writer.WriteAttributeString("IsHidden", XmlConvert.ToString(entity.IsHidden));
		}

		/// <summary>
		/// Each reference is written as the XMI id that the target type's exporter on the context
		/// returns, and the attribute is omitted when the cache finds no target.
		/// </summary>
		public override void WriteXmiReferenceAttributes(CustomizedViewAttributeRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			var stereoTypePropertyType = entity.GetStereoTypePropertyType(context.RevisionExportCache);
			if (stereoTypePropertyType != null)
			{
				writer.WriteAttributeString("StereoTypePropertyType", context.IPropertyTypeRevisionExportInstance.GetXmiId(stereoTypePropertyType, context));
			}
			var customizedViewTypePath = entity.GetCustomizedViewTypePath(context.RevisionExportCache);
			if (customizedViewTypePath != null)
			{
				writer.WriteAttributeString("CustomizedViewTypePath", context.CustomizedViewTypePathRevisionExportInstance.GetXmiId(customizedViewTypePath, context));
			}
		}

		/// <summary>
		/// This entity type has no file streams or nested object elements, so these overrides write
		/// nothing.
		/// </summary>
		public override void WriteFileStreamReferences(CustomizedViewAttributeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void WriteFileStreams(CustomizedViewAttributeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void WriteXmiObjectElements(CustomizedViewAttributeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void MarkDependencies(CustomizedViewAttributeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// HasParent is set and the parent is marked so that this attribute is exported under
			// its customized view type; AddMarkedChildEntity then records it in the parent's
			// CustomizedViewAttributes collection.
			EntityIdentifier parentIdentifier = GetParentCustomizedViewTypeIdentifier(entity, context);
			entityIdentifier.HasParent = true;
			context.GetExporterInstance(parentIdentifier.Type).MarkForExport(parentIdentifier, context);
			AddMarkedChildEntity(parentIdentifier, "CustomizedViewAttributes", entityIdentifier, context);
			// Both linked entities are optional, and each is marked through its own exporter only
			// when the cache resolves it.
			var stereoTypePropertyTypeIdentifier = GetAssociatedStereoTypePropertyTypeIdentifier(entity, context);
			if (stereoTypePropertyTypeIdentifier != null)
			{
				context.GetExporterInstance(stereoTypePropertyTypeIdentifier.Type).MarkForExport(stereoTypePropertyTypeIdentifier, context);
			}
			var customizedViewTypePathIdentifier = GetAssociatedCustomizedViewTypePathIdentifier(entity, context);
			if (customizedViewTypePathIdentifier != null)
			{
				context.GetExporterInstance(customizedViewTypePathIdentifier.Type).MarkForExport(customizedViewTypePathIdentifier, context);
			}
		}

		/// <summary>
		/// There are no children to mark; this entity is itself registered as a child of its view
		/// type in MarkDependencies.
		/// </summary>
		public override void MarkChildren(CustomizedViewAttributeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
		}

		public override string GetUuid(CustomizedViewAttributeRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(CustomizedViewAttributeRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override string GetCuid(CustomizedViewAttributeRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override object GetEntityIdentifier(CustomizedViewAttributeRevision entity, RevisionExportContext context)
		{
			return entity.CustomizedViewAttributeId;
		}

		/// <summary>
		/// The id joins the entity type name from RevisionedEntityTypeAttribute with the
		/// identifier, so a type named X with identifier 42 gives "X_42".
		/// </summary>
		public override string GetXmiId(CustomizedViewAttributeRevision entity, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", attribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Resolves the owning view type through the export cache and pairs its runtime type with
		/// its EntityManager identifier; returns null when there is no owner.
		/// </summary>
		private static EntityIdentifier GetParentCustomizedViewTypeIdentifier(CustomizedViewAttributeRevision entity, RevisionExportContext context)
		{
			var customizedViewTypeRevision = entity.GetCustomizedViewType(context.RevisionExportCache);
			if (customizedViewTypeRevision != null)
			{
				return new EntityIdentifier(customizedViewTypeRevision.GetType(), EntityManager.GetIdentifier(customizedViewTypeRevision, context));
			}
			return null;
		}

		/// <summary>
		/// Writes xmi:type in the XMI namespace, using WriteQualifiedName to emit the entity type
		/// name with the writer's prefix for context.EntitiesNamespace.
		/// </summary>
		public override void WriteTypeAttribute(CustomizedViewAttributeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override CustomizedViewAttributeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Stamps the loaded revision with the export's revision point before returning it, so
			// each caller receives the entity already tied to that point.
			var entity = base.GetEntity(entityIdentifier, context);
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}

		/// <summary>
		/// Follows the same pattern as the parent lookup, for the optional stereotype property
		/// type; a null result means there is nothing to mark.
		/// </summary>
		private EntityIdentifier GetAssociatedStereoTypePropertyTypeIdentifier(CustomizedViewAttributeRevision entity, RevisionExportContext context)
		{
			var stereoTypePropertyType = entity.GetStereoTypePropertyType(context.RevisionExportCache);
			if (stereoTypePropertyType == null)
				return null;
			return new EntityIdentifier(stereoTypePropertyType.GetType(), EntityManager.GetIdentifier(stereoTypePropertyType, context));
		}

		/// <summary>
		/// Works like the method above, but for the view type path, and returns null when the
		/// entity has none.
		/// </summary>
		private EntityIdentifier GetAssociatedCustomizedViewTypePathIdentifier(CustomizedViewAttributeRevision entity, RevisionExportContext context)
		{
			var customizedViewTypePath = entity.GetCustomizedViewTypePath(context.RevisionExportCache);
			if (customizedViewTypePath == null)
				return null;
			return new EntityIdentifier(customizedViewTypePath.GetType(), EntityManager.GetIdentifier(customizedViewTypePath, context));
		}
	}
}
