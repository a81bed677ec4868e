namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
    using System;
    using System.Linq;
    using System.Xml;
	using System.Collections.ObjectModel;
	using System.Collections.Generic;

	/// <summary>
/// Class that implements the export of Xmi for entity <see cref="OrganizationRevision"/>
/// </summary>
public class OrganizationRevisionExport: EntityRevisionExportBase<OrganizationRevision, RevisionExportContext>
{

/// <summary>
/// Writes the value attributes.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="writer">The writer.</param>
/// <param name="context">The context.</param>
public override void WriteXmiValueAttributes(OrganizationRevision entity, XmlWriter writer, RevisionExportContext context)
{
	// The shared element attributes are written first, so the organization attributes follow them
	// on the same element; this call must stay before any WriteAttributeString because attributes
	// can only be added while the start tag is open.
	context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);

			// Optional properties need both the ExportProperty switch and a non-null value; when
			// either fails, the attribute is omitted entirely rather than written empty.
			if (this.ExportProperty("Note", context))
			{
				if(entity.Note != null)
				{
					writer.WriteAttributeString("Note",entity.Note);
				}
			}
				// OrganizationKind is written on every export, regardless of ExportProperty,
				// through the context's enum converter.
				writer.WriteAttributeString("OrganizationKind", context.XmlEnumConvert.ToString(entity.OrganizationKind));

			if (this.ExportProperty("ShortName", context))
			{
				if(entity.ShortName != null)
				{
					writer.WriteAttributeString("ShortName",entity.ShortName);
				}
			}
			if (this.ExportProperty("AllocationDateTime", context))
			{
				if(entity.AllocationDateTime.HasValue)
				{
					// The value is serialized in UTC mode, so a local time is converted to UTC and
					// written with a "Z" suffix.
					writer.WriteAttributeString("AllocationDateTime",XmlConvert.ToString(entity.AllocationDateTime.Value, XmlDateTimeSerializationMode.Utc));
				}
			}
			if (this.ExportProperty("OrgWizardConfiguration", context))
			{
				if(entity.OrgWizardConfiguration != null)
				{
					writer.WriteAttributeString("OrgWizardConfiguration",entity.OrgWizardConfiguration);
				}
			}
			if (this.ExportProperty("CurrencyUnit", context))
			{
				if(entity.CurrencyUnit != null)
				{
					writer.WriteAttributeString("CurrencyUnit",entity.CurrencyUnit);
				}
			}
				// UploadFileSizeLimit is always written, like OrganizationKind, and does not
				// consult ExportProperty.
				writer.WriteAttributeString("UploadFileSizeLimit", context.XmlEnumConvert.ToString(entity.UploadFileSizeLimit));

			if (this.ExportProperty("MaxFileSize", context))
			{
				if(entity.MaxFileSize.HasValue)
				{
					writer.WriteAttributeString("MaxFileSize",XmlConvert.ToString(entity.MaxFileSize.Value));
				}
			}
			if (this.ExportProperty("DefaultFontName", context))
			{
				if(entity.DefaultFontName != null)
				{
					writer.WriteAttributeString("DefaultFontName",entity.DefaultFontName);
				}
			}
			if (this.ExportProperty("DefaultFontSize", context))
			{
				if(entity.DefaultFontSize.HasValue)
				{
					writer.WriteAttributeString("DefaultFontSize",XmlConvert.ToString(entity.DefaultFontSize.Value));
				}
			}
				// DeleteProtectionDisabled is a plain bool here, so it is always written, as
				// "true" or "false".
				writer.WriteAttributeString("DeleteProtectionDisabled", XmlConvert.ToString(entity.DeleteProtectionDisabled));

			if (this.ExportProperty("GridPagingIsEnabled", context))
			{
				if(entity.GridPagingIsEnabled.HasValue)
				{
					writer.WriteAttributeString("GridPagingIsEnabled",XmlConvert.ToString(entity.GridPagingIsEnabled.Value));
				}
			}
			if (this.ExportProperty("GridPagingDefaultSize", context))
			{
				if(entity.GridPagingDefaultSize.HasValue)
				{
					writer.WriteAttributeString("GridPagingDefaultSize",XmlConvert.ToString(entity.GridPagingDefaultSize.Value));
				}
			}
				// IsMigratedFromOtherSystem is always written as an XML boolean.
				writer.WriteAttributeString("IsMigratedFromOtherSystem", XmlConvert.ToString(entity.IsMigratedFromOtherSystem));

