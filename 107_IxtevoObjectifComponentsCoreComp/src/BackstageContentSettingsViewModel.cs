/*
 * Holds a user's backstage choices, namely what the backstage shows and which context opens after
 * login, as bindable properties that mirror BackstageContentSettingsViewData through
 * CopyFromViewData and CopyToViewData. Each data setter stores the value, runs Validate over every
 * property and then raises a change notification, so the validation state is rebuilt after each
 * assignment. Only two rules produce messages: a ShowDashBoard kind needs a dashboard id, and a
 * ShowSelectedContext kind needs a context id. The dashboard and context ids are also reported as
 * observed entities, alongside the model's own id.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Windows;
using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Backstage's essential user's settings
    /// </summary>
    [ViewModel(typeof(BackstageContentSettingsViewData))]
    public class BackstageContentSettingsViewModel : ValidatingViewModel, IBackstageContentSettings
    {
        /// <summary>
        /// Backing fields for the properties below; _isReadOnly is not part of the view data copy
        /// and changes only through IsReadOnly.
        /// </summary>
        private CoreViewDatas.Enumerations.BackstageContentKind _backstageContentKind;
        private EntityId _contentDashBoardId;
        private string _contentDashBoardName;
        private Boolean _isReadOnly;
        private EntityId _openContextIdAfterLogin;
        private string _openContextIdAfterLoginName;
        private CoreViewDatas.Enumerations.OpenContextKind _openContextKind;

        #region Properties

        public CoreViewDatas.Enumerations.BackstageContentKind BackstageContentKind
        {
            get { return _backstageContentKind; }
            set
            {
                // An equal value returns early, so reassigning the same kind neither revalidates
                // nor notifies.
                if (_backstageContentKind != value)
                {
                    CoreViewDatas.Enumerations.BackstageContentKind oldValue = _backstageContentKind;
                    _backstageContentKind = value;
                    // Validation runs before the event, so handlers of the event already see the
                    // updated errors; switching to ShowDashBoard with no dashboard id puts an
                    // error on ContentDashBoardName.
                    Validate();
                    FirePropertyChanged("BackstageContentKind");
                }
            }
        }

        public EntityId ContentDashBoardId
        {
            get { return _contentDashBoardId; }
            // Unlike the other setters, this one stores and validates the value on every
            // assignment; only the notification is filtered.
            set
            {
                EntityId oldValue = _contentDashBoardId;
                _contentDashBoardId = value;
                Validate();
                // Notifies when a null id becomes non-null, or when a non-null old id is not equal
                // to the new one by EqualsIgnoreVersion. Two null ids raise nothing, and an old id
                // A replaced by an id that EqualsIgnoreVersion treats as equal to A also raises
                // nothing.
                if ((oldValue == null && _contentDashBoardId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contentDashBoardId)))
                {
                    FirePropertyChanged("ContentDashBoardId");
                }
            }
        }

        public string ContentDashBoardName
        {
            get { return _contentDashBoardName; }
            set
            {
                if (_contentDashBoardName != value)
                {
                    string oldValue = _contentDashBoardName;
                    _contentDashBoardName = value;
                    Validate();
                    FirePropertyChanged("ContentDashBoardName");
                }
            }
        }

        #endregion

        #region Initialization

        public BackstageContentSettingsViewModel()
        {
        }
        #endregion

        #region Validation

        /// <summary>
        /// Rechecks every property on each call, because the name rules read the kind and id
        /// fields, which change independently of each other.
        /// </summary>
        protected override void Validate()
        {
            ValidateBackstageContentKind();
            ValidateContentDashBoardId();
            ValidateContentDashBoardName();

            ValidateIsReadOnly();
            ValidateOpenContextIdAfterLogin();
            ValidateOpenContextIdAfterLoginName();
            ValidateOpenContextKind();
        }

        private void ValidateBackstageContentKind()
        {
            // No rule applies to the kind itself; a null message is passed for this key.
            string message = null;

            SetValidationError("BackstageContentKind", message);
        }

        private void ValidateContentDashBoardId()
        {
            string message = null;

            SetValidationError("ContentDashBoardId", message);
        }

        private void ValidateContentDashBoardName()
        {
            string message = null;

            // Example: kind ShowDashBoard with _contentDashBoardId null yields the localized
            // no-selection message, while any other kind or a set id yields null. The error is
            // keyed to ContentDashBoardName, not to the id property.
            if (BackstageContentKind == CoreViewDatas.Enumerations.BackstageContentKind.ShowDashBoard && _contentDashBoardId == null)
            {
                message = LocalizationService.Localize("GenericDialog_Validation_NoSelectedElement");
            }

            SetValidationError("ContentDashBoardName", message);
        }
        #endregion

        #region Copy/Paste

        /// <summary>
        /// Assigns through the public setters, so each step reruns Validate and may notify. Midway
        /// through, for instance after the kind becomes ShowDashBoard but before the id is copied,
        /// a transient error appears; it is recomputed once the id is assigned. IsReadOnly is not
        /// copied.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            BackstageContentSettingsViewData viewDataCasted = (BackstageContentSettingsViewData)viewData;

            BackstageContentKind = viewDataCasted.BackstageContentKind;
            ContentDashBoardId = viewDataCasted.ContentDashBoardId;
            ContentDashBoardName = viewDataCasted.ContentDashBoardName;

            OpenContextIdAfterLogin = viewDataCasted.OpenContextIdAfterLogin;
            OpenContextIdAfterLoginName = viewDataCasted.OpenContextIdAfterLoginName;
            OpenContextKind = viewDataCasted.OpenContextKind;
        }

        /// <summary>
        /// Writes the six data properties back onto the given view data; any other view data type
        /// makes the cast throw InvalidCastException.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            BackstageContentSettingsViewData viewDataCasted = (BackstageContentSettingsViewData)viewData;

            viewDataCasted.BackstageContentKind = BackstageContentKind;
            viewDataCasted.ContentDashBoardId = ContentDashBoardId;
            viewDataCasted.ContentDashBoardName = ContentDashBoardName;

            viewDataCasted.OpenContextIdAfterLogin = OpenContextIdAfterLogin;
            viewDataCasted.OpenContextIdAfterLoginName = OpenContextIdAfterLoginName;
            viewDataCasted.OpenContextKind = OpenContextKind;
        }

        #endregion

        /// <summary>
        /// Yields the model's own id, then the dashboard id, then the context id, skipping any that
        /// are null, so it returns between zero and three ids.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId; // this viewmodel.);
            }

            if (ContentDashBoardId != null) // associated dashboard
            {
                yield return ContentDashBoardId;
            }

            if (OpenContextIdAfterLogin != null) // associated menucontext
            {
                yield return OpenContextIdAfterLogin;
            }
        }

        #region IBackstageContentSettings

        /// <summary>
        /// The setter only notifies; it does not run Validate, and the value is not exchanged with
        /// the view data.
        /// </summary>
        public Boolean IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }
        public Boolean SelfAndChildrenAreValid
        {
            // Reads the base validity directly, without first running PropagateDialogValidation as
            // IsValid does.
            get { return base.IsValid; }
        }

        public override Boolean IsValid
        {
            get
            {
                // PropagateDialogValidation runs on every read of IsValid, before the base result
                // is returned.
                PropagateDialogValidation();
                return base.IsValid;
            }
        }

        private void ValidateIsReadOnly()
        {
            string message = null;

            SetValidationError("IsReadOnly", message);
        }

        public EntityId OpenContextIdAfterLogin
        {
            get { return _openContextIdAfterLogin; }
            set
            {
                // Follows the same pattern as ContentDashBoardId: the value is stored and
                // validated unconditionally, and the notification fires only on a change judged by
                // EqualsIgnoreVersion.
                EntityId oldValue = _openContextIdAfterLogin;
                _openContextIdAfterLogin = value;
                Validate();
                if (oldValue == null && _openContextIdAfterLogin != null || (oldValue != null && !oldValue.EqualsIgnoreVersion(_openContextIdAfterLogin)))
                {
                    FirePropertyChanged("OpenContextIdAfterLogin");
                }
            }
        }

        public string OpenContextIdAfterLoginName
        {
            get { return _openContextIdAfterLoginName; }
            set
            {
                if (_openContextIdAfterLoginName != value)
                {
                    string oldValue = _openContextIdAfterLoginName;
                    _openContextIdAfterLoginName = value;
                    Validate();
                    FirePropertyChanged("OpenContextIdAfterLoginName");
                }
            }
        }

        public CoreViewDatas.Enumerations.OpenContextKind OpenContextKind
        {
            get { return _openContextKind; }
            set
            {
                if (_openContextKind != value)
                {
                    CoreViewDatas.Enumerations.OpenContextKind oldValue = _openContextKind;
                    _openContextKind = value;
                    Validate();
                    FirePropertyChanged("OpenContextKind");
                }
            }
        }

        private void ValidateOpenContextIdAfterLogin()
        {
            string message = null;

            SetValidationError("OpenContextIdAfterLogin", message);
        }

        private void ValidateOpenContextIdAfterLoginName()
        {
            string message = null;

            // Mirrors the dashboard rule: ShowSelectedContext with no context id puts the
            // no-selection message on OpenContextIdAfterLoginName; otherwise that key gets null.
            if (OpenContextKind == CoreViewDatas.Enumerations.OpenContextKind.ShowSelectedContext && _openContextIdAfterLogin == null)
            {
                message = LocalizationService.Localize("GenericDialog_Validation_NoSelectedElement");
            }

            SetValidationError("OpenContextIdAfterLoginName", message);
        }

        private void ValidateOpenContextKind()
        {
            string message = null;

            SetValidationError("OpenContextKind", message);
        }

        #endregion
    }
}
