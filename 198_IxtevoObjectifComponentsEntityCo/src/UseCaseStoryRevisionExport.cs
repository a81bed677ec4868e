/*
 * Exports a use-case-story revision as XMI, delegating almost every step to
 * context.IElementRevisionExportInstance with the same writer and context. That shared exporter
 * therefore writes the common element attributes, references, file streams, nested elements and
 * dependency marks. The class itself adds the optional Note attribute and derives the identifier,
 * XMI id and type attribute from UseCaseStoryId and the RevisionedEntityTypeAttribute on the
 * revision's class. GetEntity copies the context's revision point onto the loaded revision before
 * handing it back.
 */
using System.Xml;

using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class UseCaseStoryRevisionExport : EntityRevisionExportBase<UseCaseStoryRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(UseCaseStoryRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The shared attributes go out first, and Note is appended afterwards on the same
			// element.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

			if (ExportProperty("Note", context)
				&& entity.Note != null)
			{
				// Note is written only if ExportProperty allows it and the value is not null, so a
				// null note leaves no attribute and an empty string yields Note="".
				writer.WriteAttributeString("Note", entity.Note);
			}
		}

		public override void WriteXmiReferenceAttributes(UseCaseStoryRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		public override void WriteFileStreamReferences(UseCaseStoryRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(UseCaseStoryRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(UseCaseStoryRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		public override void MarkDependencies(UseCaseStoryRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		public override void MarkChildren(UseCaseStoryRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		public override string GetUuid(UseCaseStoryRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(UseCaseStoryRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(UseCaseStoryRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		public override object GetEntityIdentifier(UseCaseStoryRevision entity, RevisionExportContext context)
		{
			// UseCaseStoryId is the raw identifier that GetXmiId places after the type name.
			return entity.UseCaseStoryId;
		}

		public override string GetXmiId(UseCaseStoryRevision entity, RevisionExportContext context)
		{
			// The id has the form type name, underscore, identifier: an entity type named
			// UseCaseStory with id 7 yields "UseCaseStory_7". The name comes from the attribute
			// found on the revision's runtime type.
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", attribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(UseCaseStoryRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var revisionedEntityType = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());

			// The xmi:type attribute is placed in the XMI namespace. WriteQualifiedName then emits
			// the entity type name with the prefix the writer has for context.EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityType.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override UseCaseStoryRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			UseCaseStoryRevision retval = base.GetEntity(entityIdentifier, context);
			// The context's revision point is assigned after loading, so any value the base loader
			// left is overwritten.
			retval.ContextRevisionPointId = context.ContextRevisionPointId;

			return retval;
		}
	}
}
