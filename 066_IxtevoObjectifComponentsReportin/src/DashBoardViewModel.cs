using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    /// <summary>
    /// View model for a dashboard. Of its four values only StereoTypeId goes back to the view data,
    /// so the name, type name and hierarchy are display-only here.
    /// </summary>
    [ViewModel(typeof(DashBoardViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class DashBoardViewModel : ValidatingViewModel
    {
        #region Public Properties

        public override CommandExtensionKind ValidCommandExtensionKinds
        {
            get
            {
                return CommandExtensionKind.WorkBench;
            }
        }

        private string _stereoTypeName;
        /// <summary>
        /// Gets and sets the value of 'StereoTypeName' property.
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }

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
        /// Compared with EqualsIgnoreVersion, so a version change on the same type does not count
        /// as a change.
        /// </summary>
        EntityId _stereoTypeId;
        /// <summary>
        /// Gets and sets the value of 'StereoTypeId' property.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            set
            {
                // The old value is kept so the change check below can run after the field is
                // already overwritten.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;

                // Validation runs on every assignment, even when the id is unchanged, so errors
                // stay current.
                Validate();

                // Changing from a non-null id to null also fires, provided EqualsIgnoreVersion of
                // null returns false. Setting null when the value is already null fires nothing.
                if ((oldValue == null && _stereoTypeId != null) ||
                     (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        private string _name;
        /// <summary>
        /// Gets and sets the value of 'Name' property.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            internal set
            {
                if (_name != value)
                {
                    _name = value;

                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        #endregion

        #region Construction and destruction
        /// <summary>
        ///  Initializes a new instance of the DashBoardViewModel class.
        /// </summary>
        public DashBoardViewModel()
        {

        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Validates the given View Model: all validations that can be performed solely on the view model's model
        /// data without accessing related view models (see also "ValidateAllModelsTogether") should be implemented here.
        /// </summary>
        protected override void Validate()
        {
            // Each validator sets its own entry, which is currently always null. This pass clears
            // errors rather than raising them.
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateName();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeName), error);
        }

        private void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeId), error);
        }

        private void ValidateName()
        {
            string error = null;
            SetValidationError(nameof(Name), error);
        }
        /// <summary>
        /// Copies data from the view data to the view model
        /// </summary>
        /// <param name="viewData">Orginal data</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if the framework passes view data of another type. The ViewModel
            // attribute ties this class to DashBoardViewData.
            DashBoardViewData data = (DashBoardViewData)viewData;

            StereoTypeName = data.StereoTypeName;
            // Goes through the public setter, so validation and the change event run during
            // loading as well.
            StereoTypeId = data.StereoTypeId;
            Name = data.Name;
            // Assigned last, so the validation its setter triggers sees the other three values
            // already loaded.
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        /// <summary>
        /// Copies data from the view model to the view data
        /// </summary>
        /// <param name="viewData">Orginal data</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            DashBoardViewData data = (DashBoardViewData)viewData;

            // StereoTypeId is the only value written back. Edits to the other properties are never
            // saved by this view model.
            data.StereoTypeId = StereoTypeId;
        }


        /// <summary>
        /// Return the expected enumeration element
        /// </summary>
        /// <returns>IEnumerable<EntityId></returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Observing the type's id as well as the dashboard's lets changes to the chosen type
            // reach this view model. The null checks skip either id before it is assigned.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
        #endregion
        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }

            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;

                    Validate();

                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError(nameof(StereoTypeHierarchy), error);
        }
    }
}
