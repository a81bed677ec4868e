using System;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Exports a model activity revision along with its use case reference children, which are
	/// written as nested elements under the UseCaseReferences role.
	/// </summary>
	public class ModelActivityRevisionExport : EntityRevisionExportBase<ModelActivityRevision, RevisionExportContext>
	{
		/// <summary>
		/// Write attributes that are XMI Value attributes".
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="context">Export context.</param>
		/// <param name="writer">A<see cref="XmlWriter"/> instance.</param>
		public override void WriteXmiValueAttributes(ModelActivityRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The shared element attributes are written first, then Note, which is optional, then
			// IsUml15, which is always written.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			if (ExportProperty("Note", context) && entity.Note != null)
			{
				writer.WriteAttributeString("Note", entity.Note);
			}
			// XmlConvert writes the flag as lowercase "true" or "false", as XML Schema boolean
			// requires, rather than in the .NET "True" form.
			writer.WriteAttributeString("IsUml15", System.Xml.XmlConvert.ToString(entity.IsUml15));
		}

		/// <summary>
		/// Write attributes that are XMI Reference attributes".
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="context">Export context.</param>
		/// <param name="writer">A<see cref="XmlWriter"/> instance.</param>
		public override void WriteXmiReferenceAttributes(ModelActivityRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// There are no reference attributes of its own; use case references are written as
			// child elements instead.
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
		}

		/// <summary>
		/// Writes xml elements describing the FileStreamReference (s) for the <see cref="ModelActivityRevision"/>.
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="entityIdentifier">Identifier indicating the entity.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <param name="writer">A<see cref="XmlWriter"/> instance.</param>
		public override void WriteFileStreamReferences(ModelActivityRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			//Write file streams references declared by parent class.
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes xml elements describing the file streams for the <see cref="ModelActivityRevision"/>.
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="entityIdentifier">Identifier indicating the entity.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <param name="writer">A<see cref="XmlWriter"/> instance.</param>
		public override void WriteFileStreams(ModelActivityRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			//Write file streams declared by parent class.
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes xml elements for any XMI child elements for the entity.
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="entityIdentifier">Identifier for the entity</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <param name="writer">A<see cref="XmlWriter"/> instance.</param>
		public override void WriteXmiObjectElements(ModelActivityRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			//Write XMIObjectElements declared by parent class.
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

			// Write marked children.
			foreach (EntityIdentifier UseCaseReferencesIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "UseCaseReferences", context))
			{
				// Only children recorded by MarkChildren under the "UseCaseReferences" role are
				// written, so the role string must match the one used when they were recorded.
				context.GetExporterInstance(UseCaseReferencesIdentifier.Type).Write(UseCaseReferencesIdentifier, "UseCaseReferences", writer, context);
			}
		}

		/// <summary>
		/// Mark associated entities (e.g. associated model elements) for export.
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="entityIdentifier">Identifier for the entity</param>
		/// <param name="context">Export context used for this operation.</param>
		public override void MarkDependencies(ModelActivityRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			//Mark dependecies declared by parent class.
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Mark the child entities for export. If children found are expanded also mark their dependencies and child entities for export.
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="entityIdentifier">Identifier for the entity</param>
		/// <param name="context">Export context used for this operation.</param>
		public override void MarkChildren(ModelActivityRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			//Mark children declared by parent class.
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);

			// Each child is marked with its own children and then recorded under this parent's
			// role. Writing later finds the children through that record.
			foreach (EntityIdentifier useCaseReferencesIdentifier in GetChildUseCaseReferencesIdentifiers(entity, context))
			{
				// MarkForExportWithChildren lets the reference's own children follow it into the
				// export as well.
				context.GetExporterInstance(useCaseReferencesIdentifier.Type).MarkForExportWithChildren(useCaseReferencesIdentifier, context);
				// The role name here must stay the same as the one read back in
				// WriteXmiObjectElements.
				AddMarkedChildEntity(entityIdentifier, "UseCaseReferences", useCaseReferencesIdentifier, context);
			}
		}

		/// <summary>
		/// Gets the Universally Unique ID for a <see cref="ModelActivityRevision"/> instance.
		/// </summary>
		/// <param name="entity">A <see cref="ModelActivityRevision"/> instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <returns>A <see cref="System.String"/> representation of the Universally Unique ID for the relate entity.</returns>
		public override string GetUuid(ModelActivityRevision entity, RevisionExportContext context)
		{
			// Identity values are taken from the element revision exporter so they stay the same
			// for all element types.
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Gets the Object Unique ID for a <see cref="ModelActivityRevision"/> instance.
		/// </summary>
		/// <param name="entity">A <see cref="ModelActivityRevision"/> instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <returns>A <see cref="System.String"/> representation of the Object Unique ID for the relate entity.</returns>
		public override string GetOuid(ModelActivityRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Gets the CUID for a <see cref="ModelActivityRevision"/> instance.
		/// </summary>
		/// <param name="entity">A <see cref="ModelActivityRevision"/> instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <returns>A <see cref="System.String"/> representation of the CUID for the relate entity.</returns>
		public override string GetCuid(ModelActivityRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Gets the identifier for a <see cref="ModelActivityRevision"/> instance.
		/// </summary>
		/// <param name="entity">A <see cref="ModelActivityRevision"/> instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <returns>An <see cref="System.Object"/> representation of the identifier for the relate entity.</returns>
		public override object GetEntityIdentifier(ModelActivityRevision entity, RevisionExportContext context)
		{
			// This id forms the suffix of the XMI id, as in "Name_7".
			return entity.ModelActivityId;
		}


		/// <summary>
		/// Gets the Located ID for a <see cref="ModelActivityRevision"/> instance.
		/// </summary>
		/// <param name="entity">A <see cref="ModelActivityRevision"/> instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <returns>A <see cref="System.String"/> representation of the located ID for the relate entity.</returns>
		/// <remarks>
		/// The XMIID is a combination of the entity type and entity Id.
		/// </remarks>
		public override string GetXmiId(ModelActivityRevision entity, RevisionExportContext context)
		{
			// As with the other exporters, the id is the EntityType name from the attribute, an
			// underscore, and the entity identifier.
			RevisionedEntityTypeAttribute revisedEntityTypeAttr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", revisedEntityTypeAttr.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Gets identifiers for child entities associated with this entity's UseCaseReferences property.
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <returns>A collection of <see cref="EntityIdentifier"/>s for child entities.</returns>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildUseCaseReferencesIdentifiers(ModelActivityRevision entity, RevisionExportContext context)
		{
			// This filter accepts every child, so each use case reference the cache returns is
			// exported.
			Func<ModelActivityUseCaseReferenceRevision, bool> isChildExportable = (childEntityInstance) =>
			{
				return true;
			};
			// The identifiers are built into a list at once, so the cache is read a single time
			// even if the caller enumerates the result more than once.
			System.Collections.ObjectModel.Collection<EntityIdentifier> associatedInstancesIdentifiers = new System.Collections.ObjectModel.Collection<EntityIdentifier>();
			foreach (ModelActivityUseCaseReferenceRevision childEntityInstance in entity.GetUseCaseReferences(context.RevisionExportCache).Where(isChildExportable))
			{
				// The runtime type is used so each child is later handed to the exporter for its
				// actual type.
				EntityIdentifier associatedEntiyIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				associatedInstancesIdentifiers.Add(associatedEntiyIdentifier);
			}
			return associatedInstancesIdentifiers;
		}

		/// <summary>
		/// Writes the XMI type attribute.
		/// </summary>
		/// <param name="entity">A <see cref="ModelActivityRevision"/> instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <param name="xmlWriter">The <see cref="System.Xml.XmlWriter"/> used for writing the element tag.</param>
		public override void WriteTypeAttribute(ModelActivityRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			// The type attribute uses the attribute's EntityType name, the same as the XMI id, so
			// a type and an id for the same entity share the same name.
			RevisionedEntityTypeAttribute revisedEntityTypeAttr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisedEntityTypeAttr.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Gets an instance of a <see cref="ModelActivityRevision"/>.
		/// </summary>
		/// <param name="entityIdentifier">Identifier of the <see cref="ModelActivityRevision"/> instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <returns>A <see cref="ModelActivityRevision"/> instance.</returns>
		public override ModelActivityRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// The revision point from the context is set before returning, so that
			// GetUseCaseReferences and similar lookups resolve at the export's revision.
			ModelActivityRevision result = base.GetEntity(entityIdentifier, context);
			result.ContextRevisionPointId = context.ContextRevisionPointId;
			return result;
		}
	}
}
