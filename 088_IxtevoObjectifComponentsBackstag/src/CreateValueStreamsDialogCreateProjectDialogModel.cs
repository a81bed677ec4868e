/*
 * Wraps a single CreateProjectViewModel child for CreateValueStreamsDialogCreateProjectDialogData
 * and maps it to and from that view data. The child setter makes this object the child's parent,
 * runs Validate and raises PropertyChanged. CopyFromViewData builds the child through
 * ViewModelFactory and then turns off its AllowCreateAsTemplate option. GetChildren and AddChild
 * expose the same child to the framework.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(CreateValueStreamsDialogCreateProjectDialogData))]
    public class CreateValueStreamsDialogCreateProjectDialogModel : ValidatingViewModel
    {
        private CreateProjectViewModel _createProjectView;

        /// <summary>
        /// Gets or sets the <see cref="CreateProjectView"/> value.
        /// </summary>
        public CreateProjectViewModel CreateProjectView
        {
            get => _createProjectView;
            set
            {
                if (_createProjectView != value)
                {
                    _createProjectView = value;

                    // A null child is stored without parent wiring, but Validate and the change
                    // notification still run.
                    if (_createProjectView != null)
                    {
                        _createProjectView.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(CreateProjectView));
                }
            }
        }

        public CreateValueStreamsDialogCreateProjectDialogModel()
        {
        }

        protected override void Validate()
        {
            ValidateCreateProjectView();
        }

        private void ValidateCreateProjectView()
        {
            string errorMessage = null;

            SetValidationError(nameof(CreateProjectView), errorMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> retVal = base.GetChildren();

            retVal.Add(_createProjectView);

            return retVal;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(CreateProjectView))
            {
                // The field is written directly, bypassing the setter, so neither Validate nor
                // PropertyChanged runs here; the parent link below is set for every property name.
                _createProjectView = (CreateProjectViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (CreateValueStreamsDialogCreateProjectDialogData)viewData;

            CreateProjectView = viewDataTyped.CreateProjectView == null
                ? null
                : ViewModelFactory.GetOrCreate<CreateProjectViewModel>(this, viewDataTyped.CreateProjectView);

            // Runs on every copy from view data, so whatever AllowCreateAsTemplate value the child
            // had after GetOrCreate is replaced with false.
            if (CreateProjectView != null)
            {
                CreateProjectView.AllowCreateAsTemplate = false;
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (CreateValueStreamsDialogCreateProjectDialogData)viewData;

            // The child produces its own view data; a null child maps to null.
            viewDataTyped.CreateProjectView = CreateProjectView == null ? null : CreateProjectView.GetViewData<CreateProjectViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // With no EntityId the sequence is empty.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
    }
}
