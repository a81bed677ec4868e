/*
 * Gives InitFields a body that publishes the private history entry collection as the read-only
 * HistoryEntries view; the constructor invokes it.
 */
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    public partial class ResourcePoolHistoryDialogModel
    {
        partial
        void InitFields()
        {
            HistoryEntries = new ReadOnlyObservableCollection<ResourcePoolHistoryEntryViewModel> ( _historyEntries );
        }
    }
}
