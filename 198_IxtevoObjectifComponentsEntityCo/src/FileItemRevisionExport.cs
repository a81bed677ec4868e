/*
 * Exports a FileItemRevision to XMI as a Position value attribute plus an optional Element
 * reference, and writes no file streams, nested objects or children of its own. While marking, it
 * marks the item's source file for export and records the item under that file's "SourceFileItems"
 * key. SourceFileRevisionExport reads that key back to nest the item inside the source file's XMI
 * element. The associated element is marked too, and GetEntity stamps the context's revision point
 * on every entity it loads.
 */
using System;
using System.Xml;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Exports FileItem entities to XMI.
	/// </summary>
	public class FileItemRevisionExport : EntityRevisionExportBase<FileItemRevision, RevisionExportContext>
	{

		public override void WriteXmiValueAttributes(FileItemRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
		{
			// XmlConvert produces culture-independent text, so the value does not depend on the
			// exporting machine's locale.
			writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
		}

		public override void WriteXmiReferenceAttributes(FileItemRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
		{
			// The reference is optional: when the item has no element, no attribute is written at
			// all. The id comes from the element exporter, so it matches the id on the element's
			// own XMI node.
			IElementRevision element = entity.GetElement(context.RevisionExportCache);
			if (element != null)
			{
				writer.WriteAttributeString("Element", context.IElementRevisionExportInstance.GetXmiId(element, context));
			}

		}

		/// <summary>
		/// File items carry no streams, nested object elements or children here, so this override
		/// and the two below, like MarkChildren, write and mark nothing.
		/// </summary>
		public override void WriteFileStreamReferences(FileItemRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void WriteFileStreams(FileItemRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void WriteXmiObjectElements(FileItemRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void MarkDependencies(FileItemRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Mark "mother" (parent file node) element. Do not use GetParent() to mark the mother!
			var motherIdentifier = GetParentSourceFileIdentifier(entity, context);
			if (motherIdentifier != null)
			{
				// HasParent is set only when a source file was found.
				entityIdentifier.HasParent = true;
				// The exporter is chosen by the mother's runtime type. The "SourceFileItems" key
				// must match the key SourceFileRevisionExport uses when it writes its children.
				context.GetExporterInstance(motherIdentifier.Type).MarkForExport(motherIdentifier, context);
				AddMarkedChildEntity(motherIdentifier, "SourceFileItems", entityIdentifier, context);
			}

			// Mark the associated element.
			var associatedIdentifier = GetAssociatedElementIdentifier(entity, context);
			// Marking the element brings the object that the Element attribute refers to into the
			// export.
			if (associatedIdentifier != null)
			{
				context.GetExporterInstance(associatedIdentifier.Type).MarkForExport(associatedIdentifier, context);
			}
		}

		public override void MarkChildren(FileItemRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
		}

		public override string GetUuid(FileItemRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(FileItemRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override string GetCuid(FileItemRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		public override object GetEntityIdentifier(FileItemRevision entity, RevisionExportContext context)
		{
			return entity.FileItemId;
		}

		public override string GetXmiId(FileItemRevision entity, RevisionExportContext context)
		{
			// For example, an entity type named FileItem with FileItemId 42 gives "FileItem_42".
			var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			return $"{revisionedEntityTypeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
		}

		public override void WriteTypeAttribute(FileItemRevision entity, System.Xml.XmlWriter xmlWriter, RevisionExportContext context)
		{
			var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// Writes xmi:type in the XMI namespace, qualified with the prefix bound to
			// context.EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Returns null when the item has no source file, which makes MarkDependencies skip all
		/// parent handling.
		/// </summary>
		private static EntityIdentifier GetParentSourceFileIdentifier(FileItemRevision entity, RevisionExportContext context)
		{
			var parentSourceFile = entity.GetSourceFile(context.RevisionExportCache);

			if (parentSourceFile != null)
			{
				return new EntityIdentifier(parentSourceFile.GetType(), EntityManager.GetIdentifier(parentSourceFile, context));
			}

			return null;
		}

		private EntityIdentifier GetAssociatedElementIdentifier(FileItemRevision entity, RevisionExportContext context)
		{
			var element = entity.GetElement(context.RevisionExportCache);
			if (element == null)
			{
				return null;
			}

			return new EntityIdentifier(element.GetType(), EntityManager.GetIdentifier(element, context));
		}

		public override FileItemRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			FileItemRevision entity = base.GetEntity(entityIdentifier, context);

			// The loaded entity carries the revision point that the export runs at before the
			// caller uses it.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;

			return entity;
		}
	}
}
