/*
 * Exports transition type revisions as XMI: value and reference attributes, the `xmi:type`
 * attribute, and nested child elements. Most overrides first hand the entity to the context's
 * IDependsRelationshipRevisionExportInstance, so the depends-relationship part comes before the
 * transition-specific part. The marking phase must run before writing. MarkDependencies marks the
 * event type for export, and MarkChildren marks Actions, Guards and ProjectGroupAvailabilities and
 * records each under a role name. WriteXmiObjectElements later reads the recorded children back by
 * those same role names. Each related entity is identified by its runtime type plus its
 * EntityManager identifier.
 */
using System.Xml;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	/// <summary>
	/// Instances of this class are responsible for the `xmi`-export of <see cref="ITransitionTypeRevision"/> objects.
	/// </summary>
	public class ITransitionTypeRevisionExport : EntityRevisionExportBase<ITransitionTypeRevision, RevisionExportContext>
	{
		/// <summary>
		/// Booleans and Weight are always written through XmlConvert in a culture-invariant form,
		/// such as "true" or "false". Each optional string or byte property is written only when
		/// ExportProperty allows it and the value is non-null, so a null value omits the attribute
		/// rather than writing it empty.
		/// </summary>
		public override void WriteXmiValueAttributes(ITransitionTypeRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			// Runs first, so the depends-relationship attributes come before this type's own
			// attributes on the element.
			context.IDependsRelationshipRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			writer.WriteAttributeString("IsHidden", XmlConvert.ToString(entity.IsHidden));
			if (ExportProperty("ErrorDescription", context))
			{
				if (entity.ErrorDescription != null)
				{
					writer.WriteAttributeString("ErrorDescription", entity.ErrorDescription);
				}
			}
			writer.WriteAttributeString("IsInternal", XmlConvert.ToString(entity.IsInternal));
			writer.WriteAttributeString("IsTopLevelCommandInContextMenu", XmlConvert.ToString(entity.IsTopLevelCommandInContextMenu));
			if (ExportProperty("ContextMenuGroupName", context))
			{
				if (entity.ContextMenuGroupName != null)
				{
					writer.WriteAttributeString("ContextMenuGroupName", entity.ContextMenuGroupName);
				}
			}
			if (ExportProperty("ContextMenuCommandIcon", context))
			{
				if (entity.ContextMenuCommandIcon != null)
				{
					// The icon bytes are Base64-encoded because an XML attribute can only carry
					// text.
					writer.WriteAttributeString("ContextMenuCommandIcon", Convert.ToBase64String(entity.ContextMenuCommandIcon));
				}
			}
			if (ExportProperty("Localizations", context))
			{
				if (entity.Localizations != null)
				{
					writer.WriteAttributeString("Localizations", entity.Localizations);
				}
			}
			writer.WriteAttributeString("Weight", XmlConvert.ToString(entity.Weight));
		}

		public override void WriteXmiReferenceAttributes(ITransitionTypeRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// The event type is resolved through the export cache. When there is none, no
			// EventType attribute is written at all.
			var eventType = entity.GetEventType(context.RevisionExportCache);
			if (eventType != null)
			{
				// The value is the event type's XMI id taken from that type's own exporter, so the
				// reference uses the same id scheme as that exporter.
				writer.WriteAttributeString("EventType", context.IEventTypeRevisionExportInstance.GetXmiId(eventType, context));
			}
		}

		public override void WriteFileStreamReferences(ITransitionTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(ITransitionTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		/// <summary>
		/// Writes all the child entities (one level deep!) of the entity as XMI description.
		/// The child entities are supposed to be those which have been marked at the entity <paramref name="entity"/> using
		/// the method <see cref="MarkChildren"/>.
		/// </summary>
		/// <param name="entity">The entity to be written as XMI element.</param>
		/// <param name="entityIdentifier">Identifier of the entity to be written.</param>
		/// <param name="writer">The XMI writer.</param>
		/// <param name="context">Bundles relevant context information, i. e. namespaces and a caching context.</param>
		public override void WriteXmiObjectElements(ITransitionTypeRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
			// These role names must match the ones passed to AddMarkedChildEntity in MarkChildren,
			// or no children are found. The three loops fix the element order as Actions, then
			// Guards, then ProjectGroupAvailabilities.
			foreach (var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "Actions", context))
			{

				// The exporter is looked up by the child's runtime type, so each concrete child
				// type is written by its own exporter.
				context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "Actions", writer, context);
			}
			foreach (var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "Guards", context))
			{

				context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "Guards", writer, context);
			}
			foreach (var childIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "ProjectGroupAvailabilities", context))
			{

				context.GetExporterInstance(childIdentifier.Type).Write(childIdentifier, "ProjectGroupAvailabilities", writer, context);
			}
		}

		public override void MarkDependencies(ITransitionTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
			// The event type is treated as a dependency, not a child. It is marked with
			// MarkForExport rather than MarkForExportWithChildren and is not recorded under a
			// role, so here it appears only as the EventType reference attribute.
			var associatedEventTypeIdentifier = GetAssociatedEventTypeIdentifier(entity, context);
			if (associatedEventTypeIdentifier != null)
			{
				context.GetExporterInstance(associatedEventTypeIdentifier.Type).MarkForExport(associatedEventTypeIdentifier, context);
			}
		}

		/// <summary>
		/// Marks all child entities (one level deep!) of the entity to be exported as XMI. The entity to be
		/// exported must be an instance of type <see cref="EntityExportBase{TEntity,TContextNE}.EntityType"/>.
		/// </summary>
		/// <param name="entity">The entity to be marked as child.</param>
		/// <param name="entityIdentifier">Identifier of the entity to mark as child.</param>
		/// <param name="context">Bundles relevant context information, i. e. namespaces and a caching context.</param>
		public override void MarkChildren(ITransitionTypeRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IDependsRelationshipRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
			foreach (var childIdentifier in GetChildActionsIdentifiers(entity, context))
			{
				// MarkForExportWithChildren lets the child's exporter mark the child's own
				// children as well. AddMarkedChildEntity then records the child under its role so
				// that WriteXmiObjectElements can write it.
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "Actions", childIdentifier, context);
			}
			foreach (var childIdentifier in GetChildGuardsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "Guards", childIdentifier, context);
			}
			foreach (var childIdentifier in GetChildProjectGroupAvailabilitiesIdentifiers(entity, context))
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "ProjectGroupAvailabilities", childIdentifier, context);
			}
		}

		/// <summary>
		/// The UUID, OUID and CUID below all come from the depends-relationship exporter, so this
		/// type adds no identity rules of its own.
		/// </summary>
		public override string GetUuid(ITransitionTypeRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetUuid(entity, context);
		}

		public override string GetOuid(ITransitionTypeRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(ITransitionTypeRevision entity, RevisionExportContext context)
		{
			return context.IDependsRelationshipRevisionExportInstance.GetCuid(entity, context);
		}



		/// <summary>
		/// The raw ITransitionTypeId serves as the identifier that GetXmiId appends.
		/// </summary>
		public override object GetEntityIdentifier(ITransitionTypeRevision entity, RevisionExportContext context)
		{
			return entity.ITransitionTypeId;
		}

		public override string GetXmiId(ITransitionTypeRevision entity, RevisionExportContext context)
		{
			// The name comes from the RevisionedEntityTypeAttribute's EntityType, not from the
			// revision class itself. For example, an entity type named T with id 42 yields "T_42".
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", attribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		private IEnumerable<EntityIdentifier> GetChildActionsIdentifiers(ITransitionTypeRevision entity, RevisionExportContext context)
		{
			// The filter accepts every instance, so each action returned by the cache is included.
			Func<IStateMachineActionRevision, bool> childFilter = childEntityInstance => true;
			var childEntityIdentifiers = new Collection<EntityIdentifier>();
			foreach (var childEntityInstance in entity.GetActions(context.RevisionExportCache).Where(childFilter))
			{
				// The pair of runtime type and EntityManager identifier is the key later used for
				// exporter lookup and child recording.
				var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityIdentifiers.Add(childEntityIdentifier);
			}
			return childEntityIdentifiers;
		}

		private IEnumerable<EntityIdentifier> GetChildGuardsIdentifiers(ITransitionTypeRevision entity, RevisionExportContext context)
		{
			// As with actions, the filter passes every guard through.
			Func<IStateMachineGuardRevision, bool> childFilter = childEntityInstance => true;
			var childEntityIdentifiers = new Collection<EntityIdentifier>();
			foreach (var childEntityInstance in entity.GetGuards(context.RevisionExportCache).Where(childFilter))
			{
				var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityIdentifiers.Add(childEntityIdentifier);
			}
			return childEntityIdentifiers;
		}

		public override void WriteTypeAttribute(ITransitionTypeRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			var attribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			// This writes the attribute `type` in the XMI namespace. The writer supplies the
			// prefix that is in scope for that namespace.
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			// WriteQualifiedName emits the entity type name qualified by the context's entities
			// namespace, resolving the prefix through the writer.
			xmlWriter.WriteQualifiedName(attribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override ITransitionTypeRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			// After base loading, the entity is stamped with the context's revision point id
			// before the rest of the export uses it.
			var entity = base.GetEntity(entityIdentifier, context);
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}

		private EntityIdentifier GetAssociatedEventTypeIdentifier(ITransitionTypeRevision entity, RevisionExportContext context)
		{
			// A null result here means MarkDependencies skips marking, consistent with
			// WriteXmiReferenceAttributes omitting EventType.
			var associatedEventType = entity.GetEventType(context.RevisionExportCache);
			if (associatedEventType == null)
			{
				return null;
			}
			return new EntityIdentifier(associatedEventType.GetType(),
				EntityManager.GetIdentifier(associatedEventType, context));
		}

		private IEnumerable<EntityIdentifier> GetChildProjectGroupAvailabilitiesIdentifiers(ITransitionTypeRevision entity, RevisionExportContext context)
		{
			// Same pattern as GetChildActionsIdentifiers: all availabilities are kept and each is
			// turned into a type-plus-identifier pair.
			Func<ProjectGroupTransitionTypeAvailibilityRevision, bool> childFilter = childEntityInstance => true;
			var childEntityIdentifiers = new Collection<EntityIdentifier>();
			foreach (var childEntityInstance in entity.GetProjectGroupAvailabilities(context.RevisionExportCache).Where(childFilter))
			{
				var childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				childEntityIdentifiers.Add(childEntityIdentifier);
			}
			return childEntityIdentifiers;
		}

	}
}
