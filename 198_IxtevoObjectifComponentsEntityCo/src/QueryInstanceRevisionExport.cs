/*
 * Exports a query instance revision to XMI. Every shared element part is first delegated to
 * context.IElementRevisionExportInstance, and then the query-specific attributes, references and
 * context elements are added. MarkDependencies flags the query type and an optional to-create
 * target for export. MarkChildren flags each context element and records it under the role
 * "ContextElements". WriteXmiObjectElements later reads those recorded children back under the
 * same role, so MarkChildren must run for an identifier before its elements can be written.
 * Identity comes from QueryInstanceId, and the XMI id joins the revisioned entity type name with
 * that value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Exporter for QueryInstanceRevision; shared element behaviour comes from the element exporter
	/// held on the context rather than from inheritance.
	/// </summary>
	public class QueryInstanceRevisionExport : EntityRevisionExportBase<QueryInstanceRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(QueryInstanceRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Shared element attributes are written first, so they come before the query-specific
			// attributes below.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// Written without an ExportProperty check or a null check, unlike the optional string
			// properties further down.
			writer.WriteAttributeString("WhereConditions", entity.WhereConditions);
			// The enum goes through the context's XmlEnumConvert rather than a plain ToString, so
			// its text follows whatever mapping that converter applies.
			writer.WriteAttributeString("ExecutionKind", context.XmlEnumConvert.ToString(entity.ExecutionKind));

			// Optional properties follow one rule: the attribute appears only when ExportProperty
			// allows that name and the value is non-null, so a missing attribute can mean either
			// case.
			if (ExportProperty("ContextMenuConfiguration", context) && entity.ContextMenuConfiguration != null)
			{
				writer.WriteAttributeString("ContextMenuConfiguration", entity.ContextMenuConfiguration);
			}

			if (ExportProperty("Icon", context) && entity.Icon != null)
			{
				// The byte array is Base64-encoded because an attribute holds text; for example,
				// bytes 1, 2, 3 become "AQID".
				writer.WriteAttributeString("Icon", Convert.ToBase64String(entity.Icon));
			}

			if (ExportProperty("ToCreateEntityType", context) && entity.ToCreateEntityType != null)
			{
				writer.WriteAttributeString("ToCreateEntityType", entity.ToCreateEntityType);
			}

			if (ExportProperty("ToCreateEntityStereotype", context) && entity.ToCreateEntityStereotype != null)
			{
				writer.WriteAttributeString("ToCreateEntityStereotype", entity.ToCreateEntityStereotype);
			}

			// Plain booleans are always written, as XmlConvert text "true" or "false".
			writer.WriteAttributeString("ShowToCreateEntityRow", XmlConvert.ToString(entity.ShowToCreateEntityRow));

			if (ExportProperty("ToCreateEntityDefaultValues", context) && entity.ToCreateEntityDefaultValues != null)
			{
				writer.WriteAttributeString("ToCreateEntityDefaultValues", entity.ToCreateEntityDefaultValues);
			}

			writer.WriteAttributeString("ShowMultiLineRTF", XmlConvert.ToString(entity.ShowMultiLineRTF));

			if (ExportProperty("ContextWhereConditions", context) && entity.ContextWhereConditions != null)
			{
				writer.WriteAttributeString("ContextWhereConditions", entity.ContextWhereConditions);
			}

			writer.WriteAttributeString("ShowRowNumbers", XmlConvert.ToString(entity.ShowRowNumbers));

			// For the nullable settings, the property must be allowed and must also hold a value;
			// for example, a GridPagingDefaultSize of 50 is written as "50" and a null is omitted.
			if (ExportProperty("GridPagingIsEnabled", context))
			{
				if (entity.GridPagingIsEnabled != null)
				{
					writer.WriteAttributeString("GridPagingIsEnabled", XmlConvert.ToString(entity.GridPagingIsEnabled.Value));
				}
			}

			if (ExportProperty("GridPagingDefaultSize", context))
			{
				if (entity.GridPagingDefaultSize != null)
				{
					writer.WriteAttributeString("GridPagingDefaultSize", XmlConvert.ToString(entity.GridPagingDefaultSize.Value));
				}
			}

			writer.WriteAttributeString("ShowRTFAsPlainText", XmlConvert.ToString(entity.ShowRTFAsPlainText));
		}

		public override void WriteXmiReferenceAttributes(QueryInstanceRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

			// The query type reference is always written, as the XMI id produced by the query type
			// exporter for the revision found through RevisionExportCache.
			writer.WriteAttributeString("QueryType", context.QueryTypeRevisionExportInstance.GetXmiId(entity.GetQueryType(context.RevisionExportCache), context));
			IElementRevision iElementRevisionToCreateEntityTarget = entity.GetToCreateEntityTarget(context.RevisionExportCache);
			// The to-create target is an optional reference, written only when the cache resolves
			// one.
			if (iElementRevisionToCreateEntityTarget != null)
			{
				writer.WriteAttributeString("ToCreateEntityTarget", context.IElementRevisionExportInstance.GetXmiId(iElementRevisionToCreateEntityTarget, context));
			}
		}

		/// <summary>
		/// Only the shared element file stream references are written; there are none specific to
		/// queries.
		/// </summary>
		public override void WriteFileStreamReferences(QueryInstanceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(QueryInstanceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(QueryInstanceRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

			// Children come from the list that MarkChildren built under "ContextElements"; each
			// one is written by the exporter for its runtime type, using that same role name.
			foreach (EntityIdentifier childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ContextElements", context))
			{
				context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ContextElements", writer, context);
			}
		}

		public override void MarkDependencies(QueryInstanceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

			// The query type is marked as a dependency so that the QueryType reference written in
			// WriteXmiReferenceAttributes has a matching exported entity.
			EntityIdentifier queryTypeIdentifier = GetAssociatedQueryTypeIdentifier(entity, context);
			context.GetExporterInstance(queryTypeIdentifier.Type).MarkForExport(queryTypeIdentifier, context);

			EntityIdentifier iElementRevisionToCreateEntityTargetIdentifier = GetAssociatedToCreateEntityTargetIdentifier(entity, context);
			// A null identifier means there is no target, so nothing is marked.
			if (iElementRevisionToCreateEntityTargetIdentifier != null)
			{
				context.GetExporterInstance(iElementRevisionToCreateEntityTargetIdentifier.Type).MarkForExport(iElementRevisionToCreateEntityTargetIdentifier, context);
			}
		}

		public override void MarkChildren(QueryInstanceRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);

			foreach (EntityIdentifier childIdentifier in GetChildContextElementsIdentifiers(entity, context))
			{
				// Each context element is marked together with its own children, then recorded
				// under this entity so WriteXmiObjectElements writes it nested here.
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "ContextElements", childIdentifier, context);
			}
		}

		public override String GetUuid(QueryInstanceRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override String GetOuid(QueryInstanceRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override String GetCuid(QueryInstanceRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		public override Object GetEntityIdentifier(QueryInstanceRevision entity, RevisionExportContext context)
		{
			// This value is the identity used by GetXmiId below.
			return entity.QueryInstanceId;
		}

		public override String GetXmiId(QueryInstanceRevision entity, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute revisionedTypeAttribute =	RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// For an entity type named QueryInstance and an id of 42, the result is
			// "QueryInstance_42"; the type comes from the RevisionedEntityTypeAttribute on the
			// runtime type.
			return string.Format("{0}_{1}", revisionedTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(QueryInstanceRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute revisionedTypeAttribute =	RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// Writes the XMI type attribute; its value is a qualified name whose prefix the writer
			// resolves from the entities namespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedTypeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override QueryInstanceRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			QueryInstanceRevision entity = base.GetEntity(entityIdentifier, context);

			// The loaded entity is changed in place so that it carries the revision point id of
			// this export context.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;

			return entity;
		}

		private EntityIdentifier GetAssociatedQueryTypeIdentifier(QueryInstanceRevision entity, RevisionExportContext context)
		{
			QueryTypeRevision queryTypeRevision = entity.GetQueryType(context.RevisionExportCache);
			if (queryTypeRevision != null)
			{
				return new EntityIdentifier(queryTypeRevision.GetType(), EntityManager.GetIdentifier(queryTypeRevision, context));
			}
			return null;
		}

		private IEnumerable<EntityIdentifier> GetChildContextElementsIdentifiers(QueryInstanceRevision entity, RevisionExportContext context)
		{
			// The selector accepts every element, so the filter below keeps all context elements.
			Func<QueryInstanceContextElementRevision, bool> selector = delegate(QueryInstanceContextElementRevision childEntityInstance)
			{
				return true;
			};

			// Results are copied into a collection, so the cache is queried once, when the method
			// is called.
			Collection<EntityIdentifier> childIdentifiers = new Collection<EntityIdentifier>();
			foreach (QueryInstanceContextElementRevision childEntityInstance2 in (from selectorEntityInstance in entity.GetContextElements(context.RevisionExportCache)
				where selector(selectorEntityInstance)
				select selectorEntityInstance))
			{
				// The runtime type is used so that GetExporterInstance later selects the exporter
				// for the actual subtype.
				EntityIdentifier childIdentifier = new EntityIdentifier(childEntityInstance2.GetType(), EntityManager.GetIdentifier(childEntityInstance2, context));
				childIdentifiers.Add(childIdentifier);
			}
			return childIdentifiers;
		}

		/// <summary>
		/// Returns null when the entity has no to-create target, matching the pattern of the query
		/// type helper.
		/// </summary>
		private EntityIdentifier GetAssociatedToCreateEntityTargetIdentifier(QueryInstanceRevision entity, RevisionExportContext context)
		{
			IElementRevision iElementRevisionToCreateEntityTarget = entity.GetToCreateEntityTarget(context.RevisionExportCache);
			if (iElementRevisionToCreateEntityTarget != null)
			{
				return new EntityIdentifier(iElementRevisionToCreateEntityTarget.GetType(), EntityManager.GetIdentifier(iElementRevisionToCreateEntityTarget, context));
			}
			return null;
		}
	}
}
