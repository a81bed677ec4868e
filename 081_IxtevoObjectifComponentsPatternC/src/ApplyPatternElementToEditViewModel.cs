/*
 * Backs the dialog for applying a pattern element to edit. Name, stereotype hierarchy, form id,
 * form context stereotype name, execution kind and a diagram flag are copied in from
 * ApplyPatternElementToEditViewData, and each property set re-runs validation and raises a change
 * notification. On save only Name is written back. The Is...Configured helpers report whether the
 * edited element and the form to use each have both an id and a stereotype text, and whether the
 * form's execution kind allows editing.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof(ApplyPatternElementToEditViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.None)]
    public class ApplyPatternElementToEditViewModel : ValidatingViewModel
    {
        private string _formToUseContextStereoTypeName;
        private FormExecutionKind _formToUseFormExecutionKind;
        private EntityId _formToUseId;
        private bool _isElementToEditDiagramEntity;
        private string _name;
        private string _stereoTypeHierarchy;

        public ApplyPatternElementToEditViewModel()
        {
        }

        public EntityId FormToUseId
        {
            get { return _formToUseId; }
            set
            {
                var oldValue = _formToUseId;
                _formToUseId = value;
                Validate();
                // Unlike the other setters, this one calls Validate on every assignment, even when
                // the id is unchanged, and only then decides whether to notify. It raises
                // FormToUseId when the old id was null and the new one is not, or when the old id
                // is non-null and EqualsIgnoreVersion reports a difference. Setting null over null
                // raises nothing, and neither does replacing an id with one that differs only in
                // version.
                if ((oldValue == null && _formToUseId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_formToUseId)))
                {
                    FirePropertyChanged("FormToUseId");
                }
            }
        }

        public FormExecutionKind FormToUseFormExecutionKind
        {
            get { return _formToUseFormExecutionKind; }
            set
            {
                if (_formToUseFormExecutionKind != value)
                {
                    _formToUseFormExecutionKind = value;
                    Validate();
                    FirePropertyChanged("FormToUseFormExecutionKind");
                }
            }
        }

        public string FormToUseContextStereoTypeName
        {
            get { return _formToUseContextStereoTypeName; }
            set
            {
                if (_formToUseContextStereoTypeName != value)
                {
                    _formToUseContextStereoTypeName = value;
                    Validate();
                    FirePropertyChanged("FormToUseContextStereoTypeName");
                }
            }
        }

        public bool IsElementToEditDiagramEntity
        {
            get { return _isElementToEditDiagramEntity; }
            set
            {
                if (_isElementToEditDiagramEntity != value)
                {
                    _isElementToEditDiagramEntity = value;
                    Validate();
                    FirePropertyChanged("IsElementToEditDiagramEntity");
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// Assigns through the public setters rather than the fields, so each changed value runs
        /// Validate and raises its own notification; FormToUseId validates on every assignment,
        /// changed or not.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var applyPatternElementToEditViewData = (ApplyPatternElementToEditViewData) viewData;
            Name = applyPatternElementToEditViewData.Name;
            StereoTypeHierarchy = applyPatternElementToEditViewData.StereoTypeHierarchy;
            FormToUseId = applyPatternElementToEditViewData.FormToUseId;
            FormToUseContextStereoTypeName = applyPatternElementToEditViewData.FormToUseContextStereoTypeName;
            FormToUseFormExecutionKind = applyPatternElementToEditViewData.FormToUseFormExecutionKind;
            IsElementToEditDiagramEntity = applyPatternElementToEditViewData.IsElementToEditDiagramEntity;
        }

        /// <summary>
        /// Only Name goes back into the view data; the other five properties are read from it here
        /// but not written.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var applyPatternElementToEditViewData = (ApplyPatternElementToEditViewData) viewData;
            applyPatternElementToEditViewData.Name = Name;
        }

        /// <summary>
        /// Yields the view model's own EntityId and then FormToUseId, skipping either one when
        /// null, so zero, one or two ids are observed.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (FormToUseId != null)
            {
                yield return FormToUseId;
            }
        }

        /// <summary>
        /// Runs every per-property check in turn; each one passes a null message to
        /// SetValidationError for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeHierarchy();
            ValidateFormToUseId();
            ValidateFormToUseContextStereoTypeName();
            ValidateFormToUseFormExecutionKind();
            ValidateIsElementToEditDiagramEntity();
        }

        private void ValidateFormToUseContextStereoTypeName()
        {
            const string formToUseContextStereoTypeName = null;
            SetValidationError("FormToUseContextStereoTypeName", formToUseContextStereoTypeName);
        }

        private void ValidateFormToUseFormExecutionKind()
        {
            const string formToUseFormExecutionKind = null;
            SetValidationError("FormToUseFormExecutionKind", formToUseFormExecutionKind);
        }

        private void ValidateFormToUseId()
        {
            const string formToUseId = null;
            SetValidationError("FormToUseId", formToUseId);
        }

        private void ValidateIsElementToEditDiagramEntity()
        {
            const string isElementToEditDiagramEntity = null;
            SetValidationError("IsElementToEditDiagramEntity", isElementToEditDiagramEntity);
        }

        private void ValidateName()
        {
            const string name = null;
            SetValidationError("Name", name);
        }

        private void ValidateStereoTypeHierarchy()
        {
            const string stereoTypeHierarchy = null;
            SetValidationError("StereoTypeHierarchy", stereoTypeHierarchy);
        }

        /// <summary>
        /// Determines whether the specified context is filled.
        /// </summary>
        /// <param name="contextEntityId">The context entity id.</param>
        /// <param name="contextStereoTypeHierarchy">The context stereo type hierarchy.</param>
        private bool IsEntityConfigured(EntityId contextEntityId, string contextStereoTypeHierarchy)
        {
            // A context counts as configured only when the id is present and the stereotype text
            // is neither null nor empty; for example, a set id with an empty hierarchy gives
            // false.
            if (contextEntityId == null)
            {
                return false;
            }
            return !string.IsNullOrEmpty(contextStereoTypeHierarchy);
        }

        /// <summary>
        /// Checks the inherited EntityId together with StereoTypeHierarchy.
        /// </summary>
        public bool IsElementToEditConfigured()
        {
            return IsEntityConfigured(EntityId, StereoTypeHierarchy);
        }

        /// <summary>
        /// Pairs FormToUseId with FormToUseContextStereoTypeName rather than with a hierarchy
        /// value.
        /// </summary>
        public bool IsFormToUseConfigured()
        {
            return IsEntityConfigured(FormToUseId, FormToUseContextStereoTypeName);
        }

        /// <summary>
        /// True for any execution kind other than Readonly; the form id is not checked, so an unset
        /// form with a non-Readonly kind still yields true.
        /// </summary>
        public bool IsFormToUseConfiguredForEdit()
        {
            return FormToUseFormExecutionKind != FormExecutionKind.Readonly;
        }
    }
}
