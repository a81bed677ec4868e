/*
 * Presents one port history entry to the view, wrapping a single nested element history entry view
 * model. CopyFromViewData resolves the child from the entry's view data through the factory and
 * assigns it through the property. AddChild attaches it by property name during tree building.
 * Both routes make this entry the child's parent. GetChildren reports the child to the base tree,
 * and observation is limited to this entry's own id.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(PortHistoryEntryViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None,
                              SupportedExtendedViewModelCommandKind.Generic)]
    public class PortHistoryEntryViewModel : ViewModel
    {
        private ElementHistoryEntryViewModel _elementHistoryEntryView;

        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get { return _elementHistoryEntryView; }
            // Compared by reference, so the same instance assigned twice is neither re-parented
            // nor announced again. Null clears the child and raises a change if one was set.
            private set
            {
                if (!ReferenceEquals(_elementHistoryEntryView, value))
                {
                    _elementHistoryEntryView = value;
                    if (_elementHistoryEntryView != null)
                        _elementHistoryEntryView.SetParentViewModel(this);
                    FirePropertyChanged("ElementHistoryEntryView");
                }
            }
        }

        public PortHistoryEntryViewModel()
        {
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_elementHistoryEntryView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ElementHistoryEntryView":
                    // Direct field write with no change notification. The parent is set after the
                    // switch regardless of which case ran.
                    _elementHistoryEntryView = (ElementHistoryEntryViewModel) childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Also set parent in childViewModel. Because child is defined in ViewData and there is no reference to it from parent (missing NOG between PortHistoryEntry and Port).
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (PortHistoryEntryViewData)viewData;
            // Null nested data clears the child. Otherwise the factory resolves it from this entry
            // and the nested data.
            ElementHistoryEntryView = (data.ElementHistoryEntryView != null
                ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, data.ElementHistoryEntryView)
                : null);
        }

        /// <summary>
        /// Empty while EntityId is null, and otherwise only EntityId.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
    }
}