				// MigrationGuid is always written; XmlConvert formats the Guid in its hyphenated
				// form.
				writer.WriteAttributeString("MigrationGuid", XmlConvert.ToString(entity.MigrationGuid));

}

/// <summary>
/// Writes the reference attributes for the xmi.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="writer">The writer.</param>
/// <param name="context">The context.</param>
public override void WriteXmiReferenceAttributes(OrganizationRevision entity, XmlWriter writer, RevisionExportContext context)
{

	// The region is written as a reference to its XMI id, not nested, so MarkDependencies must
	// have marked the same region for it to appear elsewhere in the file.
	context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);

		var geographicalRegionEntity = entity.GetGeographicalRegion(context.RevisionExportCache);
		// An organization without a region writes no GeographicalRegion attribute.
		if (geographicalRegionEntity != null)
		{
			writer.WriteAttributeString("GeographicalRegion", context.GeographicalRegionRevisionExportInstance.GetXmiId(geographicalRegionEntity, context));
		}
}
/// <summary>
/// Writes the file stream references for the xmi.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="entityIdentifier">The entity identifier.</param>
/// <param name="writer">The writer.</param>
/// <param name="context">The context.</param>
public override void WriteFileStreamReferences(OrganizationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
{

	context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);

}

/// <summary>
/// Writes the file streams for this entity.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="entityIdentifier">The entity identifier.</param>
/// <param name="writer">The writer.</param>
/// <param name="context">The context.</param>
public override void WriteFileStreams(OrganizationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
{

	context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);

}

/// <summary>
/// Writes the xmi object elements for composition of one to many.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="entityIdentifier">The entity identifier.</param>
/// <param name="writer">The writer.</param>
/// <param name="context">The context.</param>
public override void WriteXmiObjectElements(OrganizationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
{

	// Each child group reads back the identifiers that MarkChildren stored under the same role
	// name, so these role strings must match the ones in MarkChildren exactly, and only marked
	// children are written.
	context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);

IEnumerable<EntityIdentifier> childSettingGroups = this.GetMarkedChildrenIdentifiers(entityIdentifier, "SettingGroups", context);
			foreach (EntityIdentifier childEntityIdentifier in childSettingGroups)
			{
				IEntityExport exportInstance = context.GetExporterInstance(childEntityIdentifier.Type);
				exportInstance.Write(childEntityIdentifier, "SettingGroups", writer, context);
			}
IEnumerable<EntityIdentifier> childUniqueIdSettings = this.GetMarkedChildrenIdentifiers(entityIdentifier, "UniqueIdSettings", context);
			foreach (EntityIdentifier childEntityIdentifier in childUniqueIdSettings)
			{
				IEntityExport exportInstance = context.GetExporterInstance(childEntityIdentifier.Type);
				exportInstance.Write(childEntityIdentifier, "UniqueIdSettings", writer, context);
			}
IEnumerable<EntityIdentifier> childContextStereoTypes = this.GetMarkedChildrenIdentifiers(entityIdentifier, "ContextStereoTypes", context);
			foreach (EntityIdentifier childEntityIdentifier in childContextStereoTypes)
			{
				IEntityExport exportInstance = context.GetExporterInstance(childEntityIdentifier.Type);
				exportInstance.Write(childEntityIdentifier, "ContextStereoTypes", writer, context);
			}
IEnumerable<EntityIdentifier> childObjectifTaskConfigurations = this.GetMarkedChildrenIdentifiers(entityIdentifier, "ObjectifTaskConfigurations", context);
			foreach (EntityIdentifier childEntityIdentifier in childObjectifTaskConfigurations)
			{
				IEntityExport exportInstance = context.GetExporterInstance(childEntityIdentifier.Type);
				exportInstance.Write(childEntityIdentifier, "ObjectifTaskConfigurations", writer, context);
			}
IEnumerable<EntityIdentifier> childStereotypeSettings = this.GetMarkedChildrenIdentifiers(entityIdentifier, "StereotypeSettings", context);
			foreach (EntityIdentifier childEntityIdentifier in childStereotypeSettings)
			{
				IEntityExport exportInstance = context.GetExporterInstance(childEntityIdentifier.Type);
				exportInstance.Write(childEntityIdentifier, "StereotypeSettings", writer, context);
			}

			// The configuration is a single optional child; nothing is written when it was not
			// marked.
			var organizationConfigurationEntityIdentifier = this.GetMarkedChildIdentifier(entityIdentifier, "OrganizationConfiguration", context);
			if (organizationConfigurationEntityIdentifier != null)
			{
				IEntityExport exportInstance = context.GetExporterInstance(organizationConfigurationEntityIdentifier.Type);
				exportInstance.Write(organizationConfigurationEntityIdentifier, "OrganizationConfiguration", writer, context);
			}
}

