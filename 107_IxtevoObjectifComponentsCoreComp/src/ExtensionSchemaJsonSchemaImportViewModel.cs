/*
 * Holds the input for a JSON schema import: the schema text and a nullable choice about
 * reassigning the context stereotype, mirrored to and from
 * ExtensionSchemaJsonSchemaImportViewData. Both setters skip an unchanged value; otherwise they
 * store it, rerun Validate and notify. Neither check records an error, and only the base EntityId
 * is observed.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(ExtensionSchemaJsonSchemaImportViewData))]
    public class ExtensionSchemaJsonSchemaImportViewModel : ValidatingViewModel
    {
        private string _schema;

        public string Schema
        {
            get
            {
                return _schema;
            }
            set
            {
                // The whole schema text is compared by ordinal value on each assignment, so
                // identical text causes no revalidation.
                if (_schema == value) return;
                _schema = value;
                Validate();
                FirePropertyChanged("Schema");
            }
        }

        /// <summary>
        /// A three-state value: null, true or false. Moving from null to false counts as a change
        /// and notifies.
        /// </summary>
        private bool? _allowReassigningContextStereoType;

        public bool? AllowReassigningContextStereoType
        {
            get
            {
                return _allowReassigningContextStereoType;
            }
            set
            {
                if (_allowReassigningContextStereoType == value) return;
                _allowReassigningContextStereoType = value;
                Validate();
                FirePropertyChanged("AllowReassigningContextStereoType");
            }
        }

        protected override void Validate()
        {
            ValidateSchema();
            ValidateAllowReassigningContextStereoType();
        }

        private void ValidateSchema()
        {
            const string validationError = null;
            SetValidationError(nameof(Schema), validationError);
        }

        private void ValidateAllowReassigningContextStereoType()
        {
            const string validationError = null;
            SetValidationError(nameof(AllowReassigningContextStereoType), validationError);
        }

        /// <summary>
        /// Assigns Schema and then AllowReassigningContextStereoType through their setters, each
        /// running Validate when its value changes.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var jsonSchemaImport = (ExtensionSchemaJsonSchemaImportViewData) viewData;

            Schema = jsonSchemaImport.Schema;
            AllowReassigningContextStereoType = jsonSchemaImport.AllowReassigningContextStereoType;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var jsonSchemaImport = (ExtensionSchemaJsonSchemaImportViewData) viewData;

            jsonSchemaImport.Schema = Schema;
            jsonSchemaImport.AllowReassigningContextStereoType = AllowReassigningContextStereoType;
        }

        /// <summary>
        /// Yields nothing when EntityId is null, otherwise that single id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
