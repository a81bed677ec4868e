/*
 * Wraps one personal access token's data for display in a token list, copying expiration date,
 * name, access kind and referenced hierarchy id to and from AccessTokenViewData. Each property
 * setter stores the new value, reruns Validate over all four properties and raises a change
 * notification. Bindings therefore refresh after every assignment, including those made while
 * loading. IsActive is not stored: it is worked out on each read from the expiration date and the
 * current local time, and its notification is raised from the ExpirationDateTime setter.
 * GetObservedEntityIds reports the ids this model observes: its own and the referenced hierarchy
 * id, when set.
 */
using System;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary> 
    ///Viewmodel of a personal access token (preview) <para/> 
    /// This VM is used when displaying all tokens to the user in the ObjectiF Lead client.
    /// </summary>
    [ViewModel(typeof(AccessTokenViewData))]
    public class AccessTokenViewModel : ValidatingViewModel
    {
        /// <summary> ExpirationDateTime of AccessToken. </summary>
        public DateTime? ExpirationDateTime
        {
            get { return _expirationDateTime; }
            set
            {
                if (_expirationDateTime != value)
                {
                    DateTime? oldValue = _expirationDateTime;
                    _expirationDateTime = value;

                    // The active/expired text depends on this date, so bindings to IsActive are
                    // told to re-read it. This is the only place in the class that raises that
                    // notification, so merely reaching the expiration time does not refresh the
                    // text.
                    FirePropertyChanged(nameof(IsActive));

                    Validate();
                    FirePropertyChanged(nameof(ExpirationDateTime));
                }
            }
        }

        /// <summary> Descriptive name of Token. </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public AccessKind ElementHierarchyAccessElementHierarchyAccessKind
        {
            get { return _elementHierarchyAccessElementHierarchyAccessKind; }
            set
            {
                if (_elementHierarchyAccessElementHierarchyAccessKind != value)
                {
                    var oldValue = _elementHierarchyAccessElementHierarchyAccessKind;
                    _elementHierarchyAccessElementHierarchyAccessKind = value;
                    Validate();
                    FirePropertyChanged(nameof(ElementHierarchyAccessElementHierarchyAccessKind));
                }
            }
        }

        public EntityId ElementHierarchyAccessId
        {
            get { return _elementHierarchyAccessId; }
            set
            {
                // Unlike the other setters, this one stores and validates on every call, even when
                // the new id equals the current one.
                var oldValue = _elementHierarchyAccessId;
                _elementHierarchyAccessId = value;

                Validate();

                // Notifies only when the id really changes: from null to an id, or to an id that
                // EqualsIgnoreVersion rejects. The same entity with only a different version is
                // stored without notification.
                if (oldValue == null && _elementHierarchyAccessId != null
                    || oldValue != null && !oldValue.EqualsIgnoreVersion(_elementHierarchyAccessId))
                {
                    FirePropertyChanged(nameof(ElementHierarchyAccessId));
                }
            }
        }

        /// <summary> Returns whether a token is active or expired. </summary>
        public string IsActive
        {
            get
            {
                // No expiration date means the token is shown as active.
                if (!_expirationDateTime.HasValue)
                {
                    return LocalizationManager.Instance.LocalizeString("AccessTokenView_token_active");
                }

                var now = DateTime.Now;
                // Inclusive comparison against local time: a token expiring at exactly the current
                // moment still reads as active, and one second later it reads as expired.
                if (now <= _expirationDateTime)
                {
                    return LocalizationManager.Instance.LocalizeString("AccessTokenView_token_active");
                }

                return LocalizationManager.Instance.LocalizeString("AccessTokenView_token_expired");
            }
        }

        private DateTime? _expirationDateTime;
        private string _name;
        private AccessKind _elementHierarchyAccessElementHierarchyAccessKind;
        private EntityId _elementHierarchyAccessId;

        /// <summary>
        /// Runs every per-property check. Each check below reports a null error for its property,
        /// so a pass leaves no error set for these four properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateExpirationDateTime();
            ValidateName();
            ValidateElementHierarchyAccessElementHierarchyAccessKind();
            ValidateElementHierarchyAccessId();
        }

        private void ValidateExpirationDateTime()
        {
            string validationError = null;

            SetValidationError(nameof(ExpirationDateTime), validationError);
        }

        private void ValidateName()
        {
            string validationError = null;

            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateElementHierarchyAccessElementHierarchyAccessKind()
        {
            string validationError = null;

            SetValidationError(nameof(ElementHierarchyAccessElementHierarchyAccessKind), validationError);
        }

        private void ValidateElementHierarchyAccessId()
        {
            string validationError = null;

            SetValidationError(nameof(ElementHierarchyAccessId), validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // A view data object of another type makes this cast throw InvalidCastException.
            AccessTokenViewData viewDataModel = (AccessTokenViewData)viewData;

            // Assigning through the setters means each loaded value is validated and announced
            // just like a user edit.
            ExpirationDateTime = viewDataModel.ExpirationDateTime;
            Name = viewDataModel.Name;
            ElementHierarchyAccessElementHierarchyAccessKind = viewDataModel.ElementHierarchyAccessElementHierarchyAccessKind;
            ElementHierarchyAccessId = viewDataModel.ElementHierarchyAccessId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            AccessTokenViewData viewDataModel = (AccessTokenViewData)viewData;

            viewDataModel.ExpirationDateTime = ExpirationDateTime;
            viewDataModel.Name = Name;
            viewDataModel.ElementHierarchyAccessElementHierarchyAccessKind = ElementHierarchyAccessElementHierarchyAccessKind;
            viewDataModel.ElementHierarchyAccessId = ElementHierarchyAccessId;
        }

        /// <summary>
        /// Yields zero, one or two ids: the token's own EntityId and the hierarchy id it refers to,
        /// each only when not null.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ElementHierarchyAccessId != null)
            {
                yield return ElementHierarchyAccessId;
            }
        }
    }
}
