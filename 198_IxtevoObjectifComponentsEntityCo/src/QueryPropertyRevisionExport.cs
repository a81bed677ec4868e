/*
 * Exports a revision of a query property as an XMI element, building on the shared element
 * exporter held in the context. It adds its own value attributes, and it adds reference attributes
 * that point to its query join and query type through their exporters' XMI ids. It also marks that
 * join and type for export as dependencies. Both the reference attributes and the dependency
 * marking look up the related revisions through context.RevisionExportCache, so the joins and
 * types that are referenced are the same ones pulled into the export. Identity, the XMI id, the
 * type attribute and GetEntity follow the same pattern as the other revision exporters.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class QueryPropertyRevisionExport : EntityRevisionExportBase<QueryPropertyRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(QueryPropertyRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Element-level attributes come first. Enum values are turned into text by the
			// context's XmlEnumConvert rather than by Enum.ToString, so their spelling is set by
			// that converter.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("DisplayName", entity.DisplayName);
			writer.WriteAttributeString("PropertyKind", context.XmlEnumConvert.ToString(entity.PropertyKind));
			// SortIndex is written only when the context allows that property and it has a value.
			// For example, 3 is written as "3", while a null SortIndex or a disallowed property
			// leaves the attribute out entirely.
			if (ExportProperty("SortIndex", context))
			{
				if (entity.SortIndex.HasValue)
				{
					writer.WriteAttributeString("SortIndex", XmlConvert.ToString(entity.SortIndex.Value));
				}
			}
			writer.WriteAttributeString("SortOrder", context.XmlEnumConvert.ToString(entity.SortOrder));
			writer.WriteAttributeString("DateTimeFormat", context.XmlEnumConvert.ToString(entity.DateTimeFormat));
			// XmlConvert writes the boolean as lowercase "true" or "false", as XML Schema expects.
			writer.WriteAttributeString("IsHidden", XmlConvert.ToString(entity.IsHidden));
		}

		public override void WriteXmiReferenceAttributes(QueryPropertyRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// A missing join or type is not an error. Its attribute is simply omitted, and the
			// value written is the target exporter's XMI id, such as "TypeName_id".
			QueryJoinRevision queryJoin = entity.GetQueryJoin(context.RevisionExportCache);
			if ((queryJoin != null))
			{
				writer.WriteAttributeString("QueryJoin", context.QueryJoinRevisionExportInstance.GetXmiId(queryJoin, context));
			}
			QueryTypeRevision queryType = entity.GetQueryType(context.RevisionExportCache);
			if ((queryType != null))
			{
				writer.WriteAttributeString("QueryType", context.QueryTypeRevisionExportInstance.GetXmiId(queryType, context));
			}

		}

		public override void WriteFileStreamReferences(QueryPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(QueryPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(QueryPropertyRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(QueryPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Element-level dependencies are marked first. The related join and type are then
			// queued with the exporter chosen by their runtime type, so whichever concrete
			// revision class is returned is exported by its own exporter.
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
			EntityIdentifier associatedQueryJoinIdentifier = GetAssociatedQueryJoinIdentifier(entity, context);
			if (associatedQueryJoinIdentifier != null)
			{
				context.GetExporterInstance(associatedQueryJoinIdentifier.Type).MarkForExport(associatedQueryJoinIdentifier, context);
			}
			EntityIdentifier associatedQueryTypeIdentifier = GetAssociatedQueryTypeIdentifier(entity, context);
			if (associatedQueryTypeIdentifier != null)
			{
				context.GetExporterInstance(associatedQueryTypeIdentifier.Type).MarkForExport(associatedQueryTypeIdentifier, context);
			}

		}

		public override void MarkChildren(QueryPropertyRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(QueryPropertyRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(QueryPropertyRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(QueryPropertyRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// QueryPropertyId is the identity used in GetXmiId and the value that other exporters
		/// embed when they reference this property.
		/// </summary>
		public override object GetEntityIdentifier(QueryPropertyRevision entity, RevisionExportContext context)
		{
			return entity.QueryPropertyId;
		}

		public override string GetXmiId(QueryPropertyRevision entity, RevisionExportContext context)
		{
			// For example, a runtime type whose attribute names entity type Bar, with
			// QueryPropertyId 7, gives "Bar_7".
			RevisionedEntityTypeAttribute revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", revisionedEntityType.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(QueryPropertyRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Emits xmi:type as the entity type name, qualified with the prefix bound to
			// context.EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityType.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		EntityIdentifier GetAssociatedQueryJoinIdentifier(QueryPropertyRevision entity, RevisionExportContext context)
		{
			QueryJoinRevision queryJoin = entity.GetQueryJoin(context.RevisionExportCache);
			// Returns null when the property has no join, which tells MarkDependencies to skip it.
			// Otherwise the identifier pairs the join's runtime type with the id from
			// EntityManager, which is what GetExporterInstance and MarkForExport expect.
			return queryJoin != null ? new EntityIdentifier(queryJoin.GetType(), EntityManager.GetIdentifier(queryJoin, context)) : null;
		}

		public override QueryPropertyRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			QueryPropertyRevision entity = base.GetEntity(entityIdentifier, context);
			// The loaded entity takes the export's revision point before it is returned. The
			// cache-based lookups in this class then run on entities obtained this way.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}

		EntityIdentifier GetAssociatedQueryTypeIdentifier(QueryPropertyRevision entity, RevisionExportContext context)
		{
			QueryTypeRevision queryType = entity.GetQueryType(context.RevisionExportCache);
			// Mirrors the query join lookup: null means there is no query type to mark, and
			// otherwise the identifier is built from the runtime type and the EntityManager id.
			return queryType != null ? new EntityIdentifier(queryType.GetType(), EntityManager.GetIdentifier(queryType, context)) : null;
		}
	}
}
