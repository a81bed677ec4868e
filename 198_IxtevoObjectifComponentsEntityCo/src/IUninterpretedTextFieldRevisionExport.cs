/*
 * Exports IUninterpretedTextFieldRevision by handing nearly every step to the context's shared
 * IElementRevisionExportInstance, passing the same entity, writer and context through. Attribute
 * writing, streams, nested objects, marking and the three uid lookups therefore produce exactly
 * what that element exporter produces for this entity. The type supplies only its own identity:
 * IUninterpretedTextFieldId as the entity identifier, an XMI id and xmi:type built from the
 * runtime type's RevisionedEntityTypeAttribute. Its GetEntity also stamps the context revision
 * point.
 */
using System.Xml;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class IUninterpretedTextFieldRevisionExport : EntityRevisionExportBase<IUninterpretedTextFieldRevision, RevisionExportContext>
	{
		/// <summary>
		/// Changing the element exporter changes this type's value attributes too; nothing is added
		/// after the delegated call.
		/// </summary>
		public override void WriteXmiValueAttributes(IUninterpretedTextFieldRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
		}

		public override void WriteXmiReferenceAttributes(IUninterpretedTextFieldRevision entity, System.Xml.XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		/// <summary>
		/// Streams and nested object elements come entirely from the element exporter, with this
		/// entity's identifier passed along.
		/// </summary>
		public override void WriteFileStreamReferences(IUninterpretedTextFieldRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IUninterpretedTextFieldRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IUninterpretedTextFieldRevision entity, EntityIdentifier entityIdentifier, System.Xml.XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Dependencies and children are whatever the element exporter marks; this type adds no
		/// relations of its own.
		/// </summary>
		public override void MarkDependencies(IUninterpretedTextFieldRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(IUninterpretedTextFieldRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <summary>
		/// The uid strings come from the element exporter, while GetEntityIdentifier below uses
		/// this type's own id field.
		/// </summary>
		public override string GetUuid(IUninterpretedTextFieldRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(IUninterpretedTextFieldRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IUninterpretedTextFieldRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(IUninterpretedTextFieldRevision entity, RevisionExportContext context)
		{
			return entity.IUninterpretedTextFieldId;
		}

		/// <summary>
		/// Uses this class's GetEntityIdentifier, not the element exporter's GetXmiId. For example,
		/// a type named UninterpretedTextField with id 7 gives "UninterpretedTextField_7".
		/// </summary>
		public override string GetXmiId(IUninterpretedTextFieldRevision entity, RevisionExportContext context)
		{
			var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			return $"{revisionedEntityTypeAttribute.EntityType.Name}_{GetEntityIdentifier(entity, context)}";
		}

		public override void WriteTypeAttribute(IUninterpretedTextFieldRevision entity, System.Xml.XmlWriter xmlWriter, RevisionExportContext context)
		{
			var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// Writes xmi:type in the XMI namespace, qualified by the prefix bound to
			// context.EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override IUninterpretedTextFieldRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			IUninterpretedTextFieldRevision entity = base.GetEntity(entityIdentifier, context);

			// Stamps the export's revision point on the loaded entity before returning it.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;

			return entity;
		}
	}
}
