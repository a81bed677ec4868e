/*
 * After an import, renumbers the state positions of existing state machines whose states were
 * inserted or updated, so their positions become 1 to n with no zeros or repeats.
 * CanExecutePostSystemMergeOperation decides from the import type and configuration flags whether
 * the step runs. ExecutePostSystemMergeOperation collects the affected machines, leaving out
 * machines that were themselves inserted by the import, and hands each one to
 * VerifyStatePositions, which changes the Position values in place.
 */
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.PostImportServices
{
    public class StatePositionPostImportUpdateService : PostImportServiceBase
    {
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            // BaselineUpdate never runs this step, BaselineMerge runs only when the variant is in
            // the project, SystemCopy runs only when it is not a copy operation, and every other
            // import type runs it.
            switch (importContextBase.Configuration.ImportType)
            {
                case ImportType.BaselineUpdate:
                    return false;
                case ImportType.BaselineMerge:
                    if (importContextBase.Configuration.IsVariantInProject)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                case ImportType.SystemCopy:
                    if (importContextBase.Configuration.IsCopyOperation)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                default:
                    return true;
            }
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            var insertedStateMachines = GetEntities<IStateMachine>(session, insertedEntities);
            var machinesWithModifiedStates = GetMachinesWithModifiedStates(session, updatedEntities, insertedEntities, insertedStateMachines);
            foreach (var machine in machinesWithModifiedStates)
            {
                VerifyStatePositions(machine);
            }
        }

        private void VerifyStatePositions(IStateMachine modifiedStateMachine)
        {
            var states = modifiedStateMachine.States.OfType<IState>().ToList();

            //check whether there is anything wrong
            if (!states.Any() ||
                states.All(s => s.Position == 0))
            {
                //nothing to do...
                return;
            }

            // Reaching here means at least one state has a non-zero position, so any zero here
            // marks a mix of numbered and unnumbered states that must be renumbered.
            bool hasPositionZero = states.Any(s => s.Position == 0);

            // Zero positions are left out of the duplicate check because they are already covered
            // by hasPositionZero; positions 1, 2, 2 count as duplicated.
            bool hasDuplicatedPositions = states.Where(s => s.Position != 0).GroupBy(s => s.Position).Any(p => p.Count() > 1);

            if (!hasPositionZero && !hasDuplicatedPositions)
            {
                //everything ok...
                return;
            }

            int position = 1;
            // Zeros sort first and ties are broken by name: A=2, B=0, C=2 is ordered B, A, C and
            // gets 1, 2, 3.
            foreach (var state in states.OrderBy(s => s.Position).ThenBy(s => s.Name).ToList())
            {
                state.Position = position;
                position++;
            }
        }

        private IList<IStateMachine> GetMachinesWithModifiedStates(RiaSession session, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> insertedEntities, IList<IStateMachine> insertedStateMachines)
        {
            var result = new List<IStateMachine>();
            var insertedStates = GetEntities<IState>(session, insertedEntities);
            var updatedStates = GetEntities<IState>(session, updatedEntities);
            // The union of inserted and updated states is mapped to their machines, and Distinct
            // makes sure a machine with several changed states is renumbered only once.
            foreach (var machine in insertedStates.Union(updatedStates).Select(p => p.StateMachine).Distinct())
            {
                // Machines inserted in the same import are skipped.
                if (!insertedStateMachines.Contains(machine))
                {
                    result.Add(machine);
                }
            }

            return result;
        }
    }
}
