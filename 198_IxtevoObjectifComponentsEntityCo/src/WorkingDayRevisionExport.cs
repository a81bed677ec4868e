using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Represents the entity export data for <see cref="WorkingDayRevision"/> into XMI format.
	/// </summary>
	public class WorkingDayRevisionExport : EntityRevisionExportBase<WorkingDayRevision, RevisionExportContext>
	{
		#region Write over-rides

		/// <summary>
		/// Writes the value attributes to the XMI format.
		/// </summary>
		/// <param name="entity">The entity from which to update.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The XMI export context.</param>
		public override void WriteXmiValueAttributes(WorkingDayRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Dates are written in UTC form so the exported value does not depend on the time zone
			// of the exporting machine.
			writer.WriteAttributeString("StartDate", XmlConvert.ToString(entity.StartDate, XmlDateTimeSerializationMode.Utc));

			// Description is optional: it is written only when the context allows the property and
			// the value is not null, so a missing attribute means either excluded or null.
			if (ExportProperty("Description", context) && entity.Description != null)
			{
				writer.WriteAttributeString("Description", entity.Description);
			}

			// Enum values go through the context converter rather than ToString so the written
			// names follow the context's mapping.
			writer.WriteAttributeString("WorkingKind", context.XmlEnumConvert.ToString(entity.WorkingKind));

			writer.WriteAttributeString("EndDate", XmlConvert.ToString(entity.EndDate, XmlDateTimeSerializationMode.Utc));

			writer.WriteAttributeString("IsHolidayICalImport", XmlConvert.ToString(entity.IsHolidayICalImport));
		}

		/// <summary>
		/// Writes the reference attributes to the XMI format.
		/// </summary>
		/// <param name="entity">The entity from which to update.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The XMI export context.</param>
		public override void WriteXmiReferenceAttributes(WorkingDayRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// A working day with no working type writes no WorkingType attribute at all rather
			// than an empty reference.
			var target = entity.GetWorkingType(context.RevisionExportCache);
			if (target != null)
			{
				// The reference uses the working type exporter's XMI id, so it must match the id
				// that exporter writes on the working type element.
				writer.WriteAttributeString("WorkingType", context.WorkingTypeRevisionExportInstance.GetXmiId(target, context));
			}
		}

		/// <summary>
		/// Writes any file stream reference attributes to the XMI format.
		/// </summary>
		/// <param name="entity">The entity from which to update.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The XMI export context.</param>
		public override void WriteFileStreamReferences(WorkingDayRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Writes the file streams to the XMI format.
		/// </summary>
		/// <param name="entity">The entity from which to update.</param>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The XMI export context.</param>
		public override void WriteFileStreams(WorkingDayRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Writes the value objects to the XMI format.
		/// </summary>
		/// <param name="entity">The entity from which to update.</param>
		/// <param name="entityIdentifier">The entity Identifier</param>
		/// <param name="writer">The xml writer.</param>
		/// <param name="context">The XMI export context.</param>
		public override void WriteXmiObjectElements(WorkingDayRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			// Only children marked earlier by MarkChildren are written, so marking must run before
			// this method or no intervals appear.
			foreach(var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "WorkingDayTimeIntervals", context))
			{
				context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "WorkingDayTimeIntervals", writer, context);
			}
		}

		/// <summary>
		/// Method to mark any entities needed for this dependency.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity Identifier.</param>
		/// <param name="context">The export context.</param>
		public override void MarkDependencies(WorkingDayRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// A working day may belong to a user, a project, or both; each parent found is marked
			// and gets this day registered as a child under "WorkingDays".
			var parentUserIdentifier = GetParentUserIdentifier(entity, context);
			if (parentUserIdentifier != null)
			{
				// HasParent tells the export that this record is written nested under a parent
				// rather than at top level.
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(parentUserIdentifier.Type).MarkForExport(parentUserIdentifier, context);
				AddMarkedChildEntity(parentUserIdentifier, "WorkingDays", entityIdentifier, context);
			}
			var parentProjectIdentifier = GetParentProjectIdentifier(entity, context);
			if (parentProjectIdentifier != null)
			{
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(parentProjectIdentifier.Type).MarkForExport(parentProjectIdentifier, context);
				AddMarkedChildEntity(parentProjectIdentifier, "WorkingDays", entityIdentifier, context);
			}
			// The working type is a plain reference, not a parent, so it is marked for export
			// without setting HasParent or adding a child link.
			var workingTypeIdentifier = GetAssociatedWorkingTypeIdentifier(entity, context);
			if (workingTypeIdentifier != null)
			{
				context.GetExporterInstance(workingTypeIdentifier.Type).MarkForExport(workingTypeIdentifier, context);
			}
		}

		/// <summary>
		/// Marks any children for this dependency.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="entityIdentifier">The entity Identifier.</param>
		/// <param name="context">The export context.</param>
		public override void MarkChildren(WorkingDayRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// Each interval is marked together with its own children and linked under
			// "WorkingDayTimeIntervals", the same key WriteXmiObjectElements reads back.
			foreach (var childEntityIdentifier in GetChildWorkingDayTimeIntervalsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "WorkingDayTimeIntervals", childEntityIdentifier, context);
			}
		}
		#endregion Write over-rides

		#region Get over-rides

		/// <summary>
		/// Gets the child WorkingDayTimeIntervals identifiers.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The child entity identifiers.</returns>
		private System.Collections.Generic.IEnumerable<EntityIdentifier> GetChildWorkingDayTimeIntervalsIdentifiers(WorkingDayRevision entity, RevisionExportContext context)
		{
			// The predicate accepts every interval, so all intervals of the day are collected.
			Func<WorkingDayTimeIntervalRevision, bool> predicate = (childEntityInstance => true);
			var identifiers = new Collection<EntityIdentifier>();
			foreach (var childEntityInstance in entity.GetWorkingDayTimeIntervals(context.RevisionExportCache).Where(predicate))
			{
				var identifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				identifiers.Add(identifier);
			}
			// Returns an empty collection when the day has no intervals.
			return identifiers;
		}

		/// <summary>
		/// Gets the UUID entity identifier.
		/// </summary>
		/// <param name="entity">The entity who to determine the UUID for.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The UUID entity identifier.</returns>
		public override String GetUuid(WorkingDayRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		/// <summary>
		/// Gets the OUID entity identifier.
		/// </summary>
		/// <param name="entity">The entity who to determine the OUID for.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The OUID entity identifier.</returns>
		public override String GetOuid(WorkingDayRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		/// <summary>
		/// Gets the CUID entity identifier.
		/// </summary>
		/// <param name="entity">The entity who to determine the CUID for.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The CUID entity identifier.</returns>
		public override String GetCuid(WorkingDayRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// Gets the entity identifier.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The entity identifier.</returns>
		public override Object GetEntityIdentifier(WorkingDayRevision entity, RevisionExportContext context)
		{
			return entity.WorkingDayId;
		}

		/// <summary>
		/// Gets the identifier.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The XMI identifier.</returns>
		public override String GetXmiId(WorkingDayRevision entity, RevisionExportContext context)
		{
			var entityAtt = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The XMI id is the entity type name from the revisioned type attribute joined to the
			// working day id by an underscore, for example an id of 42 gives "TypeName_42".
			return String.Format("{0}_{1}", entityAtt.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Gets the associated working type entity identifier.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The associated working type entity identifier.</returns>
		private EntityIdentifier GetAssociatedWorkingTypeIdentifier(WorkingDayRevision entity, RevisionExportContext context)
		{
			var associatedWorkingType = entity.GetWorkingType(context.RevisionExportCache);
			if (associatedWorkingType == null)
			{
				return null;
			}
			var entityIdentifier = new EntityIdentifier(associatedWorkingType.GetType(), EntityManager.GetIdentifier(associatedWorkingType, context));
			return entityIdentifier;
		}
		#endregion Get over-rides

		#region Protected methods
		/// <summary>
		/// Writes the type attribute.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="xmlWriter">The XML writer.</param>
		/// <param name="context">The export context.</param>
		public override void WriteTypeAttribute(WorkingDayRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var entityAtt = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// The type attribute is written in the XMI namespace with a qualified name in the
			// entities namespace, so the reader can map the element back to its entity type.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(entityAtt.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Gets the parent User entity identifier.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The parent User entity identifier.</returns>
		private static EntityIdentifier GetParentUserIdentifier(WorkingDayRevision entity, RevisionExportContext context)
		{
			var parent = entity.GetUser(context.RevisionExportCache);

			if (parent != null)
			{
				var entityIdentifier = new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
				return entityIdentifier;
			}
			// Returns null when the day has no user, which MarkDependencies treats as no user
			// parent.
			return default(EntityIdentifier);
		}

		/// <summary>
		/// Gets the entity
		/// </summary>
		/// <param name="entityIdentifier">The entity identifier.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The entity.</returns>
		public override WorkingDayRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var entity = base.GetEntity(entityIdentifier, context);
			// The loaded revision is pinned to the context's revision point so related lookups
			// read data as of that point.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}

		/// <summary>
		/// Gets the parent Project entity identifier.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <param name="context">The export context.</param>
		/// <returns>The parent Project entity identifier.</returns>
		private static EntityIdentifier GetParentProjectIdentifier(WorkingDayRevision entity, RevisionExportContext context)
		{
			var parent = entity.GetProject(context.RevisionExportCache);

			if (parent != null)
			{
				var entityIdentifier = new EntityIdentifier(parent.GetType(), EntityManager.GetIdentifier(parent, context));
				return entityIdentifier;
			}
			// Returns null when the day has no project, which MarkDependencies treats as no
			// project parent.
			return default(EntityIdentifier);
		}
		#endregion Protected methods
	}

}
