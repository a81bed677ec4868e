/*
 * Holds an editable copy of general system-notification settings for a backstage view and moves
 * the values in from, and back out to, a GeneralSystemNotificationSettingsViewData.
 * CopyFromViewData pushes each value through its public setter. Each setter stores the value only
 * if it differs, recomputes any derived flag, reruns Validate and then raises a change event under
 * its own name. Two flags are derived rather than carried in the view data:
 * IsNotificationSummaryDiabled follows a summary interval of zero, and IsAllDisabled follows a
 * scope kind of zero. CopyToViewData writes back only the stored settings, and
 * GetObservedEntityIds reports the base class's EntityId when one is set.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// The attribute pairs this view model with GeneralSystemNotificationSettingsViewData, the same
    /// type both copy methods cast their argument to; passing any other ViewData subtype to those
    /// methods throws InvalidCastException at the cast.
    /// </summary>
    [ViewModel(typeof (GeneralSystemNotificationSettingsViewData))]
    public class GeneralSystemNotificationSettingsViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Summary interval as a raw long; zero is the one value the code treats specially, marking
        /// the summary as off through IsNotificationSummaryDiabled. No unit is applied here.
        /// </summary>
        private long _generateSummaryInterval;
        private bool _generateLinkAttachmentsForSharedElements;
        private bool _generateHyperlinksForSharedElements;
        private bool _generateReplyLinksToEditors;
        private bool _sendNotificationsImmediatelyByMail;
        private bool _generateOnlyUnreadNotificationsIntoSummary;
        private bool _sendSummaryOnlyWithExistingSystemNotification;
        /// <summary>
        /// One flag per weekday, each stored, validated and copied on its own; nothing here
        /// combines them.
        /// </summary>
        private bool _sendOnMondays;
        private bool _sendOnTuesdays;
        private bool _sendOnWednesdays;
        private bool _sendOnThursdays;
        private bool _sendOnFridays;
        private bool _sendOnSaturdays;
        private bool _sendOnSundays;
        /// <summary>
        /// Scope kind as a raw long; only zero is interpreted here, where it turns IsAllDisabled
        /// on.
        /// </summary>
        private long _scopeKind;
        /// <summary>
        /// Backing fields for the two derived flags; they are not part of the view data and are
        /// recomputed from _generateSummaryInterval and _scopeKind rather than copied.
        /// </summary>
        private bool _isNotificationSummaryDisabled;
        private bool _isAllDisabled;

        /// <summary>
        /// Besides CopyFromViewData, this setter is the one place that recomputes the summary flag
        /// from the interval.
        /// </summary>
        public long GenerateSummaryInterval
        {
            get { return _generateSummaryInterval; }
            set
            {
                // Equal values skip the whole block, so assigning the current value raises no
                // event, runs no validation and leaves the derived flag untouched;
                // CopyFromViewData recomputes the flag itself for that reason.
                if (_generateSummaryInterval != value)
                {
                    var oldValue = _generateSummaryInterval;
                    _generateSummaryInterval = value;
                    // Updated before Validate and before this property's own event, so a listener
                    // reacting to GenerateSummaryInterval already sees the new flag. Example:
                    // going from 60 to 0 sets the flag true, and going from 0 to 60 sets it false.
                    IsNotificationSummaryDiabled = _generateSummaryInterval == 0;
                    // The whole Validate pass runs on every change, not just this property's
                    // check, so every property's error entry is refreshed each time one value
                    // moves.
                    Validate();
                    FirePropertyChanged("GenerateSummaryInterval");
                }
            }
        }

        /// <summary>
        /// Same pattern as the other boolean settings: compare, store, validate, then notify under
        /// the property's own name, which is the same string used for its validation entry.
        /// </summary>
        public bool GenerateLinkAttachmentsForSharedElements
        {
            get { return _generateLinkAttachmentsForSharedElements; }
            set
            {
                if (_generateLinkAttachmentsForSharedElements != value)
                {
                    var oldValue = _generateLinkAttachmentsForSharedElements;
                    _generateLinkAttachmentsForSharedElements = value;
                    Validate();
                    FirePropertyChanged("GenerateLinkAttachmentsForSharedElements");
                }
            }
        }

        public bool GenerateHyperlinksForSharedElements
        {
            get { return _generateHyperlinksForSharedElements; }
            set
            {
                if (_generateHyperlinksForSharedElements != value)
                {
                    var oldValue = _generateHyperlinksForSharedElements;
                    _generateHyperlinksForSharedElements = value;
                    Validate();
                    FirePropertyChanged("GenerateHyperlinksForSharedElements");
                }
            }
        }

        public bool GenerateReplyLinksToEditors
        {
            get { return _generateReplyLinksToEditors; }
            set
            {
                if (_generateReplyLinksToEditors != value)
                {
                    var oldValue = _generateReplyLinksToEditors;
                    _generateReplyLinksToEditors = value;
                    Validate();
                    FirePropertyChanged("GenerateReplyLinksToEditors");
                }
            }
        }

        public bool SendNotificationsImmediatelyByMail
        {
            get { return _sendNotificationsImmediatelyByMail; }
            set
            {
                if (_sendNotificationsImmediatelyByMail != value)
                {
                    var oldValue = _sendNotificationsImmediatelyByMail;
                    _sendNotificationsImmediatelyByMail = value;
                    Validate();
                    FirePropertyChanged("SendNotificationsImmediatelyByMail");
                }
            }
        }

        public bool GenerateOnlyUnreadNotificationsIntoSummary
        {
            get { return _generateOnlyUnreadNotificationsIntoSummary; }
            set
            {
                if (_generateOnlyUnreadNotificationsIntoSummary != value)
                {
                    var oldValue = _generateOnlyUnreadNotificationsIntoSummary;
                    _generateOnlyUnreadNotificationsIntoSummary = value;
                    Validate();
                    FirePropertyChanged("GenerateOnlyUnreadNotificationsIntoSummary");
                }
            }
        }

        public bool SendSummaryOnlyWithExistingSystemNotification
        {
            get { return _sendSummaryOnlyWithExistingSystemNotification; }
            set
            {
                if (_sendSummaryOnlyWithExistingSystemNotification != value)
                {
                    var oldValue = _sendSummaryOnlyWithExistingSystemNotification;
                    _sendSummaryOnlyWithExistingSystemNotification = value;
                    Validate();
                    FirePropertyChanged("SendSummaryOnlyWithExistingSystemNotification");
                }
            }
        }

        /// <summary>
        /// The weekday setters follow the same compare, store, validate and notify sequence; none
        /// of them touches another day or a derived flag.
        /// </summary>
        public bool SendOnMondays
        {
            get { return _sendOnMondays; }
            set
            {
                if (_sendOnMondays != value)
                {
                    var oldValue = _sendOnMondays;
                    _sendOnMondays = value;
                    Validate();
                    FirePropertyChanged("SendOnMondays");
                }
            }
        }

        public bool SendOnTuesdays
        {
            get { return _sendOnTuesdays; }
            set
            {
                if (_sendOnTuesdays != value)
                {
                    var oldValue = _sendOnTuesdays;
                    _sendOnTuesdays = value;
                    Validate();
                    FirePropertyChanged("SendOnTuesdays");
                }
            }
        }

        public bool SendOnWednesdays
        {
            get { return _sendOnWednesdays; }
            set
            {
                if (_sendOnWednesdays != value)
                {
                    var oldValue = _sendOnWednesdays;
                    _sendOnWednesdays = value;
                    Validate();
                    FirePropertyChanged("SendOnWednesdays");
                }
            }
        }

        public bool SendOnThursdays
        {
            get { return _sendOnThursdays; }
            set
            {
                if (_sendOnThursdays != value)
                {
                    var oldValue = _sendOnThursdays;
                    _sendOnThursdays = value;
                    Validate();
                    FirePropertyChanged("SendOnThursdays");
                }
            }
        }

        public bool SendOnFridays
        {
            get { return _sendOnFridays; }
            set
            {
                if (_sendOnFridays != value)
                {
                    var oldValue = _sendOnFridays;
                    _sendOnFridays = value;
                    Validate();
                    FirePropertyChanged("SendOnFridays");
                }
            }
        }

        public bool SendOnSaturdays
        {
            get { return _sendOnSaturdays; }
            set
            {
                if (_sendOnSaturdays != value)
                {
                    var oldValue = _sendOnSaturdays;
                    _sendOnSaturdays = value;
                    Validate();
                    FirePropertyChanged("SendOnSaturdays");
                }
            }
        }

        public bool SendOnSundays
        {
            get { return _sendOnSundays; }
            set
            {
                if (_sendOnSundays != value)
                {
                    var oldValue = _sendOnSundays;
                    _sendOnSundays = value;
                    Validate();
                    FirePropertyChanged("SendOnSundays");
                }
            }
        }

        public long ScopeKind
        {
            get { return _scopeKind; }
            set
            {
                if (_scopeKind != value)
                {
                    var oldValue = _scopeKind;
                    _scopeKind = value;
                    // Mirrors the interval rule: a scope kind of 0 makes IsAllDisabled true, and
                    // any other value, negative ones included, makes it false. The flag is set
                    // before validation and before the ScopeKind event.
                    IsAllDisabled = (_scopeKind == 0);
                    Validate();
                    FirePropertyChanged("ScopeKind");
                }
            }
        }

        /// <summary>
        /// Calls one per-property check in a fixed order, each ending in SetValidationError keyed
        /// by the property's name, and includes the two derived flags so they get entries as well.
        /// A new setting needs its own check added here to be covered.
        /// </summary>
        protected override void Validate()
        {
            ValidateGenerateSummaryInterval();
            ValidateGenerateLinkAttachmentsForSharedElements();
            ValidateGenerateHyperlinksForSharedElements();
            ValidateGenerateReplyLinksToEditors();
            ValidateSendNotificationsImmediatelyByMail();
            ValidateGenerateOnlyUnreadNotificationsIntoSummary();
            ValidateSendSummaryOnlyWithExistingSystemNotification();
            ValidateSendOnMondays();
            ValidateSendOnTuesdays();
            ValidateSendOnWednesdays();
            ValidateSendOnThursdays();
            ValidateSendOnFridays();
            ValidateSendOnSaturdays();
            ValidateSendOnSundays();
            ValidateScopeKind();
            ValidateIsNotificationSummaryDiabled();
            ValidateIsAllDisabled();
        }

        /// <summary>
        /// Each check builds an error string and hands it to SetValidationError under the same
        /// string the property uses for its change event, so the two keys line up.
        /// </summary>
        private void ValidateGenerateSummaryInterval()
        {
            var validationError = default(string);

            SetValidationError("GenerateSummaryInterval", validationError);
        }

        private void ValidateGenerateLinkAttachmentsForSharedElements()
        {
            var validationError = default(string);

            SetValidationError("GenerateLinkAttachmentsForSharedElements", validationError);
        }

        private void ValidateGenerateHyperlinksForSharedElements()
        {
            var validationError = default(string);

            SetValidationError("GenerateHyperlinksForSharedElements", validationError);
        }

        private void ValidateGenerateReplyLinksToEditors()
        {
            var validationError = default(string);

            SetValidationError("GenerateReplyLinksToEditors", validationError);
        }

        private void ValidateSendNotificationsImmediatelyByMail()
        {
            var validationError = default(string);

            SetValidationError("SendNotificationsImmediatelyByMail", validationError);
        }

        private void ValidateGenerateOnlyUnreadNotificationsIntoSummary()
        {
            var validationError = default(string);

            SetValidationError("GenerateOnlyUnreadNotificationsIntoSummary", validationError);
        }

        private void ValidateSendSummaryOnlyWithExistingSystemNotification()
        {
            var validationError = default(string);

            SetValidationError("SendSummaryOnlyWithExistingSystemNotification", validationError);
        }

        private void ValidateSendOnMondays()
        {
            var validationError = default(string);

            SetValidationError("SendOnMondays", validationError);
        }

        private void ValidateSendOnTuesdays()
        {
            var validationError = default(string);

            SetValidationError("SendOnTuesdays", validationError);
        }

        private void ValidateSendOnWednesdays()
        {
            var validationError = default(string);

            SetValidationError("SendOnWednesdays", validationError);
        }

        private void ValidateSendOnThursdays()
        {
            var validationError = default(string);

            SetValidationError("SendOnThursdays", validationError);
        }

        private void ValidateSendOnFridays()
        {
            var validationError = default(string);

            SetValidationError("SendOnFridays", validationError);
        }

        private void ValidateSendOnSaturdays()
        {
            var validationError = default(string);

            SetValidationError("SendOnSaturdays", validationError);
        }

        private void ValidateSendOnSundays()
        {
            var validationError = default(string);

            SetValidationError("SendOnSundays", validationError);
        }

        private void ValidateScopeKind()
        {
            var validationError = default(string);

            SetValidationError("ScopeKind", validationError);
        }

        /// <summary>
        /// Copies each setting through its public setter rather than the field, so every changed
        /// value triggers its derived flag update, a full Validate pass and a change event, while
        /// unchanged values skip all of that.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Direct cast; a null viewData passes the cast and then fails with
            // NullReferenceException on the first property read.
            var typedViewData = (GeneralSystemNotificationSettingsViewData) viewData;

            GenerateSummaryInterval = typedViewData.GenerateSummaryInterval;
            GenerateLinkAttachmentsForSharedElements = typedViewData.GenerateLinkAttachmentsForSharedElements;
            GenerateHyperlinksForSharedElements = typedViewData.GenerateHyperlinksForSharedElements;
            GenerateReplyLinksToEditors = typedViewData.GenerateReplyLinksToEditors;
            SendNotificationsImmediatelyByMail = typedViewData.SendNotificationsImmediatelyByMail;
            GenerateOnlyUnreadNotificationsIntoSummary = typedViewData.GenerateOnlyUnreadNotificationsIntoSummary;
            SendSummaryOnlyWithExistingSystemNotification = typedViewData.SendSummaryOnlyWithExistingSystemNotification;
            SendOnMondays = typedViewData.SendOnMondays;
            SendOnTuesdays = typedViewData.SendOnTuesdays;
            SendOnWednesdays = typedViewData.SendOnWednesdays;
            SendOnThursdays = typedViewData.SendOnThursdays;
            SendOnFridays = typedViewData.SendOnFridays;
            SendOnSaturdays = typedViewData.SendOnSaturdays;
            SendOnSundays = typedViewData.SendOnSundays;
            // ScopeKind is assigned last among the settings; the order only affects the sequence
            // in which listeners hear events, since each setter touches only its own field and
            // derived flag.
            ScopeKind = typedViewData.ScopeKind;

            // Needed because the setters skip equal values. On a fresh instance
            // _generateSummaryInterval is 0, so loading an interval of 0 never enters the setter,
            // and the flag would stay false; recomputing it here makes it true. The next line does
            // the same for a scope kind of 0 and IsAllDisabled, and both flag setters raise their
            // event even when the value is unchanged.
            IsNotificationSummaryDiabled = _generateSummaryInterval == 0;
            IsAllDisabled = (_scopeKind == 0);
        }

				/// <summary>
				/// Writes back the fifteen stored settings, reading them through the properties;
				/// the two derived flags are not written, and CopyFromViewData rebuilds them from
				/// the interval and the scope kind on the next load.
				/// </summary>
				protected override void CopyToViewData(ViewData viewData)
				{
						// Same cast as in CopyFromViewData, with the same failure for a wrong type
						// or for null.
						var typedViewData = (GeneralSystemNotificationSettingsViewData) viewData;

						typedViewData.GenerateSummaryInterval = GenerateSummaryInterval;
						typedViewData.GenerateLinkAttachmentsForSharedElements = GenerateLinkAttachmentsForSharedElements;
						typedViewData.GenerateHyperlinksForSharedElements = GenerateHyperlinksForSharedElements;
						typedViewData.GenerateReplyLinksToEditors = GenerateReplyLinksToEditors;
						typedViewData.SendNotificationsImmediatelyByMail = SendNotificationsImmediatelyByMail;
						typedViewData.GenerateOnlyUnreadNotificationsIntoSummary = GenerateOnlyUnreadNotificationsIntoSummary;
						typedViewData.SendSummaryOnlyWithExistingSystemNotification = SendSummaryOnlyWithExistingSystemNotification;
						typedViewData.SendOnMondays = SendOnMondays;
						typedViewData.SendOnTuesdays = SendOnTuesdays;
						typedViewData.SendOnWednesdays = SendOnWednesdays;
						typedViewData.SendOnThursdays = SendOnThursdays;
						typedViewData.SendOnFridays = SendOnFridays;
						typedViewData.SendOnSaturdays = SendOnSaturdays;
						typedViewData.SendOnSundays = SendOnSundays;
						typedViewData.ScopeKind = ScopeKind;
				}

				/// <summary>
				/// Iterator that yields the base class's EntityId when it is set and nothing when
				/// it is null, so callers get either an empty sequence or a single id. Because it
				/// is an iterator, the null check runs when the sequence is enumerated, not when
				/// the method is called.
				/// </summary>
				protected override IEnumerable<EntityId> GetObservedEntityIds()
				{
						if (EntityId != null)
								yield return EntityId;
				}

				/// <summary>
				/// Derived flag for the summary state. Its setter has no equality check, so every
				/// assignment, including those in GenerateSummaryInterval and CopyFromViewData,
				/// raises the change event. A direct assignment is not reflected back into
				/// GenerateSummaryInterval, and the next interval change overwrites it.
				/// </summary>
				public bool IsNotificationSummaryDiabled
				{
						get { return _isNotificationSummaryDisabled; }
						set
						{
								_isNotificationSummaryDisabled = value;
								FirePropertyChanged("IsNotificationSummaryDiabled");
						}
				}

				/// <summary>
				/// Same shape as IsNotificationSummaryDiabled but tied to ScopeKind; a direct
				/// assignment lasts only until ScopeKind changes or the data is reloaded.
				/// </summary>
				public bool IsAllDisabled
				{
						get { return _isAllDisabled; }
						set
						{
								_isAllDisabled = value;
								FirePropertyChanged("IsAllDisabled");
						}
				}

				/// <summary>
				/// Gives the derived flag its own entry in the validation set, keyed by its public
				/// property name like every other check.
				/// </summary>
				private void ValidateIsNotificationSummaryDiabled()
				{
						var validationError = default(string);

						SetValidationError("IsNotificationSummaryDiabled", validationError);
				}

				/// <summary>
				/// Counterpart entry for IsAllDisabled, run last in Validate after the scope kind
				/// check.
				/// </summary>
				private void ValidateIsAllDisabled()
				{
						var validationError = default(string);

						SetValidationError("IsAllDisabled", validationError);
				}
		}
}
