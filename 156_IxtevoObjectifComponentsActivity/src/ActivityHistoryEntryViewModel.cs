using System;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    #region ViewModel for ActivityHistoryEntryViewModel

    /// <summary>View model class for ActivityHistoryEntryViewModel.</summary>
    /// <seealso cref="Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityHistoryEntryViewData"/>
    [ViewModel(typeof(ActivityHistoryEntryViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None, SupportedExtendedViewModelCommandKind.Generic)]
    public partial class ActivityHistoryEntryViewModel
        : ViewModel
    {
        #region Constructor

        /// <summary>Initializes a new instance of ActivityHistoryEntryViewModel.</summary>
        public ActivityHistoryEntryViewModel()
        {
        }

        #endregion
        #region Properties

        #region ElementHistoryEntryView

        /// <summary>Gets ElementHistoryEntryView.</summary>
        public CoreComponent.CoreViewModels.ElementHistoryEntryViewModel ElementHistoryEntryView
        {
            get
            {
                return _elementHistoryEntryView;
            }

            private set
            {
                // Reference comparison. The new child is given this entry as its parent before the
                // change is raised, so handlers see it already attached.
                if (!Object.ReferenceEquals(_elementHistoryEntryView, value))
                {
                    _elementHistoryEntryView = value;
                    if (_elementHistoryEntryView != null)
                    {
                        _elementHistoryEntryView.SetParentViewModel(this);
                    }

                    FirePropertyChanged(nameof(ElementHistoryEntryView));
                }
            }
        }

        #endregion

        #region ChildViewModels

        private CoreComponent.CoreViewModels.ElementHistoryEntryViewModel _elementHistoryEntryView = null;

        #endregion

        #endregion
        #region Child View Models

        /// <summary>Returns the list of child objects.</summary>
        /// <returns>List of child view models.</returns>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            // The child is added even when null, so callers of GetChildren may receive a null
            // element.
            result.Add(_elementHistoryEntryView);
            return result;
        }

        /// <summary>Adds the child view model.</summary>
        /// <param name="childViewModel">Child view model.</param>
        /// <param name="propertyName">Name of the property.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if(propertyName == "ElementHistoryEntryView")
            {
                // This assigns the field directly and bypasses the setter, so no change
                // notification is raised on this path.
                _elementHistoryEntryView = (CoreComponent.CoreViewModels.ElementHistoryEntryViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // The parent is set for every child, whichever branch stored it.
            childViewModel.SetParentViewModel(this);
        }

        #endregion
        #region Copy from view data for ActivityHistoryEntryViewModel

        /// <summary>Copies member values from view data.</summary>
        /// <param name="viewData">View data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (ActivityHistoryEntryViewData)viewData;
            ParentOrganizationId = typedViewData.ParentOrganizationId; // Read-only.
            ProjectProjectKind = typedViewData.ProjectProjectKind; // Read-only.
            ProjectId = typedViewData.ProjectId; // Read-only.
            // The factory may hand back an existing view model for the same data instead of always
            // making a new one. Null view data clears the child.
            ElementHistoryEntryView = typedViewData.ElementHistoryEntryView != null ? ViewModelFactory.GetOrCreate<CoreComponent.CoreViewModels.ElementHistoryEntryViewModel>(this, typedViewData.ElementHistoryEntryView) : null;
        }

        #endregion
        #region GetObservedEntityIds for ActivityHistoryEntryViewModel

        /// <summary>
        /// Returns entity ids that identify objects that this view model is observing.
        /// This method is one of the driving methods of business data invalidation mechanism of Foundations.
        /// Overriding implementation in derived class should be like:
        /// <c>return base.GetObservedEntityIds().Concat(new[] { MyEntityId }); </c>
        /// </summary>
        /// <returns>Observed entity ids.</returns>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            // The project kind is a value, not an id, so only the entry, organisation and project
            // ids are observed.
            if(EntityId != null)
            {
                yield return EntityId;
            }

            if(ParentOrganizationId != null)
            {
                yield return ParentOrganizationId;
            }

            if(ProjectId != null)
            {
                yield return ProjectId;
            }
        }

        #endregion
    }

    #endregion
}
