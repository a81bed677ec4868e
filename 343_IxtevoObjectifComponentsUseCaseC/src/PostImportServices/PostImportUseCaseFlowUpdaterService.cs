/*
 * After an import merge, repairs the ordering of use case flows: it gathers the flows touched by
 * updated entities, then re-sorts the positions of their steps and alternative flows and renumbers
 * the steps. Steps and alternative flows of one flow share a single position space, so
 * StepPosition and FlowPosition values are adjusted together. For each flow the order is fixed:
 * resolve duplicate positions, drop resume steps that lie before the start step, place alternative
 * flows right after their start step, close gaps, then derive StepNumber from the final positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseServices.PostImportServices
{
	public class PostImportUseCaseFlowUpdaterService : PostImportServiceBase
	{
		/// <summary>
		/// Returns false for a migrate merge and when the merge creates a variant; every other
		/// merge context runs the repair.
		/// </summary>
		public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
		{
			if (IsMigrateMerge(importContextBase))
			{
				return false;
			}

			return importContextBase.Configuration.MergeContext != VariantMergeContext.CreateVariant;
		}

		public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
		{
			UpdatePositions(session, updatedEntities, insertedEntities);
		}

		/// <summary>
		/// Only updatedEntities are scanned to pick flows, with each flow and use case kept once by
		/// Id; insertedEntities are only passed on for ordering duplicates.
		/// </summary>
		private void UpdatePositions(RiaSession session, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> insertedEntities)
		{
			List<UseCaseFlow> updatedUseCaseFlows = new List<UseCaseFlow>();
			List<IUseCase> usecases = new List<IUseCase>();
			foreach (EntityId entityId in updatedEntities)
			{
				if (entityId.EntityTypeId == typeof(UseCaseFlow).FullName)
				{
					UseCaseFlow flow = session.QueryEntity<UseCaseFlow>(entityId);
					if (flow != null)
					{
						// An updated flow nested in another flow queues its parent flow, while one
						// owned directly by a use case queues that use case so its basic flow can
						// be reset.
						if (flow.Owner is UseCaseFlow && updatedUseCaseFlows.All(cur => cur.Id != flow.Owner.Id))
						{
							updatedUseCaseFlows.Add((UseCaseFlow)flow.Owner);
						}
						else if (flow.Owner is IUseCase && usecases.All(cur => cur.Id != flow.Owner.Id))
						{
							usecases.Add((IUseCase)flow.Owner);
						}

						if (updatedUseCaseFlows.All(cur => cur.Id != flow.Id))
						{
							updatedUseCaseFlows.Add(flow);
						}
					}
				}
				else if (entityId.EntityTypeId == typeof(UseCaseFlowStep).FullName)
				{
					UseCaseFlowStep step = session.QueryEntity<UseCaseFlowStep>(entityId);
					if (step != null && step.Owner is UseCaseFlow && updatedUseCaseFlows.All(cur => cur.Id != step.Owner.Id))
					{
						updatedUseCaseFlows.Add((UseCaseFlow)step.Owner);
					}
				}
			}

			foreach (IUseCase uc in usecases)
			{
				if (uc.BasicUseCaseFlow != null)
				{
					// The basic flow of a use case is pinned to position 0.
					uc.BasicUseCaseFlow.FlowPosition = 0;
				}
			}

			foreach (UseCaseFlow useCaseFlow in updatedUseCaseFlows)
			{
				FixFlowAndStepPositions(session, useCaseFlow, updatedEntities, insertedEntities);
				FixStepNumbers(useCaseFlow);
			}
		}

		private void FixStepNumbers(UseCaseFlow flow)
		{
			// A null flow or one without steps is left untouched.
			if (flow == null || flow.UseCaseFlowSteps.Count == 0)
			{
				return;
			}

			long number = 1;
			// Numbers follow position order, starting at 1: steps at positions 0, 2 and 5 get
			// numbers 1, 2 and 3.
			foreach (UseCaseFlowStep step in flow.UseCaseFlowSteps.OrderBy(cur => cur.StepPosition))
			{
				step.StepNumber = number;
				number++;
			}
		}

		private void FixFlowAndStepPositions(RiaSession session, UseCaseFlow flow, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> insertedEntities)
		{
			ResolveDuplicates(session, flow, updatedEntities, insertedEntities);
			FixStartStepResumeStepOrder(flow);
			FixStartStepToFlowOrder(flow);
			ClosePositionGaps(flow);
		}

		private void FixStartStepToFlowOrder(UseCaseFlow flow)
		{
			// An alternative flow without a start step is moved to the front: every step and flow
			// at position 0 or above shifts up by one, and the vacated slot 0 is then taken.
			foreach (UseCaseFlow found in flow.AlternativeUseCaseFlows.Where(cur => cur.StartStep == null))
			{
				int targetPos = 0;

				foreach (UseCaseFlowStep step in flow.UseCaseFlowSteps.Where(cur => cur.StepPosition >= targetPos))
				{
					step.StepPosition++;
				}

				foreach (UseCaseFlow altFlow in flow.AlternativeUseCaseFlows.Where(cur => cur.FlowPosition >= targetPos))
				{
					altFlow.FlowPosition++;
				}
				found.FlowPosition = targetPos;
			}

			// A flow whose start step sits at 2 but whose own position is 5 gets target 3; items
			// at 3 and above shift up, the flow takes 3, and the leftover gap is closed later.
			foreach (UseCaseFlow found in flow.AlternativeUseCaseFlows.Where(cur => cur.StartStep != null && cur.StartStep.StepPosition != cur.FlowPosition - 1))
			{
				long targetPos = found.StartStep.StepPosition + 1;

				foreach (UseCaseFlowStep step in flow.UseCaseFlowSteps.Where(cur => cur.StepPosition >= targetPos))
				{
					step.StepPosition++;
				}

				foreach (UseCaseFlow curFlow in flow.AlternativeUseCaseFlows.Where(cur => cur.FlowPosition >= targetPos))
				{
					curFlow.FlowPosition++;
				}
				found.FlowPosition = targetPos;
			}
		}


		private static void ClosePositionGaps(UseCaseFlow flow)
		{
			List<IElement> orderedSteps = new List<IElement>(flow.UseCaseFlowSteps);
			orderedSteps.AddRange(flow.AlternativeUseCaseFlows);
			// The sort is stable, so a step and a flow with equal positions keep steps first; the
			// loop then assigns 0..n-1, turning positions 0, 3, 3, 7 into 0, 1, 2, 3.
			List<IElement> fixedSteps = orderedSteps.OrderBy(cur => cur is UseCaseFlow ? ((UseCaseFlow)cur).FlowPosition : cur is UseCaseFlowStep ? ((UseCaseFlowStep)cur).StepPosition : -1).ToList();
			for (int i = 0; i < fixedSteps.Count; i++)
			{
				IElement cur = fixedSteps[i];
				UseCaseFlow curAsFlow = cur as UseCaseFlow;
				if (curAsFlow != null)
				{
					curAsFlow.FlowPosition = i;
					continue;
				}

				UseCaseFlowStep curAsStep = cur as UseCaseFlowStep;
				if (curAsStep != null)
				{
					curAsStep.StepPosition = i;
				}
			}
		}

		private void ResolveDuplicates(RiaSession session, UseCaseFlow flow, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> insertedEntities)
		{
			// Duplicates are handled from the highest position down, so shifting the items above
			// one duplicate never moves a lower duplicate that is still waiting.
			foreach (long duplicatePos in GetDuplicatePositions(flow).OrderByDescending(cur => cur).ToList())
			{
				List<IElement> toResolve = new List<IElement>(flow.UseCaseFlowSteps.Where(cur => cur.StepPosition == duplicatePos));
				toResolve.AddRange(flow.AlternativeUseCaseFlows.Where(cur => cur.FlowPosition == duplicatePos));

				// For k items sharing a position, everything strictly above is pushed up by k-1 to
				// make room; example: three items at 4 push later items up by 2, then take 4, 5
				// and 6.
				int smallestDiff = toResolve.Count - 1;
				foreach (UseCaseFlowStep curStep in flow.UseCaseFlowSteps.Where(cur => cur.StepPosition > duplicatePos))
				{
					curStep.StepPosition += smallestDiff;
				}
				foreach (UseCaseFlow curFlow in flow.AlternativeUseCaseFlows.Where(cur => cur.FlowPosition > duplicatePos))
				{
					curFlow.FlowPosition += smallestDiff;
				}

				// Place duplicates in an order depending on whether they has been inserted or updated. Untouched (X) entities come before inserted (I) and updated (U).
				List<IElement> fixedSteps = toResolve.OrderBy(duplCur =>
					{
						EntityId curId = session.GetEntityId(duplCur);
						return (updatedEntities.Any(uCur => uCur.EqualsIgnoreVersion(curId)) || insertedEntities.Any(uCur => uCur.EqualsIgnoreVersion(curId))) ? 1 : 0;
					}).ToList();
				// The first item in the sorted order keeps the duplicated position; the item at
				// index i moves up by i.
				for (int i = 1; i < fixedSteps.Count; i++)
				{
					UseCaseFlowStep curStep = fixedSteps[i] as UseCaseFlowStep;
					if (curStep != null)
					{
						curStep.StepPosition += i;
					}

					UseCaseFlow curFlow = fixedSteps[i] as UseCaseFlow;
					if (curFlow != null)
					{
						curFlow.FlowPosition += i;
					}
				}
			}
		}

		/// <summary>
		/// Gets all duplicated step positions
		/// </summary>
		private IEnumerable<long> GetDuplicatePositions(UseCaseFlow flow)
		{
			// Step positions and flow positions are pooled, so a step and a flow at the same value
			// count as a duplicate.
			return flow.UseCaseFlowSteps.Select(cur => cur.StepPosition)
				.Concat(flow.AlternativeUseCaseFlows.Select(cur => cur.FlowPosition))
				.GroupBy(cur => cur).Where(cur => cur.Count() > 1).Select(cur => cur.Key);
		}

		private void FixStartStepResumeStepOrder(UseCaseFlow flow)
		{
			// Nested alternative flows are handled first through recursion; a resume step placed
			// before the start step is cleared.
			foreach (UseCaseFlow curFlow in flow.AlternativeUseCaseFlows)
			{
				FixStartStepResumeStepOrder(curFlow);

				if (curFlow.StartStep != null && curFlow.ResumeStep != null && curFlow.StartStep.StepPosition > curFlow.ResumeStep.StepPosition)
				{
					curFlow.ResumeStep = null;
				}
			}
		}
	}
}
