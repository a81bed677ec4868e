/*
 * Exports a state machine revision to XMI. On top of the generic element output it writes Note,
 * two boolean flags, and references to the initial state and default event type by their XMI ids.
 * Export runs in phases that share the context: MarkDependencies and MarkChildren mark events, the
 * initial state, the default event type and stereotype behaviours for export, and record events
 * and behaviours as marked children under named roles. WriteXmiObjectElements later reads those
 * recorded children back by role, so marking must come before writing or nothing is nested.
 * MarkAdditionalDependencies adds owned elements as children for default and restore exports.
 */
using System;
using System.Xml;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaEntityAttributes;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionsExport
{
	public class IStateMachineRevisionExport : EntityRevisionExportBase<IStateMachineRevision, RevisionExportContext>
	{
		public override void WriteXmiValueAttributes(IStateMachineRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiValueAttributes(entity, writer, context);
			// Note is written only when ExportProperty allows it and it is non-null; a null note
			// leaves the attribute out instead of writing an empty value.
			if (ExportProperty("Note", context) && entity.Note != null)
			{
				writer.WriteAttributeString("Note", entity.Note);
			}
			// Both flags are always written, and XmlConvert gives the lowercase "true"/"false"
			// form.
			writer.WriteAttributeString("CreateAutoRevisionForChanges", XmlConvert.ToString(entity.CreateAutoRevisionForChanges));
			writer.WriteAttributeString("AllowTriggeringMultipleStateTransitionsAtOnce", XmlConvert.ToString(entity.AllowTriggeringMultipleStateTransitionsAtOnce));
		}

		public override void WriteXmiReferenceAttributes(IStateMachineRevision entity, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiReferenceAttributes(entity, writer, context);
			// The initial state is resolved through the export cache; when there is none the
			// attribute is omitted. The value comes from the state element exporter's GetXmiId, so
			// it matches the id that exporter gives the state when MarkDependencies has marked it.
			var initialState = entity.GetInitialState(context.RevisionExportCache);
			if (initialState != null)
			{
				writer.WriteAttributeString("InitialState", context.IStateElementRevisionExportInstance.GetXmiId(initialState, context));
			}
			// Same pattern for the default event type, using the event type exporter's XMI id.
			var defaultEventType = entity.GetDefaultEventType(context.RevisionExportCache);
			if (defaultEventType != null)
			{
				writer.WriteAttributeString("DefaultEventType", context.IEventTypeRevisionExportInstance.GetXmiId(defaultEventType, context));
			}
		}

		public override void WriteFileStreamReferences(IStateMachineRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreamReferences(entity, entityIdentifier, writer, context);
		}

		public override void WriteFileStreams(IStateMachineRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteFileStreams(entity, entityIdentifier, writer, context);
		}

		public override void WriteXmiObjectElements(IStateMachineRevision entity, EntityIdentifier entityIdentifier, XmlWriter writer, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.WriteXmiObjectElements(entity, entityIdentifier, writer, context);
			// Only identifiers recorded under "Events" by MarkDependencies come back here; each is
			// written by the exporter for its runtime type under the same role name. Events are
			// written before stereotype behaviours, which fixes their order in the output.
			foreach (EntityIdentifier markedChildEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "Events", context))
			{
				context.GetExporterInstance(markedChildEntityIdentifier.Type).Write(markedChildEntityIdentifier, "Events", writer, context);
			}
			foreach (EntityIdentifier markedChildEntityIdentifier in GetMarkedChildrenIdentifiers(entityIdentifier, "StereoTypeBehaviours", context))
			{
				context.GetExporterInstance(markedChildEntityIdentifier.Type).Write(markedChildEntityIdentifier, "StereoTypeBehaviours", writer, context);
			}
		}

		public override void MarkDependencies(IStateMachineRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkDependencies(entity, entityIdentifier, context);
			// Events are marked together with their own children and recorded as nested children,
			// while the initial state and default event type below are only marked for export and
			// not recorded, because they are written as reference attributes rather than nested
			// elements.
			foreach (EntityIdentifier childIdentifier in GetChildEventsIdentifiers(entity, context))
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "Events", childIdentifier, context);
			}
			EntityIdentifier associatedInitialStateIdentifier = GetAssociatedInitialStateIdentifier(entity, context);
			if (associatedInitialStateIdentifier != null)
			{
				// MarkForExport without children, so the referenced state is exported but its
				// subtree is not pulled in by this machine.
				context.GetExporterInstance(associatedInitialStateIdentifier.Type).MarkForExport(associatedInitialStateIdentifier, context);
			}
			EntityIdentifier associatedDefaultEventTypeIdentifier = GetAssociatedDefaultEventTypeIdentifier(entity, context);
			if (associatedDefaultEventTypeIdentifier != null)
			{
				context.GetExporterInstance(associatedDefaultEventTypeIdentifier.Type).MarkForExport(associatedDefaultEventTypeIdentifier, context);
			}
		}

		public override void MarkChildren(IStateMachineRevision entity, EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			context.IElementRevisionExportInstance.MarkChildren(entity, entityIdentifier, context);
			// Stereotype behaviours are marked with their children and recorded under
			// "StereoTypeBehaviours", the role WriteXmiObjectElements reads back.
			foreach (EntityIdentifier childIdentifier in GetChildStereoTypeBehavioursIdentifiers(entity, context))
			{
				context.GetExporterInstance(childIdentifier.Type).MarkForExportWithChildren(childIdentifier, context);
				AddMarkedChildEntity(entityIdentifier, "StereoTypeBehaviours", childIdentifier, context);
			}
		}

		public override string GetUuid(IStateMachineRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetUuid(entity, context);
		}

		public override void MarkAdditionalDependencies(IStateMachineRevision entity, EntityIdentifier entityIdentifier, ExportContextBase context)
		{
			// Only Default and Restore exports add owned elements; any other export type adds
			// nothing here.
			switch (context.ExportType)
			{
				case ExportType.Default:
				case ExportType.Restore:
				{
					// should be exported with OwnedElements
					foreach (EntityIdentifier childOwnedElementsIdentifier in GetAdditionalChildOwnedElementsIdentifiers(entity, context))
					{
						// Each owned element is marked with its children and recorded under
						// "OwnedElements".
						context.GetExporterInstance(childOwnedElementsIdentifier.Type).MarkForExportWithChildren(childOwnedElementsIdentifier, context);
						AddMarkedChildEntity(entityIdentifier, "OwnedElements", childOwnedElementsIdentifier, context);
					}
					break;
				}
			}
		}

		public override string GetOuid(IStateMachineRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetOuid(entity, context);
		}

		public override string GetCuid(IStateMachineRevision entity, RevisionExportContext context)
		{
			return context.IElementRevisionExportInstance.GetCuid(entity, context);
		}
		
		/// <summary>
		/// The identifier is IStateMachineId; GetXmiId builds on it.
		/// </summary>
		public override object GetEntityIdentifier(IStateMachineRevision entity, RevisionExportContext context)
		{
			return entity.IStateMachineId;
		}

		public override string GetXmiId(IStateMachineRevision entity, RevisionExportContext context)
		{
			// With an entity type named StateMachine and identifier 7 the XMI id is
			// "StateMachine_7".
			RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			return string.Format("{0}_{1}", revisionedEntityTypeAttribute.EntityType.Name, GetEntityIdentifier(entity, context));
		}

		public override void WriteTypeAttribute(IStateMachineRevision entity, XmlWriter xmlWriter, RevisionExportContext context)
		{
			RevisionedEntityTypeAttribute revisionedEntityTypeAttribute = RevisionedEntityTypeAttribute.GetFromType(entity.GetType());
			xmlWriter.WriteStartAttribute("type", "http://www.omg.org/XMI");
			xmlWriter.WriteQualifiedName(revisionedEntityTypeAttribute.EntityType.Name, context.EntitiesNamespace);
			xmlWriter.WriteEndAttribute();
		}

		public override IStateMachineRevision GetEntity(EntityIdentifier entityIdentifier, RevisionExportContext context)
		{
			IStateMachineRevision entity = base.GetEntity(entityIdentifier, context);
			// Stamps the export's revision point on the fetched revision before any caller uses
			// it.
			entity.ContextRevisionPointId = context.ContextRevisionPointId;
			return entity;
		}

		private IEnumerable<EntityIdentifier> GetChildEventsIdentifiers(IStateMachineRevision entity, RevisionExportContext context)
		{
			// The filter accepts every event, so Where passes the full list from GetEvents
			// through.
			Func<IEventTypeRevision, bool> childEntityFilter = (IEventTypeRevision childEntityInstance) => true;

			var result = new Collection<EntityIdentifier>();
			foreach (IEventTypeRevision childEntityInstance in entity.GetEvents(context.RevisionExportCache).Where(childEntityFilter))
			{
				// The identifier pairs the runtime type with EntityManager's identifier; the type
				// later selects the exporter through GetExporterInstance.
				EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				result.Add(childEntityIdentifier);
			}
			return result;
		}
		/// <summary>
		/// Returns null when the machine has no initial state, which makes MarkDependencies skip
		/// marking it.
		/// </summary>
		private EntityIdentifier GetAssociatedInitialStateIdentifier(IStateMachineRevision entity, RevisionExportContext context)
		{
			IStateElementRevision associatedInitialState = entity.GetInitialState(context.RevisionExportCache);
			if (associatedInitialState != null)
			{
				return new EntityIdentifier(associatedInitialState.GetType(), EntityManager.GetIdentifier(associatedInitialState, context));
			}
			return null;
		}

		private EntityIdentifier GetAssociatedDefaultEventTypeIdentifier(IStateMachineRevision entity, RevisionExportContext context)
		{
			IEventTypeRevision associatedDefaultEventType = entity.GetDefaultEventType(context.RevisionExportCache);
			if (associatedDefaultEventType != null)
			{
				return new EntityIdentifier(associatedDefaultEventType.GetType(), EntityManager.GetIdentifier(associatedDefaultEventType, context));
			}
			return null;
		}

		private IEnumerable<EntityIdentifier> GetChildStereoTypeBehavioursIdentifiers(IStateMachineRevision entity, RevisionExportContext context)
		{
			// Accepts every behaviour, so all of them become identifiers.
			Func<StereoTypeBehaviourRevision, bool> childEntityFilter = (StereoTypeBehaviourRevision childEntityInstance) => true;

			var result = new Collection<EntityIdentifier>();
			foreach (StereoTypeBehaviourRevision childEntityInstance in entity.GetStereoTypeBehaviours(context.RevisionExportCache).Where(childEntityFilter))
			{
				EntityIdentifier childEntityIdentifier = new EntityIdentifier(childEntityInstance.GetType(), EntityManager.GetIdentifier(childEntityInstance, context));
				result.Add(childEntityIdentifier);
			}
			return result;
		}

		/// <summary>
		/// Reads OwnedElements directly rather than through RevisionExportCache, and collects the
		/// identifiers into a list before any of them is marked.
		/// </summary>
		private static IEnumerable<EntityIdentifier> GetAdditionalChildOwnedElementsIdentifiers(IStateMachineRevision entity, ExportContextBase context)
		{
			Collection<EntityIdentifier> childOwnedElementsIdentifiers = new Collection<EntityIdentifier>();
			foreach (IElementRevision ownedElement in entity.OwnedElements)
			{
				EntityIdentifier childOwnedElementIdentifier = new EntityIdentifier(ownedElement.GetType(), EntityManager.GetIdentifier(ownedElement, context));
				childOwnedElementsIdentifiers.Add(childOwnedElementIdentifier);
			}
			return childOwnedElementsIdentifiers;
		}
	}
}
