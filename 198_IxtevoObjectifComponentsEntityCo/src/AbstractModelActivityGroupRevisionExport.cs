/*
 * Exports revisions of an activity-group entity to XMI by handing the value, reference,
 * file-stream, object-element, marking and uid steps to the element exporter held by the export
 * context. Each call passes the same entity, writer and context through unchanged. Only four steps
 * are computed here: the entity identifier, the XMI id, the xmi:type attribute and the loading of
 * the entity. The XMI id joins the entity type recorded on the revision class with the group id.
 * Entities loaded through GetEntity are stamped with the context's revision point before being
 * returned.
 */
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Export of revisions of class AbstractModelActivityGroup
	/// </summary>
	public class AbstractModelActivityGroupRevisionExport : EntityRevisionExportBase<AbstractModelActivityGroupRevision, RevisionExportContext>
	{
		/// <inheritdoc />
		public override void WriteXmiValueAttributes(AbstractModelActivityGroupRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The group revision is handed straight to the element exporter, so every value
			// attribute comes from there and this type adds none of its own.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		/// <inheritdoc />
		public override void WriteXmiReferenceAttributes(AbstractModelActivityGroupRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		/// <inheritdoc />
		public override void WriteFileStreamReferences(AbstractModelActivityGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			// File-stream references and the streams themselves are both delegated, so both halves
			// of the stream output come from the same exporter.
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <inheritdoc />
		public override void WriteFileStreams(AbstractModelActivityGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <inheritdoc />
		public override void WriteXmiObjectElements(AbstractModelActivityGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <inheritdoc />
		public override void MarkDependencies(AbstractModelActivityGroupRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Dependency and child marking are delegated too, so exporting a group marks exactly
			// what the element exporter marks for it.
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		/// <inheritdoc />
		public override void MarkChildren(AbstractModelActivityGroupRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <inheritdoc />
		public override string GetUuid(AbstractModelActivityGroupRevision entity, RevisionExportContext context)
		{
			// The three uid strings are taken from the element exporter rather than read from the
			// group revision's own fields.
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		/// <inheritdoc />
		public override string GetOuid(AbstractModelActivityGroupRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		/// <inheritdoc />
		public override string GetCuid(AbstractModelActivityGroupRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <inheritdoc />
		public override object GetEntityIdentifier(AbstractModelActivityGroupRevision entity, RevisionExportContext context)
		{
			// The raw group id is returned as object, and GetXmiId formats it with string.Format,
			// so changing its type changes the text of every XMI id for groups.
			return entity.AbstractModelActivityGroupId;
		}

		/// <inheritdoc />
		public override string GetXmiId(AbstractModelActivityGroupRevision entity, RevisionExportContext context)
		{
			// The type name comes from the attribute on the runtime revision type, not from the
			// compile-time generic parameter.
			var revisionedTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// Produces TypeName_Id; for example, an attribute entity type named Foo and an id of
			// 42 give Foo_42.
			return string.Format(
				"{0}_{1}",
				revisionedTypeAttribute.EntityType.Name,
				GetEntityIdentifier(entity, context));
		}

		/// <inheritdoc />
		public override void WriteTypeAttribute(AbstractModelActivityGroupRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var revisionedTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// The attribute is opened in the XMI namespace, and its value is written as
			// prefix:name using the prefix bound to EntitiesNamespace in the writer's scope;
			// start, value and end must stay in this order.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(
				revisionedTypeAttribute.EntityType.Name,
				context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override AbstractModelActivityGroupRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			AbstractModelActivityGroupRevision entity =  base.GetEntity(entityIdentifier, context);
			// The loaded entity is stamped with the context's revision point id before the caller
			// receives it.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			
			return entity;
		}
	}
}