/// <summary>
/// Sets the exporting status for all referenced entities.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="entityIdentifier">The identifier.</param>
/// <param name="context">The context.</param>
public override void MarkDependencies(OrganizationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
{

	// Referenced entities are only marked for export, not with their children, unlike the owned
	// entities handled in MarkChildren.
	context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
		var geographicalRegionEntityIdentifier = this.GetAssociatedGeographicalRegionIdentifier(entity, context);
		if (geographicalRegionEntityIdentifier != null)
		{
			context.GetExporterInstance(geographicalRegionEntityIdentifier.Type).MarkForExport(geographicalRegionEntityIdentifier, context);
		}
}

/// <summary>
/// Sets the exporting status for all one to many child entities recursively.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="entityIdentifier">The identifier.</param>
/// <param name="context">The context.</param>
public override void MarkChildren(OrganizationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
{

	// Each child is marked recursively first and then recorded under its role, which is what
	// WriteXmiObjectElements later reads; a role name changed here must change there too.
	context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
			IEnumerable<EntityIdentifier> childSettingGroups = this.GetChildSettingGroupsIdentifiers(entity, context);
			foreach (EntityIdentifier childEntityIdentifier in childSettingGroups)
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier,"SettingGroups", childEntityIdentifier, context);
			}
			IEnumerable<EntityIdentifier> childUniqueIdSettings = this.GetChildUniqueIdSettingsIdentifiers(entity, context);
			foreach (EntityIdentifier childEntityIdentifier in childUniqueIdSettings)
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier,"UniqueIdSettings", childEntityIdentifier, context);
			}
			IEnumerable<EntityIdentifier> childContextStereoTypes = this.GetChildContextStereoTypesIdentifiers(entity, context);
			foreach (EntityIdentifier childEntityIdentifier in childContextStereoTypes)
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier,"ContextStereoTypes", childEntityIdentifier, context);
			}
			IEnumerable<EntityIdentifier> childObjectifTaskConfigurations = this.GetChildObjectifTaskConfigurationsIdentifiers(entity, context);
			foreach (EntityIdentifier childEntityIdentifier in childObjectifTaskConfigurations)
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier,"ObjectifTaskConfigurations", childEntityIdentifier, context);
			}
			IEnumerable<EntityIdentifier> childStereotypeSettings = this.GetChildStereotypeSettingsIdentifiers(entity, context);
			foreach (EntityIdentifier childEntityIdentifier in childStereotypeSettings)
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier,"StereotypeSettings", childEntityIdentifier, context);
			}

			var organizationConfigurationEntityIdentifier = this.GetChildOrganizationConfigurationIdentifier(entity, context);
			if (organizationConfigurationEntityIdentifier != null)
			{
				context.GetExporterInstance(organizationConfigurationEntityIdentifier.Type).MarkForExportWithChildren(organizationConfigurationEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "OrganizationConfiguration", organizationConfigurationEntityIdentifier, context);
			}
}

/// <summary>
/// Gets the UUID for the given entity.
/// When the UUID can't be established null shall be returned.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="context">The context.</param>
/// <returns>Returns the UUID for the given entity.</returns>
public override string GetUuid(OrganizationRevision entity, RevisionExportContext context)
{

	// Identity values are delegated to the shared element exporter, so an organization gets the
	// same UUID, OUID and CUID rules as any element.
	return context.IElementRevisionExportInstance.GetUuid(entity, context);
}

/// <summary>
/// Gets the OUID for the given entity.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="context">The context.</param>
/// <returns>Returns the OUID for the given entity.</returns>
public override string GetOuid(OrganizationRevision entity, RevisionExportContext context)
{

return context.IElementRevisionExportInstance.GetOuid(entity, context);
}

/// <summary>
/// Gets the CUID for the given entity.
/// When the CUID can't be established null shall be returned.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="context">The context.</param>
/// <returns>Returns the CUID for the given entity.</returns>
public override string GetCuid(OrganizationRevision entity, RevisionExportContext context)
{

	return context.IElementRevisionExportInstance.GetCuid(entity, context);
}

