/*
 * Pairs ImportedSystemViewData with a validating view model whose Validate body is empty. Each
 * copy method only casts the view data, and it observes its own EntityId when one is set.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    [ViewModel(typeof(ImportedSystemViewData))]
    public class ImportedSystemViewModel : ValidatingViewModel
    {
        public ImportedSystemViewModel()
        {
            
        }

        protected override void Validate()
        {

        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException when the view data is not an
            // ImportedSystemViewData.
            var importedSystemViewData = (ImportedSystemViewData) viewData;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var importedSystemViewData = (ImportedSystemViewData) viewData;
        }
        
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // With a null EntityId nothing is yielded, so no entity is observed.
            if (EntityId != null)
                yield return EntityId;
        }
        
    }
}
