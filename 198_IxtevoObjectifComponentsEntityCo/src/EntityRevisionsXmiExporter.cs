namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Xml;

    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

	public class QueryTypeRevisionExport : EntityRevisionExportBase<QueryTypeRevision,RevisionExportContext>
	{
		#region Value Attributes
		/// <summary>
		/// Writes the Value Attributes of an entity as XMI.
		/// </summary>
		/// <param name="entity">
		/// The entity to get attributes from.
		/// </param>
		/// <param name="writer">
		/// The XmlWriter to write to.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void WriteXmiValueAttributes(QueryTypeRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The shared IElement part is written first so the common attributes come before the
			// query-type-specific ones on the same element. Any override in this class should call
			// it first in the same way.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// ContextElementFullName and QueryServiceId are written without a null check. With
			// XmlWriter a null value comes out as an empty attribute, so after import an empty
			// value and an unset value look the same.
			writer.WriteAttributeString("ContextElementFullName",entity.ContextElementFullName);
			writer.WriteAttributeString("QueryServiceId",entity.QueryServiceId);
			// ToDetailNavigationProperty is written only when the context allows this property and
			// the value is non-null. Both checks are required because WriteAttributeString would
			// otherwise emit an empty attribute, and an empty attribute reads differently from an
			// absent one on import.
			if (ExportProperty("ToDetailNavigationProperty", context) && entity.ToDetailNavigationProperty != null)
			{
				writer.WriteAttributeString("ToDetailNavigationProperty",entity.ToDetailNavigationProperty);
			}
		}
		#endregion

		#region Reference Attributes
		/// <summary>
		/// Writes the Reference Attributes of an entity as XMI.
		/// </summary>
		/// <param name="entity">
		/// The entity to get references from.
		/// </param>
		/// <param name="writer">
		/// The XmlWriter to write to.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void WriteXmiReferenceAttributes(QueryTypeRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// The detail query type is resolved through the shared RevisionExportCache.
			// MarkDependencies looks it up with the same call, so the reference written here and
			// the entity marked for export stay consistent.
			QueryTypeRevision detailQueryType = entity.GetDetailQueryType(context.RevisionExportCache);
			if (detailQueryType != null)
			{
				// The reference value is the target's XmiId, which has the form EntityTypeName_Id.
				// An importer resolves it only if the target is also in the file. MarkDependencies
				// ensures this by marking the same entity.
				writer.WriteAttributeString("DetailQueryType", context.QueryTypeRevisionExportInstance.GetXmiId(detailQueryType, context));
			}

			IStereoTypeRevision contextStereoType = entity.GetContextStereoType(context.RevisionExportCache);
			if (contextStereoType != null)
			{
				// The stereotype's XmiId comes from the IStereoType exporter, not from this class,
				// so its format follows that exporter's rules.
				writer.WriteAttributeString("ContextStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(contextStereoType, context));
			}
		}
		#endregion

        #region File Streams
		#region References
		/// <summary>
		/// Writes the FileStream references of an entity as XMI.
		/// </summary>
		/// <param name="entity">
		/// The entity to export from.
		/// </param>
		/// <param name="entityIdentifier">
		/// The identifier of the entity.
		/// </param>
		/// <param name="writer">
		/// The XmlWriter to write to.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void WriteFileStreamReferences(QueryTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}
		#endregion

		#region Elements
		/// <summary>
		/// Writes the XMI FileStream elements of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to export from.
		/// </param>
		/// <param name="entityIdentifier">
		/// The identifier of the entity.
		/// </param>
		/// <param name="writer">
		/// The XmlWriter to write to.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void WriteFileStreams(QueryTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);	
		}
		#endregion
		#endregion

		#region Elements
		/// <summary>
		/// Writes the XMI object elements of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to export from.
		/// </param>
		/// <param name="entityIdentifier">
		/// The identifier of the entity.
		/// </param>
		/// <param name="writer">
		/// The XmlWriter to write to.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void WriteXmiObjectElements(QueryTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}
		#endregion

		#region Dependencies
		/// <summary>
		/// Adds all dependecies of the specified entity to the export context.
		/// </summary>
		/// <param name="entity">
		/// The entity to mark the dependencies of.
		/// </param>
		/// <param name="entityIdentifier">
		/// The identifier of the entity.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void MarkDependencies(QueryTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// The base IElement dependencies are marked first, then the two optional links. A
			// missing detail query type or stereotype is simply skipped, so a query type with
			// neither link exports on its own.
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);

			EntityIdentifier detailQueryTypeIdentifier = GetAssociatedDetailQueryTypeIdentifier(entity, context);
			if (detailQueryTypeIdentifier != null)
			{
				// The exporter is chosen by the runtime type stored in the identifier. A subclass
				// of the revision is therefore marked by its own exporter, not by this one.
				context.GetExporterInstance(detailQueryTypeIdentifier.Type).MarkForExport(detailQueryTypeIdentifier, context);
			}

			EntityIdentifier contextStereoTypeIdentifier = GetAssociatedContextStereoTypeIdentifier(entity, context);
			if (contextStereoTypeIdentifier != null)
			{
				// The stereotype is marked through the exporter for its concrete type, found
				// through GetExporterInstance. Whether marking the same stereotype twice from
				// several queries is harmless depends on MarkForExport.
				context.GetExporterInstance(contextStereoTypeIdentifier.Type).MarkForExport(contextStereoTypeIdentifier, context);
			}
		}

		#region Children
		/// <summary>
		/// Marks the children of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to mark the children of.
		/// </param>
		/// <param name="entityIdentifier">
		/// The identifier of the entity.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void MarkChildren(QueryTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}
		#endregion
		#endregion

		#region Util methods
		/// <summary>
		/// Returns the Uuid of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the Uuid from.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override string GetUuid(QueryTypeRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Returns the Ouid of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the Ouid from.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override string GetOuid(QueryTypeRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Returns the Cuid of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the Cuid from.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override string GetCuid(QueryTypeRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Returns the identifier of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the identifier from.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override object GetEntityIdentifier(QueryTypeRevision entity, RevisionExportContext context)
		{
			// QueryTypeId is the value that goes after the underscore in the XmiId. Changing what
			// this returns changes every DetailQueryType reference that points at this entity.
			return entity.QueryTypeId;
		}

		/// <summary>
		/// Returns the Xmi Id of an entity, built from its entity type name and identifier.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the Xmi Id from.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override string GetXmiId(QueryTypeRevision entity, RevisionExportContext context)
		{
			// The prefix comes from the RevisionedEntityTypeAttribute on the runtime type, not
			// from the CLR class name. The revision class must carry this attribute, or the lookup
			// yields nothing to read EntityType from. For example, an EntityType named QueryType
			// with id 42 gives "QueryType_42".
			RevisionedEntityTypeAttribute revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", revisionedEntityAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Writes the type attribute of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to write the type attribute for.
		/// </param>
		/// <param name="xmlWriter">
		/// The XmlWriter to write to.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void WriteTypeAttribute(QueryTypeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// This writes an xmi:type attribute in the XMI namespace. Its value is a QName of the
			// entity type name in context.EntitiesNamespace, so the writer emits or reuses a
			// prefix declaration for that namespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}
		#endregion
		#region Get Associated Entity Identifiers
		/// <summary>
		/// Returns Xmi identifier of the associated DetailQueryType entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the associated entity identifier from.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		private EntityIdentifier GetAssociatedDetailQueryTypeIdentifier(QueryTypeRevision entity, RevisionExportContext context)
		{
			QueryTypeRevision queryTypeRevision = entity.GetDetailQueryType(context.RevisionExportCache);
			// The identifier is built from the runtime type and from the key given by
			// EntityManager. This is the pair GetExporterInstance and MarkForExport expect. A null
			// result means there is no link.
			return queryTypeRevision != null ? new EntityIdentifier(queryTypeRevision.GetType(), EntityManager.GetIdentifier(queryTypeRevision, context)) : null;
		}

		public override QueryTypeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			QueryTypeRevision queryTypeRevision = base.GetEntity(entityIdentifier, context);
			// Stamps the export's ContextRevisionPointId on the loaded revision before it is
			// returned. GetDetailQueryType and GetContextStereoType are later called on this
			// entity with the export cache. Setting the stamp here means every later step works
			// against the export's revision point rather than whatever the loaded instance
			// carried. The base result is used without a null check, so an identifier that
			// resolves to nothing fails here.
			queryTypeRevision.ContextRevisionPointId = context.ContextRevisionPointId;
			return queryTypeRevision;
		}

		/// <summary>
		/// Returns Xmi identifier of the associated ContextStereoType entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the associated entity identifier from.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		private EntityIdentifier GetAssociatedContextStereoTypeIdentifier(QueryTypeRevision entity, RevisionExportContext context)
		{
			IStereoTypeRevision stereoTypeRevision = entity.GetContextStereoType(context.RevisionExportCache);
			// The identifier uses the stereotype's concrete runtime type rather than
			// IStereoTypeRevision, so the right exporter can be looked up from it.
			return stereoTypeRevision != null ? new EntityIdentifier(stereoTypeRevision.GetType(), EntityManager.GetIdentifier(stereoTypeRevision, context)) : null;
		}
		#endregion
	}
}
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using System.Xml;

    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

	public class QueryJoinRevisionExport : EntityRevisionExportBase<QueryJoinRevision,RevisionExportContext>
	{
		#region Value Attributes
		/// <summary>
		/// Writes the Value Attributes of an entity as XMI.
		/// </summary>
		/// <param name="entity">
		/// The entity to get attributes from.
		/// </param>
		/// <param name="writer">
		/// The XmlWriter to write to.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void WriteXmiValueAttributes(QueryJoinRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The shared IElement attributes are written before the join-specific ones.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// NavigationProperty and TargetElementFullName are written unconditionally. A null
			// value comes out as an empty attribute.
			writer.WriteAttributeString("NavigationProperty",entity.NavigationProperty);
			writer.WriteAttributeString("TargetElementFullName",entity.TargetElementFullName);
		}
		#endregion

		#region Reference Attributes
		/// <summary>
		/// Writes the Reference Attributes of an entity as XMI.
		/// </summary>
		/// <param name="entity">
		/// The entity to get references from.
		/// </param>
		/// <param name="writer">
		/// The XmlWriter to write to.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void WriteXmiReferenceAttributes(QueryJoinRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// The join's only reference is its optional context stereotype. It is written only
			// when the stereotype is present, and MarkDependencies marks the same stereotype.
			IStereoTypeRevision contextStereoType = entity.GetContextStereoType(context.RevisionExportCache);
			if (contextStereoType != null)
			{
				writer.WriteAttributeString("ContextStereoType", context.IStereoTypeRevisionExportInstance.GetXmiId(contextStereoType, context));
			}
		}
		#endregion

        #region File Streams
		#region References
		/// <summary>
		/// Writes the FileStream references of an entity as XMI.
		/// </summary>
		/// <param name="entity">
		/// The entity to export from.
		/// </param>
		/// <param name="entityIdentifier">
		/// The identifier of the entity.
		/// </param>
		/// <param name="writer">
		/// The XmlWriter to write to.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void WriteFileStreamReferences(QueryJoinRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}
		#endregion

		#region Elements
		/// <summary>
		/// Writes the XMI FileStream elements of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to export from.
		/// </param>
		/// <param name="entityIdentifier">
		/// The identifier of the entity.
		/// </param>
		/// <param name="writer">
		/// The XmlWriter to write to.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void WriteFileStreams(QueryJoinRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);	
		}
		#endregion
		#endregion

		#region Elements
		/// <summary>
		/// Writes the XMI object elements of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to export from.
		/// </param>
		/// <param name="entityIdentifier">
		/// The identifier of the entity.
		/// </param>
		/// <param name="writer">
		/// The XmlWriter to write to.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void WriteXmiObjectElements(QueryJoinRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
		}
		#endregion

		#region Dependencies
		/// <summary>
		/// Adds all dependecies of the specified entity to the export context.
		/// </summary>
		/// <param name="entity">
		/// The entity to mark the dependencies of.
		/// </param>
		/// <param name="entityIdentifier">
		/// The identifier of the entity.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void MarkDependencies(QueryJoinRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Only the context stereotype is marked beyond the base IElement dependencies,
			// matching the single reference that WriteXmiReferenceAttributes writes.
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
			EntityIdentifier contextStereoTypeIdentifier = GetAssociatedContextStereoTypeIdentifier(entity, context);
			if (contextStereoTypeIdentifier != null)
			{
				context.GetExporterInstance(contextStereoTypeIdentifier.Type).MarkForExport(contextStereoTypeIdentifier, context);
			}
		}

		#region Children
		/// <summary>
		/// Marks the children of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to mark the children of.
		/// </param>
		/// <param name="entityIdentifier">
		/// The identifier of the entity.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void MarkChildren(QueryJoinRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
		}
		#endregion
		#endregion

		#region Util methods
		/// <summary>
		/// Returns the Uuid of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the Uuid from.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override string GetUuid(QueryJoinRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		/// <summary>
		/// Returns the Ouid of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the Ouid from.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override string GetOuid(QueryJoinRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		/// <summary>
		/// Returns the Cuid of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the Cuid from.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override string GetCuid(QueryJoinRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Returns the identifier of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the identifier from.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override object GetEntityIdentifier(QueryJoinRevision entity, RevisionExportContext context)
		{
			// QueryJoinId becomes the suffix of this join's XmiId.
			return entity.QueryJoinId;
		}

		/// <summary>
		/// Returns the Xmi Id of an entity, built from its entity type name and identifier.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the Xmi Id from.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override string GetXmiId(QueryJoinRevision entity, RevisionExportContext context)
		{
			// The XmiId is EntityTypeName_QueryJoinId, where the name comes from the
			// RevisionedEntityTypeAttribute on the runtime type.
			RevisionedEntityTypeAttribute revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", revisionedEntityAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Writes the type attribute of an entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to write the type attribute for.
		/// </param>
		/// <param name="xmlWriter">
		/// The XmlWriter to write to.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		public override void WriteTypeAttribute(QueryJoinRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute revisionedEntityAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// This writes xmi:type as a QName in context.EntitiesNamespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}
		#endregion

		public override QueryJoinRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			QueryJoinRevision queryJoinRevision = base.GetEntity(entityIdentifier, context);
			// Stamps the export's ContextRevisionPointId on the loaded join before it is returned.
			// GetContextStereoType is later called on this join with the export cache, so the
			// stamp must be in place first. The base result is used without a null check, so an
			// unresolved identifier fails here.
			queryJoinRevision.ContextRevisionPointId = context.ContextRevisionPointId;
			return queryJoinRevision;
		}

		#region Get Associated Entity Identifiers
		/// <summary>
		/// Returns Xmi identifier of the associated ContextStereoType entity.
		/// </summary>
		/// <param name="entity">
		/// The entity to get the associated entity identifier from.
		/// </param>
		/// <param name="context">
		/// The Context holding information about the export process.
		/// </param>
		private EntityIdentifier GetAssociatedContextStereoTypeIdentifier(QueryJoinRevision entity, RevisionExportContext context)
		{
			IStereoTypeRevision stereoTypeRevision = entity.GetContextStereoType(context.RevisionExportCache);
			// The identifier is built from the concrete stereotype type and the EntityManager key.
			// It returns null when the join has no stereotype.
			return stereoTypeRevision != null ? new EntityIdentifier(stereoTypeRevision.GetType(), EntityManager.GetIdentifier(stereoTypeRevision, context)) : null;
		}
		#endregion
	}
}
