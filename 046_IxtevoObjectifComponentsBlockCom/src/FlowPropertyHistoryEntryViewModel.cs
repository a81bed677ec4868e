/*
 * Presents one flow property history entry to the view, wrapping a single nested element history
 * entry view model. The child arrives either from CopyFromViewData, which resolves it through the
 * factory, or from AddChild during framework tree building. Either way this entry becomes its
 * parent. GetChildren exposes the child to the base tree, and observation covers only this entry's
 * own id.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(FlowPropertyHistoryEntryViewData))]
    public class FlowPropertyHistoryEntryViewModel : ViewModel
    {
        private ElementHistoryEntryViewModel _elementHistoryEntryView;

        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get { return _elementHistoryEntryView; }
            // Identity check: reassigning the held instance does nothing, while null clears the
            // child and raises a change when one was held.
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

        public FlowPropertyHistoryEntryViewModel()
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
                    // Assigns the field directly, bypassing the setter and its change
                    // notification. The parent is still set below.
                    _elementHistoryEntryView = (ElementHistoryEntryViewModel) childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Also set parent in childViewModel. Because child is defined in ViewData and there is no reference to it from parent (missing NOG between FlowPropertyHistoryEntry and FlowProperty).
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (FlowPropertyHistoryEntryViewData)viewData;
            // When the view data has no nested entry the child becomes null. Otherwise the factory
            // supplies it from this entry and the nested data.
            ElementHistoryEntryView = (data.ElementHistoryEntryView != null
                ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, data.ElementHistoryEntryView)
                : null);
        }

        /// <summary>
        /// Produces no ids while EntityId is null, and otherwise just EntityId.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
    }
}
