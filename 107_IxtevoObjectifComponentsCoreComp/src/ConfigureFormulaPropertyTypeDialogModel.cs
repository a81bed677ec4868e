/*
 * Backs the dialog in which a user picks a formula property type and configures it. View data
 * comes in through CopyFromViewData. That method fills the scalar properties, wraps any content
 * data in a child FormulaConfigurationContentViewModel and builds a localized lookup for the
 * offered types; CopyToViewData writes the same values back. Choosing a different type outside a
 * refresh asks a server-side operation for a new configuration child, which replaces the current
 * one. Every setter revalidates and raises a change notification, and the dialog counts as fully
 * valid only when that child is present and valid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Viewmodel generated for dialog : ConfigureFormulaPropertyTypeDialog
    /// </summary>
    [ViewModel(typeof(ConfigureFormulaPropertyTypeDialogData))]
    public partial class ConfigureFormulaPropertyTypeDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Maps each entry of AvailableFormulaPropertyTypes to its localized text. Only
        /// InitLocalizedAvailableFormulaPropertyTypes rebuilds it, so assigning a new list through
        /// the property setter leaves it unchanged until the next CopyFromViewData.
        /// </summary>
        private Dictionary<string, string> _localizedAvailableFormulaPropertyTypes;

        public Dictionary<string, string> LocalizedAvailableFormulaPropertyTypes
        {
            get
            {
                return _localizedAvailableFormulaPropertyTypes;
            }
        }

        private List<string> _availableFormulaPropertyTypes;

        /// <summary>
        /// Gets or sets the AvailableFormulaPropertyTypes value.
        /// </summary>
        public List<string> AvailableFormulaPropertyTypes
        {
            get
            {
                return _availableFormulaPropertyTypes;
            }

            set
            {
                // The list is compared by reference. Assigning an equal but distinct list counts
                // as a change, while editing the same list in place neither revalidates nor
                // notifies.
                if (_availableFormulaPropertyTypes != value)
                {
                    _availableFormulaPropertyTypes = value;
                    Validate();
                    this.FirePropertyChanged("AvailableFormulaPropertyTypes");
                }
            }
        }

        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PropertyTypeType _propertyTypeType;

        /// <summary>
        /// Gets or sets the PropertyTypeType value.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.EntityEnums.PropertyTypeType PropertyTypeType
        {
            get
            {
                return _propertyTypeType;
            }

            set
            {
                if (_propertyTypeType != value)
                {
                    _propertyTypeType = value;
                    Validate();
                    this.FirePropertyChanged("PropertyTypeType");
                }
            }
        }

        private string _selectedFormulaPropertyType;

        /// <summary>
        /// Gets or sets the SelectedFormulaPropertyType value.
        /// </summary>
        public string SelectedFormulaPropertyType
        {
            get
            {
                return _selectedFormulaPropertyType;
            }

            set
            {
                if (_selectedFormulaPropertyType != value)
                {
                    // The field is stored before InitFormulaConfigurationContent runs, because
                    // that method reads SelectedFormulaPropertyType to decide whether to query or
                    // to clear.
                    _selectedFormulaPropertyType = value;
                    // While refreshing, no query is made and the existing configuration child is
                    // kept. Outside a refresh, every change of selection replaces the child, and
                    // the previous child is no longer referenced.
                    if (!IsRefreshing)
                    {
                        InitFormulaConfigurationContent();
                    }

                    // Validation and notification come after the content update, so listeners see
                    // the new selection together with its new child.
                    Validate();
                    this.FirePropertyChanged("SelectedFormulaPropertyType");
                }
            }
        }

        private string _formulaConfiguration;

        /// <summary>
        /// Gets or sets the FormulaConfiguration value.
        /// </summary>
        public string FormulaConfiguration
        {
            get
            {
                return _formulaConfiguration;
            }

            set
            {
                if (_formulaConfiguration != value)
                {
                    _formulaConfiguration = value;
                    Validate();
                    this.FirePropertyChanged("FormulaConfiguration");
                }
            }
        }

        /// <summary>
        /// ctor
        /// </summary>
        public ConfigureFormulaPropertyTypeDialogModel()
        {
        }

        /// <summary>
        /// Runs every per-property check. Each check passes null to SetValidationError, which
        /// clears the error under that property name, so the dialog's own fields never report
        /// errors and overall validity rests on SelfAndChildrenAreValid.
        /// </summary>
        protected override void Validate()
        {
            ValidatePropertyTypeType();
            ValidateAvailableFormulaPropertyTypes();
            ValidateSelectedFormulaPropertyType();
            ValidateFormulaConfiguration();
            ValidateFormulaConfigurationContent();
        }

        private void ValidateAvailableFormulaPropertyTypes()
        {
            string validateAvailableFormulaPropertyTypesError = null;
            SetValidationError("AvailableFormulaPropertyTypes", validateAvailableFormulaPropertyTypesError);
        }

        private void ValidatePropertyTypeType()
        {
            string validatePropertyTypeTypeError = null;
            SetValidationError("PropertyTypeType", validatePropertyTypeTypeError);
        }

        private void ValidateSelectedFormulaPropertyType()
        {
            string validateSelectedFormulaPropertyTypeError = null;
            SetValidationError("SelectedFormulaPropertyType", validateSelectedFormulaPropertyTypeError);
        }

        private void ValidateFormulaConfiguration()
        {
            string validateFormulaConfigurationError = null;
            SetValidationError("FormulaConfiguration", validateFormulaConfigurationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if view data of another type is passed in.
            ConfigureFormulaPropertyTypeDialogData data = (ConfigureFormulaPropertyTypeDialogData)viewData;
            // Values are assigned through the setters, so each changed value revalidates and
            // raises its own PropertyChanged.
            this.PropertyTypeType = data.PropertyTypeType;
            this.AvailableFormulaPropertyTypes = data.AvailableFormulaPropertyTypes;
            // Outside a refresh, setting the selection here may start a service query. The next
            // two lines then assign the content taken from the view data, so the copied content
            // wins.
            this.SelectedFormulaPropertyType = data.SelectedFormulaPropertyType;
            this.FormulaConfiguration = data.FormulaConfiguration;
            // GetOrCreate receives this model as parent; null content in the data leaves the
            // dialog without a child.
            this.FormulaConfigurationContent = (data.FormulaConfigurationContent != null) ? ViewModelFactory.GetOrCreate<FormulaConfigurationContentViewModel>(this, data.FormulaConfigurationContent) : null;
            // Runs last because it iterates AvailableFormulaPropertyTypes, which is assigned
            // above.
            InitLocalizedAvailableFormulaPropertyTypes();
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ConfigureFormulaPropertyTypeDialogData data = (ConfigureFormulaPropertyTypeDialogData)viewData;
            data.PropertyTypeType = this.PropertyTypeType;
            data.AvailableFormulaPropertyTypes = this.AvailableFormulaPropertyTypes;
            data.SelectedFormulaPropertyType = this.SelectedFormulaPropertyType;
            data.FormulaConfiguration = this.FormulaConfiguration;
            // The child converts itself back to view data; when there is no child, the view data
            // gets null content.
            data.FormulaConfigurationContent = (this.FormulaConfigurationContent != null) ? this.FormulaConfigurationContent.GetViewData<FormulaConfigurationContentViewData>() : null;
        }

        /// <summary>
        /// Constructs the observed entity ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields at most one id: the dialog's own EntityId, or nothing when it is null.
            if (this.EntityId != null)
                yield return this.EntityId;
        }

        private FormulaConfigurationContentViewModel _formulaConfigurationContent;

        /// <summary>
        /// Gets or sets the FormulaConfigurationContent value.
        /// </summary>
        public FormulaConfigurationContentViewModel FormulaConfigurationContent
        {
            get
            {
                return _formulaConfigurationContent;
            }

            set
            {
                if (_formulaConfigurationContent != value)
                {
                    _formulaConfigurationContent = value;
                    // Only a non-null child is linked to this parent; clearing the property just
                    // drops the reference.
                    if (_formulaConfigurationContent != null)
                    {
                        _formulaConfigurationContent.SetParentViewModel(this);
                    }

                    Validate();
                    this.FirePropertyChanged("FormulaConfigurationContent");
                }
            }
        }

        private void ValidateFormulaConfigurationContent()
        {
            string validateFormulaConfigurationContentError = null;
            SetValidationError("FormulaConfigurationContent", validateFormulaConfigurationContentError);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // The content slot is appended whether or not a child is set.
            children.Add(_formulaConfigurationContent);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Unlike the property setter, this path assigns the field directly, so neither
            // Validate nor PropertyChanged runs. The parent link below is set for every branch.
            if (propertyName == "FormulaConfigurationContent")
            {
                _formulaConfigurationContent = (FormulaConfigurationContentViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        private void InitLocalizedAvailableFormulaPropertyTypes()
        {
            _localizedAvailableFormulaPropertyTypes = new Dictionary<string, string>();
            // AvailableFormulaPropertyTypes must be non-null and hold no duplicates: foreach over
            // null throws NullReferenceException, and Dictionary.Add throws ArgumentException on a
            // repeated key.
            foreach (var formulaPropertyType in AvailableFormulaPropertyTypes)
            {
                // The raw type string serves as both the dictionary key and the localization key.
                // For example, the list [A, B] gives {A: LocalizeString(A), B: LocalizeString(B)}.
                _localizedAvailableFormulaPropertyTypes.Add(formulaPropertyType,
                    LocalizationManager.Instance.LocalizeString(formulaPropertyType));
            }

            this.FirePropertyChanged("LocalizedAvailableFormulaPropertyTypes");
        }

        private void InitFormulaConfigurationContent()
        {
            try
            {
                // An empty or whitespace-only selection clears the child instead of querying.
                if (string.IsNullOrWhiteSpace(SelectedFormulaPropertyType))
                {
                    FormulaConfigurationContent = null;
                    return;
                }

                // The query runs against the active project, or against the active organization
                // when no project is active.
                var context = WorkspaceService.GetActiveProject() ??
                    WorkspaceService.GetActiveOrganization();
                // The result is cast with as, so a result of any other type becomes null, the same
                // outcome as a failed query.
                var dataContent = ViewModelService.ExecuteOperation(
                    "Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyTypeService",
                    "QueryFormulaConfiguration",
                    context,
                    this,
                    Enumerable.Empty<ViewModel>()) as FormulaConfigurationContentViewModel;

                FormulaConfigurationContent = dataContent;
            }
            catch (Exception ex)
            {
                // Any failure is reported to ErrorProvider and leaves the dialog without a child,
                // which makes SelfAndChildrenAreValid false.
                ErrorProvider.Instance.AddError(ex);
                FormulaConfigurationContent = null;
            }
        }

        public string GetFormulaConfiguration()
        {
            // Returns null when there is no child; otherwise the child builds the configuration
            // text.
            return FormulaConfigurationContent?.GetConfiguration();
        }

        public bool SelfAndChildrenAreValid
        {
            get
            {
                // True only when this model's own validation passes, a configuration child exists,
                // and that child and its children are valid. With no type selected, the result is
                // false.
                return base.IsValid && FormulaConfigurationContent != null &&
                    FormulaConfigurationContent.SelfAndChildrenAreValid;
            }
        }

        public override bool IsValid
        {
            get
            {
                // Each read calls PropagateDialogValidation before returning the base result.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }
    }
}
