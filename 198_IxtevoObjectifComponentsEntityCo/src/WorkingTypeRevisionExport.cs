using System;
using System.Linq;
using System.Xml;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Represents the entity export data for <see cref="WorkingTypeRevision"/> into XMI format.
	/// </summary>
	public class WorkingTypeRevisionExport : EntityRevisionExportBase<WorkingTypeRevision, RevisionExportContext>
	{
		#region Write over-rides

		/// <summary>
		/// Writes the value attributes to the XMI format.
		/// </summary>
		/// <param name="entity">The entity from which to update.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The XMI export context.</param>
		public override void WriteXmiValueAttributes(WorkingTypeRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Name is written unconditionally, unlike Description, which depends on the context
			// and on being non-null.
			writer.WriteAttributeString("Name", entity.Name);

			// Priority and Color are written through XmlConvert so the numbers use invariant XML
			// formatting.
			writer.WriteAttributeString("Priority", XmlConvert.ToString(entity.Priority));

			// Description is optional: it is written only when the context allows the property and
			// the value is not null.
			if (ExportProperty("Description", context) && entity.Description != null)
			{
				writer.WriteAttributeString("Description", entity.Description);
			}

			writer.WriteAttributeString("Color", XmlConvert.ToString(entity.Color));

			writer.WriteAttributeString("IsDefault", XmlConvert.ToString(entity.IsDefault));

			// The enum value uses the context converter so names match the mapping used elsewhere
			// in the export.
			writer.WriteAttributeString("WorkingKind", context.XmlEnumConvert.ToString(entity.WorkingKind));
		}

		/// <summary>
		/// Writes the reference attributes to the XMI format.
		/// </summary>
		/// <param name="entity">The entity from which to update.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The XMI export context.</param>
		public override void WriteXmiReferenceAttributes(WorkingTypeRevision entity, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Writes any file stream reference attributes to the XMI format.
		/// </summary>
		/// <param name="entity">The entity from which to update.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The XMI export context.</param>
		public override void WriteFileStreamReferences(WorkingTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Writes the file streams to the XMI format.
		/// </summary>
		/// <param name="entity">The entity from which to update.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The XMI export context.</param>
		public override void WriteFileStreams(WorkingTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Writes the value objects to the XMI format.
		/// </summary>
		/// <param name="entity">The entity from which to update.</param>
		/// <param name="entityIdentifier">The entity Identifier</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The XMI export context.</param>
		public override void WriteXmiObjectElements(WorkingTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Method to mark any entities needed for this dependency.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity Identifier.</param>
		/// <param name="context">The export context.</param>
		public override void MarkDependencies(WorkingTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Marks any children for this dependency.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity Identifier.</param>
		/// <param name="context">The export context.</param>
		public override void MarkChildren(WorkingTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
		}
		#endregion Write over-rides

		#region Get over-rides

		/// <summary>
		/// Gets the UUID entity identifier.
		/// </summary>
		/// <param name="entity">The entity who to determine the UUID for.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The UUID entity identifier.</returns>
		public override String GetUuid(WorkingTypeRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Gets the OUID entity identifier.
		/// </summary>
		/// <param name="entity">The entity who to determine the OUID for.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The OUID entity identifier.</returns>
		public override String GetOuid(WorkingTypeRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Gets the CUID entity identifier.
		/// </summary>
		/// <param name="entity">The entity who to determine the CUID for.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The CUID entity identifier.</returns>
		public override String GetCuid(WorkingTypeRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Gets the entity identifier.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The entity identifier.</returns>
		public override Object GetEntityIdentifier(WorkingTypeRevision entity, RevisionExportContext context)
		{
			return entity.WorkingTypeId;
		}

		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The XMI identifier.</returns>
		public override String GetXmiId(WorkingTypeRevision entity, RevisionExportContext context)
		{
			var entityAtt = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The XMI id is the entity type name and working type id joined by an underscore;
			// working day exports build their WorkingType reference from this value.
			return String.Format("{0}_{1}", entityAtt.EntityType.Name, GetEntityIdentifier(entity, context));
		}
		#endregion Get over-rides

		#region Protected methods
		/// <summary>
		/// Writes the type attribute.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="xmlWriter">The XML writer.</param>
		/// <param name="context">The export context.</param>
		public override void WriteTypeAttribute(WorkingTypeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var entityAtt = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			// The qualified name is resolved against the entities namespace, which must already be
			// declared on the writer for the prefix to resolve.
			xmlWriter.WriteQualifiedName(entityAtt.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Gets the entity
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The entity.</returns>
		public override WorkingTypeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var entity = base.GetEntity(entityIdentifier, context);
			// The loaded revision is pinned to the context's revision point so values reflect that
			// point in the revision history.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
		#endregion Protected methods
	}

}
