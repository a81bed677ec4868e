/*
 * Maps a PersonaNode diagram shape, or a revision of one, to and from the PersonaNodeViewData
 * shown in diagram windows, including a nested PersonaNodePersonaViewData, the stereotype colour
 * and relative compartment heights. Reading and writing follow the same pattern as the dialog
 * service: geometry copied both ways, the owner id taken from the diagram, and the Persona link
 * inserted, relinked or updated before the node is saved. LoadExtendingEntities is a static hook
 * that supplies persona nodes for a requirements diagram window, for both a live diagram and a
 * diagram revision.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
	using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
	using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaViewData;

	public class PersonaNodeViewDataService : EntityAndRevisionViewDataServiceBase<PersonaNodeViewData, PersonaNode, PersonaNodeRevision>
	{
		protected override void CopyFromEntity(RiaSession session, PersonaNodeViewData resultViewData, object parentEntity, PersonaNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// One less than the current depth, floored at zero, so the nested Persona is always
			// loaded at most as deep as this node.
			int deeperDepth = Math.Max(0, depth - 1);

			object actualParentEntity = parentEntity;

			// The colour comes from the stereotype of the linked Persona's instance and is only
			// set when a Persona is linked; otherwise StereoTypeCustomColor keeps its prior value.
			if (sourceEntity != null && sourceEntity.Persona != null)
			{
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Persona.Instance, session);
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;

				// Only depth 1 computes grandchild counts; they go to the Persona query, which
				// then runs at depth 0.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				// Compartment heights travel as a single string and are copied as is in both
				// directions.
				resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;

				if (sourceEntity.Persona != null)
				{
					resultViewData.Persona = ViewDataServiceFactory.QueryViewData<PersonaNodePersonaViewData>(session, sourceEntity.Persona, deeperDepth, filter, grandChildCounts);
				}

				if (sourceEntity.UseCaseDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
				}
				else if (sourceEntity.RequirementsDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
				}
				// The early return separates an existing node from a node about to be created,
				// which is handled below.
				return;
			}
			if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			// For a node not yet created, the owner is the parent's id and the nested Persona
			// starts as fresh view data against that same parent.
			resultViewData.Persona = ViewDataServiceFactory.InitViewData<PersonaNodePersonaViewData>(session, actualParentEntity, deeperDepth, filter);
		}

		protected override void CopyToEntity(RiaSession session, PersonaNode targetEntity, PersonaNodeViewData sourceViewData)
		{
			// Rejects view data whose version differs from the stored node's, before any field is
			// changed.
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			// Name and stereotype are fixed on every save regardless of what the view data
			// carries; the stereotype is looked up globally by the name PersonaNode.
			targetEntity.Instance.Name = "PersonaNode";
			targetEntity.Instance.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "PersonaNode");
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;

			// The Persona property follows the same three cases as the dialog service: null
			// unlinks, transient is inserted and linked by its new id, and persisted is relinked
			// when its id changed and then updated.
			if (sourceViewData.Persona == null)
			{
				targetEntity.Persona = null;
			}
			else if (sourceViewData.Persona.IsTransient)
			{
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Persona);
				targetEntity.Persona = EntityService.QueryEntity<Persona>(session, entityId);
			}
			else
			{
				if (targetEntity.Persona == null || sourceViewData.Persona.EntityId != EntityService.GetEntityId(session, targetEntity.Persona))
				{
					targetEntity.Persona = EntityService.QueryEntity<Persona>(session, sourceViewData.Persona.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Persona);
			}
			session.SaveOrUpdate(targetEntity);
		}

		protected override PersonaNode CreateEntity(RiaSession session, object parentEntity)
		{
			PersonaNode newEntity = null;
			// A UseCaseDiagram parent is attached directly, a requirements diagram is matched by
			// full type name and owned through SetOwnerWrapper, an IElement becomes Parent, and
			// other wrappers are unwrapped and retried; anything else gives null.
			if (parentEntity is UseCaseDiagram parentUseCaseDiagramEntity)
			{
				newEntity = new PersonaNode(session);
				newEntity.UseCaseDiagram = parentUseCaseDiagramEntity;
			}
			else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
			{
				AbstractDomainEntityWrapper parentRequirementsDiagramEntity = (AbstractDomainEntityWrapper)parentEntity;
				newEntity = new PersonaNode(session);
				newEntity.SetOwnerWrapper(parentRequirementsDiagramEntity);
			}
			else if (parentEntity is IElement element)
			{
				newEntity = new PersonaNode(session);
				newEntity.Instance.Parent = element;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return newEntity;
		}

		/// <summary>
		/// Yields nothing unless the parent view data type, the extension point name and the parent
		/// entity type all match one of the two string checks. Because it is an iterator, no work
		/// runs until the result is enumerated.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
			{
				AbstractDomainEntityWrapper requirementsDiagramEntity = (AbstractDomainEntityWrapper)parentEntity;
				// Child persona nodes are passed to GetItems together with the name
				// DiagramChildWrappers and the filter, and each result is paired with
				// PersonaNodeViewData.
				foreach (PersonaNode node in GetItems(session, requirementsDiagramEntity.GetDiagramChildWrappers<PersonaNode>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<object, Type>(node, typeof(PersonaNodeViewData));
				}
			}
			else if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && extensionPointName == "AdditionalNodes" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
			{
				// Revision branch: child node revisions are also paired with PersonaNodeViewData,
				// so they are mapped with the same view data type as live nodes.
				AbstractDomainEntityWrapperRevision requirementsDiagramRevision = (AbstractDomainEntityWrapperRevision)parentEntity;
				foreach (PersonaNodeRevision node in GetItems(session, requirementsDiagramRevision.GetDiagramChildWrappers<PersonaNodeRevision>(session), "DiagramChildWrappers", filter))
				{
					yield return new KeyValuePair<object, Type>(node, typeof(PersonaNodeViewData));
				}
			}
		}

		/// <summary>
		/// Reads a node revision like the existing-node path of CopyFromEntity, including the
		/// stereotype colour and compartment heights, but sets no owner id and does nothing when
		/// the revision is null.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, PersonaNodeViewData resultViewData, object parentEntity, PersonaNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int deeperDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null && sourceEntity.Persona != null)
			{
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.Persona.Instance, session);
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;

				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;

				if (sourceEntity.Persona != null)
				{
					resultViewData.Persona = ViewDataServiceFactory.QueryViewData<PersonaNodePersonaViewData>(session, sourceEntity.Persona, deeperDepth, filter, grandChildCounts);
				}
			}
		}
	}
}
