/*
 * Serializes a project group revision to XMI through an XmlWriter in two phases. MarkChildren
 * walks the group's member, hourly-rate and functional-scope-assignment children, has each child's
 * exporter mark it with its own descendants, and records the child in the context under a role
 * name. WriteXmiObjectElements later reads those recorded identifiers back per role and has each
 * child's exporter write it, so marking must run before writing. Most overrides first hand the
 * shared element part to context.IElementRevisionExportInstance and then add group-specific
 * output. Identity comes from ProjectGroupId, which GetXmiId combines with the revisioned entity
 * type name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// XmiExporter for Entity ProjectGroupRevision
	/// </summary>
	public class ProjectGroupRevisionExport : EntityRevisionExportBase<ProjectGroupRevision, RevisionExportContext>
	{
		/// <summary>
		/// Five scalar properties are always written, while EMail and LDAPPath are written only
		/// when ExportProperty allows them and their value is non-null, so a missing address is
		/// left out rather than written as an empty attribute.
		/// </summary>
		public override void WriteXmiValueAttributes(ProjectGroupRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context); // base. Should be called first otherwise TypeAttribute would be overridden

			// XmlConvert formats values independently of the current culture, so the exported text
			// does not vary with the machine's locale settings.
			writer.WriteAttributeString("IsDisabled", XmlConvert.ToString(entity.IsDisabled));
			writer.WriteAttributeString("IsProjectAdministrator", XmlConvert.ToString(entity.IsProjectAdministrator));
			writer.WriteAttributeString("Rights", XmlConvert.ToString(entity.Rights));
			writer.WriteAttributeString("GroupId", XmlConvert.ToString(entity.GroupId));
			writer.WriteAttributeString("NotifyOnIncomingMails", XmlConvert.ToString(entity.NotifyOnIncomingMails));

			// Both checks must pass: a null EMail is skipped even when the property is selected
			// for export.
			if (ExportProperty("EMail", context) && entity.EMail != null)
			{
				writer.WriteAttributeString("EMail", entity.EMail);
			}

			if (ExportProperty("LDAPPath", context) && entity.LDAPPath != null)
			{
				writer.WriteAttributeString("LDAPPath", entity.LDAPPath);
			}
		}

		/// <summary>
		/// The group adds no reference attributes of its own; all of them come from the shared
		/// element exporter.
		/// </summary>
		public override void WriteXmiReferenceAttributes(ProjectGroupRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context); // base. Should be called first otherwise TypeAttribute would be overridden
		}

		/// <summary>
		/// File stream references are produced entirely by the shared element exporter.
		/// </summary>
		public override void WriteFileStreamReferences(ProjectGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context); // base. Should be called first otherwise TypeAttribute would be overridden
		}

		/// <summary>
		/// File stream content is likewise produced entirely by the shared element exporter.
		/// </summary>
		public override void WriteFileStreams(ProjectGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context); // base. Should be called first otherwise TypeAttribute would be overridden
		}

		/// <summary>
		/// The three role strings here must match the keys passed to AddMarkedChildEntity in
		/// MarkChildren, because only children recorded under that exact role are read back and
		/// written.
		/// </summary>
		public override void WriteXmiObjectElements(ProjectGroupRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context); // base. Should be called first otherwise TypeAttribute would be overridden

			// Write children
			foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ChildProjectGroupMembers", context))
			{
				// The exporter is chosen by the child's recorded runtime type, so a derived child
				// type is written by its own exporter, nested inside this element under the given
				// role.
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "ChildProjectGroupMembers", writer, context);
			}

			// Write children
			foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "HourlyRates", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "HourlyRates", writer, context);
			}

			// Write children
			foreach (EntityIdentifier childEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "FunctionalScopeAssignments", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "FunctionalScopeAssignments", writer, context);
			}
		}

		/// <summary>
		/// Dependencies are marked only by the shared element exporter; the group's own children
		/// are handled in MarkChildren.
		/// </summary>
		public override void MarkDependencies(ProjectGroupRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context); // base. Should be called first otherwise TypeAttribute would be overridden
		}

		/// <summary>
		/// For example, a group with two members and one hourly rate records two identifiers under
		/// ChildProjectGroupMembers and one under HourlyRates, and WriteXmiObjectElements later
		/// writes exactly those three.
		/// </summary>
		public override void MarkChildren(ProjectGroupRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context); // base. Should be called first otherwise TypeAttribute would be overridden

			// Children (Association)
			foreach (EntityIdentifier childEntityIdentifier in GetChildChildProjectGroupMembersIdentifiers(entity, context))
			{
				// Marking the child together with its own children first means the whole subtree
				// is flagged before this group records the child under its role.
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "ChildProjectGroupMembers", childEntityIdentifier, context);
			}

			// Children (Association)
			foreach (EntityIdentifier childEntityIdentifier in GetChildHourlyRatesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "HourlyRates", childEntityIdentifier, context);
			}

			// Children (Association)
			foreach (EntityIdentifier childEntityIdentifier in GetChildFunctionalScopeAssignmentsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).MarkForExportWithChildren(childEntityIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "FunctionalScopeAssignments", childEntityIdentifier, context);
			}
		}

		public override string GetUuid(ProjectGroupRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(ProjectGroupRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(ProjectGroupRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}

		/// <summary>
		/// ProjectGroupId serves as the identity that GetXmiId embeds in the XMI id.
		/// </summary>
		public override object GetEntityIdentifier(ProjectGroupRevision entity, RevisionExportContext context)
		{
			return entity.ProjectGroupId;
		}

		/// <summary>
		/// If the attribute's EntityType is named ProjectGroup and ProjectGroupId is 42, the result
		/// is "ProjectGroup_42"; the identifier is turned into text by string.Format.
		/// </summary>
		public override string GetXmiId(ProjectGroupRevision entity, RevisionExportContext context)
		{
			// The attribute is looked up on the runtime type, so a derived revision class reports
			// whatever entity type its own attribute declares.
			RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", attribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		/// <summary>
		/// Writes xmi:type as a qualified name whose prefix the writer resolves from the namespace
		/// declarations in scope for context.EntitiesNamespace.
		/// </summary>
		public override void WriteTypeAttribute(ProjectGroupRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Each loaded revision is stamped with the context's revision point before it is returned,
		/// so every entity obtained through this exporter carries the point being exported.
		/// </summary>
		public override ProjectGroupRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			ProjectGroupRevision entity = base.GetEntity(entityIdentifier, context);
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}

		/// <summary>
		/// The selector accepts every child, so the result holds one identifier per member returned
		/// from the export cache, each built from the child's runtime type and its EntityManager
		/// identifier.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildChildProjectGroupMembersIdentifiers(ProjectGroupRevision entity, RevisionExportContext context)
		{
			Func<ProjectGroupMemberRevision, bool> entitySelector = delegate(ProjectGroupMemberRevision childEntityInstance)
			{
				return true;
			};

			// The identifiers are collected into a list, so MarkChildren iterates a fixed snapshot
			// rather than re-querying the cache.
			var entityIdentifiers = new Collection<EntityIdentifier>();
			foreach (var childEntity in entity.GetChildProjectGroupMembers(context.RevisionExportCache).Where(entitySelector))
			{
				var entityIdentifier = new EntityIdentifier(childEntity.GetType(),
					EntityManager.GetIdentifier(childEntity, context));
				entityIdentifiers.Add(entityIdentifier);
			}

			return entityIdentifiers;
		}

		/// <summary>
		/// Returns null when the revision has no Project, and otherwise an identifier built the
		/// same way as the child identifiers.
		/// </summary>
		private static EntityIdentifier GetParentProjectIdentifier(ProjectGroupRevision entity, RevisionExportContext context)
		{
			ProjectRevision target = entity.Project;
			if (target != null)
			{
				return new EntityIdentifier(target.GetType(),
					EntityManager.GetIdentifier(target, context));
			}

			return null;
		}

		/// <summary>
		/// Same pattern for hourly rates: an always-true selector, so every cached rate yields one
		/// identifier.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildHourlyRatesIdentifiers(ProjectGroupRevision entity, RevisionExportContext context)
		{
			Func<HourlyRateRevision, bool> entitySelector = delegate(HourlyRateRevision childEntityInstance)
			{
				return true;
			};

			var entityIdentifiers = new Collection<EntityIdentifier>();
			foreach (var childEntity in entity.GetHourlyRates(context.RevisionExportCache).Where(entitySelector))
			{
				var entityIdentifier = new EntityIdentifier(childEntity.GetType(),
					EntityManager.GetIdentifier(childEntity, context));
				entityIdentifiers.Add(entityIdentifier);
			}

			return entityIdentifiers;
		}

		/// <summary>
		/// Same pattern for functional scope assignments: every assignment returned from the cache
		/// yields one identifier.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildFunctionalScopeAssignmentsIdentifiers(ProjectGroupRevision entity, RevisionExportContext context)
		{
			Func<ProjectGroupFunctionalScopeAssignmentRevision, bool> entitySelector = delegate(ProjectGroupFunctionalScopeAssignmentRevision childEntityInstance)
			{
				return true;
			};

			var entityIdentifiers = new Collection<EntityIdentifier>();
			foreach (var childEntity in entity.GetFunctionalScopeAssignments(context.RevisionExportCache).Where(entitySelector))
			{
				var entityIdentifier = new EntityIdentifier(childEntity.GetType(),
					EntityManager.GetIdentifier(childEntity, context));
				entityIdentifiers.Add(entityIdentifier);
			}

			return entityIdentifiers;
		}
	}
}
