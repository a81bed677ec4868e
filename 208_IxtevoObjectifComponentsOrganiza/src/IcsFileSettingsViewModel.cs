/*
 * Holds ICS file settings as a validating view model bound to IcsFileSettingsViewData. Values
 * arrive through CopyFromViewData and leave through CopyToViewData, both going through the public
 * properties. Each setter stores the new value, reruns the whole Validate pass and raises a
 * property-change notification, so a single change revalidates everything. Every validator passes
 * a null error for its own key. GetObservedEntityIds reports the view's own entity and the chosen
 * directory product as the ids to observe.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    /// <summary>
    /// View model for ICS file settings.
    /// </summary>
    [ViewModel(typeof(IcsFileSettingsViewData))]
    public class IcsFileSettingsViewModel : ValidatingViewModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets whether attendees are appended.
        /// </summary>
        public bool AppendAttendees
        {
            get => _appendAttendees;
            set
            {
                // The guard makes assigning the same value a no-op: no revalidation and no
                // notification.
                if (_appendAttendees != value)
                {
                    var old = _appendAttendees;
                    _appendAttendees = value;
                    // Validation runs before the notification, so listeners reading errors on
                    // PropertyChanged see the updated state.
                    Validate();
                    FirePropertyChanged(nameof(AppendAttendees));
                }
            }
        }
        private bool _appendAttendees;

        /// <summary>
        /// Gets or sets whether attachments are appended.
        /// </summary>
        public bool AppendAttachments
        {
            get => _appendAttachments;
            set
            {
                if (_appendAttachments != value)
                {
                    var old = _appendAttachments;
                    _appendAttachments = value;
                    Validate();
                    FirePropertyChanged(nameof(AppendAttachments));
                }
            }
        }
        private bool _appendAttachments;

        /// <summary>
        /// Gets or sets the requirement property used as start date.
        /// </summary>
        public string RequirementStartDateProperty
        {
            get => _requirementStartDateProperty;
            set
            {
                // String != is ordinal and case-sensitive, so a change of letter case alone counts
                // as a change, and null differs from empty.
                if (_requirementStartDateProperty != value)
                {
                    var old = _requirementStartDateProperty;
                    _requirementStartDateProperty = value;
                    Validate();
                    FirePropertyChanged(nameof(RequirementStartDateProperty));
                }
            }
        }
        private string _requirementStartDateProperty;

        /// <summary>
        /// Gets or sets the requirement property used as end date.
        /// </summary>
        public string RequirementEndDateProperty
        {
            get => _requirementEndDateProperty;
            set
            {
                if (_requirementEndDateProperty != value)
                {
                    var old = _requirementEndDateProperty;
                    _requirementEndDateProperty = value;
                    Validate();
                    FirePropertyChanged(nameof(RequirementEndDateProperty));
                }
            }
        }
        private string _requirementEndDateProperty;

        /// <summary>
        /// Display name of the ICS directory product.
        /// </summary>
        public string IcsDirectoryProductName
        {
            // The product name is stored apart from IcsDirectoryProductId; no code in this setter
            // keeps the two in step.
            get => _icsDirectoryProductName;
            set
            {
                if (_icsDirectoryProductName != value)
                {
                    var old = _icsDirectoryProductName;
                    _icsDirectoryProductName = value;
                    Validate();
                    FirePropertyChanged(nameof(IcsDirectoryProductName));
                }
            }
        }
        private string _icsDirectoryProductName;

        /// <summary>
        /// EntityId of the ICS directory product.
        /// </summary>
        public EntityId IcsDirectoryProductId
        {
            get => _icsDirectoryProductId;
            set
            {
                // Unlike the other setters, this one stores and revalidates on every assignment
                // and only afterwards decides whether to notify.
                var old = _icsDirectoryProductId;
                _icsDirectoryProductId = value;
                Validate();
                // Notifies when a null id becomes non-null, or when an existing id is not equal to
                // the new one ignoring version. Example: replacing an id with the same entity at a
                // newer version stores it without notifying, and assigning null over null raises
                // nothing.
                if ((old == null && _icsDirectoryProductId != null) || (old != null && !old.EqualsIgnoreVersion(_icsDirectoryProductId)))
                {
                    FirePropertyChanged(nameof(IcsDirectoryProductId));
                }
            }
        }
        private EntityId _icsDirectoryProductId;

        /// <summary>
        /// List of available requirement date properties.
        /// </summary>
        public List<string> AvailableRequirementDateProperties
        {
            get => _availableRequirementDateProperties;
            set
            {
                // Compared by reference, so assigning a new list with the same strings still
                // notifies, while editing the contents of the current list does not.
                if (!ReferenceEquals(_availableRequirementDateProperties, value))
                {
                    var old = _availableRequirementDateProperties;
                    _availableRequirementDateProperties = value;
                    Validate();
                    FirePropertyChanged(nameof(AvailableRequirementDateProperties));
                }
            }
        }
        private List<string> _availableRequirementDateProperties;

        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public IcsFileSettingsViewModel()
        {
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Reruns the validator of every property, so one change refreshes all error entries. Order
        /// has no effect, since each validator touches only its own key.
        /// </summary>
        protected override void Validate()
        {
            ValidateAppendAttendees();
            ValidateAppendAttachments();
            ValidateRequirementStartDateProperty();
            ValidateRequirementEndDateProperty();
            ValidateIcsDirectoryProductName();
            ValidateIcsDirectoryProductId();
            ValidateAvailableRequirementDateProperties();
        }

        #endregion

        #region Private methods

        private void ValidateAppendAttendees()
        {
            // The error is always null, so this key is always set with no error message.
            string error = null;
            SetValidationError("AppendAttendees", error);
        }

        private void ValidateAppendAttachments()
        {
            string error = null;
            SetValidationError("AppendAttachments", error);
        }

        private void ValidateRequirementStartDateProperty()
        {
            string error = null;
            SetValidationError("RequirementStartDateProperty", error);
        }

        private void ValidateRequirementEndDateProperty()
        {
            string error = null;
            SetValidationError("RequirementEndDateProperty", error);
        }

        private void ValidateDirectoryProductName()
        {
            string error = null;
            SetValidationError("DirectoryProductName", error);
        }

        private void ValidateDirectoryProductId()
        {
            string error = null;
            SetValidationError("DirectoryProductId", error);
        }

        private void ValidateAvailableRequirementDateProperties()
        {
            string error = null;
            SetValidationError("AvailableRequirementDateProperties", error);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other ViewData type. Each assignment goes
        /// through its setter, so a load can revalidate up to seven times and notifies only for
        /// values that differ. The list is taken by reference, not copied.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            IcsFileSettingsViewData data = (IcsFileSettingsViewData)viewData;
            AppendAttendees = data.AppendAttendees;
            AppendAttachments = data.AppendAttachments;
            RequirementStartDateProperty = data.RequirementStartDateProperty;
            RequirementEndDateProperty = data.RequirementEndDateProperty;
            IcsDirectoryProductName = data.IcsDirectoryProductName;
            IcsDirectoryProductId = data.IcsDirectoryProductId;
            AvailableRequirementDateProperties = data.AvailableRequirementDateProperties;
        }

        /// <summary>
        /// Writes both flags, both date property names and the directory product name and id back
        /// onto the view data, with the same cast rule as above.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            IcsFileSettingsViewData data = (IcsFileSettingsViewData)viewData;
            data.AppendAttendees = AppendAttendees;
            data.AppendAttachments = AppendAttachments;
            data.RequirementStartDateProperty = RequirementStartDateProperty;
            data.RequirementEndDateProperty = RequirementEndDateProperty;
            data.IcsDirectoryProductName = IcsDirectoryProductName;
            data.IcsDirectoryProductId = IcsDirectoryProductId;
        }

        /// <summary>
        /// Yields zero to two ids and skips whichever is null. As an iterator, it is evaluated
        /// again on each enumeration.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (IcsDirectoryProductId != null)
            {
                yield return IcsDirectoryProductId;
            }
        }

        private void ValidateIcsDirectoryProductName()
        {
            string error = null;
            SetValidationError("IcsDirectoryProductName", error);
        }

        /// <summary>
        /// Same pattern: sets a null error for IcsDirectoryProductId.
        /// </summary>
        private void ValidateIcsDirectoryProductId()
        {
            string error = null;
            SetValidationError("IcsDirectoryProductId", error);
        }

        #endregion
    }
}
