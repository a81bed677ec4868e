using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
   /// <summary>
   /// The modelserice to query the accumulated plannedWorkload of a Requirement or a UseCase.
   ///</summary>
   public class AccumulatedPlannedWorkloadService : IModelService
   {
      /// <summary>
      /// Query the sum of the plannedWorkload of the containedRequirements, s plannedWorkload.
      /// </summary>
      /// <param name="session"></param>
      /// <param name="contextEntity"></param>
      /// <param name="inputViewDatas">Expect Requirements or RequirementRevisions.</param>
      /// <param name="filter"></param>
      ///<returns>AccumulatedPlannedWorkloadViewData</returns>
      /// <exception cref="ArgumentException"></exception>
      public ViewData QueryWorkloadForRequirement(RiaSession session, object contextEntity,
         IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
      {
         AccumulatedPlannedWorkloadViewData result = new AccumulatedPlannedWorkloadViewData();
         // One list is shared by every input and every recursion level, so a requirement reachable
         // from several inputs or parents is counted only once, by whichever path reaches it
         // first.
         var visitedReqs = new List<long>();
         // Context is Requirement or the inputs are Requirements
         if (contextEntity is Requirement || inputViewDatas.FirstOrDefault()?.EntityId.EntityTypeId.ToString() == typeof(Requirement).ToString())
         {
            // Select is lazy, so each entity is queried only as Sum enumerates it, and the visited
            // list fills in input order.
            var reqs = inputViewDatas.Select(view => EntityService.QueryEntity<Requirement>(session, view.EntityId));
            // A non-fixed parent contributes only its children's total, so adding one parent's
            // workload is not double-counting the children already summed.
            result.AccumulatedPlannedWorkload = reqs.Sum(containedRshp =>
               CalculateAccumulatedPlannedWorkload(containedRshp, visitedReqs));
         }
         // Context is RequirementRevision
         else if (contextEntity is RequirementRevision)
         {
            var reqs = inputViewDatas.Select(view => EntityService.QueryEntity<RequirementRevision>(session, view.EntityId));
            result.AccumulatedPlannedWorkload = reqs.Sum(containedRshp =>
               CalculateAccumulatedPlannedWorkloadRevision(containedRshp, visitedReqs));
         }
         else
         {
            throw new ArgumentException("contextEntity must be Requirement or RequirementRevision", nameof(contextEntity));
         }

         return result;
      }

      /// <summary>
      /// Query the sum of the plannedWorkload of DerivedRequirements of the UseCase.
      /// </summary>
      /// <param name="session"></param>
      /// <param name="contextEntity"></param>
      /// <param name="inputViewDatas"></param>
      /// <param name="filter"></param>
      /// <returns>AccumulatedPlannedWorkloadViewData</returns>
      /// <exception cref="ArgumentException"></exception>
      public ViewData QueryWorkloadForUseCase(RiaSession session, object contextEntity,
         IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
      {
         AccumulatedPlannedWorkloadViewData result = new AccumulatedPlannedWorkloadViewData();
         var visitedReqs = new List<long>();
         if (contextEntity is IUseCase useCase)
         {
            // The derived requirements are summed with the same once-only rule, so one that is
            // contained in another derived requirement is not added twice.
            var reqs = useCase.GetUseCaseDerivedReqRshp(session).Select(derivedReq => derivedReq.Requirement);
            result.AccumulatedPlannedWorkload = reqs.Sum(containedRshp =>
               CalculateAccumulatedPlannedWorkload(containedRshp, visitedReqs));
         }
         else if (contextEntity is IUseCaseRevision useCaseRev)
         {
            var reqs = useCaseRev.GetUseCaseDerivedReqRshp(session).Select(derivedReq => derivedReq.Requirement);
            result.AccumulatedPlannedWorkload = reqs.Sum(containedRshp =>
               CalculateAccumulatedPlannedWorkloadRevision(containedRshp, visitedReqs));
         }
         else
         {
            throw new ArgumentException("contextEntity must be IUseCase or IUseCaseRevision", nameof(contextEntity));
         }

         return result;
      }

      /// <summary>
      /// Executes the given operation.
      /// </summary>
      /// <param name="operationId">Id of the operation the service should execute.</param>
      /// <param name="session">The RiaSession.</param>
      /// <param name="contextEntity">The contextEntity.</param>
      /// <param name="inputViewDatas">The input ViewDatas.</param>
      /// <param name="filter">The group by filter.</param>
      /// <returns>ViewData representing the QueryResult and AccumulatedWorkload.</returns>
      /// <exception cref="Exception">Throws Exception if the operationId is unknown.</exception>
      public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
         IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
      {
         ViewData result = null;
         // Operation ids are compared exactly and case-sensitively, so callers must pass these
         // exact names.
         if (operationId == "QueryWorkloadForRequirement")
         {
            result = this.QueryWorkloadForRequirement(session, contextEntity, inputViewDatas, filter);
         }
         else if (operationId == "QueryWorkloadForUseCase")
         {
            result = this.QueryWorkloadForUseCase(session, contextEntity, inputViewDatas, filter);
         }
         else
         {
            throw new Exception(string.Format("Unknown operation id: {0}", operationId));
         }

         return result;
      }

      /// <summary>
      /// Calculates the sum of the plannedWorkload.
      /// </summary>
      /// <param name="requirement"></param>
      /// <param name="visitedReqs">keep track of required Requirements that should only be counted once.</param>
      /// <returns>Accumulated plannedWorkload</returns>
      public static long CalculateAccumulatedPlannedWorkload(Requirement requirement, List<long> visitedReqs)
      {
         // Null, deleted and already-visited requirements contribute 0. A requirement skipped for
         // being visited has already added its share elsewhere.
         if (requirement == null || requirement.IsEntityDeleted || visitedReqs.Contains(requirement.Id)) return 0L;

         // The id is recorded before recursing, so a containment cycle stops at the second visit
         // instead of recursing without end.
         visitedReqs.Add(requirement.Id);
         // A fixed requirement or a leaf returns its own PlannedWorkload, and its children are not
         // visited or marked. Otherwise its own value is ignored and only the children count. For
         // example, a parent with 5 and children with 3 and 4 yields 7.
         if (requirement.IsFixed || requirement.ChildContainsReqRships.Count == 0) return requirement.PlannedWorkload;
         long childrenPlannedWorkload = 0L;
         foreach (ContainsReqRship containedRshp in requirement.ChildContainsReqRships)
         {
            // Deleted relationships and deleted targets are skipped without being marked as
            // visited, so the same requirement can still be counted through another live
            // relationship.
            if (!containedRshp.IsEntityDeleted && containedRshp.TargetRequirement != null &&
                !containedRshp.TargetRequirement.IsEntityDeleted)
            {
               childrenPlannedWorkload +=
                  CalculateAccumulatedPlannedWorkload(containedRshp.TargetRequirement, visitedReqs);
            }
         }

         return childrenPlannedWorkload;
      }

      /// <summary>
      /// Calculates the sum of the plannedWorkload.
      /// </summary>
      /// <param name="requirementRev"></param>
      /// <param name="visitedReqs">keep track of required Requirements that should only be counted once.</param>
      /// <returns>Accumulated plannedWorkload</returns>
      public static long CalculateAccumulatedPlannedWorkloadRevision(RequirementRevision requirementRev,
         List<long> visitedReqs)
      {
         // Revisions are tracked by their own Id in the same kind of list, and each query fills
         // the list with only one kind of entity.
         if (requirementRev == null || visitedReqs.Contains(requirementRev.Id)) return 0L;

         visitedReqs.Add(requirementRev.Id);
         // The same fixed-or-leaf rule applies as for current requirements. A fixed revision
         // reports its own workload and its contained revisions are not counted.
         if (requirementRev.IsFixed || requirementRev.ChildContainsReqRships.Count == 0)
            return requirementRev.PlannedWorkload;
         long childrenPlannedWorkload = 0L;
         foreach (ContainsReqRshipRevision containedRshp in requirementRev.ChildContainsReqRships)
         {
            // Null targets are absorbed by the null check in the recursive call.
            childrenPlannedWorkload +=
               CalculateAccumulatedPlannedWorkloadRevision(containedRshp.TargetRequirement, visitedReqs);
         }

         return childrenPlannedWorkload;
      }
   }
}
