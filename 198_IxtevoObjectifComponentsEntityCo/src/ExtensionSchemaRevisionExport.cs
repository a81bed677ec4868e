using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Represents the XMI-Export of a <see cref="ExtensionSchemaRevision"/>.
	/// </summary>
	public class ExtensionSchemaRevisionExport : EntityRevisionExportBase<ExtensionSchemaRevision, RevisionExportContext>
	{
		/// <summary>
		/// Writes the value xml attributes.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The Export Context.</param>
		public override void WriteXmiValueAttributes(ExtensionSchemaRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Attributes common to all elements are written first by the element exporter, and the
			// schema-specific ones follow.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// EntityOrWrapperType is written unconditionally. XmlWriter writes a null value as an
			// empty attribute.
			writer.WriteAttributeString("EntityOrWrapperType", entity.EntityOrWrapperType);
			// Schema is left out when the context excludes it or when it is null. A missing
			// attribute therefore differs from an empty one.
			if (ExportProperty("Schema",context) && (entity.Schema != null))
			{
				writer.WriteAttributeString("Schema", entity.Schema);
			}
			// Description follows the same rule as Schema: it is written only if it is both
			// enabled and non-null.
			if (ExportProperty("Description",context) && (entity.Description != null))
			{
				writer.WriteAttributeString("Description", entity.Description);
			}
		}

		/// <summary>
		/// Writes the xml attributes according to the entity's references.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The Export Context.</param>
		public override void WriteXmiReferenceAttributes(ExtensionSchemaRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Element-level references are written first, and the context stereotype is added
			// after them.
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			IStereoTypeRevision associatedStereoType = entity.GetContextStereoType(context.RevisionExportCache);
			// A schema without a context stereotype gets no ContextStereoType attribute at all.
			if (associatedStereoType != null)
			{
				// The id comes from the stereotype exporter, so the reference matches the id
				// written on the stereotype element.
				writer.WriteAttributeString("ContextStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(associatedStereoType, context));
			}
		}

		/// <summary>
		/// Write xml data of all references to file streams.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier"/>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The Export Context.</param>
		public override void WriteFileStreamReferences(ExtensionSchemaRevision entity,  EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer,context);
		}

		/// <summary>
		/// Writes the file streams according to this entities properties.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier"/>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The Export Context.</param>
		public override void WriteFileStreams(ExtensionSchemaRevision entity,  EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer,context);
		}

		/// <summary>
		/// Writes optional XMI-Objects, e.g. referencing other fed-elements.
		/// </summary>
		/// <param name="entity">The entity.</param> 
		/// <param name="entityIdentifier"/>
		/// <param name="writer">The Xml Writer.</param>
		/// <param name="context">The Export Context.</param>
		public override void WriteXmiObjectElements(ExtensionSchemaRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Marks dependencies for export
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier"/>
		/// <param name="context">The Export Context.</param>
		public override void MarkDependencies(ExtensionSchemaRevision entity,  EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// The element exporter marks the dependencies shared by all elements. The schema adds
			// only its own context stereotype.
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

			EntityIdentifier contextStereoTypeIdentifier = GetAssociatedContextStereoTypeIdentifier(entity, context);
			if (contextStereoTypeIdentifier != null)
			{
				// The context stereotype is marked so that the ContextStereoType reference points
				// to an element that is present in the export. It is skipped when absent, matching
				// the attribute written above.
				context.GetExporterInstance(contextStereoTypeIdentifier.Type).MarkForExport(contextStereoTypeIdentifier, context);
			}
		}

		/// <summary>
		/// Marks children of this entity for export
		/// </summary>
		public override void MarkChildren(ExtensionSchemaRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Children are marked by the element exporter alone, because a schema has no child
			// collections of its own.
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier ,context);
		}
		
		/// <summary>
		/// Gets the Uuid field for <paramref name="entity"/>.
		/// </summary>
		/// <remarks>
		/// The Uuid field is formatted according to the XML serialization rules of the .NET type &lt; see cref="System.Guid"/&gt;.
		/// </remarks>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The ExportContext.</param>
		public override string GetUuid(ExtensionSchemaRevision entity, RevisionExportContext context)
		{
			// Uuid, Ouid and Cuid come from the element exporter, so a schema uses the same
			// identifier format as other elements.
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Gets the Ouid field for <paramref name="entity"/>.
		/// </summary>
		/// <remarks>
		/// The Ouid field is formatted according to the XML serialization rules of the .NET type &lt; see cref="System.Guid"/&gt;.
		/// </remarks>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The ExportContext.</param>
		public override string GetOuid(ExtensionSchemaRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}
		
		/// <summary>
		/// Gets the identifier of the context stereotype of <paramref name="entity"/>, or null if there is none.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The ExportContext.</param>
		private EntityIdentifier GetAssociatedContextStereoTypeIdentifier(ExtensionSchemaRevision entity, RevisionExportContext context)
		{
		    var associatedStereoType = entity.GetContextStereoType(context.RevisionExportCache);
            return associatedStereoType == null ? null : new EntityIdentifier(associatedStereoType.GetType(), EntityManager.GetIdentifier(associatedStereoType, context));
		}
		
		/// <summary>
		/// Gets the Cuid field for <paramref name="entity"/>.
		/// </summary>
		/// <remarks>
		/// The Cuid field is formatted according to the XML serialization rules of the .NET type &lt; see cref="System.Guid"/&gt;.
		/// </remarks>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The Export Context.</param>
		public override string GetCuid(ExtensionSchemaRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Gets an identifier for the given entity.
		/// By default calls the primary key getter method.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The Export Context.</param>
		/// <returns>Unique identifier.</returns>
		public override object GetEntityIdentifier(ExtensionSchemaRevision entity, RevisionExportContext context)
		{
			// The Xmi.id uses ExtensionSchemaId, so two schemas with the same key would get the
			// same Xmi.id.
			return entity.ExtensionSchemaId;
		}
		/// <summary>
		/// Gets the "Xmi.id" value.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The Export Context.</param>
		public override string GetXmiId(ExtensionSchemaRevision entity, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute att = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The id has the same form as the relationship's: entity type name, an underscore,
			// then the primary key, as in "Foo_7".
			return string.Format("{0}_{1}", att.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Writes the type xml attribute (XMI) of the current <paramref name="entity"/>.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="xmlWriter">The xml writer.</param>
		/// <param name="context">The Export Context.</param>
		public override void WriteTypeAttribute(ExtensionSchemaRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute att = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			// The type attribute lives in the XMI namespace, and its value is the entity type name
			// qualified by EntitiesNamespace.
			xmlWriter.WriteQualifiedName(att.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <inheritdoc />
		public override ExtensionSchemaRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var entity = base.GetEntity(entityIdentifier, context);
			// Setting the revision point here means that GetContextStereoType and the other cache
			// lookups resolve against the revision being exported.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity; 
		}
	}
}