/// <summary>
/// Gets the entity identifier.
/// </summary>
/// <param name="entity">The RevisionedObject entity instance.</param>
/// <param name="context">The context.</param>
/// <returns>The identifier of the given instance.</returns>
public override object GetEntityIdentifier(OrganizationRevision entity, RevisionExportContext context)
{
	// The organization id, not the revision id, identifies the entity, so all revisions of one
	// organization share an identifier.
	return entity.OrganizationId;
}

/// <summary>
/// Gets the XMI identifier.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="context">The context.</param>
/// <returns>The xmi id of the given entity.</returns>
public override string GetXmiId(OrganizationRevision entity, RevisionExportContext context)
{
	// The id joins the revisioned entity type name and the organization id with an underscore, for
	// example an entity type named Organization with id 42 gives "Organization_42".
	var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
	return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
}

/// <summary>
/// Writes the type attribute with the entity type.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="xmlWriter">The XML writer.</param>
/// <param name="context">The context.</param>
public override void WriteTypeAttribute(OrganizationRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
{
	var revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
    // The type is written as an xmi:type attribute whose value is a qualified name in the entities
    // namespace, so the writer emits a matching prefix for that namespace.
    xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
    xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
    xmlWriter.WriteEndAttribute();
}

/// <summary>
/// Gets the associated <see cref="EntityIdentifier" /> of the external class <see cref="GeographicalRegionRevision" /> return 0 or 
/// 1 instance.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="context">The context.</param>
/// <returns>The assigned entity identifiers.</returns>
private EntityIdentifier GetAssociatedGeographicalRegionIdentifier(
	OrganizationRevision entity, 
	RevisionExportContext context)
{
	// Returns null when the organization has no region, which callers treat as nothing to mark.
	var Entity = entity.GetGeographicalRegion(context.RevisionExportCache);
	if (Entity == null)
	{
		return null;
	}
	return new EntityIdentifier(Entity.GetType(), EntityManager.GetIdentifier(Entity, context));
}

/// <summary>
/// Gets the entity with the given identifier
/// </summary>
/// <param name="entityIdentifier">The identifier of the wanted entity</param>
/// <param name="context">The context that holds the latest revision</param>
/// <returns>The entity or null if no entity can be found with the given identifier</returns>
public override OrganizationRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
{
	// The base result is used without a null check, so this relies on the base finding an entity
	// for the identifier.
	var entity = base.GetEntity(entityIdentifier, context);
	// The revision is tied to the context's revision point so that later lookups of linked and
	// child records resolve against that same point.
	entity.ContextRevisionPointId = context.ContextRevisionPointId;
	return entity;
}

/// <summary>
/// Gets the associated <see cref="EntityIdentifier" /> of the class <see cref="SettingGroupRevision" /> return zero to many
/// instances.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="context">The context.</param>
/// <returns>The assigned entity identifiers.</returns>
private IEnumerable<EntityIdentifier> GetChildSettingGroupsIdentifiers(
	OrganizationRevision entity, 
	RevisionExportContext context)
{
	// This predicate accepts every child, so all setting groups are included.
	Func<SettingGroupRevision, bool> whereStatement = (childEntityInstance) => 
	{
		return true;
	};

	// The identifiers are gathered into a list here, so callers can enumerate them more than once
	// without querying the cache again.
	Collection<EntityIdentifier> identifiers = new Collection<EntityIdentifier>();
	foreach (var child in entity.GetSettingGroups(context.RevisionExportCache).Where(whereStatement))
	{
		var entityIdentifier = new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
		identifiers.Add(entityIdentifier);
	}
	return identifiers;
}

/// <summary>
/// Gets the associated <see cref="EntityIdentifier" /> of the class <see cref="UniqueIdSettingsRevision" /> return zero to many
/// instances.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="context">The context.</param>
/// <returns>The assigned entity identifiers.</returns>
private IEnumerable<EntityIdentifier> GetChildUniqueIdSettingsIdentifiers(
	OrganizationRevision entity, 
	RevisionExportContext context)
{
	Func<UniqueIdSettingsRevision, bool> whereStatement = (childEntityInstance) => 
	{
		return true;
	};

	Collection<EntityIdentifier> identifiers = new Collection<EntityIdentifier>();
	foreach (var child in entity.GetUniqueIdSettings(context.RevisionExportCache).Where(whereStatement))
	{
		var entityIdentifier = new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
		identifiers.Add(entityIdentifier);
	}
	return identifiers;
}

/// <summary>
/// Gets the associated <see cref="EntityIdentifier" /> of the interface <see cref="IStereoTypeRevision" /> return zero to many
/// instances.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="context">The context.</param>
/// <returns>The assigned entity identifiers.</returns>
private IEnumerable<EntityIdentifier> GetChildContextStereoTypesIdentifiers(
	OrganizationRevision entity, 
	RevisionExportContext context)
{
	Func<IStereoTypeRevision, bool> whereStatement = (childEntityInstance) => 
	{
		return true;
	};

	Collection<EntityIdentifier> identifiers = new Collection<EntityIdentifier>();
	foreach (var child in entity.GetContextStereoTypes(context.RevisionExportCache).Where(whereStatement))
	{
		var entityIdentifier = new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
		identifiers.Add(entityIdentifier);
	}
	return identifiers;
}

/// <summary>
/// Gets the associated <see cref="EntityIdentifier" /> of the class <see cref="ObjectifTaskConfigurationRevision" /> return zero to many
/// instances.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="context">The context.</param>
/// <returns>The assigned entity identifiers.</returns>
private IEnumerable<EntityIdentifier> GetChildObjectifTaskConfigurationsIdentifiers(
	OrganizationRevision entity, 
	RevisionExportContext context)
{
	Func<ObjectifTaskConfigurationRevision, bool> whereStatement = (childEntityInstance) => 
	{
		return true;
	};
			// This second predicate replaces the first before the query runs, so this method never
			// yields any identifiers and no task configuration is marked or written under this
			// organization.
			whereStatement = (childEntityInstance) => 
			{
				return false;
			};
	Collection<EntityIdentifier> identifiers = new Collection<EntityIdentifier>();
	foreach (var child in entity.GetObjectifTaskConfigurations(context.RevisionExportCache).Where(whereStatement))
	{
		var entityIdentifier = new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
		identifiers.Add(entityIdentifier);
	}
	return identifiers;
}

/// <summary>
/// Gets the associated <see cref="EntityIdentifier" /> of the class <see cref="StereotypeSettingsRevision" /> return zero to many
/// instances.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="context">The context.</param>
/// <returns>The assigned entity identifiers.</returns>
private IEnumerable<EntityIdentifier> GetChildStereotypeSettingsIdentifiers(
	OrganizationRevision entity, 
	RevisionExportContext context)
{
	Func<StereotypeSettingsRevision, bool> whereStatement = (childEntityInstance) => 
	{
		return true;
	};

	Collection<EntityIdentifier> identifiers = new Collection<EntityIdentifier>();
	foreach (var child in entity.GetStereotypeSettings(context.RevisionExportCache).Where(whereStatement))
	{
		var entityIdentifier = new EntityIdentifier(child.GetType(), EntityManager.GetIdentifier(child, context));
		identifiers.Add(entityIdentifier);
	}
	return identifiers;
}

/// <summary>
/// Executes additional actions before this entity is exported.
/// </summary>
/// <param name="entity">The entity that is about to be exported.</param>
/// <param name="entityIdentifier">The identifier of the given entity.</param>
/// <param name="exportContext">The export context.</param>
public override void ExecuteAdditionalExportAction(OrganizationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext exportContext)
{
    // Records each organization once by its Id; a later export of the same Id keeps the first
    // revision stored and does not throw on the duplicate key.
    if (exportContext.ExportedOrganizations.ContainsKey(entity.Id))
    {
        return;
    }
    exportContext.ExportedOrganizations.Add(entity.Id, entity);
}

/// <summary>
/// Gets the associated <see cref="EntityIdentifier" /> of the class <see cref="ContextElementConfigurationRevision" /> return 0 or 
/// 1 instance.
/// </summary>
/// <param name="entity">The entity.</param>
/// <param name="context">The context.</param>
/// <returns>The assigned entity identifiers.</returns>
private EntityIdentifier GetChildOrganizationConfigurationIdentifier(
	OrganizationRevision entity, 
	RevisionExportContext context)
{
	// Returns null when there is no configuration, so MarkChildren skips it.
	var Entity = entity.GetOrganizationConfiguration(context.RevisionExportCache);
	if (Entity == null)
	{
		return null;
	}
	return new EntityIdentifier(Entity.GetType(), EntityManager.GetIdentifier(Entity, context));
}
/// <summary>
/// Instantiates a new instance of <see cref="OrganizationRevisionExport" />.
/// </summary>
public OrganizationRevisionExport()
{
}
}
}
