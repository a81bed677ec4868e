using System;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Exports an extends relationship revision by delegating the shared element parts to the
	/// element revision exporter, then adding its own Note attribute and its reference to the
	/// extended use case.
	/// </summary>
	public class IExtendsRelationshipRevisionExport : EntityRevisionExportBase<IExtendsRelationshipRevision, RevisionExportContext>
	{
		/// <summary>
		/// Write attributes that are XMI Value attributes".
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="context">Export context.</param>
		/// <param name="writer">A<see cref="XmlWriter"/> instance.</param>
		public override void WriteXmiValueAttributes(IExtendsRelationshipRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The element attributes are written first so the shared attributes come before the
			// ones specific to this type on the same element.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// Note is written only when the context allows the property and the value is not null,
			// so a missing note leaves out the attribute rather than writing an empty one.
			if (ExportProperty("Note", context) && entity.Note != null)
			{
				writer.WriteAttributeString("Note", entity.Note);
			}
		}

		/// <summary>
		/// Write attributes that are XMI Reference attributes".
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="context">Export context.</param>
		/// <param name="writer">A<see cref="XmlWriter"/> instance.</param>
		public override void WriteXmiReferenceAttributes(IExtendsRelationshipRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Shared reference attributes are written before ExtendedUseCase, following the same
			// order as the value attributes.
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// The use case is taken from the revision export cache and turned into an XMI id by
			// the use case exporter, so the value matches the id that exporter gives the use case
			// element itself.
			IUseCaseRevision extendedUseCase = entity.GetExtendedUseCase(context.RevisionExportCache);
			if (extendedUseCase != null)
			{
				writer.WriteAttributeString("ExtendedUseCase", context.IUseCaseRevisionExportInstance.GetXmiId(extendedUseCase, context));
			}
		}

		/// <summary>
		/// Writes xml elements describing the FileStreamReference (s) for the <see cref="IExtendsRelationshipRevision"/>.
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="entityIdentifier">Identifier indicating the entity.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <param name="writer">A<see cref="XmlWriter"/> instance.</param>
		public override void WriteFileStreamReferences(IExtendsRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			//Write file streams references declared by parent class.
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes xml elements describing the file streams for the <see cref="IExtendsRelationshipRevision"/>.
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="entityIdentifier">Identifier indicating the entity.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <param name="writer">A<see cref="XmlWriter"/> instance.</param>
		public override void WriteFileStreams(IExtendsRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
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
		public override void WriteXmiObjectElements(IExtendsRelationshipRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			//Write XMIObjectElements declared by parent class.
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Mark associated entities (e.g. associated model elements) for export.
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="entityIdentifier">Identifier for the entity</param>
		/// <param name="context">Export context used for this operation.</param>
		public override void MarkDependencies(IExtendsRelationshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			//Mark dependecies declared by parent class.
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
			// Only the extended use case is marked here; when the relationship has no use case the
			// identifier is null and nothing more is marked.
			EntityIdentifier associatedExtendedUseCaseIdard = GetAssociatedExtendedUseCaseIdentifier(entity, context);
			if (associatedExtendedUseCaseIdard != null)
			{
				// The exporter is chosen by the runtime type held in the identifier, so a derived
				// use case revision type is marked by its own exporter.
				context.GetExporterInstance(associatedExtendedUseCaseIdard.Type).MarkForExport(associatedExtendedUseCaseIdard, context);
			}
		}

		/// <summary>
		/// Mark the child entities for export. If children found are expanded also mark their dependencies and child entities for export.
		/// </summary>
		/// <param name="entity">The entity instance.</param>
		/// <param name="entityIdentifier">Identifier for the entity</param>
		/// <param name="context">Export context used for this operation.</param>
		public override void MarkChildren(IExtendsRelationshipRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			//Mark children declared by parent class.
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}

		/// <summary>
		/// Gets the Universally Unique ID for a <see cref="IExtendsRelationshipRevision"/> instance.
		/// </summary>
		/// <param name="entity">A <see cref="IExtendsRelationshipRevision"/> instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <returns>A <see cref="System.String"/> representation of the Universally Unique ID for the relate entity.</returns>
		public override string GetUuid(IExtendsRelationshipRevision entity, RevisionExportContext context)
		{
			// The UUID, OUID and CUID all come from the element revision exporter, so this type
			// uses the same identity scheme as every other element.
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Gets the Object Unique ID for a <see cref="IExtendsRelationshipRevision"/> instance.
		/// </summary>
		/// <param name="entity">A <see cref="IExtendsRelationshipRevision"/> instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <returns>A <see cref="System.String"/> representation of the Object Unique ID for the relate entity.</returns>
		public override string GetOuid(IExtendsRelationshipRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Gets the CUID for a <see cref="IExtendsRelationshipRevision"/> instance.
		/// </summary>
		/// <param name="entity">A <see cref="IExtendsRelationshipRevision"/> instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <returns>A <see cref="System.String"/> representation of the CUID for the relate entity.</returns>
		public override string GetCuid(IExtendsRelationshipRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Gets the identifier for a <see cref="IExtendsRelationshipRevision"/> instance.
		/// </summary>
		/// <param name="entity">A <see cref="IExtendsRelationshipRevision"/> instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <returns>An <see cref="System.Object"/> representation of the identifier for the relate entity.</returns>
		public override object GetEntityIdentifier(IExtendsRelationshipRevision entity, RevisionExportContext context)
		{
			// The XMI id below is built from this value, so a change here also changes every id
			// and reference written for this type.
			return entity.IExtendsRelationshipId;
		}


		/// <summary>
		/// Gets the Located ID for a <see cref="IExtendsRelationshipRevision"/> instance.
		/// </summary>
		/// <param name="entity">A <see cref="IExtendsRelationshipRevision"/> instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <returns>A <see cref="System.String"/> representation of the located ID for the relate entity.</returns>
		/// <remarks>
		/// The XMIID is a combination of the entity type and entity Id.
		/// </remarks>
		public override string GetXmiId(IExtendsRelationshipRevision entity, RevisionExportContext context)
		{
			// The name comes from the RevisionedEntityTypeAttribute's EntityType, not the revision
			// class name. For example, an EntityType named Foo and an id of 42 give "Foo_42".
			RevisionedEntityTypeAttribute revisedEntityTypeAttr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// GetEntityIdentifier is called through the virtual method, so an override of it also
			// changes this id.
			return string.Format("{0}_{1}", revisedEntityTypeAttr.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Writes the XMI type attribute.
		/// </summary>
		/// <param name="entity">A <see cref="IExtendsRelationshipRevision"/> instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <param name="xmlWriter">The <see cref="System.Xml.XmlWriter"/> used for writing the element tag.</param>
		public override void WriteTypeAttribute(IExtendsRelationshipRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute revisedEntityTypeAttr = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// This writes an xmi:type attribute whose value is a qualified name in the entities
			// namespace. The writer supplies or reuses a prefix for that namespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisedEntityTypeAttr.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Gets the identifier for the ExtendedUseCase of a <see cref="IExtendsRelationshipRevision"/> instance.
		/// </summary>
		/// <param name="entity">A <see cref="IExtendsRelationshipRevision"/> instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <returns>An <see cref="EntityIdentifier"/> representation of the identifier for the associated entity.</returns>
		private EntityIdentifier GetAssociatedExtendedUseCaseIdentifier(IExtendsRelationshipRevision entity, RevisionExportContext context)
		{
			// This returns null when the relationship has no extended use case, and the caller
			// then skips marking it.
			IUseCaseRevision associatedExtendedUseCase = entity.GetExtendedUseCase(context.RevisionExportCache);
			if (associatedExtendedUseCase == null)
			{
				return null;
			}
			// The identifier pairs the runtime type with the id from EntityManager, which is the
			// key used to pick the exporter and to track what has been marked.
			EntityIdentifier identifier = new EntityIdentifier(associatedExtendedUseCase.GetType(), EntityManager.GetIdentifier(associatedExtendedUseCase, context));
			return identifier;
		}

		/// <summary>
		/// Gets an instance of a <see cref="IExtendsRelationshipRevision"/>.
		/// </summary>
		/// <param name="entityIdentifier">Identifier of the <see cref="IExtendsRelationshipRevision"/> instance.</param>
		/// <param name="context">Export context used for this operation.</param>
		/// <returns>A <see cref="IExtendsRelationshipRevision"/> instance.</returns>
		public override IExtendsRelationshipRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// The loaded revision is set to the context's revision point, so later lookups through
			// it resolve to the same point as the rest of the export.
			IExtendsRelationshipRevision result = base.GetEntity(entityIdentifier, context);
			result.ContextRevisionPointId = context.ContextRevisionPointId;
			return result;
		}
	}
}
