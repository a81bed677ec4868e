/*
 * Exports activity revisions as XMI elements by overriding the hooks of EntityRevisionExportBase.
 * Export runs in two phases: MarkDependencies and MarkChildren mark the related project, remote
 * project and the cost, working-time and budget children, recording each child under a role name
 * in the context; WriteXmiObjectElements later reads those children back by the same role names
 * and hands each to its own exporter. Most hooks first delegate to
 * context.IElementRevisionExportInstance, so the shared element part is handled before the
 * activity-specific part. RevisionExportContext carries the shared state: the revision export
 * cache, exporter lookup by type, enum conversion and the current revision point id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// The entity type is ActivityRevision, and the context type is RevisionExportContext, which
	/// every hook receives.
	/// </summary>
	public class ActivityRevisionExport : EntityRevisionExportBase<ActivityRevision, RevisionExportContext>
	{
		/// <summary>
		/// Emits every scalar property as an XML attribute. XmlConvert gives culture-invariant XML
		/// Schema text for numbers, booleans, Guids and dates, and enums go through
		/// context.XmlEnumConvert.
		/// </summary>
		public override void WriteXmiValueAttributes(ActivityRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// The shared element attributes are written first, so they come before the activity
			// attributes on the same element.
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("PercentageDone", XmlConvert.ToString(entity.PercentageDone));
			writer.WriteAttributeString("Restriction", context.XmlEnumConvert.ToString(entity.Restriction));
			writer.WriteAttributeString("WorkloadUnit", context.XmlEnumConvert.ToString(entity.WorkloadUnit));
			writer.WriteAttributeString("IsStarted", XmlConvert.ToString(entity.IsStarted));
			writer.WriteAttributeString("IsFinished", XmlConvert.ToString(entity.IsFinished));
			writer.WriteAttributeString("InternalPersonalPlannedCosts", XmlConvert.ToString(entity.InternalPersonalPlannedCosts));
			writer.WriteAttributeString("IgnoreChildren", XmlConvert.ToString(entity.IgnoreChildren));
			writer.WriteAttributeString("RestrictionNotPossible", XmlConvert.ToString(entity.RestrictionNotPossible));
			writer.WriteAttributeString("InternalPersonalActualCosts", XmlConvert.ToString(entity.InternalPersonalActualCosts));
			writer.WriteAttributeString("ActualWorkTime", XmlConvert.ToString(entity.ActualWorkTime));
			writer.WriteAttributeString("RemainingWorkTime", XmlConvert.ToString(entity.RemainingWorkTime));
			writer.WriteAttributeString("Position", XmlConvert.ToString(entity.Position));
			writer.WriteAttributeString("CalculationMode", context.XmlEnumConvert.ToString(entity.CalculationMode));
			writer.WriteAttributeString("IsPublic", XmlConvert.ToString(entity.IsPublic));
			// Utc mode converts local DateTime values to UTC and treats unspecified ones as UTC,
			// so StartDate and EndDate share one time basis in the output.
			writer.WriteAttributeString("StartDate", XmlConvert.ToString(entity.StartDate, XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("EndDate", XmlConvert.ToString(entity.EndDate, XmlDateTimeSerializationMode.Utc));
			writer.WriteAttributeString("DurationUnit", context.XmlEnumConvert.ToString(entity.DurationUnit));
			writer.WriteAttributeString("Duration", XmlConvert.ToString(entity.Duration));
			// Optional attributes are written only when ExportProperty allows the property and the
			// value is present. Otherwise the attribute is left out entirely rather than written
			// empty.
			if (base.ExportProperty("RestrictionDate", context))
			{
				DateTime? restrictionDate = entity.RestrictionDate;
				if (restrictionDate != null)
				{
					writer.WriteAttributeString("RestrictionDate", XmlConvert.ToString(restrictionDate.Value, XmlDateTimeSerializationMode.Utc));
				}
			}
			writer.WriteAttributeString("Workload", XmlConvert.ToString(entity.Workload));
			// Note follows the same rule as the nullable values: it is skipped when excluded by
			// ExportProperty or when it is null.
			if (base.ExportProperty("Note", context) && entity.Note != null)
			{
				writer.WriteAttributeString("Note", entity.Note);
			}
			writer.WriteAttributeString("Identifier", entity.Identifier);
			writer.WriteAttributeString("FixedPlannedWorkload", XmlConvert.ToString(entity.FixedPlannedWorkload));
			writer.WriteAttributeString("SchedulingKind", context.XmlEnumConvert.ToString(entity.SchedulingKind));
			writer.WriteAttributeString("WorkloadFromRequirements", XmlConvert.ToString(entity.WorkloadFromRequirements));
			writer.WriteAttributeString("EarnedValueCalculationKind", context.XmlEnumConvert.ToString(entity.EarnedValueCalculationKind));
			writer.WriteAttributeString("EarnedValueProgressCalculationKind", context.XmlEnumConvert.ToString(entity.EarnedValueProgressCalculationKind));
			// The Guid is written through XmlConvert only when a value exists and the property is
			// allowed by ExportProperty.
			if (base.ExportProperty("RemoteActivityUuid", context))
			{
				Guid? remoteActivityUuid = entity.RemoteActivityUuid;
				if (remoteActivityUuid != null)
				{
					writer.WriteAttributeString("RemoteActivityUuid", XmlConvert.ToString(remoteActivityUuid.Value));
				}
			}
			writer.WriteAttributeString("ActivityKind", context.XmlEnumConvert.ToString(entity.ActivityKind));
			// CustomColor is written as a plain integer through XmlConvert and is left out when it
			// has no value.
			if (base.ExportProperty("CustomColor", context))
			{
				long? customColor = entity.CustomColor;
				if (customColor != null)
				{
					writer.WriteAttributeString("CustomColor", XmlConvert.ToString(customColor.Value));
				}
			}
			writer.WriteAttributeString("IsCriticalPath", XmlConvert.ToString(entity.IsCriticalPath));
			writer.WriteAttributeString("FreeBuffer", XmlConvert.ToString(entity.FreeBuffer));
			writer.WriteAttributeString("InternalPersonalPlannedCumulatedCosts", XmlConvert.ToString(entity.InternalPersonalPlannedCumulatedCosts));
			writer.WriteAttributeString("ExternalPersonalPlannedCumulatedCosts", XmlConvert.ToString(entity.ExternalPersonalPlannedCumulatedCosts));
			writer.WriteAttributeString("ExternalPersonalActualCosts", XmlConvert.ToString(entity.ExternalPersonalActualCosts));
			writer.WriteAttributeString("ExternalPersonalPlannedCosts", XmlConvert.ToString(entity.ExternalPersonalPlannedCosts));
			writer.WriteAttributeString("AdditionalPlannedCosts", XmlConvert.ToString(entity.AdditionalPlannedCosts));
			writer.WriteAttributeString("AdditionalPlannedCumulatedCosts", XmlConvert.ToString(entity.AdditionalPlannedCumulatedCosts));
			writer.WriteAttributeString("AdditionalActualCosts", XmlConvert.ToString(entity.AdditionalActualCosts));
			writer.WriteAttributeString("AdditionalActualCumulatedCosts", XmlConvert.ToString(entity.AdditionalActualCumulatedCosts));
			writer.WriteAttributeString("InternalPersonalActualCumulatedCosts", XmlConvert.ToString(entity.InternalPersonalActualCumulatedCosts));
			writer.WriteAttributeString("ExternalPersonalActualCumulatedCosts", XmlConvert.ToString(entity.ExternalPersonalActualCumulatedCosts));
			writer.WriteAttributeString("CumulatedBudget", XmlConvert.ToString(entity.CumulatedBudget));
		}

		/// <summary>
		/// Writes references as XMI ids produced by the target's own exporter, so they match the
		/// ids those entities get when they are written. Project is always written, while
		/// RemoteProject appears only when the activity has one.
		/// </summary>
		public override void WriteXmiReferenceAttributes(ActivityRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			writer.WriteAttributeString("Project", context.ProjectRevisionExportInstance.GetXmiId(entity.GetProject(context.RevisionExportCache), context));
			RemoteProjectRevision remoteProject = entity.GetRemoteProject(context.RevisionExportCache);
			if (remoteProject != null)
			{
				writer.WriteAttributeString("RemoteProject", context.RemoteProjectRevisionExportInstance.GetXmiId(remoteProject, context));
			}
		}

		/// <summary>
		/// Passes straight through to the element exporter and adds no activity-specific file
		/// stream references.
		/// </summary>
		public override void WriteFileStreamReferences(ActivityRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Passes straight through to the element exporter; the activity itself writes no file
		/// streams.
		/// </summary>
		public override void WriteFileStreams(ActivityRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes child elements in a fixed order: costs, then working times, then budgets. Only
		/// children recorded by MarkChildren are read back, so each role string here must match the
		/// one used there, or those children are silently dropped.
		/// </summary>
		public override void WriteXmiObjectElements(ActivityRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
			foreach (EntityIdentifier childIdentifier in base.GetMarkedChildrenIdentifiers(entityIdentifier, "ActivityCosts", context))
			{
				// The exporter is picked by the child's runtime type, and the role name passed in
				// becomes the context for the child element.
				context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ActivityCosts", writer, context);
			}
			foreach (EntityIdentifier childIdentifier2 in base.GetMarkedChildrenIdentifiers(entityIdentifier, "ActivityWorkingTimes", context))
			{
				context.GetExporterInstance(childIdentifier2.Type).Write(childIdentifier2, "ActivityWorkingTimes", writer, context);
			}
			foreach (EntityIdentifier childIdentifier3 in base.GetMarkedChildrenIdentifiers(entityIdentifier, "Budgets", context))
			{
				context.GetExporterInstance(childIdentifier3.Type).Write(childIdentifier3, "Budgets", writer, context);
			}
		}

		/// <summary>
		/// Marks the entities this activity points to, so their XMI ids resolve in the output. They
		/// are marked without their children, unlike the owned children in MarkChildren.
		/// </summary>
		public override void MarkDependencies(ActivityRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
			EntityIdentifier associatedProjectIdentifier = this.GetAssociatedProjectIdentifier(entity, context);
			context.GetExporterInstance(associatedProjectIdentifier.Type).MarkForExport(associatedProjectIdentifier, context);
			EntityIdentifier associatedRemoteProjectIdentifier = this.GetAssociatedRemoteProjectIdentifier(entity, context);
			// A missing remote project is normal, and marking simply stops after the project.
			if (associatedRemoteProjectIdentifier == null)
			{
				return;
			}
			context.GetExporterInstance(associatedRemoteProjectIdentifier.Type).MarkForExport(associatedRemoteProjectIdentifier, context);
		}

		/// <summary>
		/// Marks each owned child together with its own children and records it under its role
		/// name. WriteXmiObjectElements finds children through exactly these records, so it depends
		/// on this method having run for the same identifier.
		/// </summary>
		public override void MarkChildren(ActivityRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
			foreach (EntityIdentifier id in this.GetChildActivityCostsIdentifiers(entity, context))
			{
				context.GetExporterInstance(id.Type).MarkForExportWithChildren(id, context);
				base.AddMarkedChildEntity(entityIdentifier, "ActivityCosts", id, context);
			}
			foreach (EntityIdentifier id2 in this.GetChildActivityWorkingTimesIdentifiers(entity, context))
			{
				context.GetExporterInstance(id2.Type).MarkForExportWithChildren(id2, context);
				base.AddMarkedChildEntity(entityIdentifier, "ActivityWorkingTimes", id2, context);
			}
			foreach (EntityIdentifier id3 in this.GetChildBudgetsIdentifiers(entity, context))
			{
				context.GetExporterInstance(id3.Type).MarkForExportWithChildren(id3, context);
				base.AddMarkedChildEntity(entityIdentifier, "Budgets", id3, context);
			}
		}

		/// <summary>
		/// The UUID, OUID and CUID all come from the element exporter, so activities share the
		/// identity scheme of every element.
		/// </summary>
		public override string GetUuid(ActivityRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(ActivityRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(ActivityRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// ActivityId is the key that GetXmiId builds on.
		/// </summary>
		public override object GetEntityIdentifier(ActivityRevision entity, RevisionExportContext context)
		{
			return entity.ActivityId;
		}

		/// <summary>
		/// The id joins the declared entity type name and the identifier with an underscore. For
		/// example, an entity type named Activity with ActivityId 42 gives "Activity_42".
		/// </summary>
		public override string GetXmiId(ActivityRevision entity, RevisionExportContext context)
		{
			// The name comes from RevisionedEntityTypeAttribute on the runtime type, so the
			// exported name is the declared entity type and not the revision class name.
			RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", entityTypeAttribute.EntityType.Name, this.GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Writes the xmi:type attribute in the OMG XMI namespace. Its value is a qualified name
		/// whose prefix is the one the writer has in scope for context.EntitiesNamespace.
		/// </summary>
		public override void WriteTypeAttribute(ActivityRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute entityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(entityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Builds identifiers for every cost child. The predicate accepts each child, so nothing is
		/// filtered out. The list is filled eagerly, so the result is a snapshot taken at the time
		/// of the call, and an activity without costs yields an empty list.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildActivityCostsIdentifiers(ActivityRevision entity, RevisionExportContext context)
		{
		Func<ActivityCostRevision, bool> predicate = delegate(ActivityCostRevision childEntityInstance)
		{
			return true;
		};
			List<EntityIdentifier> entityIdentifiers = new List<EntityIdentifier>();
			foreach (ActivityCostRevision childEntity in entity.GetActivityCosts(context.RevisionExportCache).Where(predicate))
			{
				// The identifier pairs the child's runtime type with its EntityManager key, and
				// that type is what later selects the child's exporter.
				EntityIdentifier identifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
				entityIdentifiers.Add(identifier);
			}
			return entityIdentifiers;
		}

		/// <summary>
		/// Loads the entity through the base class and then stamps it with the context's revision
		/// point id, so the returned activity carries the revision point of the current export.
		/// </summary>
		public override ActivityRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			ActivityRevision result = base.GetEntity(entityIdentifier, context);
			result.ContextRevisionPointId = context.ContextRevisionPointId;
			return result;
		}

		/// <summary>
		/// Returns null when the activity has no project. Otherwise it returns the project's
		/// runtime type and EntityManager key.
		/// </summary>
		private EntityIdentifier GetAssociatedProjectIdentifier(ActivityRevision entity, RevisionExportContext context)
		{
			ProjectRevision associatedEntity = entity.GetProject(context.RevisionExportCache);
			if (associatedEntity == null)
			{
				return null;
			}
			return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
		}

		/// <summary>
		/// Collects the working-time children the same way as costs, with an accept-all predicate
		/// and an eagerly filled list.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildActivityWorkingTimesIdentifiers(ActivityRevision entity, RevisionExportContext context)
		{
		Func<ActivityWorkingTimeRevision, bool> predicate = delegate(ActivityWorkingTimeRevision childEntityInstance)
		{
			return true;
		};
			List<EntityIdentifier> entityIdentifiers = new List<EntityIdentifier>();
			foreach (ActivityWorkingTimeRevision childEntity in entity.GetActivityWorkingTimes(context.RevisionExportCache).Where(predicate))
			{
				EntityIdentifier identifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
				entityIdentifiers.Add(identifier);
			}
			return entityIdentifiers;
		}

		/// <summary>
		/// Returns null when the activity has no remote project, which MarkDependencies checks
		/// before marking.
		/// </summary>
		private EntityIdentifier GetAssociatedRemoteProjectIdentifier(ActivityRevision entity, RevisionExportContext context)
		{
			RemoteProjectRevision associatedEntity = entity.GetRemoteProject(context.RevisionExportCache);
			if (associatedEntity == null)
			{
				return null;
			}
			return new EntityIdentifier(associatedEntity.GetType(), EntityManager.GetIdentifier(associatedEntity, context));
		}

		/// <summary>
		/// Collects the budget children the same way as costs and working times. MarkChildren
		/// records them under the "Budgets" role.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildBudgetsIdentifiers(ActivityRevision entity, RevisionExportContext context)
		{
		Func<ActivityBudgetRevision, bool> predicate = delegate(ActivityBudgetRevision childEntityInstance)
		{
			return true;
		};
			List<EntityIdentifier> entityIdentifiers = new List<EntityIdentifier>();
			foreach (ActivityBudgetRevision childEntity in entity.GetBudgets(context.RevisionExportCache).Where(predicate))
			{
				EntityIdentifier identifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
				entityIdentifiers.Add(identifier);
			}
			return entityIdentifiers;
		}
	}
}
