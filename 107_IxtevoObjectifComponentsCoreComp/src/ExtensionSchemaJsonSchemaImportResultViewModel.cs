/*
 * Carries the result of a JSON schema import with respect to the context stereotype: an
 * incompatibility flag, the stereotype name to assign and the current stereotype name, all copied
 * to and from ExtensionSchemaJsonSchemaImportResultViewData. Each setter skips an unchanged value;
 * otherwise it stores the value, reruns Validate over all three properties and raises a
 * notification named by a string literal. None of the three checks records an error, and only the
 * base EntityId is observed.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ExtensionSchemaJsonSchemaImportResultViewData))]
    public class ExtensionSchemaJsonSchemaImportResultViewModel : ValidatingViewModel
    {
        private bool _isContextStereoTypeIncompatible;

        public bool IsContextStereoTypeIncompatible
        {
            get
            {
                return _isContextStereoTypeIncompatible;
            }
            set
            {
                if (_isContextStereoTypeIncompatible == value) return;
                _isContextStereoTypeIncompatible = value;
                Validate();
                // The notification name is a literal, so renaming the property leaves it
                // unchanged.
                FirePropertyChanged("IsContextStereoTypeIncompatible");
            }
        }

        private string _contextStereoTypeNameToAssign;

        public string ContextStereoTypeNameToAssign
        {
            get
            {
                return _contextStereoTypeNameToAssign;
            }
            set
            {
                if (_contextStereoTypeNameToAssign == value) return;
                _contextStereoTypeNameToAssign = value;
                Validate();
                FirePropertyChanged("ContextStereoTypeNameToAssign");
            }
        }

        /// <summary>
        /// Reruns all three checks after any change, in this order; each passes a null error under
        /// its property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsContextStereoTypeIncompatible();
            ValidateContextStereoTypeNameToAssign();
            ValidateCurrentContextStereoTypeName();
        }

        private void ValidateIsContextStereoTypeIncompatible()
        {
            const string validationError = null;
            SetValidationError(nameof(IsContextStereoTypeIncompatible), validationError);
        }

        private void ValidateContextStereoTypeNameToAssign()
        {
            const string validationError = null;
            SetValidationError(nameof(ContextStereoTypeNameToAssign), validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast requires the paired view-data type and throws InvalidCastException for any
            // other ViewData.
            var jsonSchemaImportResult = (ExtensionSchemaJsonSchemaImportResultViewData) viewData;

            IsContextStereoTypeIncompatible = jsonSchemaImportResult.IsContextStereoTypeIncompatible;
            ContextStereoTypeNameToAssign = jsonSchemaImportResult.ContextStereoTypeNameToAssign;
            // Each of the three assignments goes through its setter, so every changed value
            // triggers a full Validate and a notification.
            CurrentContextStereoTypeName = jsonSchemaImportResult.CurrentContextStereoTypeName;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var jsonSchemaImportResult = (ExtensionSchemaJsonSchemaImportResultViewData) viewData;

            jsonSchemaImportResult.IsContextStereoTypeIncompatible = IsContextStereoTypeIncompatible;
            jsonSchemaImportResult.ContextStereoTypeNameToAssign = ContextStereoTypeNameToAssign;
            jsonSchemaImportResult.CurrentContextStereoTypeName = CurrentContextStereoTypeName;
        }

        /// <summary>
        /// Yields nothing when EntityId is null, otherwise exactly that one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private string _currentContextStereoTypeName;

        public string CurrentContextStereoTypeName
        {
            get
            {
                return _currentContextStereoTypeName;
            }
            set
            {
                // Ordinal string equality, so names that differ only in case count as a change.
                if (_currentContextStereoTypeName == value) return;
                _currentContextStereoTypeName = value;
                Validate();
                FirePropertyChanged("CurrentContextStereoTypeName");
            }
        }

        private void ValidateCurrentContextStereoTypeName()
        {
            const string validationError = null;
            SetValidationError(nameof(CurrentContextStereoTypeName), validationError);
        }
    }
}
