/*
 * Exports revisions of an element-position entity to XMI. Its only value attribute is Position,
 * and its uids come from the entity's own fields. Reference, file-stream, object-element and child
 * output are all empty. The work lies in dependency marking: the position finds the element it
 * belongs to, marks that element for export through the exporter for its runtime type, and
 * registers itself as a child of it. XMI ids and xmi:type use the entity type from
 * RevisionedEntityTypeAttribute plus the position id.
 */
using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Export of revisions of class ElementPosition
	/// </summary>
	public class ElementPositionRevisionExport : EntityRevisionExportBase<ElementPositionRevision, RevisionExportContext>
	{
		/// <inheritdoc />
		public override void WriteXmiValueAttributes(ElementPositionRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// XmlConvert.ToString writes culture-invariant XML Schema text, so the attribute does
			// not depend on the current culture.
			writer.WriteAttributeString(
				"Position",
				XmlConvert.ToString(entity.Position));
		}

		/// <inheritdoc />
		public override void WriteXmiReferenceAttributes(ElementPositionRevision entity, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <inheritdoc />
		public override void WriteFileStreamReferences(ElementPositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <inheritdoc />
		public override void WriteFileStreams(ElementPositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <inheritdoc />
		public override void WriteXmiObjectElements(ElementPositionRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <inheritdoc />
		public override void MarkDependencies(ElementPositionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// The parent identifier is built from the element's runtime type and its id as
			// returned by EntityManager.GetIdentifier; the element is looked up through the export
			// cache.
			EntityIdentifier parentElementIdentifier = GetParentElementIdentifier(entity, context);
			// The incoming identifier is flagged as having a parent before the parent is marked
			// and linked.
			entityIdentifier.HasParent = true;

			// The exporter is picked by the parent's type, so the element is marked by whichever
			// exporter handles that type.
			context.GetExporterInstance(parentElementIdentifier.Type).MarkForExport(parentElementIdentifier, context);
			// This position is recorded against the parent under the name ElementPosition;
			// MarkChildren here is empty, so this is the only link the position adds.
			AddMarkedChildEntity(parentElementIdentifier, "ElementPosition", entityIdentifier, context);
		}

		/// <inheritdoc />
		public override void MarkChildren(ElementPositionRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
		}

		/// <inheritdoc />
		public override string GetUuid(ElementPositionRevision entity, RevisionExportContext context)
		{
			// Unlike the delegating exporters, the uids are converted straight from the position's
			// own Uuid, Ouid and Cuid fields.
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <inheritdoc />
		public override string GetOuid(ElementPositionRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <inheritdoc />
		public override string GetCuid(ElementPositionRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <inheritdoc />
		public override object GetEntityIdentifier(ElementPositionRevision entity, RevisionExportContext context)
		{
			// The position id becomes the second half of the XMI id built below.
			return entity.ElementPositionId;
		}

		/// <inheritdoc />
		public override string GetXmiId(ElementPositionRevision entity, RevisionExportContext context)
		{
			var revisionedTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// For an attribute entity type named Foo and a position id of 3, this yields Foo_3.
			return string.Format(
				"{0}_{1}",
				revisionedTypeAttribute.EntityType.Name,
				GetEntityIdentifier(entity, context));
		}

		/// <inheritdoc />
		public override void WriteTypeAttribute(ElementPositionRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var revisionedTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// The value is written as a qualified name resolved against EntitiesNamespace, inside
			// an attribute in the XMI namespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(
				revisionedTypeAttribute.EntityType.Name,
				context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Returns null when the cache yields no element for this position.
		/// </summary>
		private static EntityIdentifier GetParentElementIdentifier(ElementPositionRevision entity, RevisionExportContext context)
		{
			var element = entity.GetElement(context.RevisionExportCache);
			if (element != null)
				return new EntityIdentifier(element.GetType(), EntityManager.GetIdentifier(element, context));
			return null;
		}

		public override ElementPositionRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			ElementPositionRevision entity =  base.GetEntity(entityIdentifier, context);
			// The loaded entity is stamped with the context's revision point id before it is
			// returned.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			
			return entity;
		}
	}
}
