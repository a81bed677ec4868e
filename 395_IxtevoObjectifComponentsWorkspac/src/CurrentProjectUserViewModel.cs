/*
 * Mirrors a CurrentProjectUserViewData onto a view model whose one state is the user's
 * export/import rights. CopyFromViewData casts the incoming data and writes those rights through
 * the property setter. The model observes its own EntityId only when one is set.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
    [ViewModel(typeof(CurrentProjectUserViewData))]
    public class CurrentProjectUserViewModel : ViewModel
    {
        protected override bool DisableFirePropertyChanged => true;

        public CurrentProjectUserViewModel()
        {
            
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if a ViewData of another type is passed.
            var data = (CurrentProjectUserViewData)viewData;
            ExportImportRights = data.ExportImportRights;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // With a null EntityId the sequence is empty, so nothing is observed.
            if (EntityId != null)
                yield return EntityId;
        }

        private ExportImportRights _exportImportRights;

        public ExportImportRights ExportImportRights
        {
            get => _exportImportRights;
            internal set
            {
                // Assigning the same rights again raises no change notification; only a differing
                // value does.
                if (_exportImportRights != value)
                {
                    _exportImportRights = value;
                    FirePropertyChanged(nameof(ExportImportRights));
                }
            }
        }
    }
}
