/*
 * View model for one class history entry, wrapping a single ElementHistoryEntryViewModel child
 * created from ClassHistoryEntryData. CopyFromViewData sets the child through the private setter,
 * AddChild can set the field directly, and GetChildren reports it.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(ClassHistoryEntryData))]
    [ViewModelCommandSettings(
    SupportedExtendedViewModelCommandKind.Generic,
    SupportedExtendedViewModelCommandKind.Dynamic)]
    public class ClassHistoryEntryModel : ViewModel
    {
        private ElementHistoryEntryViewModel _elementHistoryEntryView;

        public ClassHistoryEntryModel()
        {
        }

        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get
            {
                return _elementHistoryEntryView;
            }
            // Private setter. On change, a non-null child is given this entry as parent before
            // FirePropertyChanged runs; assigning the same instance again does nothing.
            private set
            {
                if (_elementHistoryEntryView != value)
                {
                    _elementHistoryEntryView = value;
                    if (_elementHistoryEntryView != null)
                    {
                        _elementHistoryEntryView.SetParentViewModel(this);
                    }
                    FirePropertyChanged("ElementHistoryEntryView");
                }
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            var childlist = base.GetChildren();
            // Adds the single child field, as stored, after the base children.
            childlist.Add(_elementHistoryEntryView);
            return childlist;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ElementHistoryEntryView")
            {
                // The field is written directly rather than through the setter, so no
                // ElementHistoryEntryView notification fires here; SetParentViewModel runs after
                // the branch for every child.
                _elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ClassHistoryEntryData)viewData;
            // When the view data carries no child, the property becomes null; otherwise
            // GetOrCreate returns the view model for that data.
            ElementHistoryEntryView = data.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, data.ElementHistoryEntryView) : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing when EntityId is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
