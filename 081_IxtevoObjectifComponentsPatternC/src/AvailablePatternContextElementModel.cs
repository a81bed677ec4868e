/*
 * Presents one pattern context element that can be chosen, built from the
 * AvailablePatternContextElementData record named in the ViewModel attribute. CopyFromViewData
 * fills the properties from that record and derives DisplayName from the name and the client and
 * server element names. CopyToViewData sends back only StereoTypeId. GetObservedEntityIds returns
 * both the element's own id and its stereotype id as the ids this model observes. Most property
 * changes run validation, but validation sets no error for any property.
 */
#nullable disable

using System.Collections.Generic;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.Extensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof (AvailablePatternContextElementData))]
    public class AvailablePatternContextElementModel : ValidatingViewModel
    {
        private string _clientElementName;
        private string _displayName;
        private bool _isPatternContext;
        private string _name;
        private string _serverElementName;
        private string _stereoTypeHierarchy;
        private EntityId _stereoTypeId;
        private string _stereoTypeName;

        #region Construction

        public AvailablePatternContextElementModel()
        {
        }

        #endregion

        #region Public properties

        public string ClientElementName
        {
            // Change detection uses string equality. On a real change the model revalidates before
            // raising PropertyChanged, so the validation state is already current when listeners
            // are notified.
            set
            {
                if (_clientElementName != value)
                {
                    _clientElementName = value;
                    Validate();
                    FirePropertyChanged(nameof (ClientElementName));
                }
            }
            get => _clientElementName;
        }

        public string DisplayName
        {
            // Unlike the other string setters, DisplayName and Name do not call Validate. They
            // only raise PropertyChanged when the value changes.
            set
            {
                if (_displayName == value)
                    return;
                _displayName = value;
                FirePropertyChanged(nameof (DisplayName));
            }
            get => _displayName;
        }

        public bool IsPatternContext
        {
            set
            {
                if (_isPatternContext != value)
                {
                    _isPatternContext = value;
                    Validate();
                    FirePropertyChanged(nameof (IsPatternContext));
                }
            }
            get => _isPatternContext;
        }

        public string Name
        {
            // Only code in the same assembly can set this. The double negation is plain equality,
            // so an unchanged value returns early without notification.
            internal set
            {
                if (!(_name != value))
                    return;
                _name = value;
                FirePropertyChanged(nameof (Name));
            }
            get => _name;
        }

        public string ServerElementName
        {
            set
            {
                if (_serverElementName != value)
                {
                    _serverElementName = value;
                    Validate();
                    FirePropertyChanged(nameof (ServerElementName));
                }
            }
            get => _serverElementName;
        }

        public string StereoTypeHierarchy
        {
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof (StereoTypeHierarchy));
                }
            }
            get => _stereoTypeHierarchy;
        }

        public EntityId StereoTypeId
        {
            // Stores the value and revalidates on every assignment, but notifies only on a real
            // change. Trace: old null and new null returns silently. Old null and new set fires.
            // Old set with EqualsIgnoreVersion true returns silently even though the field now
            // holds the new instance, so a version-only change is kept but not announced. Any
            // other case fires.
            set
            {
                var stereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (!(stereoTypeId == null && _stereoTypeId != null) && (stereoTypeId == null || stereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
                    return;
                FirePropertyChanged(nameof (StereoTypeId));
            }
            get => _stereoTypeId;
        }

        public string StereoTypeName
        {
            internal set
            {
                if (!(_stereoTypeName != value))
                    return;
                _stereoTypeName = value;
                FirePropertyChanged(nameof (StereoTypeName));
            }
            get => _stereoTypeName;
        }

        #endregion

        #region Protected methods

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The direct cast means view data of any other type throws InvalidCastException.
            var data = (AvailablePatternContextElementData)viewData;
            Name = data.Name;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            ClientElementName = data.ClientElementName;
            ServerElementName = data.ServerElementName;
            IsPatternContext = data.IsPatternContext;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
            // Resets the base class's three-state selection flag on every load.
            IsSelectedThreeState = false;
            // This must run last, because it reads Name, ClientElementName and ServerElementName,
            // which the preceding lines have just assigned.
            DisplayName = Name.GetPatternContextElementDisplayName(ClientElementName, ServerElementName);
        }

        /// <summary>
        /// Only StereoTypeId flows back to the view data. The other properties are filled on load
        /// but not written out.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((AvailablePatternContextElementData)viewData).StereoTypeId = StereoTypeId;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Each id is yielded only when it is non-null, so the sequence holds zero, one or two
            // ids.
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

        #region Protected methods: Validation

        /// <summary>
        /// Each step clears the error for one property, so after any call the model carries no
        /// validation errors for these properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateServerElementName();
            ValidateIsPatternContext();
            ValidateDisplayName();
            ValidateClientElementName();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateClientElementName()
        {
            SetValidationError(nameof (ClientElementName), null);
        }

        private void ValidateDisplayName()
        {
            SetValidationError(nameof (DisplayName), null);
        }

        private void ValidateIsPatternContext()
        {
            SetValidationError(nameof (IsPatternContext), null);
        }

        private void ValidateName()
        {
            SetValidationError(nameof (Name), null);
        }

        private void ValidateServerElementName()
        {
            SetValidationError(nameof (ServerElementName), null);
        }

        private void ValidateStereoTypeHierarchy()
        {
            SetValidationError(nameof (StereoTypeHierarchy), null);
        }

        private void ValidateStereoTypeId()
        {
            SetValidationError(nameof (StereoTypeId), null);
        }

        private void ValidateStereoTypeName()
        {
            SetValidationError(nameof (StereoTypeName), null);
        }

        #endregion
    }
}
