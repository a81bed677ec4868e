/*
 * Presents the backlog packages to the view as a source list and a target list, and holds the sort
 * criteria for their sub-elements. Both composite lists wrap the same `_requirementsBacklogs`
 * collection. The source/target split therefore comes only from the two filter predicates, which
 * test each package's `IsSourceBacklog` flag. `InitSubElements` reads the collection field
 * directly, so it can run as soon as field initializers have finished; the constructor calls it
 * right after building the read-only wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Utils;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    public partial class RequirementsBacklogViewModel
    {
        private ObservableCompositeList _sourceRequirementBacklogsCompositeList;

        public ObservableCompositeList SourceRequirementBacklogsCompositeList
        {
            get { return _sourceRequirementBacklogsCompositeList; }
        }

        private ObservableCompositeList _targetRequirementBacklogsCompositeList;

        public ObservableCompositeList TargetRequirementBacklogsCompositeList
        {
            get { return _targetRequirementBacklogsCompositeList; }
        }

        private void InitSubElements()
        {
            // The source list and the target list each add the same package collection. A package
            // added later through `CreateItemInRequirementsBacklogs`, `AddChild` or
            // `CopyFromViewData` therefore belongs to both lists at once.
            _sourceRequirementBacklogsCompositeList = new ObservableCompositeList();
            _sourceRequirementBacklogsCompositeList.AddList(_requirementsBacklogs);

            _targetRequirementBacklogsCompositeList = new ObservableCompositeList();
            _targetRequirementBacklogsCompositeList.AddList(_requirementsBacklogs);
        }

        public Predicate<object> IsSourceBacklogFilterPredicate
        {
            get { return IsSourceBacklog; }
        }

        private bool IsSourceBacklog(object obj)
        {
            return IsSourceOrTarget(obj, true);
        }

        public Predicate<object> IsTargetBacklogFilterPredicate
        {
            get { return IsTargetBacklog; }
        }

        private bool IsTargetBacklog(object obj)
        {
            return IsSourceOrTarget(obj, false);
        }

        /// <summary>
        /// Null and any object that is not a `RequirementsBacklogPackageViewModel` fail both
        /// filters. A package whose `IsSourceBacklog` is true passes only the source filter; one
        /// whose flag is false passes only the target filter.
        /// </summary>
        private bool IsSourceOrTarget(object obj, bool isSource)
        {
            var backlogViewModel = obj as RequirementsBacklogPackageViewModel;
            return backlogViewModel is not null && backlogViewModel.IsSourceBacklog == isSource;
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                // Notifies only on a real change, so setting the current value again raises
                // nothing.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;

            // Passing null clears any validation error recorded for this property.
            SetValidationError("SubElementsSortCriteria", validationError);
        }

        public void UpdateNotValidVariationConfiguration(ViewModel gridViewModel, RequirementsBacklogPackageViewModel activeBacklogModel, IList<ViewModel> selectedViewModels)
        {
            // When the active backlog is out of sync, the selection check is skipped. A null
            // `activeBacklogModel` does not match this pattern, so it is still passed to the
            // helper.
            if (activeBacklogModel is { ViewModelState: ViewModelState.OutOfSync })
            {
                return;
            }

            RequirementBacklogsSelectionHelper.UpdateNotValidVariationConfiguration(RequirementsBacklogs, activeBacklogModel, selectedViewModels);
        }

        /// <summary>
        /// The explicit `ISortableTreeGridView` member returns null rather than either of the
        /// composite lists above.
        /// </summary>
        CoreComponent.CoreViewServices.ObservableCompositeList ISortableTreeGridView.SubElements
        {
            get { return null; }
        }
    }
}
