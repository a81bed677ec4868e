/*
 * Compares two lists of available state machines, one labelled as built by SQL logic and one by
 * view-data logic, and logs each difference it finds at debug level; nothing is thrown or
 * returned. The entry point creates an error list and walks down from machines to their stereotype
 * behaviours, then to states, then to each state's outgoing transitions. Every level appends
 * messages to that same list. At each level, entries are paired across the two sides by
 * EntityId.Id and then compared field by field. The list is logged only after the whole walk, so
 * messages appear in walk order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.StateMachines
{
	internal class AvailableStateMachinesValidationService
	{
		/// <summary>
		/// All output goes through this logger's Debug level, so it shows only when debug logging
		/// is enabled for this logger.
		/// </summary>
		private static readonly ILog _logger = LogManager.GetLogger(typeof (AvailableStateMachinesValidationService));

		/// <summary>
		/// Both lists, and every nested collection, EntityId and StereoType they reach, must be
		/// non-null, because each level reads them without a check. The first list drives the
		/// pairing, so field mismatches are reported under the names and IDs of its entries.
		/// </summary>
		internal static void ValidateAndLogErrors(List<AvailableStateMachineViewData> sqlLogicStateMachines, List<AvailableStateMachineViewData> viewDataLogicStateMachines)
		{
			// One list collects messages from every level, so a single log block covers the whole
			// comparison.
			IList<string> errors = new List<string>();
			ValidateStateMachines(sqlLogicStateMachines, viewDataLogicStateMachines, errors);
			AppendValidationErrors(errors);
		}

		/// <summary>
		/// The nested validators receive the SQL machine plus the view-data machine's behaviour and
		/// state collections, so the same two-sided scheme repeats at each level.
		/// </summary>
		private static void ValidateStateMachines(List<AvailableStateMachineViewData> sqlLogicStateMachines, List<AvailableStateMachineViewData> viewDataLogicStateMachines, IList<string> errors)
		{
			// The two set-difference scans below run only when the counts differ. With equal
			// counts, an entry present only in the view-data list is not reported by this method,
			// while a SQL entry without a partner is still caught by the pairing loop below.
			if (sqlLogicStateMachines.Count != viewDataLogicStateMachines.Count)
			{
				// Each scan nests All inside Where, so its cost is the product of the two list
				// sizes. Example: SQL IDs {1,2,3} against view-data IDs {1,2} give nothing here.
				// The next scan reports ID 3, and the pairing loop then reports ID 3 again as
				// unmatched, so one entry produces two messages.
				foreach (var sqlStateMachineNotInViewData in viewDataLogicStateMachines.Where(s => sqlLogicStateMachines.All(i => i.EntityId.Id != s.EntityId.Id)))
				{
					errors.Add(" missing state machine (sql): " + sqlStateMachineNotInViewData.Name);
				}

				foreach (var viewDataStateMachineNotInSql in sqlLogicStateMachines.Where(s => viewDataLogicStateMachines.All(i => i.EntityId.Id != s.EntityId.Id)))
				{
					errors.Add(" missing state machine (view data) : " + viewDataStateMachineNotInSql.Name);
				}
			}

			foreach (var sqlStateMachine in sqlLogicStateMachines)
			{
				// If the view data holds several entries with the same Id, only the first is
				// compared.
				var viewDaStateMachine = viewDataLogicStateMachines.FirstOrDefault(sm => sm.EntityId.Id == sqlStateMachine.EntityId.Id);
				if (viewDaStateMachine == null)
				{
					errors.Add(" no matching state machine found (view data) : " + sqlStateMachine.Name);
					// Skipping keeps the field checks below from dereferencing the null partner.
					continue;
				}

				// Pairing already matched on EntityId.Id, so this check reports only what the
				// EntityId type's != operator sees beyond that Id. The same holds for every
				// EntityId check at the lower levels.
				if (sqlStateMachine.EntityId != viewDaStateMachine.EntityId)
				{
					errors.Add(" state machine EntityId differs : " + sqlStateMachine.Name + " (" + sqlStateMachine.EntityId.Id + ")");
				}

				if (sqlStateMachine.OwnerEntityId != viewDaStateMachine.OwnerEntityId)
				{
					errors.Add(" state machine OwnerEntityId differs : " + sqlStateMachine.Name + " (" + sqlStateMachine.EntityId.Id + ")");
				}

				if (sqlStateMachine.Name != viewDaStateMachine.Name)
				{
					errors.Add(" state machine Name differs : " + sqlStateMachine.Name + " (" + sqlStateMachine.EntityId.Id + ")");
				}

				// Behaviours are checked before states, which fixes their order in the log.
				ValidateStereoTypeBehaviors(sqlStateMachine, viewDaStateMachine.StereoTypeBehaviours.Items, errors);
				ValidateStates(sqlStateMachine, viewDaStateMachine.States.Items, errors);
			}
		}

		/// <summary>
		/// Applies the machine-level pairing and field comparison to one machine's stereotype
		/// behaviours. Messages name the behaviour's stereotype and its machine.
		/// </summary>
		private static void ValidateStereoTypeBehaviors(AvailableStateMachineViewData sqlStateMachine, IList<StereoTypeBehaviourViewData> viewDataStereoTypeBehaviors, IList<string> errors)
		{
			var sqlStereoTypeBehaviors = sqlStateMachine.StereoTypeBehaviours.Items;
			if (sqlStereoTypeBehaviors.Count != viewDataStereoTypeBehaviors.Count)
			{
				foreach (var sqlStereoTypeBehaviorNotInViewData in viewDataStereoTypeBehaviors.Where(s => sqlStereoTypeBehaviors.All(i => i.EntityId.Id != s.EntityId.Id)))
				{
					errors.Add(" missing state machine stereo type behavior (sql): " + sqlStereoTypeBehaviorNotInViewData.StereoType.Name + " (sm: " + sqlStateMachine.Name + ")");
				}

				foreach (var viewDataStereoTypeBehaviorNotInSql in sqlStereoTypeBehaviors.Where(s => viewDataStereoTypeBehaviors.All(i => i.EntityId.Id != s.EntityId.Id)))
				{
					errors.Add(" missing state machine stereo type behavior (view data) " + viewDataStereoTypeBehaviorNotInSql.StereoType.Name + " (sm: " + sqlStateMachine.Name + ")");
				}
			}

			foreach (var sqlStereoTypeBehavior in sqlStereoTypeBehaviors)
			{
				StereoTypeBehaviourViewData viewDataStereoTypeBehavior = viewDataStereoTypeBehaviors.FirstOrDefault(sb => sb.EntityId.Id == sqlStereoTypeBehavior.EntityId.Id);
				if (viewDataStereoTypeBehavior == null)
				{
					errors.Add(" no matching stereo type behaviour (sql) : " + sqlStereoTypeBehavior.StereoType.Name + " (sm: " + sqlStateMachine.Name + ")");
					continue;
				}

				if (sqlStereoTypeBehavior.EntityId != viewDataStereoTypeBehavior.EntityId)
				{
					errors.Add(" stereo type behaviour EntityId differs : " + sqlStereoTypeBehavior.StereoType.Name + " (sm: " + sqlStateMachine.Name + ")");
				}

				if (sqlStereoTypeBehavior.OwnerEntityId != viewDataStereoTypeBehavior.OwnerEntityId)
				{
					errors.Add(" stereo type behaviour OwnerEntityId differs : " + sqlStereoTypeBehavior.StereoType.Name + " (sm: " + sqlStateMachine.Name + ")");
				}

				// From here on, the checks compare the StereoType object each behaviour carries:
				// its identity, owner, name and hierarchical parent id.
				if (sqlStereoTypeBehavior.StereoType.EntityId != viewDataStereoTypeBehavior.StereoType.EntityId)
				{
					errors.Add(" stereo type behaviour EntityId differs : " + sqlStereoTypeBehavior.StereoType.Name + " (sm: " + sqlStateMachine.Name + ")");
				}

				if (sqlStereoTypeBehavior.StereoType.OwnerEntityId != viewDataStereoTypeBehavior.StereoType.OwnerEntityId)
				{
					errors.Add(" stereo type behaviour OwnerEntityId differs : " + sqlStereoTypeBehavior.StereoType.Name + " (sm: " + sqlStateMachine.Name + ")");
				}

				if (sqlStereoTypeBehavior.StereoType.Name != viewDataStereoTypeBehavior.StereoType.Name)
				{
					errors.Add(" stereo type behaviour Name differs : " + sqlStereoTypeBehavior.StereoType.Name + " (sm: " + sqlStateMachine.Name + ")");
				}

				if (sqlStereoTypeBehavior.StereoType.HierarchicalSuperStereotypeId !=  viewDataStereoTypeBehavior.StereoType.HierarchicalSuperStereotypeId)
				{
					errors.Add(" stereo type behaviour HierarchicalSuperStereotypeId differs : " + sqlStereoTypeBehavior.StereoType.Name + " (sm: " + sqlStateMachine.Name + ")");
				}
			}
		}

		/// <summary>
		/// Pairs one machine's states by EntityId.Id, compares their fields and icons, then
		/// descends into each paired state's outgoing transitions. A state without a partner is
		/// skipped, so its transitions are never examined.
		/// </summary>
		private static void ValidateStates(AvailableStateMachineViewData sqlStateMachine, List<StateViewData> viewDataStates, IList<string> errors)
		{
			var sqlStateMachineStates = sqlStateMachine.States.Items;
			if (sqlStateMachineStates.Count != viewDataStates.Count)
			{
				foreach (var sqlStateNotInViewData in viewDataStates.Where(s => sqlStateMachineStates.All(i => i.EntityId.Id != s.EntityId.Id)))
				{
					errors.Add(" missing state machine state (sql): " + sqlStateNotInViewData.Name + " (sm: " + sqlStateMachine.Name + ")");
				}

				foreach (var viewDataStateNotInSql in sqlStateMachineStates.Where(s => viewDataStates.All(i => i.EntityId.Id != s.EntityId.Id)))
				{
					errors.Add(" missing state machine state (view data) " + viewDataStateNotInSql.Name + " (sm: " + sqlStateMachine.Name + ")");
				}
			}

			foreach (var sqlState in sqlStateMachineStates)
			{
				var viewDataState = viewDataStates.FirstOrDefault(s => s.EntityId.Id == sqlState.EntityId.Id);
				if (viewDataState == null)
				{
					errors.Add(" no matching state (view data) : " + sqlState.Name + " (sm: " + sqlStateMachine.Name + ")");
					continue;
				}

				if (sqlState.EntityId != viewDataState.EntityId)
				{
					errors.Add(" state EntityId differs : " + sqlState.Name + " (sm: " + sqlStateMachine.Name + ")");
				}

				if (sqlState.OwnerEntityId != viewDataState.OwnerEntityId)
				{
					errors.Add(" state OwnerEntityId differs : " + sqlState.Name + " (sm: " + sqlStateMachine.Name + ")");
				}

				if (sqlState.Name != viewDataState.Name)
				{
					errors.Add(" state Name differs : " + sqlState.Name + " (sm: " + sqlStateMachine.Name + ")");
				}

				if (sqlState.Position != viewDataState.Position)
				{
					errors.Add(" state Position differs : " + sqlState.Name + " (sm: " + sqlStateMachine.Name + ")");
				}

				if (sqlState.DefaultEventTypeId != viewDataState.DefaultEventTypeId)
				{
					errors.Add(" state DefaultEventTypeId differs : " + sqlState.Name + " (sm: " + sqlStateMachine.Name + ")");
				}

				if (sqlState.StateMachineId != viewDataState.StateMachineId)
				{
					errors.Add(" state StateMachineId differs : " + sqlState.Name + " (sm: " + sqlStateMachine.Name + ")");
				}


				// Icons are byte arrays, and != on arrays compares references, so the helper at
				// the end of the class compares their contents instead.
				if (!CompareByteArrays(sqlState.Icon, viewDataState.Icon))
				{
					errors.Add(" state Icon differs : " + sqlState.Name + " (sm: " + sqlStateMachine.Name + ")");
				}

				// The SQL state is passed whole, while the view-data side contributes only its
				// transition list.
				ValidateTransitions(sqlStateMachine, sqlState, viewDataState.OutgoingTransitions.Items, errors);
			}
		}

		/// <summary>
		/// Transitions carry no name in these messages. Each is identified by its EntityId.Id and
		/// located as machine.state, so a transition with Id 7 in state S of machine M ends with "
		/// (sm: M.S)".
		/// </summary>
		private static void ValidateTransitions(AvailableStateMachineViewData sqlStateMachine, StateViewData sqlState, List<TransitionTypeViewData> viewDataTransitions, IList<string> errors)
		{
			var sqlTransitions = sqlState.OutgoingTransitions.Items;
			if (sqlTransitions.Count != viewDataTransitions.Count)
			{
				foreach (var sqlTransitionNotInViewData in viewDataTransitions.Where(s => sqlTransitions.All(i => i.EntityId.Id != s.EntityId.Id)))
				{
					errors.Add(" missing state machine transition (sql): " + sqlTransitionNotInViewData.EntityId.Id + " (sm: " + sqlStateMachine.Name + "." + sqlState.Name + ")");
				}

				foreach (var viewDataTransitionNotInSql in sqlTransitions.Where(s => viewDataTransitions.All(i => i.EntityId.Id != s.EntityId.Id)))
				{
					errors.Add(" missing state machine transition (view data): " + viewDataTransitionNotInSql.EntityId.Id + " (sm: " + sqlStateMachine.Name + "." + sqlState.Name + ")");
				}
			}

			foreach (var sqlTransition in sqlTransitions)
			{
				var viewDataTransition = viewDataTransitions.FirstOrDefault(s => s.EntityId.Id == sqlTransition.EntityId.Id);
				if (viewDataTransition == null)
				{
					errors.Add(" no matching transition (view data): " + sqlTransition.EntityId.Id + " (sm: " + sqlStateMachine.Name + "." + sqlState.Name + ")");
					continue;
				}

				if (sqlTransition.EntityId != viewDataTransition.EntityId)
				{
					errors.Add(" transition EntityId differs : " + sqlTransition.EntityId.Id + " (sm: " + sqlStateMachine.Name + "." + sqlState.Name + ")");
				}

				if (sqlTransition.OwnerEntityId != viewDataTransition.OwnerEntityId)
				{
					errors.Add(" transition OwnerEntityId differs : " + sqlTransition.EntityId.Id + " (sm: " + sqlStateMachine.Name + "." + sqlState.Name + ")");
				}

				if (sqlTransition.EventTypeName != viewDataTransition.EventTypeName)
				{
					errors.Add(" transition EventTypeName differs : " + sqlTransition.EntityId.Id + " (sm: " + sqlStateMachine.Name + "." + sqlState.Name + ")");
				}

				if (sqlTransition.EventTypeId != viewDataTransition.EventTypeId)
				{
					errors.Add(" transition EventTypeId differs : " + sqlTransition.EntityId.Id + " (sm: " + sqlStateMachine.Name + "." + sqlState.Name + ")");
				}

				if (!CompareByteArrays(sqlTransition.TargetStateIcon, viewDataTransition.TargetStateIcon))
				{
					errors.Add(" transition TargetStateIcon differs : " + sqlTransition.EntityId.Id + " (sm: " + sqlStateMachine.Name + "." + sqlState.Name + ")");
				}

				if (sqlTransition.TargetStateName != viewDataTransition.TargetStateName)
				{
					errors.Add(" transition TargetStateName differs : " + sqlTransition.EntityId.Id + " (sm: " + sqlStateMachine.Name + "." + sqlState.Name + ")");
				}

				if (sqlTransition.TargetStateId != viewDataTransition.TargetStateId)
				{
					errors.Add(" transition TargetStateId differs : " + sqlTransition.EntityId.Id + " (sm: " + sqlStateMachine.Name + "." + sqlState.Name + ")");
				}

				if (sqlTransition.TargetStatePosition != viewDataTransition.TargetStatePosition)
				{
					errors.Add(" transition TargetStatePosition differs : " + sqlTransition.EntityId.Id + " (sm: " + sqlStateMachine.Name + "." + sqlState.Name + ")");
				}

				if (sqlTransition.StateMachineId != viewDataTransition.StateMachineId)
				{
					errors.Add(" transition StateMachineId differs : " + sqlTransition.EntityId.Id + " (sm: " + sqlStateMachine.Name + "." + sqlState.Name + ")");
				}
			}
		}

		/// <summary>
		/// Writes a header line followed by one Debug entry per collected message, in the order the
		/// messages were added.
		/// </summary>
		private static void AppendValidationErrors(IList<string> errors)
		{
			// No differences means no output at all, not even the header.
			if (errors.Count == 0)
			{
				return;
			}

			_logger.Debug("Project available state machines initialization failed. Errors:");
			foreach (var error in errors)
			{
				_logger.Debug(error);
			}
		}

		/// <summary>
		/// Compares two possibly null byte arrays by content. Two nulls count as equal, and exactly
		/// one null counts as different.
		/// </summary>
		private static bool CompareByteArrays(byte[] context, byte[] arrayToCompare)
		{
			if (null == context && null == arrayToCompare)
			{
				return true;
			}

			//some are null, some not
			if (null == context || null == arrayToCompare)
			{
				return false;
			}

			// The structural comparer checks length and then each element, so {1,2} equals a
			// separate {1,2}. An empty array still differs from null because the check above
			// returns first.
			return StructuralComparisons.StructuralEqualityComparer.Equals(context, arrayToCompare); 
		}
	}
}
