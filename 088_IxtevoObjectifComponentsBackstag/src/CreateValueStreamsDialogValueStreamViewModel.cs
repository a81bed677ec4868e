/*
 * Holds a Name and two optional child view models, a create-project dialog model and a project
 * model, for CreateValueStreamsDialogValueStreamViewData. Each setter stores a changed value,
 * re-runs all three validators and raises PropertyChanged, and the child setters also make this
 * object the child's parent. CopyFromViewData rebuilds the children through ViewModelFactory and
 * assigns everything through those setters, while CopyToViewData writes the name and each child's
 * own view data back. IsProjectReadyToCreate is computed from the dialog field and kept in step by
 * a handler attached in the constructor.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(CreateValueStreamsDialogValueStreamViewData))]
    public class CreateValueStreamsDialogValueStreamViewModel : ValidatingViewModel
    {
        private string _name;
        private CreateValueStreamsDialogCreateProjectDialogModel _createProjectDialog;
        private CreateValueStreamsDialogProjectViewModel _valueStreamProject;

        /// <summary>
        /// Gets or sets the <see cref="Name"/> value.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                // Ordinal string comparison: assigning identical text does nothing, not even
                // validation.
                if (_name != value)
                {
                    _name = value;

                    // Validate checks every property, not only Name.
                    Validate();

                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="CreateProjectDialog"/> value.
        /// </summary>
        public CreateValueStreamsDialogCreateProjectDialogModel CreateProjectDialog
        {
            get => _createProjectDialog;
            set
            {
                if (_createProjectDialog != value)
                {
                    _createProjectDialog = value;

                    // A null dialog is stored without parent wiring; validation and notification
                    // still run.
                    if (_createProjectDialog != null)
                    {
                        _createProjectDialog.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(CreateProjectDialog));
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="IsProjectReadyToCreate"/> value
        /// </summary>
        public bool IsProjectReadyToCreate => _createProjectDialog != null;

        public CreateValueStreamsDialogValueStreamViewModel()
        {
            // IsProjectReadyToCreate has no setter, so this handler re-raises it whenever
            // CreateProjectDialog is reported changed; without it, bindings on the flag would keep
            // the old value.
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(CreateProjectDialog))
                {
                    FirePropertyChanged(nameof(IsProjectReadyToCreate));
                }
            };
        }

        protected override void Validate()
        {
            ValidateName();
            ValidateCreateProjectDialog();
            ValidateValueStreamProject();
        }

        private void ValidateName()
        {
            string errorMessage = null;

            // Both null and "" fail, while a name of only spaces such as " " passes, since only
            // IsNullOrEmpty is checked.
            if (string.IsNullOrEmpty(_name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError(nameof(Name), errorMessage);
        }

        private void ValidateCreateProjectDialog()
        {
            string errorMessage = null;

            SetValidationError(nameof(CreateProjectDialog), errorMessage);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> retVal = base.GetChildren();

            // The fields are added as they stand, after the base children, in the order dialog
            // then project.
            retVal.Add(_createProjectDialog);
            retVal.Add(_valueStreamProject);

            return retVal;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(CreateProjectDialog))
            {
                // Assigning the field directly raises no PropertyChanged, so the
                // IsProjectReadyToCreate handler in the constructor does not fire on this path.
                _createProjectDialog = (CreateValueStreamsDialogCreateProjectDialogModel)childViewModel;
            }
            else if (propertyName == nameof(ValueStreamProject))
            {
                _valueStreamProject = (CreateValueStreamsDialogProjectViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (CreateValueStreamsDialogValueStreamViewData)viewData;
            // The setters run in the order Name, dialog, project, and each one validates, so the
            // validation triggered by Name still sees the children that were held before the copy.
            this.Name = viewDataTyped.Name;
            // A null entry in the view data gives a null child; otherwise GetOrCreate is called
            // with this object as the first argument.
            this.CreateProjectDialog = viewDataTyped.CreateProjectDialog == null
                ? null
                : ViewModelFactory.GetOrCreate<CreateValueStreamsDialogCreateProjectDialogModel>(this, viewDataTyped.CreateProjectDialog);
            this.ValueStreamProject = viewDataTyped.ValueStreamProject == null
                ? null
                : ViewModelFactory.GetOrCreate<CreateValueStreamsDialogProjectViewModel>(this, viewDataTyped.ValueStreamProject);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (CreateValueStreamsDialogValueStreamViewData)viewData;
            viewDataTyped.Name = this.Name;
            // Each child supplies its own view data; null children map to null.
            viewDataTyped.CreateProjectDialog = this.CreateProjectDialog == null
                ? null
                : CreateProjectDialog.GetViewData<CreateValueStreamsDialogCreateProjectDialogData>();
            viewDataTyped.ValueStreamProject = this.ValueStreamProject == null
                ? null
                : ValueStreamProject.GetViewData<CreateValueStreamsDialogProjectViewData>();
        }

        private void ValidateValueStreamProject()
        {
            string errorMessage = null;

            SetValidationError(nameof(ValueStreamProject), errorMessage);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="ValueStreamProject"/> value.
        /// </summary>
        public CreateValueStreamsDialogProjectViewModel ValueStreamProject
        {
            get => _valueStreamProject;
            set
            {
                // Reference comparison: reassigning the same instance skips parent wiring,
                // validation and notification.
                if (_valueStreamProject != value)
                {
                    _valueStreamProject = value;

                    if (_valueStreamProject != null)
                    {
                        _valueStreamProject.SetParentViewModel(this);
                    }

                    Validate();
                    FirePropertyChanged(nameof(ValueStreamProject));
                }
            }
        }
    }
}
