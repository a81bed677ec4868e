/*
 * View model for one class diagram history entry, wrapping a single ElementHistoryEntryViewModel
 * child built from ClassDiagramHistoryEntryData. The child is set by CopyFromViewData through the
 * private setter or by AddChild directly, and GetChildren reports it to the base framework.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(ClassDiagramHistoryEntryData))]
    [ViewModelCommandSettings(
    SupportedExtendedViewModelCommandKind.Generic,
    SupportedExtendedViewModelCommandKind.Dynamic)]
    public class ClassDiagramHistoryEntryModel : ViewModel
    {
        private ElementHistoryEntryViewModel _elementHistoryEntryView;

        public ClassDiagramHistoryEntryModel()
        {
        }

        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get
            {
                return _elementHistoryEntryView;
            }
            // Private, so within this class only CopyFromViewData replaces the child through here.
            // A non-null new child is given this entry as parent before the notification.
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
            // The field is appended as stored, one item after the base children.
            childlist.Add(_elementHistoryEntryView);
            return childlist;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "ElementHistoryEntryView")
            {
                // Assigns the field directly and skips the setter, so this path raises no
                // ElementHistoryEntryView notification; the parent is set after the branch.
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
            var data = (ClassDiagramHistoryEntryData)viewData;
            // A null child in the view data clears the property; otherwise GetOrCreate supplies
            // the view model for that data.
            ElementHistoryEntryView = data.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, data.ElementHistoryEntryView) : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
