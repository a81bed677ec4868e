/*
 * Maps a persona-scenario node, which carries position, size, z-order and a stereotype, to and
 * from its view data, including a nested persona-scenario view data. Reading copies the node's
 * layout and stereotype, then asks ViewDataServiceFactory for the nested scenario view data at one
 * less depth. Writing copies layout back, then inserts, relinks or updates the nested scenario
 * through the factory before saving the node. CreateEntity attaches a new node to a use case
 * diagram or another element, unwrapping wrappers first.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class PersonaScenarioNodeViewDataService : EntityAndRevisionViewDataServiceBase<PersonaScenarioNodeViewData, PersonaScenarioNode, PersonaScenarioNodeRevision>
	{
		protected override void CopyFromEntity(RiaSession session, PersonaScenarioNodeViewData resultViewData, object parentEntity, PersonaScenarioNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Depth budget for the nested scenario: depth 3 gives 2, depth 1 gives 0, and depth 0
			// or below clamps to 0.
			int num = Math.Max(0, depth - 1);

			if (sourceEntity != null && sourceEntity.PersonaScenario != null)
			{
				// Runs before the null check on PersonaScenario below, so a node with no scenario
				// is skipped here.
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.PersonaScenario.Instance, session);
			}

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are fetched only at depth 1 and passed along with the nested
				// query; at any other depth null is passed instead.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}
				resultViewData.ZIndex = (sourceEntity.Instance).ZIndex;
				resultViewData.IsExpanded = (sourceEntity.Instance).IsExpanded;
				resultViewData.RelativeCompartmentHeightsAsString = (sourceEntity.Instance).RelativeCompartmentHeightsAsString;

				resultViewData.Width = (sourceEntity.Instance).Width;

				resultViewData.X = (sourceEntity.Instance).X;

				resultViewData.Y = (sourceEntity.Instance).Y;

				resultViewData.Height = (sourceEntity.Instance).Height;
				if ((sourceEntity.Instance).StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, (sourceEntity.Instance).StereoType);
				}

				if (sourceEntity.PersonaScenario != null)
				{
					// Queried with the reduced depth, so the nesting stops once the budget reaches
					// zero.
					resultViewData.PersonaScenario = ViewDataServiceFactory.QueryViewData<PersonaScenarioNodePersonaScenarioViewData>(session, sourceEntity.PersonaScenario, num, filter, grandChildCounts);
				}

				// The owner comes only from the use case diagram; a node created under some other
				// element gets no OwnerEntityId here.
				if (sourceEntity.UseCaseDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
				}
			}
			else
			{
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// With no node, a fresh scenario view data is still initialised against the same
				// parent, so new node view data already holds a nested scenario.
				resultViewData.PersonaScenario = ViewDataServiceFactory.InitViewData<PersonaScenarioNodePersonaScenarioViewData>(session, parentEntity, num, filter);
			}
		}

		protected override void CopyToEntity(RiaSession session, PersonaScenarioNode targetEntity, PersonaScenarioNodeViewData sourceViewData)
		{
			// The instance name is always reset to this fixed literal, whatever the view data
			// holds.
			targetEntity.Instance.Name = "PersonaScenarioNode";
			if (sourceViewData.StereoTypeId == null)
			{
				// When no stereotype is chosen, the global stereotype with this name is used, and
				// its id is stored back into the incoming view data.
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("PersonaScenarioNode"));
			}
			(targetEntity.Instance).ZIndex = sourceViewData.ZIndex;

			(targetEntity.Instance).IsExpanded = sourceViewData.IsExpanded;

			(targetEntity.Instance).RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;

			(targetEntity.Instance).Width = sourceViewData.Width;

			(targetEntity.Instance).X = sourceViewData.X;

			(targetEntity.Instance).Y = sourceViewData.Y;

			(targetEntity.Instance).Height = sourceViewData.Height;

			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			// Three cases: no nested view data unlinks the scenario; transient view data is
			// inserted as a new scenario; persisted view data is relinked if needed, then updated.
			if (sourceViewData.PersonaScenario == null)
			{
				targetEntity.PersonaScenario = null;
			}
			else
			{
				if ((sourceViewData.PersonaScenario).IsTransient)
				{
					// The insert goes through the factory first, and the returned id is resolved
					// to the entity that the node then links to.
					EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.PersonaScenario);
					targetEntity.PersonaScenario = EntityService.QueryEntity<PersonaScenario>(session, entityId);
				}
				else
				{
					// Relinks only when the node has no scenario or points at a different one;
					// e.g. view data id B against a stored link A switches the node to B.
					if (targetEntity.PersonaScenario == null || (sourceViewData.PersonaScenario).EntityId != EntityService.GetEntityId(session, targetEntity.PersonaScenario))
					{
						targetEntity.PersonaScenario = EntityService.QueryEntity<PersonaScenario>(session, (sourceViewData.PersonaScenario).EntityId);
					}
					// Runs in either case, so edits to the nested scenario's own fields are
					// written even when the link is unchanged.
					ViewDataServiceFactory.UpdateViewData(session, sourceViewData.PersonaScenario);
				}
			}

			// The node is saved only after the nested scenario has been inserted or updated.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Tries a use case diagram first, then any element, then a wrapper; a parent matching none
		/// of these yields null.
		/// </summary>
		protected override PersonaScenarioNode CreateEntity(RiaSession session, object parentEntity)
		{
			PersonaScenarioNode personaScenarioNode = null;
			if (parentEntity is UseCaseDiagram)
			{
				UseCaseDiagram parent = (UseCaseDiagram)parentEntity;
				personaScenarioNode = new PersonaScenarioNode(session);
				personaScenarioNode.UseCaseDiagram = parent;
			}
			else if (parentEntity is IElement)
			{
				IElement parent2 = (IElement)parentEntity;
				personaScenarioNode = new PersonaScenarioNode(session);
				(personaScenarioNode.Instance).Parent = parent2;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// The wrapper is unwrapped and the method recurses on the instance, so a wrapped
				// diagram is handled like a bare one.
				personaScenarioNode = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return personaScenarioNode;
		}

		/// <summary>
		/// Mirrors CopyFromEntity for a stored revision but sets no OwnerEntityId and has no branch
		/// for a missing revision.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, PersonaScenarioNodeViewData resultViewData, object parentEntity, PersonaScenarioNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int num = Math.Max(0, depth - 1);
			if (sourceEntity != null && sourceEntity.PersonaScenario != null)
			{
				// As for live nodes, a revision with no scenario is skipped here.
				resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(sourceEntity.PersonaScenario.Instance, session);
			}

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				if (depth == 1)
				{
					// The grandchild counts here are keyed by the revision's own id, not by the
					// live node's id.
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = base.GetGrandChildCounts(session, entityId);
				}
				resultViewData.ZIndex = (sourceEntity.Instance).ZIndex;
				resultViewData.IsExpanded = (sourceEntity.Instance).IsExpanded;
				resultViewData.RelativeCompartmentHeightsAsString = (sourceEntity.Instance).RelativeCompartmentHeightsAsString;

				resultViewData.Width = (sourceEntity.Instance).Width;

				resultViewData.X = (sourceEntity.Instance).X;

				resultViewData.Y = (sourceEntity.Instance).Y;

				resultViewData.Height = (sourceEntity.Instance).Height;
				if ((sourceEntity.Instance).StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, (sourceEntity.Instance).StereoType);
				}

				if (sourceEntity.PersonaScenario != null)
				{
					resultViewData.PersonaScenario = ViewDataServiceFactory.QueryViewData<PersonaScenarioNodePersonaScenarioViewData>(session, sourceEntity.PersonaScenario, num, filter, grandChildCounts);
				}
			}
		}
	}
}
