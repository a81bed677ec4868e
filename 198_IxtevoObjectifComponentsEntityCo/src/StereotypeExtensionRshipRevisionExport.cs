using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Represents the XMI-Export of a <see cref="StereotypeExtensionRshipRevision"/>.
	/// </summary>
	public class StereotypeExtensionRshipRevisionExport : EntityRevisionExportBase<StereotypeExtensionRshipRevision, RevisionExportContext>
	{
		/// <summary>
		/// Writes the value xml attributes.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The Export Context.</param>
		public override void WriteXmiValueAttributes(StereotypeExtensionRshipRevision entity, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Writes the xml attributes according to the entity's references.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The Export Context.</param>
		public override void WriteXmiReferenceAttributes(StereotypeExtensionRshipRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The stereotype's id comes from the stereotype exporter, so this reference matches
			// the Xmi.id that exporter writes on the stereotype element itself.
			writer.WriteAttributeString("StereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(entity.GetStereoType(context.RevisionExportCache), context));
		}

		/// <summary>
		/// Write xml data of all references to file streams.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier"/>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The Export Context.</param>
		public override void WriteFileStreamReferences(StereotypeExtensionRshipRevision entity,  EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Writes the file streams according to this entities properties.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier"/>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The Export Context.</param>
		public override void WriteFileStreams(StereotypeExtensionRshipRevision entity,  EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Writes optional XMI-Objects, e.g. referencing other fed-elements.
		/// </summary>
		/// <param name="entity">The entity.</param> 
		/// <param name="entityIdentifier"/>
		/// <param name="writer">The Xml Writer.</param>
		/// <param name="context">The Export Context.</param>
		public override void WriteXmiObjectElements(StereotypeExtensionRshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Marks dependencies for export
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier"/>
		/// <param name="context">The Export Context.</param>
		public override void MarkDependencies(StereotypeExtensionRshipRevision entity,  EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
            EntityIdentifier parentExtensionIdentifier = GetParentExtensionIdentifier(entity, context);
		    // This relationship is flagged as having a parent before it is recorded under its
		    // extension, so the export treats it as owned by the extension rather than as a
		    // stand-alone item.
		    entityIdentifier.HasParent = true;
		    // The parent extension is marked through the exporter for its runtime type, so
		    // everything that extension depends on is marked as well.
		    context.GetExporterInstance(parentExtensionIdentifier.Type).MarkForExport(parentExtensionIdentifier, context);
		    // Records this relationship under the extension's "StereoTypeExtensionRships"
		    // collection. The string is the key the child is stored under, so renaming it changes
		    // where the child is recorded.
		    AddMarkedChildEntity(parentExtensionIdentifier, "StereoTypeExtensionRships", entityIdentifier, context);
			
            // The stereotype is marked separately because the StereoType attribute points to its
            // Xmi.id. An unmarked stereotype would leave that reference naming an element that is
            // not in the export.
            EntityIdentifier stereoTypeIdentifier = GetAssociatedStereoTypeIdentifier(entity, context);
			context.GetExporterInstance(stereoTypeIdentifier.Type).MarkForExport(stereoTypeIdentifier, context);
        }

		/// <summary>
		/// Marks children of this entity for export
		/// </summary>
		public override void MarkChildren(StereotypeExtensionRshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
		}
		
		/// <summary>
		/// Gets the Uuid field for <paramref name="entity"/>.
		/// </summary>
		/// <remarks>
		/// The Uuid field is formatted according to the XML serialization rules of the .NET type &lt; see cref="System.Guid"/&gt;.
		/// </remarks>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The ExportContext.</param>
		public override string GetUuid(StereotypeExtensionRshipRevision entity, RevisionExportContext context)
		{
			// XmlConvert renders a Guid in its 36-character hyphenated form, with no braces.
			return XmlConvert.ToString(entity.Uuid);
		}
		
		/// <summary>
		/// Gets the identifier of the parent extension of <paramref name="entity"/>, or null if there is none.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The ExportContext.</param>
        private static EntityIdentifier GetParentExtensionIdentifier(StereotypeExtensionRshipRevision entity, RevisionExportContext context)
        {
            ExtensionRevision parent = entity.GetExtension(context.RevisionExportCache);
            if (parent != null)
            {
                // The runtime type of the extension is used, so GetExporterInstance selects the
                // exporter for that concrete class.
                return new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
            }
            return null;
        }

		/// <summary>
		/// Gets the Ouid field for <paramref name="entity"/>.
		/// </summary>
		/// <remarks>
		/// The Ouid field is formatted according to the XML serialization rules of the .NET type &lt; see cref="System.Guid"/&gt;.
		/// </remarks>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The ExportContext.</param>
		public override string GetOuid(StereotypeExtensionRshipRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}
		
		/// <summary>
		/// Gets the identifier of the stereotype associated with <paramref name="entity"/>, or null if there is none.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The ExportContext.</param>
		private EntityIdentifier GetAssociatedStereoTypeIdentifier(StereotypeExtensionRshipRevision entity, RevisionExportContext context)
		{
		    var associatedStereoType = entity.GetStereoType(context.RevisionExportCache);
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
		public override string GetCuid(StereotypeExtensionRshipRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Gets an identifier for the given entity.
		/// By default calls the primary key getter method.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The Export Context.</param>
		/// <returns>Unique identifier.</returns>
		public override object GetEntityIdentifier(StereotypeExtensionRshipRevision entity, RevisionExportContext context)
		{
			// This primary key is the numeric part of the Xmi.id.
			return entity.StereotypeExtensionRshipId;
		}
		/// <summary>
		/// Gets the "Xmi.id" value.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The Export Context.</param>
		public override string GetXmiId(StereotypeExtensionRshipRevision entity, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute att = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The prefix is the name of the type declared in RevisionedEntityTypeAttribute, not
			// the revision class. With an entity type named Foo and identifier 42 the result is
			// "Foo_42". Other exporters rely on this format to build references.
			return string.Format("{0}_{1}", att.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Writes the type xml attribute (XMI) of the current <paramref name="entity"/>.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="xmlWriter">The xml writer.</param>
		/// <param name="context">The Export Context.</param>
		public override void WriteTypeAttribute(StereotypeExtensionRshipRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute att = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			// Writes the type as a qualified name in EntitiesNamespace. The prefix is resolved
			// from the namespaces in scope on the writer.
			xmlWriter.WriteQualifiedName(att.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <inheritdoc />
		public override StereotypeExtensionRshipRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var entity = base.GetEntity(entityIdentifier, context);
			// Stamps the context's revision point on the loaded entity, so its cache-based getters
			// resolve related items at that revision.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity; 
		}
	}
}
