/*
 * Resolves which state machine governs a stereotype or element within a Project or Organization
 * context, and keeps elements' current states in line with those assignments. A machine is linked
 * to a stereotype through StereoTypeBehaviour rows, and only counts when the machine's
 * HierarchicalOwnerId falls under the context. When a stereotype has no machine of its own, lookup
 * climbs its SuperStereotype chain, so sub-stereotypes without a machine inherit their ancestor's.
 * A machine's usable start state is the target of the first outgoing transition of its
 * InitialState. The bulk update methods apply that start state to affected elements after
 * stereotypes are added to or removed from a machine's behaviours.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServicesNHibernate;
	using NHibernate;
	using NHibernate.Criterion;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public static class IStateMachineExtension
	{
		/// <summary>
		/// Returns the first machine assigned in the context to this stereotype or its nearest
		/// ancestor, climbing SuperStereotype one level per call. Returns null for a null
		/// stereotype or when no level has a machine. Each level is checked with uniqueness
		/// required, so two machines at one level throw instead of falling through.
		/// </summary>
		public static IStateMachine GetContextStateMachine(this IStereoType stereoType, RiaSession session, IElement elementContext)
		{
			if (stereoType == null)
			{
				return null;
			}
			var stateMachine = GetStateMachine(session, stereoType, elementContext);
			if (stateMachine != null)
			{
				return stateMachine;
			}
			else
			{
				if (stereoType.SuperStereotype != null)
				{
					return GetContextStateMachine(stereoType.SuperStereotype, session, elementContext);
				}
			}
			return null;
		}

		/// <summary>
		/// Lazily yields, depth first, the stereotype's own machine and then those of every
		/// sub-stereotype in the context. It keeps descending below a sub-stereotype that has its
		/// own machine. Because this is an iterator, the null check only throws on first
		/// enumeration.
		/// </summary>
		public static IEnumerable<IStateMachine> GetAllContextStateMachine(this IStereoType stereoType, RiaSession session, IElement elementContext)
		{
			if (stereoType == null)
			{
				throw new ArgumentNullException("stereoType");
			}
			var stateMachine = GetStateMachine(session, stereoType, elementContext);
			if (stateMachine != null)
			{
				yield return stateMachine;
			}
			foreach (var subStereoType in stereoType.GetSubStereoTypesForContext(session, elementContext))
			{
				foreach (var item in GetAllContextStateMachine(subStereoType, session, elementContext))
				{
					yield return item;
				}
			}
		}

		/// <summary>
		/// Lists every state machine stored under the context by prefix match on
		/// HierarchicalOwnerId, for example a project id "12/" becomes the pattern "12/%". Other
		/// context types throw.
		/// </summary>
		public static IEnumerable<IStateMachine> GetAllStateMachinesInContext(RiaSession session, IElement elementContext)
		{
			var hSession = session.GetNHibernateSession();

			if (elementContext is Project)
			{				
				return hSession.CreateCriteria(typeof(IStateMachine))
					.Add(Restrictions.Like("HierarchicalOwnerId", string.Format("{0}%", elementContext.HierarchicalOwnerId)))
					.List<IStateMachine>();
			}
			else if (elementContext is Organization)
			{
				var org = (Organization)elementContext;

				// An organization matches machines under any of its packages; packages with blank
				// ids are skipped, and if none remain the result is empty rather than an
				// unfiltered query.
				var disjunction = Restrictions.Disjunction();
				bool added = false;
				foreach (var package in org.Packages)
				{
					if (!string.IsNullOrWhiteSpace(package.HierarchicalOwnerId))
					{
						disjunction.Add(Restrictions.Like("HierarchicalOwnerId", string.Format("{0}%", package.HierarchicalOwnerId)));
						added = true;
					}
				}
				if (added)
				{
					return hSession.CreateCriteria(typeof(IStateMachine))
					.Add(disjunction)
					.List<IStateMachine>();
				}
				else
				{
					return Enumerable.Empty<IStateMachine>();
				}
			}
			else
			{
				throw new Exception("context must be Project or Organization");
			}
		}

		/// <summary>
		/// Resolves the machine from the element's stereotype chain. A null stereotype gives null,
		/// not an exception.
		/// </summary>
		public static IState GetInitialState(this IElement element, RiaSession session, IElement elementContext)
		{
			if (element == null)
			{
				throw new ArgumentNullException("element");
			}
			var stateMachine = GetContextStateMachine(element, session, elementContext);

			// Only the first outgoing transition is considered, and a target that is not an IState
			// yields null.
			if (stateMachine != null && stateMachine.InitialState != null && stateMachine.InitialState.OutgoingTransitions.Count > 0 && stateMachine.InitialState.OutgoingTransitions[0].TargetState is IState)
			{
				return stateMachine.InitialState.OutgoingTransitions[0].TargetState as IState;
			}
			return null;
		}

		/// <summary>
		/// Null machine, missing InitialState or no usable first transition all return null.
		/// </summary>
		public static IState GetInitialState(this IStateMachine stateMachine)
		{
			if (stateMachine != null && stateMachine.InitialState != null && stateMachine.InitialState.OutgoingTransitions.Count > 0 && stateMachine.InitialState.OutgoingTransitions[0].TargetState is IState)
			{
				return stateMachine.InitialState.OutgoingTransitions[0].TargetState as IState;
			}
			return null;
		}

		public static IState GetInitialState(this IStereoType stereoType, RiaSession session, IElement elementContext)
		{
			if (stereoType == null)
			{
				throw new ArgumentNullException("stereoType");
			}
			var stateMachine = GetContextStateMachine(stereoType, session, elementContext);

			if (stateMachine != null && stateMachine.InitialState != null && stateMachine.InitialState.OutgoingTransitions.Count > 0 && stateMachine.InitialState.OutgoingTransitions[0].TargetState is IState)
			{
				return stateMachine.InitialState.OutgoingTransitions[0].TargetState as IState;
			}
			return null;
		}

		/// <summary>
		/// Fixes mustBeUnique to true for every internal lookup, so ambiguous assignments surface
		/// as exceptions.
		/// </summary>
		private static IStateMachine GetStateMachine(RiaSession session, IStereoType stereoType, IElement elementContext)
		{
			return GetAssignedStateMachineForContext(session, stereoType, elementContext, true);
		}

		public static IStateMachine GetAssignedStateMachineForContext(RiaSession session, IStereoType stereoType, IElement elementContext, bool mustBeUnique, long? stereotypeBehaviourIdToIgnore = null)
		{
			return GetAssignedStateMachineForContext(session.GetNHibernateSession(), stereoType, elementContext, mustBeUnique, stereotypeBehaviourIdToIgnore);
		}

		/// <summary>
		/// Queries StereoTypeBehaviour rows for the stereotype id whose machine, joined as alias
		/// sm, lies under the context's hierarchical owner id. Contexts other than Project or
		/// Organization, and organizations without usable package ids, return null. A given
		/// behaviour id can be excluded from the match.
		/// </summary>
		public static IStateMachine GetAssignedStateMachineForContext(ISession session, IStereoType stereoType, IElement elementContext, bool mustBeUnique, long? stereotypeBehaviourIdToIgnore = null)
		{
			ICriteria criteria;
			if (elementContext is Project)
			{
				criteria = session.CreateCriteria<StereoTypeBehaviour>()
					.CreateAlias("StateMachine", "sm")
					.Add(Restrictions.Eq("StereoType.id", stereoType.Id))
					.Add(Restrictions.Like("sm.HierarchicalOwnerId", string.Format("{0}%", elementContext.HierarchicalOwnerId)));
			}
			else if (elementContext is Organization)
			{
				var org = (Organization)elementContext;

				var disjunction = Restrictions.Disjunction();
				bool added = false;
				foreach (var package in org.Packages)
				{
					if (!string.IsNullOrWhiteSpace(package.HierarchicalOwnerId))
					{
						disjunction.Add(Restrictions.Like("sm.HierarchicalOwnerId", string.Format("{0}%", package.HierarchicalOwnerId)));
						added = true;
					}
				}
				if (!added)
				{
					return null;
				}
				criteria = session.CreateCriteria<StereoTypeBehaviour>()
					.CreateAlias("StateMachine", "sm")
					.Add(Restrictions.Eq("StereoType.id", stereoType.Id))
					.Add(disjunction);
			}
			else
			{
				return null;
			}
			if (stereotypeBehaviourIdToIgnore != null)
			{
				criteria.Add(Restrictions.Not(Restrictions.IdEq((long)stereotypeBehaviourIdToIgnore)));
			}
			// No Order is added, so with several rows and mustBeUnique false the returned machine
			// is whichever comes first from the database.
			var result = criteria.List<StereoTypeBehaviour>().ToList();
			if (result.Count == 0)
			{
				return null;
			}
			if (result.Count == 1 || !mustBeUnique)
			{
				return result.First().StateMachine;
			}
			else
			{
				throw new Exception(string.Format("Multiple StateMachines for StereoType '{0}' found in '{1}'", stereoType.Name, elementContext.Name));
			}			
		}

		/// <summary>
		/// Checks the element's own stereotype first, then continues up the chain with the
		/// stereotype overload.
		/// </summary>
		public static IStateMachine GetContextStateMachine(this IElement element, RiaSession session, IElement elementContext)
		{
			if (element == null || element.StereoType == null)
			{
				return null;
			}
			var stateMachine = GetStateMachine(session, element.StereoType, elementContext);
			if (stateMachine != null)
			{
				return stateMachine;
			}
			else
			{
				if (element.StereoType.SuperStereotype != null)
				{
					return GetContextStateMachine(element.StereoType.SuperStereotype, session, elementContext);
				}
			}
			return null;
		}

		/// <summary>
		/// Updates the current state on elements that have a StereoType used by the StateMachine's StereoTypeBehaviours
		/// </summary>
		/// <param name="stateMachine">The StateMachine.</param>
		/// <param name="session">The session.</param>
		public static void UpdateCurrentStateOnElements(this IStateMachine stateMachine, RiaSession session)
		{
			// Treats every stereotype already in the machine's behaviours as newly added.
			UpdateCurrentStateOnElements(stateMachine, session, stateMachine.StereoTypeBehaviours.Select(behaviour => behaviour.StereoType));
		}

		/// <summary>
		/// Updates the current state on elements that have a StereoType congruent to a StereoType used by the StateMachine's StereoTypeBehaviours
		/// </summary>
		/// <param name="stateMachine">The StateMachine.</param>
		/// <param name="session">The session.</param>
		/// <param name="addedStereoTypes">AddedStereoTypes.</param>
		public static void UpdateCurrentStateOnElements(this IStateMachine stateMachine, RiaSession session, IEnumerable<IStereoType> addedStereoTypes)
		{
			if (stateMachine == null)
			{
				throw new ArgumentNullException("stateMachine");
			}
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (addedStereoTypes == null)
			{
				throw new ArgumentNullException("addedStereoTypes");
			}

			// An empty set of added stereotypes leaves all elements unchanged.
			if (!addedStereoTypes.Any())
			{
				return;
			}
				
			// Nothing is updated unless the machine has at least one behaviour and a resolvable
			// start state.
			if (stateMachine.StereoTypeBehaviours.Select(behaviour => behaviour.StereoType).Any() &&
				stateMachine.InitialState != null && stateMachine.InitialState.OutgoingTransitions.Count > 0 && stateMachine.InitialState.OutgoingTransitions[0].TargetState is IState)
			{
				IElement elementContext = stateMachine.GetElementContext(session);
				var hSession = session.GetNHibernateSession();

				var hql = string.Empty;

				// Builds an OR of stereotype ids, including sub-stereotypes that have no machine
				// of their own, since they inherit this one. Example: added 5 and 7, where 5 has a
				// machine-less sub-stereotype 9, gives "StereoTypeID = 5 or StereoTypeID = 9 or
				// StereoTypeID = 7".
				foreach (var stereoType in addedStereoTypes)
				{
					if (!string.IsNullOrEmpty(hql))
					{
						hql += " or ";
					}
					hql += "StereoTypeID = " + stereoType.Id;

					foreach (var subStereoType in CollectSubStereoTypesWithoutStateMachine(stereoType, session, elementContext))
					{
						hql += " or StereoTypeID = " + subStereoType.Id;
					}
				}

				// Restricts to elements under the context's HierarchicalOwnerId; the pattern is
				// bound as a parameter.
				var modelFilter = "HierarchicalOwnerId Like :hierarchicalOwnerIdPattern";
				// For an organization, elements lying under a Project or Organization owned
				// directly by it are excluded, so they stay governed by that nested context.
				if (elementContext is Organization)
				{
					var orgFilter = string.Format(
						"not exists (select 1 from IElement context where context.EntityTypeName in ('Project', 'Organization')\t\t\t and context.OwnerID = {0} and IElement.HierarchicalOwnerId Like context.HierarchicalOwnerId + '%')",
						elementContext.Id);
					modelFilter = string.Format(@"({0}) and ({1})", modelFilter, orgFilter);
				}

				// Native SQL against column names; only elements whose CurrentStateID is still
				// null are changed, so existing states are never overwritten. Entities already
				// loaded in the session are not altered by this statement.
				var statement = string.Format("Update IElement set CurrentStateID = {0} where CurrentStateID is null and ({1}) and {2}", ((IState)stateMachine.InitialState.OutgoingTransitions[0].TargetState).Id, hql, modelFilter);
				hSession.CreateSQLQuery(statement)
					.SetString("hierarchicalOwnerIdPattern", elementContext.HierarchicalOwnerId + "%")
					.ExecuteUpdate();
			}
		}

		/// <summary>
		/// Updates elements whose congruent StereoType was deleted from the state machines StereoTypeBehaviours.
		/// </summary>
		/// <param name="stateMachine">The StateMachine.</param>
		/// <param name="session">The session.</param>
		/// <param name="deletedStereoTypes">DeletedStereoTypes.</param>
		public static void UpdateElementsOnDeletedContextStereoTypes(this IStateMachine stateMachine, RiaSession session, IEnumerable<IStereoType> deletedStereoTypes)
		{
			// Same as the main overload with nothing ignored.
			stateMachine.UpdateElementsOnDeletedContextStereoTypes(session, deletedStereoTypes, new IStereoType[0]);
		}

		/// <summary>
		/// Updates elements whose congruent StereoType was deleted from the state machines StereoTypeBehaviours.
		/// </summary>
		/// <param name="stateMachine">The StateMachine.</param>
		/// <param name="session">The session.</param>
		/// <param name="deletedStereoTypes">DeletedStereoTypes.</param>
		/// <param name="ignoreStereoTypes">IgnoreStereoTypes.</param>
		public static void UpdateElementsOnDeletedContextStereoTypes(this IStateMachine stateMachine, RiaSession session, IEnumerable<IStereoType> deletedStereoTypes, IEnumerable<IStereoType> ignoreStereoTypes)
		{
			if (stateMachine == null)
			{
				throw new ArgumentNullException("stateMachine");
			}
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (deletedStereoTypes == null)
			{
				throw new ArgumentNullException("deletedStereoTypes");
			}
			
			// An empty set of deleted stereotypes returns before any query.
			if (!deletedStereoTypes.Any())
			{
				return;
			}

			var hSession = session.GetNHibernateSession();
			IElement elementContext = stateMachine.GetElementContext(session);

			var hql = string.Empty;
			foreach (var stereoType in deletedStereoTypes)
			{
				// Skips a deleted stereotype equal to or descending from an ignored one, tested by
				// prefix on HierarchicalSuperStereotypeId: ignored "1/4/" excludes deleted
				// "1/4/9/". ignoreStereoTypes is used without a null check.
				if (ignoreStereoTypes.Any(s => stereoType.HierarchicalSuperStereotypeId.StartsWith(s.HierarchicalSuperStereotypeId)) == false)
				{
					if (!string.IsNullOrEmpty(hql))
					{
						hql += " or ";
					}
					// This condition is HQL, so it uses the mapped path e.StereoType.id instead of
					// a column name.
					hql += "e.StereoType.id = " + stereoType.Id;

					// Machine-less sub-stereotypes inherited the removed assignment, so they are
					// reset too unless ignored.
					foreach (var subStereoType in CollectSubStereoTypesWithoutStateMachine(stereoType, session, stateMachine.GetElementContext(session)))
					{
						if (ignoreStereoTypes.Any(s => subStereoType.HierarchicalSuperStereotypeId.StartsWith(s.HierarchicalSuperStereotypeId)) == false)
						{
							hql += " or e.StereoType.id = " + subStereoType.Id;
						}
					}
				}
			}

			var modelFilter = "HierarchicalOwnerId Like :hierarchicalOwnerIdPattern";
			if (elementContext is Organization)
			{
				// Same nested-context exclusion as the SQL update, written with the HQL alias e
				// and the Owner.Id path.
				var orgFilter = string.Format(
					"not exists (select 1 from IElement context where context.EntityTypeName in ('Project', 'Organization')  \t\t and context.Owner.Id = {0} and e.HierarchicalOwnerId Like context.HierarchicalOwnerId + '%')",
					elementContext.Id);
				modelFilter = string.Format(@"({0}) and ({1})", modelFilter, orgFilter);
			}


			// When every deleted stereotype was ignored the condition is empty and no query runs.
			if (!string.IsNullOrEmpty(hql))
			{
				var hqlQuery = string.Format("from IElement e where {0} And ({1})", modelFilter, hql);
				var elements = hSession.CreateQuery(hqlQuery)
					.SetString("hierarchicalOwnerIdPattern", elementContext.HierarchicalOwnerId + "%")
					.List<IElement>();
				// Each element's state is recomputed from its stereotype chain, which may now find
				// an ancestor's machine, or null if none remains. Unlike the add path, existing
				// states are replaced, and an ambiguous assignment throws.
				foreach (var element in elements)
				{
					element.CurrentState = element.GetInitialState(session, elementContext);
				}
			}
		}

		/// <summary>
		/// Lazily yields sub-stereotypes in the context that have no machine, plus their
		/// machine-less descendants. Descent stops at a sub-stereotype with its own machine,
		/// because its subtree is governed by that machine. The null check only throws on first
		/// enumeration.
		/// </summary>
		private static IEnumerable<IStereoType> CollectSubStereoTypesWithoutStateMachine(IStereoType stereoType, RiaSession session, IElement elementContext)
		{
			if (stereoType == null)
			{
				throw new ArgumentNullException("stereoType");
			}

			foreach (var subStereoTypeWithoutSM in stereoType.GetSubStereoTypesForContext(session, elementContext))
			{
				if (GetStateMachine(session, subStereoTypeWithoutSM, elementContext) == null)
				{
					yield return subStereoTypeWithoutSM;

					foreach (var subSubStereoType in CollectSubStereoTypesWithoutStateMachine(subStereoTypeWithoutSM, session, elementContext))
					{
						yield return subSubStereoType;
					}
				}
			}
		}
	}
}
