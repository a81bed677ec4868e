/*
 * Exports SourceFileRevision by first running the shared element exporter for each step and then
 * adding what is specific to a source file. It writes a CodePage attribute, then the file items
 * nested under the "SourceFileItems" key. MarkChildren collects every file item from
 * RevisionExportCache, marks each with its children and records it under that key.
 * WriteXmiObjectElements reads the recorded list back and hands each entry to the exporter for its
 * runtime type. FileItemRevisionExport records items under the same key from the child side, so
 * that key string must stay the same in both files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Exports SourceFileRevision entities to XMI.
	/// </summary>
	public class SourceFileRevisionExport : EntityRevisionExportBase<SourceFileRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(SourceFileRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// CodePage is written after the element's attributes, as invariant text via
			// XmlConvert.
			writer.WriteAttributeString("CodePage", XmlConvert.ToString(entity.CodePage));
		}

		public override void WriteXmiReferenceAttributes(SourceFileRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

		}

		public override void WriteFileStreamReferences(SourceFileRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

		}

		public override void WriteFileStreams(SourceFileRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

		}

		public override void WriteXmiObjectElements(SourceFileRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
		{
			// The element's own nested content is written first, so file items follow it in the
			// output.
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
			// Write ExportImport children: these are children for export-import that are not constrained by "IsChild".

			foreach (var identifier in GetMarkedChildrenIdentifiers(entityIdentifier, "SourceFileItems", context))
				context.GetExporterInstance(identifier.Type).Write(identifier, "SourceFileItems", writer, context);
		}

		public override void MarkDependencies(SourceFileRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

		}

		public override void MarkChildren(SourceFileRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// The element's children are marked before the file items are added.
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);

			// Mark ExportImport children: these are children for export-import that are not constrained by "IsChild".
			foreach (var identifier in GetChildSourceFileItemsIdentifiers(entity, context))
			{
				// Items are marked with their children, unlike the plain MarkForExport
				// FileItemRevisionExport uses for the source file.
				context.GetExporterInstance(identifier.Type).MarkForExportWithChildren(identifier, context);
				AddMarkedChildEntity(entityIdentifier, "SourceFileItems", identifier, context);
			}
		}

		public override string GetUuid(SourceFileRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(SourceFileRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(SourceFileRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(SourceFileRevision entity, RevisionExportContext context)
		{
			// The XMI id below is built from SourceFileId.
			return entity.SourceFileId;
		}

		public override string GetXmiId(SourceFileRevision entity, RevisionExportContext context)
		{
			// For example, a type named SourceFile with SourceFileId 3 gives "SourceFile_3".
			var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			return $"{revisionedEntityTypeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
		}

		#region Child Entity Handling Members

		private IEnumerable<EntityIdentifier> GetChildSourceFileItemsIdentifiers(SourceFileRevision entity, RevisionExportContext context)
		{
			// The predicate accepts every item, so every file item returned by the cache is kept.
			Func<FileItemRevision, bool> checkFunction = childEntityInstance => true;

			// Identifiers are collected in the cache's enumeration order. An empty collection is
			// returned when the file has no items.
			var identifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();

			foreach (var instance in entity.GetSourceFileItems(context.RevisionExportCache).Where(checkFunction))
			{
				// Uses the runtime type so that GetExporterInstance later resolves the exporter
				// for the concrete item type.
				var identifier = new EntityIdentifier(instance.GetType(), EntityManager.GetIdentifier(instance, context));
				identifiers.Add(identifier);
			}

			return identifiers;
		}

		#endregion Child Entity Handling Members

		public override void WriteTypeAttribute(SourceFileRevision entity, System.Xml.XmlWriter xmlWriter, RevisionExportContext context)
		{
			var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// Writes xmi:type in the XMI namespace, qualified with the prefix bound to
			// context.EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override SourceFileRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			SourceFileRevision entity = base.GetEntity(entityIdentifier, context);

			// Every loaded source file carries the export's revision point before the caller uses
			// it.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;

			return entity;
		}
	}
}
