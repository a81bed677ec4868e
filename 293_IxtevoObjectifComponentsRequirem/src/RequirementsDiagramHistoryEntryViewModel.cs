using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// As historyEntryView
    /// </summary>
    [ViewModel(typeof(RequirementsDiagramHistoryEntryViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None,
        SupportedExtendedViewModelCommandKind.Generic)]
    public class RequirementsDiagramHistoryEntryViewModel : ViewModel
    {
        /// <summary>
        /// elementHistoryEntryView
        /// </summary>
        private ElementHistoryEntryViewModel _elementHistoryEntryView;

        /// <summary>
        /// Initializes the new instance of the <see cref="RequirementsDiagramHistoryEntryViewModel"/> class.
        /// </summary>
        public RequirementsDiagramHistoryEntryViewModel()
        {

        }

        /// <summary>
        /// getting property ElementHistoryEntryView
        /// </summary>
        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get { return _elementHistoryEntryView; }
            private set
            {
                // Assigning the same instance again is ignored, with no re-parenting and no
                // notice.
                if (_elementHistoryEntryView != value)
                {
                    _elementHistoryEntryView = value;

                    // A null child is stored as is, with no parent set.
                    if (_elementHistoryEntryView != null)
                    {
                        // The replacement child is parented to this diagram entry.
                        _elementHistoryEntryView.SetParentViewModel(this);
                    }

                    FirePropertyChanged("ElementHistoryEntryView");
                }
            }
        }

        /// <summary>
        /// Get all the child view models.
        /// </summary>
        /// <returns>A list of child view models.</returns>
        protected override List<ViewModel> GetChildren()
        {
            var cl = base.GetChildren();
            // The child is added even when it is null.
            cl.Add(_elementHistoryEntryView);
            return cl;
        }

        /// <summary>
        /// Adds a child view model.
        /// </summary>
        /// <param name="childViewModel">View model to be added</param>
        /// <param name="propertyName">Name of the property where childViewModel is initialized</param>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            switch (propertyName)
            {
                // This case label must equal the property name. The field is set directly, so no
                // change notice is raised.
                case "ElementHistoryEntryView":
                    _elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // This call restores the parenting that the bypassed setter would have done.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copy the contents of the ViewData to this instance.
        /// </summary>
        /// <param name="viewData">The ViewData to copy.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            RequirementsDiagramHistoryEntryViewData theViewData =
                (RequirementsDiagramHistoryEntryViewData)viewData;
            // Null view data clears the child; otherwise the factory reuses an existing view model
            // or creates one for this entry.
            ElementHistoryEntryView = theViewData.ElementHistoryEntryView == null ? null : ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, theViewData.ElementHistoryEntryView);
        }

        /// <summary>
        /// Retrieves the object ids that are associated with this view model.
        /// </summary>
        /// <returns>Object identifiers.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // An unbound entry yields no observed entity.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
