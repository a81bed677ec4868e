/*
 * Wraps one CreateProjectViewModel as the child of a dialog view model and moves it between view
 * data and view model. CopyFromViewData gets the child from ViewModelFactory with this instance as
 * parent, CopyToViewData writes the child's own view data back, and AddChild places an existing
 * child directly into the field. Assigning the property parents the new child, runs Validate and
 * raises PropertyChanged.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(ValueStreamDialogCreateProjectDialogData))]
    public class ValueStreamDialogCreateProjectDialogModel : ValidatingViewModel
    {
        #region Properties and backing fields
        private CreateProjectViewModel _createProjectView;

        public CreateProjectViewModel CreateProjectView
        {
            get
            {
                return _createProjectView;
            }
            set
            {
                // Equality guard skips repeated assignments. A null value is stored without any
                // parent link.
                if (_createProjectView != value)
                {
                    _createProjectView = value;

                    if (_createProjectView != null)
                    {
                        _createProjectView.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(CreateProjectView));
                }
            }
        }
        #endregion

        #region Validation

        protected override void Validate()
        {
            ValidateCreateProjectView();
        }

        /// <summary>
        /// Passes a null message, so the child property never reports an error from here.
        /// </summary>
        private void ValidateCreateProjectView()
        {
            string errorMessage = null;

            SetValidationError(nameof(CreateProjectView), errorMessage);
        }
        #endregion

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_createProjectView);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(CreateProjectView):
                // Writes the field directly, bypassing the setter's Validate and notification. A
                // child of another type makes the cast throw.
                _createProjectView = (CreateProjectViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ValueStreamDialogCreateProjectDialogData)viewData;
            // A null child in the view data clears the property through the setter.
            CreateProjectView = data.CreateProjectView != null ? ViewModelFactory.GetOrCreate<CreateProjectViewModel>(this,data.CreateProjectView) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ((ValueStreamDialogCreateProjectDialogData)viewData).CreateProjectView = CreateProjectView?.GetViewData<CreateProjectViewData>();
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
