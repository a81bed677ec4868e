/*
 * Exposes a tree grid's child elements as an ObservableCompositeList and its GridColumnViewModel
 * columns as a read-only observable collection.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils
{
    public interface ISortableTreeGridView
    {
        ObservableCompositeList SubElements { get; }
        ReadOnlyObservableCollection<GridColumnViewModel> GridColumns { get; }
    }
}
