/*
 * Exports a context element configuration revision into XMI through the revision export framework.
 * Marking comes first: MarkDependencies marks the owning project and organization configurations
 * and records this entity as their child, and MarkChildren marks the available hierarchical
 * queries and document templates, with their own children, and records them under this entity by
 * role name. Writing then reads those recorded children back by the same role names and hands each
 * one to the exporter registered for its type. The identity strings, the XMI id and the type
 * attribute come from the entity's own fields and its RevisionedEntityTypeAttribute.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// An export extension for ContextElementConfigurationRevision type entities.
	/// </summary>
	public class ContextElementConfigurationRevisionExport : EntityRevisionExportBase<ContextElementConfigurationRevision, RevisionExportContext>
	{
		#region Write methods

		public override void WriteXmiValueAttributes(ContextElementConfigurationRevision entity, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void WriteXmiReferenceAttributes(ContextElementConfigurationRevision entity, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void WriteFileStreamReferences(ContextElementConfigurationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		public override void WriteFileStreams(ContextElementConfigurationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
		}

		/// <summary>
		/// Emits nested child elements by role, hierarchical queries first and then document
		/// templates, so that is their order in the output. The role strings match those passed to
		/// AddMarkedChildEntity in MarkChildren, and that match is how children recorded during
		/// marking are found again here. Each child is written by the exporter the context resolves
		/// for the child's runtime type.
		/// </summary>
		public override void WriteXmiObjectElements(ContextElementConfigurationRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "AvailableHierarchicalQueriesForStereotypes", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "AvailableHierarchicalQueriesForStereotypes", writer, context);
			}
			foreach (EntityIdentifier childEntityIdentifier in this.GetMarkedChildrenIdentifiers(entityIdentifier, "AvailableDocumentTemplatesForStereotypes", context))
			{
				context.GetExporterInstance(childEntityIdentifier.Type).Write(childEntityIdentifier, "AvailableDocumentTemplatesForStereotypes", writer, context);
			}
		}

		#endregion

		#region Mark methods

		/// <summary>
		/// A revision may have a project, an organization, both, or neither. Each parent that is
		/// present sets HasParent, is marked for export by its own exporter, and gets this entity
		/// recorded as its child under the matching role name. When neither is present, HasParent
		/// is left as it was.
		/// </summary>
		public override void MarkDependencies(ContextElementConfigurationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// ProjectConfiguration
			EntityIdentifier projectIdentifier = GetParentProjectIdentifier(entity, context);
			if (projectIdentifier != null)
			{
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(projectIdentifier.Type).MarkForExport(projectIdentifier, context);
				this.AddMarkedChildEntity(projectIdentifier, "ProjectConfiguration", entityIdentifier, context);
			}
			
			// OrganizationConfiguration
			EntityIdentifier organizationIdentifier = GetParentOrganizationIdentifier(entity, context);
			if (organizationIdentifier != null)
			{
				entityIdentifier.HasParent = true;
				context.GetExporterInstance(organizationIdentifier.Type).MarkForExport(organizationIdentifier, context);
				this.AddMarkedChildEntity(organizationIdentifier, "OrganizationConfiguration", entityIdentifier, context);
			}
		}

		/// <summary>
		/// Children are marked with MarkForExportWithChildren, so their own descendants are pulled
		/// into the export too. Each child is also recorded under this entity so that
		/// WriteXmiObjectElements can emit it later.
		/// </summary>
		public override void MarkChildren(ContextElementConfigurationRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			foreach (EntityIdentifier childIdentifier in GetChildAvailableHierarchicalQueriesForStereotypesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "AvailableHierarchicalQueriesForStereotypes", childIdentifier, context);
			}
			foreach (EntityIdentifier childIdentifier in GetChildAvailableDocumentTemplatesForStereotypesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				this.AddMarkedChildEntity(entityIdentifier, "AvailableDocumentTemplatesForStereotypes", childIdentifier, context);
			}
		}

		/// <summary>
		/// Builds identifiers for the hierarchical-query children read through the export cache.
		/// The predicate accepts every child, so each one returned is included. Each identifier
		/// pairs the child's runtime type, which later selects its exporter, with the key
		/// EntityManager gives it.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildAvailableHierarchicalQueriesForStereotypesIdentifiers(ContextElementConfigurationRevision entity, RevisionExportContext context)
		{
			//Predicate to filter actual entities that will be exported
			Func<AvailableHierarchicalQueryForStereotypeRevision, bool> childEntityFilter = delegate(AvailableHierarchicalQueryForStereotypeRevision childEntityInstance)
			{
				return true;
			};

			Collection<EntityIdentifier> childIdentifierList = new Collection<EntityIdentifier>();
			foreach (AvailableHierarchicalQueryForStereotypeRevision childEntity in entity.GetAvailableHierarchicalQueriesForStereotypes(context.RevisionExportCache).Where(childEntityFilter))
			{
				EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
				childIdentifierList.Add(childEntityIdentifier);
			}
			return childIdentifierList;
		}
		/// <summary>
		/// Works the same way as the hierarchical-query variant, but for the document-template
		/// children.
		/// </summary>
		private IEnumerable<EntityIdentifier> GetChildAvailableDocumentTemplatesForStereotypesIdentifiers(ContextElementConfigurationRevision entity, RevisionExportContext context)
		{
			//Predicate to filter actual entities that will be exported
			Func<AvailableDocumentTemplateForStereotypeRevision, bool> childEntityFilter = delegate(AvailableDocumentTemplateForStereotypeRevision childEntityInstance)
			{
				return true;
			};

			Collection<EntityIdentifier> childIdentifierList = new Collection<EntityIdentifier>();
			foreach (AvailableDocumentTemplateForStereotypeRevision childEntity in entity.GetAvailableDocumentTemplatesForStereotypes(context.RevisionExportCache).Where(childEntityFilter))
			{
				EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntity.GetType(), EntityManager.GetIdentifier(childEntity, context));
				childIdentifierList.Add(childEntityIdentifier);
			}
			return childIdentifierList;
		}

		#endregion

		/// <summary>
		/// Each of the three id getters formats its field with XmlConvert, so the value appears in
		/// XML Schema lexical form.
		/// </summary>
		public override string GetUuid(ContextElementConfigurationRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Uuid);
		}

		public override string GetOuid(ContextElementConfigurationRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Ouid);
		}

		public override string GetCuid(ContextElementConfigurationRevision entity, RevisionExportContext context)
		{
			return XmlConvert.ToString(entity.Cuid);
		}

		/// <summary>
		/// GetXmiId appends this key after the entity type name.
		/// </summary>
		public override object GetEntityIdentifier(ContextElementConfigurationRevision entity, RevisionExportContext context)
		{
			return entity.ContextElementConfigurationId;
		}
		
		/// <summary>
		/// Returns null when the cache yields no project, and MarkDependencies then treats the
		/// entity as having no project parent.
		/// </summary>
		private static EntityIdentifier GetParentProjectIdentifier(ContextElementConfigurationRevision entity, RevisionExportContext context)
		{
			var parentEntity = entity.GetProject(context.RevisionExportCache);
			if (parentEntity != null)
			{
				return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
			}
			return null;
		}

		/// <summary>
		/// Joins the type name from the entity's RevisionedEntityTypeAttribute to the key from
		/// GetEntityIdentifier with an underscore. For example, a type name of X and a key of 42
		/// give X_42.
		/// </summary>
		public override string GetXmiId(ContextElementConfigurationRevision entity, RevisionExportContext context)
		{
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return String.Format("{0}_{1}", attribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}
		
		private static EntityIdentifier GetParentOrganizationIdentifier(ContextElementConfigurationRevision entity, RevisionExportContext context)
		{
			var parentEntity = entity.GetOrganization(context.RevisionExportCache);
			if (parentEntity != null)
			{
				return new EntityIdentifier(parentEntity.GetType(), EntityManager.GetIdentifier(parentEntity, context));
			}
			return null;
		}
		
		/// <summary>
		/// Writes the type attribute in the XMI namespace. Its value is a qualified name for the
		/// attribute's entity type in the context's entities namespace, and WriteQualifiedName
		/// takes the prefix from the namespace scope in effect in the writer.
		/// </summary>
		public override void WriteTypeAttribute(ContextElementConfigurationRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		/// <summary>
		/// Loads the entity through the base class, then stamps it with the context's revision
		/// point id before returning it.
		/// </summary>
		public override ContextElementConfigurationRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			var exportedEntity = base.GetEntity(entityIdentifier, context);
			exportedEntity.ContextRevisionPointId = context.ContextRevisionPointId;
			return exportedEntity;
		}
	}
}
