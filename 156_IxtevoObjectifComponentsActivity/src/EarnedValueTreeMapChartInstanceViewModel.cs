using System.Collections.Generic;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    /// <summary>
    /// Earned value tree map chart instance view model.
    /// </summary>
    [ViewModel(typeof (EarnedValueTreeMapChartInstanceViewData)),
    ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class EarnedValueTreeMapChartInstanceViewModel :
        ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var _nameBeforeChange = _name;
                    _name = value;
                    // Validation runs before the change notification, so listeners already see the
                    // updated error state.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Gets the Stereotype name.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// Gets the StereoType.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // A change is reported only when the id differs ignoring version; a version-only
                // change, or going from a value to null, raises no notification though the field
                // is still replaced.
                if (((oldValue == null) && (_stereoTypeId != null)) ||
                    ((oldValue != null) && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Gets the Stereotype hierarchy.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var _stereoTypeHierarchyBeforeChange = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <summary>
        /// Initializes the members of the <see cref="EarnedValueTreeMapChartInstanceViewModel"/> class.
        /// </summary>
        public EarnedValueTreeMapChartInstanceViewModel()
        {
        }

        /// <summary>
        /// Validates the member values.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateName()
        {

            string validationError = null;

            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateStereoTypeName()
        {

            string validationError = null;

            SetValidationError(nameof(StereoTypeName), validationError);
        }

        private void ValidateStereoTypeId()
        {

            string validationError = null;

            SetValidationError(nameof(StereoTypeId), validationError);
        }

        private void ValidateStereoTypeHierarchy()
        {

            string validationError = null;

            SetValidationError(nameof(StereoTypeHierarchy), validationError);
        }

        /// <summary>
        /// Copies properties from view data.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (EarnedValueTreeMapChartInstanceViewData)viewData;
            Name = typedViewData.Name;
            StereoTypeName = typedViewData.StereoTypeName;
            // Assigned through the property so the version-insensitive change check applies.
            StereoTypeId = typedViewData.StereoTypeId;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
        }

        /// <summary>
        /// Copies properties to view data.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (EarnedValueTreeMapChartInstanceViewData)viewData;
            // Only the name and the stereotype hierarchy go back to the view data; the other
            // stereotype fields are read-only from this side.
            typedViewData.Name = Name;
            typedViewData.StereoTypeHierarchy = StereoTypeHierarchy;
        }

        /// <summary>
        /// Returns an enumeration of entities to observe for data view updates.
        /// </summary>
        /// <returns>Enumeration of entities to observe.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            if (EntityId != null)
            {
                yield return EntityId;
            }
            // The stereotype entity is watched too, so changes to it refresh this view model.
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
    }
}
