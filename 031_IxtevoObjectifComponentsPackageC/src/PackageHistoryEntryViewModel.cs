/*
 * Presents one package history entry as a view model whose only content is an element history
 * entry child taken from PackageHistoryEntryViewData. The child reaches this entry either through
 * CopyFromViewData, which goes through the setter, or through AddChild by property name. Both ways
 * end with this entry as the child's parent.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    [ViewModel(typeof(PackageHistoryEntryViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic, SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class PackageHistoryEntryViewModel : ViewModel
    {
        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get => _elementHistoryEntryView;
            // Only this class assigns the child; repeated assignment of the same instance sets no
            // parent and raises no event.
            private set
            {
                if (_elementHistoryEntryView != value)
                {
                    _elementHistoryEntryView = value;
                    // Skipped for null, which still counts as a change and fires the event.
                    if (_elementHistoryEntryView != null)
                    {
                        _elementHistoryEntryView.SetParentViewModel(this);
                    }
                    FirePropertyChanged(nameof(ElementHistoryEntryView));
                }
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // The base class's children come first, then the single child field.
            children.Add(_elementHistoryEntryView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ElementHistoryEntryView):
                    // Direct field assignment: the parent is set just below, but no property
                    // change is announced.
                    _elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Applies to every child, whichever branch stored it.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copy data from view data
        /// </summary>
        /// <param name="viewData">The source view data</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (PackageHistoryEntryViewData)viewData;
            // A null element entry in the view data yields a null child; otherwise GetOrCreate
            // returns a view model for that view data.
            ElementHistoryEntryView = (vd.ElementHistoryEntryView == null) ? null : this.GetOrCreate<ElementHistoryEntryViewModel>(vd.ElementHistoryEntryView);
        }

        /// <summary>
        /// Retrieve all objects the view model depends of
        /// </summary>
        /// <returns>List of objects contents of which view model depends(could empty but never null)</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The entry observes only its own id, and nothing while that id is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private ElementHistoryEntryViewModel _elementHistoryEntryView;
    }
}
