/*
 * Exports one ProjectRevision into an XMI document as part of a revision export, handing the
 * inherited element-level parts to context.IElementRevisionExportInstance before adding the
 * project's own data. Export runs in two phases. MarkDependencies and MarkChildren walk the
 * project's associations and owned collections, mark those entities for export, and record each
 * owned child under a role name. The Write methods then emit attributes and nested child elements
 * for what was marked, with each child written by the exporter that matches its runtime type. All
 * entity lookups go through context.RevisionExportCache, and the shared RevisionExportContext also
 * collects the exported projects keyed by IElementId.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Each override that calls context.IElementRevisionExportInstance does so as its first step.
	/// That puts the inherited element output ahead of the project's own attributes and child
	/// elements on the same XML element.
	/// </summary>
	public class ProjectRevisionExport : EntityRevisionExportBase<ProjectRevision, RevisionExportContext>
	{
		#region overrides

		/// <summary>
		/// Writes scalar properties as attributes on the element that is currently open.
		/// Non-nullable values are always written. Optional values (strings, nullables and the byte
		/// array) are written only when ExportProperty accepts that property name and the value is
		/// non-null, so a missing attribute means either null or excluded. Enums go through
		/// context.XmlEnumConvert; everything else goes through XmlConvert, which gives
		/// culture-independent XML text such as "true" for a bool.
		/// </summary>
		public override void WriteXmiValueAttributes(ProjectRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The element-level attributes come first on the element. XmlWriter only accepts
			// attributes before any child content, so this whole method has to run before the
			// element's children are written.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// The string pattern is an ExportProperty gate plus a null check. A non-null empty
			// string passes both and is written as an empty attribute.
			if (this.ExportProperty("CurrencyUnit", context) && entity.CurrencyUnit != null)
			{
				writer.WriteAttributeString("CurrencyUnit", entity.CurrencyUnit);
			}
			// Enum attributes take whatever spelling context.XmlEnumConvert maps the value to, not
			// Enum.ToString. Changing that converter changes every enum attribute in this method.
			writer.WriteAttributeString("DefaultActivityCalculationMode", context.XmlEnumConvert.ToString(entity.DefaultActivityCalculationMode));
			writer.WriteAttributeString("DefaultActivityRestrictionType", context.XmlEnumConvert.ToString(entity.DefaultActivityRestrictionType));
			// A bool becomes "true" or "false" through XmlConvert, whatever the current culture.
			writer.WriteAttributeString("SetIgnoreChildrenForActivities", XmlConvert.ToString(entity.SetIgnoreChildrenForActivities));
			if (this.ExportProperty("ProcessName", context) && entity.ProcessName != null)
			{
				writer.WriteAttributeString("ProcessName", entity.ProcessName);
			}
			writer.WriteAttributeString("DisableTimeManager", XmlConvert.ToString(entity.DisableTimeManager));
			// In Utc mode XmlConvert writes the time in UTC with a trailing Z. A DateTime of kind
			// Local is converted first, so 08:00 local in a UTC+2 zone comes out with a time part
			// of 06:00:00Z.
			writer.WriteAttributeString("DefaultWorkingDayStartTime", XmlConvert.ToString(entity.DefaultWorkingDayStartTime, XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("DefaultWorkingDayEndTime", XmlConvert.ToString(entity.DefaultWorkingDayEndTime, XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("SchedulingPrecision", context.XmlEnumConvert.ToString(entity.SchedulingPrecision));
			writer.WriteAttributeString("DefaultWorkingTimeUnit", context.XmlEnumConvert.ToString(entity.DefaultWorkingTimeUnit));
			writer.WriteAttributeString("DefaultWorkingTimePerDay", XmlConvert.ToString(entity.DefaultWorkingTimePerDay));
			writer.WriteAttributeString("SchedulingDirection", context.XmlEnumConvert.ToString(entity.SchedulingDirection));
			writer.WriteAttributeString("EarnedValueCalculationMode", context.XmlEnumConvert.ToString(entity.EarnedValueCalculationMode));
			// The nullable numeric pattern has two nested checks. ExportProperty must accept the
			// name, and the value must be non-null; if either fails, no attribute is written.
			if (this.ExportProperty("PlanningRevisionPoint", context))
			{
				if (entity.PlanningRevisionPoint != null)
				{
					// The cast unwraps the nullable. It cannot throw here only because the null
					// check directly above guards it.
					writer.WriteAttributeString("PlanningRevisionPoint", XmlConvert.ToString((Int64) entity.PlanningRevisionPoint));
				}
			}
			// ProjectKind, like the other non-nullable enums, is written for every project
			// whatever ExportProperty would return.
			writer.WriteAttributeString("ProjectKind", context.XmlEnumConvert.ToString(entity.ProjectKind));
			writer.WriteAttributeString("IsDeleted", XmlConvert.ToString(entity.IsDeleted));
			if (this.ExportProperty("ShortName", context) && entity.ShortName != null)
			{
				writer.WriteAttributeString("ShortName", entity.ShortName);
			}
			if (this.ExportProperty("Note", context) && entity.Note != null)
			{
				writer.WriteAttributeString("Note", entity.Note);
			}
			writer.WriteAttributeString("DefaultActivitySchedulingKind", context.XmlEnumConvert.ToString(entity.DefaultActivitySchedulingKind));
			// Configuration strings are written unchanged. XmlWriter escapes characters such as <
			// and & inside attribute values, so embedded markup survives as text.
			if (this.ExportProperty("ProjectWizardConfiguration", context) && entity.ProjectWizardConfiguration != null)
			{
				writer.WriteAttributeString("ProjectWizardConfiguration", entity.ProjectWizardConfiguration);
			}
			if (this.ExportProperty("MailboxConfiguration", context) && entity.MailboxConfiguration != null)
			{
				writer.WriteAttributeString("MailboxConfiguration", entity.MailboxConfiguration);
			}
			writer.WriteAttributeString("IsPublic", XmlConvert.ToString(entity.IsPublic));
			writer.WriteAttributeString("ProjectStatus", context.XmlEnumConvert.ToString(entity.ProjectStatus));
			writer.WriteAttributeString("ShowEventsInDynamicChangeStateCommands", XmlConvert.ToString(entity.ShowEventsInDynamicChangeStateCommands));
			// UploadFileSizeLimit is an enum and is always present. MaxFileSize just below is a
			// nullable Int64 and appears only when set and accepted by ExportProperty.
			writer.WriteAttributeString("UploadFileSizeLimit", context.XmlEnumConvert.ToString(entity.UploadFileSizeLimit));
			if (this.ExportProperty("MaxFileSize", context))
			{
				if (entity.MaxFileSize != null)
				{
					writer.WriteAttributeString("MaxFileSize", XmlConvert.ToString((Int64) entity.MaxFileSize));
				}
			}
			if (this.ExportProperty("SourceTemplateRevisionPointId", context))
			{
				if (entity.SourceTemplateRevisionPointId != null)
				{
					writer.WriteAttributeString("SourceTemplateRevisionPointId", XmlConvert.ToString((Int64) entity.SourceTemplateRevisionPointId));
				}
			}
			if (this.ExportProperty("SourceTemplateUuid", context))
			{
				if (entity.SourceTemplateUuid != null)
				{
					// The Guid is unwrapped and written in XmlConvert's form: 36 characters of
					// lowercase hex separated by hyphens.
					writer.WriteAttributeString("SourceTemplateUuid", XmlConvert.ToString((System.Guid) entity.SourceTemplateUuid));
				}
			}
			if (this.ExportProperty("CustomColor", context))
			{
				if (entity.CustomColor != null)
				{
					// The value is written as an unsigned decimal, so a colour above
					// Int32.MaxValue stays positive: 4294967295 is written as "4294967295".
					writer.WriteAttributeString("CustomColor", XmlConvert.ToString((UInt32) entity.CustomColor));
				}
			}
			if (this.ExportProperty("Icon", context) && entity.Icon != null)
			{
				// The icon bytes are Base64 encoded, and every 3 input bytes become 4 characters.
				// A non-null empty array still produces the attribute, with an empty value.
				writer.WriteAttributeString("Icon", Convert.ToBase64String(entity.Icon));
			}
			writer.WriteAttributeString("ParentActivityProgressCalculation", context.XmlEnumConvert.ToString(entity.ParentActivityProgressCalculation));
			writer.WriteAttributeString("CheckInOfficeDocumentsOnDocumentClose", XmlConvert.ToString(entity.CheckInOfficeDocumentsOnDocumentClose));
			if (this.ExportProperty("DefaultFontName", context) && entity.DefaultFontName != null)
			{
				writer.WriteAttributeString("DefaultFontName", entity.DefaultFontName);
			}
			if (this.ExportProperty("DefaultFontSize", context))
			{
				if (entity.DefaultFontSize != null)
				{
					// DefaultFontSize is unwrapped to Int32. It and GridPagingDefaultSize follow
					// the same gated, null-checked pattern.
					writer.WriteAttributeString("DefaultFontSize", XmlConvert.ToString((Int32) entity.DefaultFontSize));
				}
			}
			writer.WriteAttributeString("DeleteProtectionDisabled", XmlConvert.ToString(entity.DeleteProtectionDisabled));
			if (this.ExportProperty("GridPagingIsEnabled", context))
			{
				if (entity.GridPagingIsEnabled != null)
				{
					// This nullable bool has three outcomes in the output: absent (null or
					// excluded), "true" or "false".
					writer.WriteAttributeString("GridPagingIsEnabled", XmlConvert.ToString((Boolean) entity.GridPagingIsEnabled));
				}
			}
			if (this.ExportProperty("GridPagingDefaultSize", context))
			{
				if (entity.GridPagingDefaultSize != null)
				{
					writer.WriteAttributeString("GridPagingDefaultSize", XmlConvert.ToString((Int32) entity.GridPagingDefaultSize));
				}
			}
			writer.WriteAttributeString("IsMigratedFromOtherSystem", XmlConvert.ToString(entity.IsMigratedFromOtherSystem));
			// MigrationGuid is non-nullable and is always written, closing the attribute list.
			writer.WriteAttributeString("MigrationGuid", XmlConvert.ToString(entity.MigrationGuid));
		}

		/// <summary>
		/// Writes one attribute per single-valued association. Its value is the XMI id that the
		/// target type's own exporter computes. A null association leaves the attribute out
		/// entirely.
		/// </summary>
		public override void WriteXmiReferenceAttributes(ProjectRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// The association read here is the same one GetAssociatedMailAttachmentInboxIdentifier
			// reads in MarkDependencies, from the same cache. Keeping the two in step means each
			// id written here points to an entity that marking put into the export.
			DirectoryProductRevision mailAttachmentInboxAssociatedEntity = entity.GetMailAttachmentInbox(context.RevisionExportCache);
			if (mailAttachmentInboxAssociatedEntity != null)
			{
				writer.WriteAttributeString("MailAttachmentInbox", context.DirectoryProductRevisionExportInstance.GetXmiId(mailAttachmentInboxAssociatedEntity, context));
			}
			// The value stream goes through ValueStreamRevisionExportInstance, which decides the
			// id text for that type.
			ValueStreamRevision containedInValueStreamAssociatedEntity = entity.GetContainedInValueStream(context.RevisionExportCache);
			if (containedInValueStreamAssociatedEntity != null)
			{
				writer.WriteAttributeString("ContainedInValueStream", context.ValueStreamRevisionExportInstance.GetXmiId(containedInValueStreamAssociatedEntity, context));
			}
			// The geographical region follows the same pattern. Adding an association means
			// updating this method, MarkDependencies and a GetAssociated helper together.
			GeographicalRegionRevision geographicalRegionAssociatedEntity = entity.GetGeographicalRegion(context.RevisionExportCache);
			if (geographicalRegionAssociatedEntity != null)
			{
				writer.WriteAttributeString("GeographicalRegion", context.GeographicalRegionRevisionExportInstance.GetXmiId(geographicalRegionAssociatedEntity, context));
			}
		}

		/// <summary>
		/// File-stream references come entirely from the element level; a project contributes none
		/// of its own.
		/// </summary>
		public override void WriteFileStreamReferences(ProjectRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// File streams are likewise left to the element-level exporter.
		/// </summary>
		public override void WriteFileStreams(ProjectRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes owned children as nested elements, grouped by role in the order of the loops
		/// below. GetMarkedChildrenIdentifiers reads back what AddMarkedChildEntity recorded in
		/// MarkChildren under the same role string. Those strings are the only link between the two
		/// methods, so a role renamed in one place must be renamed in the other.
		/// </summary>
		public override void WriteXmiObjectElements(ProjectRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			// The element-level children are written before any project-owned child.
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "CostCategories", context))
			{
				// The exporter is chosen from the child's runtime type. The role name passed along
				// is the name the child is written under.
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "CostCategories", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "Calendars", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "Calendars", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "WorkingDays", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "WorkingDays", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "SettingGroups", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "SettingGroups", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "ContextStereoTypes", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ContextStereoTypes", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "UniqueIdSettings", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "UniqueIdSettings", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "ObjectifTaskConfigurations", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ObjectifTaskConfigurations", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "RemoteProjectReferences", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "RemoteProjectReferences", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "RemoteServiceAuthentications", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "RemoteServiceAuthentications", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "StereotypeSettings", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "StereotypeSettings", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "ExtensionCommands", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ExtensionCommands", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "HourlyRates", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "HourlyRates", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "Budgets", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "Budgets", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "AssignedResourcePools", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "AssignedResourcePools", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "EntityDuplicationSettings", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "EntityDuplicationSettings", writer, context);
			}
			// ProjectConfiguration is single-valued. A null identifier means nothing was recorded
			// for that role, and no element is written.
			EntityIdentifier projectConfigurationChildEntityIdentifier = this.GetMarkedChildIdentifier(entityIdentifier, "ProjectConfiguration", context);
			if (projectConfigurationChildEntityIdentifier != null)
			{
				context.GetExporterInstance(projectConfigurationChildEntityIdentifier.Type).Write(projectConfigurationChildEntityIdentifier, "ProjectConfiguration", writer, context);
			}
			// The AI assistant commands are written last, after ProjectConfiguration, in the same
			// order MarkChildren records them.
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "ConfigurableAiAssistantCommands", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ConfigurableAiAssistantCommands", writer, context);
			}
		}

		/// <summary>
		/// Marks associated, non-owned entities with MarkForExport rather than
		/// MarkForExportWithChildren. Only the target itself enters the export through this path,
		/// not the entities it owns.
		/// </summary>
		public override void MarkDependencies(ProjectRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Element-level dependencies are marked first, in the same order as the other
			// delegating overrides.
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
			EntityIdentifier mailAttachmentInboxAssociatedEntityIdentifier = this.GetAssociatedMailAttachmentInboxIdentifier(entity, context);
			if (mailAttachmentInboxAssociatedEntityIdentifier != null)
			{
				// The exporter is again picked by the target's runtime type, taken from the
				// identifier built by the helper.
				context.GetExporterInstance(mailAttachmentInboxAssociatedEntityIdentifier.Type).MarkForExport(mailAttachmentInboxAssociatedEntityIdentifier, context);
			}
			EntityIdentifier containedInValueStreamAssociatedEntityIdentifier = this.GetAssociatedContainedInValueStreamIdentifier(entity, context);
			if (containedInValueStreamAssociatedEntityIdentifier != null)
			{
				context.GetExporterInstance(containedInValueStreamAssociatedEntityIdentifier.Type).MarkForExport(containedInValueStreamAssociatedEntityIdentifier, context);
			}
			EntityIdentifier geographicalRegionAssociatedEntityIdentifier = this.GetAssociatedGeographicalRegionIdentifier(entity, context);
			if (geographicalRegionAssociatedEntityIdentifier != null)
			{
				context.GetExporterInstance(geographicalRegionAssociatedEntityIdentifier.Type).MarkForExport(geographicalRegionAssociatedEntityIdentifier, context);
			}
		}
		
		/// <summary>
		/// Marks every owned child for export, recursively through MarkForExportWithChildren, and
		/// records it under its role for WriteXmiObjectElements. An empty collection marks and
		/// records nothing.
		/// </summary>
		public override void MarkChildren(ProjectRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildCostCategoriesIdentifiers(entity, context))
			{
				// The child and its own descendants are marked before the child is recorded under
				// the parent. Each child is therefore already part of the export when the parent
				// lists it.
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				// This records the parent, the role and the child. WriteXmiObjectElements later
				// reads it back with the same role string.
				this.AddMarkedChildEntity(entityIdentifier, "CostCategories", childEntityIdentifier, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildCalendarsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "Calendars", childEntityIdentifier, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildWorkingDaysIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "WorkingDays", childEntityIdentifier, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildSettingGroupsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "SettingGroups", childEntityIdentifier, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildContextStereoTypesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "ContextStereoTypes", childEntityIdentifier, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildUniqueIdSettingsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "UniqueIdSettings", childEntityIdentifier, context);
			}
			// GetChildObjectifTaskConfigurationsIdentifiers always returns an empty list. This
			// loop therefore marks and records nothing, and the matching loop in
			// WriteXmiObjectElements writes nothing.
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildObjectifTaskConfigurationsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "ObjectifTaskConfigurations", childEntityIdentifier, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildRemoteProjectReferencesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "RemoteProjectReferences", childEntityIdentifier, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildRemoteServiceAuthenticationsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "RemoteServiceAuthentications", childEntityIdentifier, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildStereotypeSettingsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "StereotypeSettings", childEntityIdentifier, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildExtensionCommandsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "ExtensionCommands", childEntityIdentifier, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildHourlyRatesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "HourlyRates", childEntityIdentifier, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildBudgetsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "Budgets", childEntityIdentifier, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildAssignedResourcePoolsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "AssignedResourcePools", childEntityIdentifier, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildEntityDuplicationSettingsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "EntityDuplicationSettings", childEntityIdentifier, context);
			}
			// The single configuration child is marked and recorded only when the project has one.
			EntityIdentifier projectConfigurationChildEntityIdentifier = this.GetChildProjectConfigurationIdentifier(entity, context);
			if (projectConfigurationChildEntityIdentifier != null)
			{
				context.GetExporterInstance(projectConfigurationChildEntityIdentifier.Type).MarkForExportWithChildren(projectConfigurationChildEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "ProjectConfiguration", projectConfigurationChildEntityIdentifier, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetChildConfigurableAiAssistantCommandsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "ConfigurableAiAssistantCommands", childEntityIdentifier, context);
			}
		}

		/// <summary>
		/// Uuid, Ouid and Cuid all come from the element-level exporter; the project adds no
		/// identifiers of its own.
		/// </summary>
		public override string GetUuid(ProjectRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(ProjectRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(ProjectRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// Returns ProjectId as an object. GetXmiId below builds on it, so the XMI id depends on it
		/// directly.
		/// </summary>
		public override Object GetEntityIdentifier(ProjectRevision entity, RevisionExportContext context)
		{
			return entity.ProjectId;
		}

		/// <summary>
		/// Builds the XMI id from the entity-type name in the RevisionedEntityTypeAttribute of the
		/// runtime type, then an underscore, then ProjectId. If that name were "Project" and
		/// ProjectId were 42, the result would be "Project_42".
		/// </summary>
		public override String GetXmiId(ProjectRevision entity, RevisionExportContext context)
		{
			// GetFromType reads the attribute from the runtime type, so a subclass yields the name
			// its own attribute declares.
			RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return String.Format("{0}_{1}", entityTypeAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Writes the type attribute in the XMI namespace. Its value is a qualified name whose
		/// prefix XmlWriter looks up for context.EntitiesNamespace, so that namespace is expected
		/// to be in scope on the writer.
		/// </summary>
		public override void WriteTypeAttribute(ProjectRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// WriteStartAttribute, WriteQualifiedName and WriteEndAttribute must stay together in
			// this order, because the value is written between the start and end calls.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(entityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		#endregion
		#region child methods

		/// <summary>
		/// The child-identifier helpers share one pattern. Each loads a collection through the
		/// cache, applies a filter (always true here), wraps every element as an EntityIdentifier,
		/// and returns the list already built, so it reflects the cache at marking time.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildCostCategoriesIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<CostCategoryRevision, Boolean> filter = (CostCategoryRevision childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (CostCategoryRevision childEntityInstance in entity.GetCostCategories(context.RevisionExportCache).Where(filter))
			{
				// Each EntityIdentifier pairs the element's runtime type with EntityManager's
				// identifier for it. The runtime type is what later routes the child to its
				// matching exporter.
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		/// <summary>
		/// Loads the entity through the base class and then sets ContextRevisionPointId from the
		/// export context. Every ProjectRevision returned by this exporter therefore carries the
		/// context's revision point.
		/// </summary>
		public override ProjectRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			ProjectRevision projectRevisionEntity = base.GetEntity(entityIdentifier, context);
			// The value is set on each call, so a project obtained here never keeps a revision
			// point from a different context.
			projectRevisionEntity.ContextRevisionPointId = context.ContextRevisionPointId;
			return projectRevisionEntity;
		}

		private IEnumerable<EntityIdentifier> GetChildCalendarsIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<CalendarRevision, Boolean> filter = (CalendarRevision childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (CalendarRevision childEntityInstance in entity.GetCalendars(context.RevisionExportCache).Where(filter))
			{
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		private IEnumerable<EntityIdentifier> GetChildWorkingDaysIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<WorkingDayRevision, Boolean> filter = (WorkingDayRevision childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (WorkingDayRevision childEntityInstance in entity.GetWorkingDays(context.RevisionExportCache).Where(filter))
			{
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		/// <summary>
		/// Returns null when the project has no region. MarkDependencies then skips marking it,
		/// just as WriteXmiReferenceAttributes skips the attribute.
		/// </summary>
		private EntityIdentifier GetAssociatedGeographicalRegionIdentifier(ProjectRevision entity, RevisionExportContext context)
		{
			GeographicalRegionRevision geographicalRegionAssociatedEntityInstance = entity.GetGeographicalRegion(context.RevisionExportCache);
			if (geographicalRegionAssociatedEntityInstance == null)
			{
				return null;
			}
			return new EntityIdentifier(geographicalRegionAssociatedEntityInstance.GetType(), EntityManager.GetIdentifier(geographicalRegionAssociatedEntityInstance, context));
		}

		private IEnumerable<EntityIdentifier> GetChildSettingGroupsIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<SettingGroupRevision, Boolean> filter = (SettingGroupRevision childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (SettingGroupRevision childEntityInstance in entity.GetSettingGroups(context.RevisionExportCache).Where(filter))
			{
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		/// <summary>
		/// The children are typed by the IStereoTypeRevision interface, so their runtime types can
		/// differ from element to element. GetType then sends each one to its own exporter.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildContextStereoTypesIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<IStereoTypeRevision, Boolean> filter = (IStereoTypeRevision childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (IStereoTypeRevision childEntityInstance in entity.GetContextStereoTypes(context.RevisionExportCache).Where(filter))
			{
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		private IEnumerable<EntityIdentifier> GetChildUniqueIdSettingsIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<UniqueIdSettingsRevision, Boolean> filter = (UniqueIdSettingsRevision childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (UniqueIdSettingsRevision childEntityInstance in entity.GetUniqueIdSettings(context.RevisionExportCache).Where(filter))
			{
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		private IEnumerable<EntityIdentifier> GetChildObjectifTaskConfigurationsIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<ObjectifTaskConfigurationRevision, Boolean> filter = (ObjectifTaskConfigurationRevision childEntityInstance) => true;
			// This second assignment replaces the always-true filter with one that returns false.
			// Where therefore drops every element, and the method always returns an empty
			// collection.
			filter = (ObjectifTaskConfigurationRevision childEntityInstance) => false;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (ObjectifTaskConfigurationRevision childEntityInstance in entity.GetObjectifTaskConfigurations(context.RevisionExportCache).Where(filter))
			{
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		/// <summary>
		/// Returns null when no mail attachment inbox is set. MarkDependencies only marks targets
		/// for which this returns an identifier.
		/// </summary>
		private EntityIdentifier GetAssociatedMailAttachmentInboxIdentifier(ProjectRevision entity, RevisionExportContext context)
		{
			DirectoryProductRevision mailAttachmentInboxAssociatedEntityInstance = entity.GetMailAttachmentInbox(context.RevisionExportCache);
			if (mailAttachmentInboxAssociatedEntityInstance == null)
			{
				return null;
			}
			return new EntityIdentifier(mailAttachmentInboxAssociatedEntityInstance.GetType(), EntityManager.GetIdentifier(mailAttachmentInboxAssociatedEntityInstance, context));
		}

		/// <summary>
		/// Remote project references are treated as owned children. They are marked with their
		/// descendants and written as nested elements, not as reference attributes.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildRemoteProjectReferencesIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<RemoteProjectRevision, Boolean> filter = (RemoteProjectRevision childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (RemoteProjectRevision childEntityInstance in entity.GetRemoteProjectReferences(context.RevisionExportCache).Where(filter))
			{
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		private IEnumerable<EntityIdentifier> GetChildRemoteServiceAuthenticationsIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<RemoteServiceAuthenticationRevision, Boolean> filter = (RemoteServiceAuthenticationRevision childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (RemoteServiceAuthenticationRevision childEntityInstance in entity.GetRemoteServiceAuthentications(context.RevisionExportCache).Where(filter))
			{
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		private IEnumerable<EntityIdentifier> GetChildStereotypeSettingsIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<StereotypeSettingsRevision, Boolean> filter = (StereotypeSettingsRevision childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (StereotypeSettingsRevision childEntityInstance in entity.GetStereotypeSettings(context.RevisionExportCache).Where(filter))
			{
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		private IEnumerable<EntityIdentifier> GetChildExtensionCommandsIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<ExtensionCommandRevision, Boolean> filter = (ExtensionCommandRevision childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (ExtensionCommandRevision childEntityInstance in entity.GetExtensionCommands(context.RevisionExportCache).Where(filter))
			{
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		private IEnumerable<EntityIdentifier> GetChildHourlyRatesIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<HourlyRateRevision, Boolean> filter = (HourlyRateRevision childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (HourlyRateRevision childEntityInstance in entity.GetHourlyRates(context.RevisionExportCache).Where(filter))
			{
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		/// <summary>
		/// Records the project in ExportedProjects under its IElementId. The ContainsKey check
		/// stops a project already recorded from being added a second time, and the revision stored
		/// first stays.
		/// </summary>
		public override void ExecuteAdditionalExportAction(ProjectRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext exportContext)
		{
			if (exportContext.ExportedProjects.ContainsKey(entity.IElementId))
			{
				return;
			}
			// This is reached only when the key is absent, so Add never sees a duplicate key.
			exportContext.ExportedProjects.Add(entity.IElementId, entity);
		}

		/// <summary>
		/// The budgets collection holds ProjectBudgetRevision elements and is exported under the
		/// role "Budgets".
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildBudgetsIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<ProjectBudgetRevision, Boolean> filter = (ProjectBudgetRevision childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (ProjectBudgetRevision childEntityInstance in entity.GetBudgets(context.RevisionExportCache).Where(filter))
			{
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		private IEnumerable<EntityIdentifier> GetChildAssignedResourcePoolsIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<AssignedResourcePoolRevision, Boolean> filter = (AssignedResourcePoolRevision childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (AssignedResourcePoolRevision childEntityInstance in entity.GetAssignedResourcePools(context.RevisionExportCache).Where(filter))
			{
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		/// <summary>
		/// The duplication settings follow the shared pattern unchanged, with an always-true
		/// filter.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildEntityDuplicationSettingsIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<EntityDuplicationSettingsRevision, Boolean> filter = (EntityDuplicationSettingsRevision childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (EntityDuplicationSettingsRevision childEntityInstance in entity.GetEntityDuplicationSettings(context.RevisionExportCache).Where(filter))
			{
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		/// <summary>
		/// Returns null when the project is not contained in a value stream. No marking or
		/// reference attribute follows in that case.
		/// </summary>
		private EntityIdentifier GetAssociatedContainedInValueStreamIdentifier(ProjectRevision entity, RevisionExportContext context)
		{
			ValueStreamRevision containedInValueStreamAssociatedEntityInstance = entity.GetContainedInValueStream(context.RevisionExportCache);
			if (containedInValueStreamAssociatedEntityInstance == null)
			{
				return null;
			}
			return new EntityIdentifier(containedInValueStreamAssociatedEntityInstance.GetType(), EntityManager.GetIdentifier(containedInValueStreamAssociatedEntityInstance, context));
		}

		/// <summary>
		/// Wraps the single ContextElementConfigurationRevision child, or returns null when the
		/// project has none. MarkChildren and WriteXmiObjectElements both test for null before
		/// using the result.
		/// </summary>
		private EntityIdentifier GetChildProjectConfigurationIdentifier(ProjectRevision entity, RevisionExportContext context)
		{
			ContextElementConfigurationRevision childEntityInstance = entity.GetProjectConfiguration(context.RevisionExportCache);
			if (childEntityInstance == null)
			{
				return null;
			}
			return new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
		}

		/// <summary>
		/// The AI assistant command children use the same pattern as the other collection helpers,
		/// with an always-true filter.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildConfigurableAiAssistantCommandsIdentifiers(ProjectRevision entity, RevisionExportContext context)
		{
			Func<ConfigurableAiAssistantCommandRevision, Boolean> filter = (ConfigurableAiAssistantCommandRevision childEntityInstance) => true;
			Collection<EntityIdentifier> childEntityCollection = new Collection<EntityIdentifier>();
			foreach (ConfigurableAiAssistantCommandRevision childEntityInstance in entity.GetConfigurableAiAssistantCommands(context.RevisionExportCache).Where(filter))
			{
				EntityIdentifier childEntityEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityCollection.Add(childEntityEntityIdentifier);
			}
			return childEntityCollection;
		}

		#endregion
	}
}
