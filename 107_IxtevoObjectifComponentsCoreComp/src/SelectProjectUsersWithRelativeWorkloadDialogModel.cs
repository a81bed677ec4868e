/*
 * Backs a dialog listing project user rows with a tri-state "check all" value. CopyFromViewData
 * copies the rows and the preselected user ids, and marks the model read-only without write
 * access. It then subscribes to every row and selects the rows whose Id is preselected. Each row
 * IsSelected change recomputes AllElementsAreChecked: true when all rows are selected, false when
 * none are, null when mixed. Setting AllElementsAreChecked pushes the value onto every row and
 * resolves a null from the control to the opposite of the current state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModelAttribute(typeof(SelectProjectUsersWithRelativeWorkloadDialogData))]
    public class SelectProjectUsersWithRelativeWorkloadDialogModel : ViewModel
    {
        public ReadOnlyObservableCollection<SelectProjectUserWithRelativeWorkloadViewModel> ProjectUsers { get; private set; }

        readonly ViewModelCollection<SelectProjectUserWithRelativeWorkloadViewModel> _projectUsers = new ViewModelCollection<SelectProjectUserWithRelativeWorkloadViewModel>();
        /// <summary>
        /// Tri-state value behind AllElementsAreChecked; it starts false, and null means only some
        /// rows are selected.
        /// </summary>
        bool? _allElementsAreChecked = false;

        public SelectProjectUsersWithRelativeWorkloadDialogModel()
        {
            ProjectUsers = new ReadOnlyObservableCollection<SelectProjectUserWithRelativeWorkloadViewModel>(_projectUsers);
        }

        /// <summary>
        /// Setter deselects every selected child, then selects each element given. A null value
        /// throws when enumerated, and the notification fires each time.
        /// </summary>
        public IEnumerable<ViewModel> SelectedElements
        {
            get { return GetSelectedChildren(); }
            set
            {
                foreach (ViewModel child in this.GetSelectedChildren())
                {
                    child.IsSelected = false;
                }
                foreach (var element in value)
                {
                    element.IsSelected = true;
                }
                FirePropertyChanged("SelectedElements");
            }
        }

        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            list.AddRange(_projectUsers.Cast<ViewModel>());
            return list;
        }

        /// <summary>
        /// The cast throws if a child under "ProjectUsers" is not a row view model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "ProjectUsers":
                    _projectUsers.Add((SelectProjectUserWithRelativeWorkloadViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The preselected ids are stored before the rows are copied, so
            // SetPreSelectedProjectUsersSelected at the end sees both.
            SelectProjectUsersWithRelativeWorkloadDialogData data = (SelectProjectUsersWithRelativeWorkloadDialogData)viewData;
            PreSelectedProjectUserIds = data.PreSelectedProjectUserIds;
            _projectUsers.CopyFromViewDataCollection(this, data.ProjectUsers);

            if (EntityId != null)
            {
                // Without an EntityId the previous read-only state is kept.
                IsReadOnly = !EntityId.HasWriteAccessKind();
            }

            foreach (var viewModel in ProjectUsers)
            {
                // Subscribing before the preselection lets the IsSelected changes made there reach
                // the handler.
                viewModel.PropertyChanged += ProjectUserOnPropertyChanged;
            }

            SetPreSelectedProjectUsersSelected();
        }

        /// <summary>
        /// Reacts only to "IsSelected". For example, three rows with two selected give null. With
        /// an empty list both All checks are true, so the first branch yields true.
        /// </summary>
        private void ProjectUserOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            switch (propertyChangedEventArgs.PropertyName)
            {
                case "IsSelected":
                    var allSelectedChecked = ProjectUsers.All(cur => cur.IsSelected);
                    var allNotSelectedChecked = ProjectUsers.All(cur => !cur.IsSelected);

                    if (allSelectedChecked)
                    {
                        _allElementsAreChecked = true;
                    }
                    else if (allNotSelectedChecked)
                    {
                        _allElementsAreChecked = false;
                    }
                    else
                    {
                        _allElementsAreChecked = null;
                    }

                    FirePropertyChanged("AllElementsAreChecked");
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// A null id list leaves the current selection untouched. Otherwise rows whose Id is absent
        /// from the list are deselected.
        /// </summary>
        private void SetPreSelectedProjectUsersSelected()
        {
            if (PreSelectedProjectUserIds == null)
            {
                return;
            }

            foreach (var projectUser in ProjectUsers)
            {
                // IsSelected receives the Contains result first, and the chain then assigns the
                // same value to IsPreSelected.
                projectUser.IsPreSelected = projectUser.IsSelected = PreSelectedProjectUserIds.Contains(projectUser.Id);
            }
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public bool? AllElementsAreChecked
        {
            get { return _allElementsAreChecked; }
            // Equal values return early, so null over null does nothing. A null from the control
            // becomes false when the value was true and true when it was false. For example, with
            // the value false, a click producing null selects every row.
            set
            {
                if (value == _allElementsAreChecked)
                {
                    return;
                }

                if (value == null && _allElementsAreChecked == true)
                {
                    value = false;
                }
                else if (value == null && _allElementsAreChecked == false)
                {
                    value = true;
                }

                _allElementsAreChecked = value;
                // Setting each row's IsSelected fires the handler, which recomputes the same value
                // from the rows.
                ToggleAllElements(_allElementsAreChecked);
                FirePropertyChanged("AllElementsAreChecked");
            }
        }

        private void ToggleAllElements(bool? selected)
        {
            // The setter never passes null here, because it has already resolved null to true or
            // false.
            if (selected == null)
            {
                return;
            }

            var isSelected = (bool)selected;
            foreach (var projectUser in ProjectUsers)
            {
                projectUser.IsSelected = isSelected;
            }
        }

        private List<string> _preSelectedProjectUserIds;
        public List<string> PreSelectedProjectUserIds
        {
            get { return _preSelectedProjectUserIds; }
            // The setter compares list references, so a changed list with the same reference is
            // not announced.
            internal set
            {
                if (_preSelectedProjectUserIds != value)
                {
                    _preSelectedProjectUserIds = value;
                    FirePropertyChanged("PreSelectedProjectUserIds");
                }
            }
        }

        private bool _isReadOnly;
        /// <summary>
        /// Set from EntityId write access during CopyFromViewData; the setter notifies only on
        /// change.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly == value)
                {
                    return;
                }

                _isReadOnly = value;
                FirePropertyChanged("IsReadOnly");
            }
        }
    }
}
