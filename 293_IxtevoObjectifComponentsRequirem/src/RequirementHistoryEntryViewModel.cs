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
    [ViewModel(typeof(RequirementHistoryEntryViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None,
        SupportedExtendedViewModelCommandKind.Generic)]
    public class RequirementHistoryEntryViewModel : ViewModel
    {
        /// <summary>
        /// identifier
        /// </summary>
        private string _identifier;
        /// <summary>
        /// elementHistoryEntryView
        /// </summary>
        private ElementHistoryEntryViewModel _elementHistoryEntryView;

        /// <summary>
        /// Initializes the new instance of the <see cref="RequirementHistoryEntryViewModel"/> class.
        /// </summary>
        public RequirementHistoryEntryViewModel()
        {

        }

        /// <summary>
        /// setting property identifier
        /// </summary>
        public String Identifier
        {
            get { return _identifier; }
            internal set
            {
                // The notice fires only when the identifier actually changes.
                if (_identifier != value)
                {
                    _identifier = value;
                    FirePropertyChanged("Identifier");
                }
            }
        }

        /// <summary>
        /// getting property ElementHistoryEntryView
        /// </summary>
        public ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get { return _elementHistoryEntryView; }
            private set
            {
                // Reassigning the same instance does not re-parent it or raise a notice.
                if (_elementHistoryEntryView != value)
                {
                    _elementHistoryEntryView = value;

                    // A null child is allowed and is simply not parented.
                    if (_elementHistoryEntryView != null)
                    {
                        // The child is re-parented to this entry whenever it is replaced.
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
            // The child is added even when it is null, so the list can contain a null element.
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
                // This case label must match the ElementHistoryEntryView property name. The field
                // is written directly, so no change notice fires here.
                case "ElementHistoryEntryView":
                    _elementHistoryEntryView = (ElementHistoryEntryViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // Parenting happens here because assigning the field directly skips the property
            // setter, which would otherwise parent the child.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copy the contents of the ViewData to this instance.
        /// </summary>
        /// <param name="viewData">The ViewData to copy.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            RequirementHistoryEntryViewData theViewData = (RequirementHistoryEntryViewData)viewData;
            Identifier = theViewData.Identifier;
            // A missing element entry in the view data clears the child; otherwise an existing
            // view model is reused or a new one is created for it.
            ElementHistoryEntryView = theViewData.ElementHistoryEntryView == null ? null : ViewModelFactory.GetOrCreate<ElementHistoryEntryViewModel>(this, theViewData.ElementHistoryEntryView);
        }

        /// <summary>
        /// Retrieves the object ids that are associated with this view model.
        /// </summary>
        /// <returns>Object identifiers.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // An unbound entry observes no entity.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
