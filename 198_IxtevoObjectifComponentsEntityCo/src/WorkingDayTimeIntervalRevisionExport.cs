using System;
using System.Linq;
using System.Xml;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Represents the entity export data for <see cref="WorkingDayTimeIntervalRevision"/> into XMI format.
	/// </summary>
	public class WorkingDayTimeIntervalRevisionExport : EntityRevisionExportBase<WorkingDayTimeIntervalRevision, RevisionExportContext>
	{
		#region Write over-rides

		/// <summary>
		/// Writes the value attributes to the XMI format.
		/// </summary>
		/// <param name="entity">The entity from which to update.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The XMI export context.</param>
		public override void WriteXmiValueAttributes(WorkingDayTimeIntervalRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Start and end times are written in UTC form so the output does not shift with the
			// exporting machine's time zone.
			writer.WriteAttributeString("StartTime", XmlConvert.ToString(entity.StartTime, XmlDateTimeSerializationMode.Utc));

			writer.WriteAttributeString("EndTime", XmlConvert.ToString(entity.EndTime, XmlDateTimeSerializationMode.Utc));

			// The interval type uses the context enum converter so its name matches the mapping
			// used by the other exporters.
			writer.WriteAttributeString("WorkingDayTimeIntervalType", context.XmlEnumConvert.ToString(entity.WorkingDayTimeIntervalType));
		}

		/// <summary>
		/// Writes the reference attributes to the XMI format.
		/// </summary>
		/// <param name="entity">The entity from which to update.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The XMI export context.</param>
		public override void WriteXmiReferenceAttributes(WorkingDayTimeIntervalRevision entity, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Writes any file stream reference attributes to the XMI format.
		/// </summary>
		/// <param name="entity">The entity from which to update.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The XMI export context.</param>
		public override void WriteFileStreamReferences(WorkingDayTimeIntervalRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Writes the file streams to the XMI format.
		/// </summary>
		/// <param name="entity">The entity from which to update.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The XMI export context.</param>
		public override void WriteFileStreams(WorkingDayTimeIntervalRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Writes the value objects to the XMI format.
		/// </summary>
		/// <param name="entity">The entity from which to update.</param>
		/// <param name="entityIdentifier">The entity Identifier</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The XMI export context.</param>
		public override void WriteXmiObjectElements(WorkingDayTimeIntervalRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Method to mark any entities needed for this dependency.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity Identifier.</param>
		/// <param name="context">The export context.</param>
		public override void MarkDependencies(WorkingDayTimeIntervalRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// An interval may hang under a working weekday, a working day, or both; each parent
			// found is marked and this interval is registered under "WorkingDayTimeIntervals".
			var parentWorkingWeekdayIdentifier = GetParentWorkingWeekdayIdentifier(entity, context);
			if (parentWorkingWeekdayIdentifier != null)
			{
				// HasParent marks the interval as nested, so it is written inside its parent
				// element rather than at top level.
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(parentWorkingWeekdayIdentifier.Type).MarkForExport(parentWorkingWeekdayIdentifier, context);
				AddMarkedChildEntity(parentWorkingWeekdayIdentifier, "WorkingDayTimeIntervals", entityIdentifier, context);
			}
			var parentWorkingDayIdentifier = GetParentWorkingDayIdentifier(entity, context);
			if (parentWorkingDayIdentifier != null)
			{
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(parentWorkingDayIdentifier.Type).MarkForExport(parentWorkingDayIdentifier, context);
				// The child key must be "WorkingDayTimeIntervals" to match the key the working day
				// exporter uses when writing its nested intervals.
				AddMarkedChildEntity(parentWorkingDayIdentifier, "WorkingDayTimeIntervals", entityIdentifier, context);
			}
		}

		/// <summary>
		/// Marks any children for this dependency.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity Identifier.</param>
		/// <param name="context">The export context.</param>
		public override void MarkChildren(WorkingDayTimeIntervalRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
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
		public override String GetUuid(WorkingDayTimeIntervalRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Gets the parent WorkingWeekday entity identifier.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The parent WorkingWeekday entity identifier.</returns>
		private static EntityIdentifier GetParentWorkingWeekdayIdentifier(WorkingDayTimeIntervalRevision entity, RevisionExportContext context)
		{
			var parent = entity.GetWorkingWeekday(context.RevisionExportCache);

			if (parent != null)
			{
				var entityIdentifier = new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
				return entityIdentifier;
			}
			// Returns null when there is no weekday parent, which skips that branch in
			// MarkDependencies.
			return default(EntityIdentifier);
		}

		/// <summary>
		/// Gets the OUID entity identifier.
		/// </summary>
		/// <param name="entity">The entity who to determine the OUID for.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The OUID entity identifier.</returns>
		public override String GetOuid(WorkingDayTimeIntervalRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Gets the parent WorkingDay entity identifier.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The parent WorkingDay entity identifier.</returns>
		private static EntityIdentifier GetParentWorkingDayIdentifier(WorkingDayTimeIntervalRevision entity, RevisionExportContext context)
		{
			var parent = entity.GetWorkingDay(context.RevisionExportCache);

			if (parent != null)
			{
				var entityIdentifier = new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
				return entityIdentifier;
			}
			// Returns null when there is no working day parent, which skips that branch in
			// MarkDependencies.
			return default(EntityIdentifier);
		}

		/// <summary>
		/// Gets the CUID entity identifier.
		/// </summary>
		/// <param name="entity">The entity who to determine the CUID for.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The CUID entity identifier.</returns>
		public override String GetCuid(WorkingDayTimeIntervalRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Gets the entity identifier.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The entity identifier.</returns>
		public override Object GetEntityIdentifier(WorkingDayTimeIntervalRevision entity, RevisionExportContext context)
		{
			return entity.WorkingDayTimeIntervalId;
		}

		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The XMI identifier.</returns>
		public override String GetXmiId(WorkingDayTimeIntervalRevision entity, RevisionExportContext context)
		{
			var entityAtt = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The XMI id is the entity type name and interval id joined by an underscore, for
			// example an id of 7 gives "TypeName_7".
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
		public override void WriteTypeAttribute(WorkingDayTimeIntervalRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var entityAtt = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(entityAtt.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Gets the entity
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The entity.</returns>
		public override WorkingDayTimeIntervalRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var entity = base.GetEntity(entityIdentifier, context);
			// The loaded revision is pinned to the context's revision point so lookups of its
			// parents read the same point in history.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}
		#endregion Protected methods
	}

}
