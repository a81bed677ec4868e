/*
 * Repairs the ordering of enumeration property type values after an import has been merged into
 * the system. Execution is skipped for five import types. Otherwise, it collects the enum property
 * types that were inserted, plus those whose values were inserted or updated. For each of these,
 * it renumbers all values to 0..n-1 only when two of them share a non-zero position.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.PostImportServices
{
    public class EnumPropertyTypeValuePositionPostImportUpdateService : PostImportServiceBase
    {
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            var importType = importContextBase.Configuration.ImportType;

            // Every import type other than these five runs the position check.
            if (importType == ImportType.OpenProject || importType == ImportType.Copy || importType == ImportType.Paste || importType == ImportType.VariantImport || importType == ImportType.ComponentImport)
            {
                return false;
            }

            return true;
        }

        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase,
            IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            // Deleted entities play no part here, because removing a value leaves gaps but creates
            // no duplicate positions.
            CheckAndCorrectEnumValueTypeValuePositions(session, updatedEntities.ToList(), insertedEntities.ToList());
        }

        private void CheckAndCorrectEnumValueTypeValuePositions(RiaSession session, List<EntityId> updatedEntities,
            List<EntityId> insertedEntities)
        {
            var insertedStateMachines = GetEntities<IEnumPropertyType>(session, insertedEntities);
            // Inserted types are passed in so that a type is not collected a second time merely
            // because its own values came in with it.
            var modifiedStateMachines = GetEnumPropertyTypesWithModifiedValues(session, updatedEntities, insertedEntities, insertedStateMachines);

            // verify positions of all inserted state machines
            foreach (var stateMachine in insertedStateMachines)
            {
                VerifyEnumPropertyTypeValuePositions(stateMachine);
            }

            // verify positions of all state machines where values have been modified
            foreach (var stateMachine in modifiedStateMachines)
            {
                VerifyEnumPropertyTypeValuePositions(stateMachine);
            }
        }

        private void VerifyEnumPropertyTypeValuePositions(IEnumPropertyType modifiedStateMachine)
        {
            var allValues = modifiedStateMachine.Values.ToList();
            if (!allValues.Any())
            {
                return;
            }

            // Duplicates at position 0 are ignored, so values with positions 0, 0, 2 are left as
            // they are, while 0, 1, 1 triggers renumbering.
            if (!allValues.Where(s => s.Position != 0)
                .GroupBy(s => s.Position)
                .Any(p => p.Count() > 1))
            {
                return;
            }

            var val = 0;
            // Sorting by position then name makes the renumbering deterministic: values B@1, A@1,
            // C@0 become C=0, A=1, B=2.
            var sortedValues = allValues.OrderBy(v => v.Position).ThenBy(v => v.Name).ToList();
            foreach (var stateMachineValue in sortedValues)
            {
                stateMachineValue.Position = val;
                val++;
            }
        }

        private IList<IEnumPropertyType> GetEnumPropertyTypesWithModifiedValues(RiaSession session,
            List<EntityId> updatedEntities, List<EntityId> insertedEntities,
            IList<IEnumPropertyType> insertedStateMachines)
        {
            var result = new List<IEnumPropertyType>();
            var insertedValues = GetEntities<IEnumPropertyTypeValue>(session, insertedEntities);
            var updatedValues = GetEntities<IEnumPropertyTypeValue>(session, updatedEntities);
            // Parents are de-duplicated so that a type with several changed values is verified
            // once.
            var updatedTypes = insertedValues.Union(updatedValues).Select(p => p.Parent).Distinct();
            foreach (var updatedType in updatedTypes)
            {
                // Types already in the inserted list are verified by the first loop of the caller,
                // so they are excluded to avoid a second pass.
                if (!insertedStateMachines.Contains(updatedType))
                {
                    result.Add(updatedType);
                }
            }

            return result;
        }
    }
}
