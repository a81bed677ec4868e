/*
 * Wraps one package diagram history entry as a view model holding a single element history entry
 * child, which CopyFromViewData builds or reuses from the view data. AddChild attaches a child by
 * property name, and GetChildren reports the child back to the base tree.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    [ViewModel(typeof(PackageDiagramHistoryEntryViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic, SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class PackageDiagramHistoryEntryViewModel : ViewModel
    {
        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get => _elementHistoryEntryView;
            // Private, so outside code changes the child only through CopyFromViewData; the change
            // event fires only when the reference differs.
            private set
            {
                if (_elementHistoryEntryView != value)
                {
                    _elementHistoryEntryView = value;
                    // A null child is stored and announced, but there is no parent link to set.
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
            // The result is the base list plus this one field.
            children.Add(_elementHistoryEntryView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ElementHistoryEntryView):
                    // Writes the field directly rather than through the setter, so no change event
                    // fires for a child attached here.
                    _elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Runs after both branches, so a child handed to the base class also gets this entry
            // as parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copy data from view data
        /// </summary>
        /// <param name="viewData">The source view data</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (PackageDiagramHistoryEntryViewData)viewData;
            // An absent element entry in the view data clears the child; otherwise GetOrCreate
            // supplies its view model and the setter links it.
            ElementHistoryEntryView = (vd.ElementHistoryEntryView == null) ? null : this.GetOrCreate<ElementHistoryEntryViewModel>(vd.ElementHistoryEntryView);
        }

        /// <summary>
        /// Retrieve all objects the view model depends of
        /// </summary>
        /// <returns>List of objects contents of which view model depends(could empty but never null)</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // With no EntityId the sequence is empty.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private ElementHistoryEntryViewModel _elementHistoryEntryView;
    }
}
