/*
 * Backs a dialog that asks what to do when a directory product already exists, showing a conflict
 * message built from the directory name and letting the user pick a decision and opt out of future
 * prompts. Each settable property follows one pattern: compare, store, run Validate, then raise a
 * change notification, and do nothing when the value is unchanged. The localized texts (title,
 * headline, button captions, conflict message) are built from localization keys through
 * LocalizationService, and changing a key re-raises the dependent text property so bindings
 * re-read it. Only DirectoryName, DirectoryPath, UserDecision and DontAskAgain travel to and from
 * the view data; the display flags and keys stay in the view model.
 */
using System;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// BusinessObject provides business specific presentation semantics
    /// </summary>
    [ViewModelAttribute(typeof(DirectoryProductAskOverwriteDialogData))]
    public class DirectoryProductAskOverwriteDialogModel : ValidatingViewModel
    {
        public DirectoryProductAskOverwriteDialogModel()
        {
        }

        /// <summary>
        /// Besides being shown and copied to the view data, this name is the value inserted into
        /// the conflict message by RebuildConflictMessage.
        /// </summary>
        private string _directoryName;
        /// <summary>
        /// Gets or sets the DirectoryName property. 
        /// </summary>
        /// <value>
        /// A string that contains the name.
        /// </value>
        public string DirectoryName {
			get  {
                return this._directoryName;
			}
			set  {
                // Strings compare by value here, so assigning an equal name skips the message
                // rebuild and raises no notification.
                if (this._directoryName != value)
				{
					var oldValue = this._directoryName;
                    this._directoryName = value;
                    // The message is rebuilt before DirectoryName's own notification, so the
                    // ConflictMessage change is raised first and the new text is already in place
                    // when DirectoryName listeners run.
                    RebuildConflictMessage();
                    Validate();
					FirePropertyChanged("DirectoryName");
					
				}
            }
        }

        private string _directoryPath;
        /// <summary>
        /// Gets or sets the DirectoryPath property. 
        /// </summary>
        /// <value>
        /// A string that contains the path.
        /// </value>
        public string DirectoryPath {
			get  {
                return this._directoryPath;
			}
			set  {
                if (this._directoryPath != value)
				{
					var oldValue = this._directoryPath;
                    this._directoryPath = value;
                    Validate();
					FirePropertyChanged("DirectoryPath");
					
				}
            }
        }

        /// <summary>
        /// Until set or copied from the view data, this holds the enum's default value.
        /// </summary>
        private HandleDoubleDirectoryProductKind _userDecision;
        /// <summary>
        /// Gets or sets the UserDecision property. 
        /// </summary>
        /// <value>
        /// A <see cref="HandleDoubleDirectoryProductKind"></see> that contains the user's decision.
        /// </value>
        public HandleDoubleDirectoryProductKind UserDecision {
			get  {
                return this._userDecision;
			}
			set  {
                if (this._userDecision != value)
				{
					var oldValue = this._userDecision;
                    this._userDecision = value;
                    Validate();
					FirePropertyChanged("UserDecision");
					
				}
            }
        }

        private bool _dontAskAgain;
        /// <summary>
        /// Gets or sets the DontAskAgain property. 
        /// </summary>
        /// <value>
        /// A bool that contains the flag if the question should not be asked again.
        /// </value>
        public bool DontAskAgain {
			get  {
                return this._dontAskAgain;
			}
			set  {
                if (this._dontAskAgain != value)
				{
					var oldValue = this._dontAskAgain;
                    this._dontAskAgain = value;
                    Validate();
					FirePropertyChanged("DontAskAgain");
					
				}
            }
        }

        /// <summary>
        /// This flag and the other Show* flags start as true, so the checkbox, buttons, headline
        /// and icon are visible unless a caller switches them off.
        /// </summary>
        private bool _showDontAskAgainCheckBox = true;

        public bool ShowDontAskAgainCheckBox
        {
            get
            {
                return _showDontAskAgainCheckBox;
            }
            set
            {
                if (_showDontAskAgainCheckBox != value)
                {
                    bool oldValue = _showDontAskAgainCheckBox;
                    _showDontAskAgainCheckBox = value;
                    Validate();
                    FirePropertyChanged("ShowDontAskAgainCheckBox");
                }
            }
        }

        private bool _showSkipButton = true;

        public bool ShowSkipButton
        {
            get
            {
                return _showSkipButton;
            }
            set
            {
                if (_showSkipButton != value)
                {
                    bool oldValue = _showSkipButton;
                    _showSkipButton = value;
                    Validate();
                    FirePropertyChanged("ShowSkipButton");
                }
            }
        }

        private bool _showMergeButton = true;

        public bool ShowMergeButton
        {
            get
            {
                return _showMergeButton;
            }
            set
            {
                if (_showMergeButton != value)
                {
                    bool oldValue = _showMergeButton;
                    _showMergeButton = value;
                    Validate();
                    FirePropertyChanged("ShowMergeButton");
                }
            }
        }

        /// <summary>
        /// Written by RebuildConflictMessage; unlike most setters here it does not call Validate,
        /// and it raises a notification only when the rebuilt text differs from the current one.
        /// </summary>
        private string _conflictMessage;
        public string ConflictMessage
        {
            get { return _conflictMessage; }
            set
            {
                if (_conflictMessage != value)
                {
                    _conflictMessage = value;
                    FirePropertyChanged("ConflictMessage");
                }
            }
        }

        /// <summary>
        /// Starts as an empty key, so DialogTitle depends on what Localize returns for an empty key
        /// until a caller assigns one.
        /// </summary>
        private string _dialogTitleLocalizationKey = string.Empty;
        public string DialogTitleLocalizationKey
        {
            get { return _dialogTitleLocalizationKey; }
            set
            {
                if (_dialogTitleLocalizationKey != value)
                {
                    _dialogTitleLocalizationKey = value;
                    FirePropertyChanged(nameof(DialogTitleLocalizationKey));
                    // DialogTitle has no setter or backing field, so this extra notification is
                    // the only way bindings learn the title text changed.
                    FirePropertyChanged(nameof(DialogTitle));
                }
            }
        }

        /// <summary>
        /// Localized on every read rather than cached, so it always reflects the current key.
        /// </summary>
        public string DialogTitle => LocalizationService.Localize(_dialogTitleLocalizationKey);

        private string _conflictMessageLocalizationKey = string.Empty;
        public string ConflictMessageLocalizationKey
        {
            get { return _conflictMessageLocalizationKey; }
            set
            {
                // This setter raises no notification for the key itself; bindings only see the
                // change through the ConflictMessage notification that the rebuild raises when the
                // text differs.
                if (_conflictMessageLocalizationKey != value)
                {
                    _conflictMessageLocalizationKey = value;
                    RebuildConflictMessage();
                }
            }
        }

        /// <summary>
        /// Combines the current conflict message key with DirectoryName and stores the localized
        /// result in ConflictMessage; called whenever either input changes, so the message tracks
        /// both.
        /// </summary>
        private void RebuildConflictMessage()
        {
            // Get the base message and replace the format parameter holder '0' with the actual 
            // Directoryname
            string directoryName = DirectoryName ?? string.Empty;
            // A null DirectoryName is passed as an empty string, so the message is still built
            // when no name has been set yet.
            string messageTemplate = LocalizationService.BuildMessage(ConflictMessageLocalizationKey, directoryName);
            // The text built from the key and name is passed through Localize again before being
            // stored.
            ConflictMessage = LocalizationService.Localize(messageTemplate);
        }

        /// <summary>
        /// The skip, merge and headline keys start with fixed defaults, so their texts are
        /// available without a caller setting a key.
        /// </summary>
        private string _skipButtonContentLocalizationKey = "DirectoryProductAskOverwriteDialog_Button_Skip";
        public string SkipButtonContentLocalizationKey
        {
            get { return _skipButtonContentLocalizationKey; }
            set
            {
                if (_skipButtonContentLocalizationKey != value)
                {
                    _skipButtonContentLocalizationKey = value;
                    FirePropertyChanged(nameof(SkipButtonContentLocalizationKey));
                    // SkipButtonContent is computed from the key, so it needs its own notification
                    // here to refresh the caption.
                    FirePropertyChanged(nameof(SkipButtonContent));
                }
            }
        }
        /// <summary>
        /// Re-localized on each read, like the other computed captions.
        /// </summary>
        public string SkipButtonContent => LocalizationService.Localize(_skipButtonContentLocalizationKey);

        private string _mergeButtonContentLocalizationKey = "DirectoryProductAskOverwriteDialog_Button_Merge";
        public string MergeButtonContentLocalizationKey
        {
            get { return _mergeButtonContentLocalizationKey; }
            set
            {
                if (_mergeButtonContentLocalizationKey != value)
                {
                    _mergeButtonContentLocalizationKey = value;
                    FirePropertyChanged(nameof(MergeButtonContentLocalizationKey));
                    // Raises the computed caption's name as well so the merge button text
                    // refreshes.
                    FirePropertyChanged(nameof(MergeButtonContent));
                }
            }
        }
        public string MergeButtonContent => LocalizationService.Localize(_mergeButtonContentLocalizationKey);

        private string _headlineTextLocalizationKey = "DirectoryProductAskOverwriteDialog_Headline";
        public string HeadlineTextLocalizationKey
        {
            get { return _headlineTextLocalizationKey; }
            set
            {
                if (_headlineTextLocalizationKey != value)
                {
                    _headlineTextLocalizationKey = value;
                    FirePropertyChanged(nameof(HeadlineTextLocalizationKey));
                    FirePropertyChanged(nameof(HeadlineText));
                }
            }
        }
        /// <summary>
        /// Computed from the current headline key on each read.
        /// </summary>
        public string HeadlineText => LocalizationService.Localize(_headlineTextLocalizationKey);

        /// <summary>
        /// Whether the headline area is shown; independent of HeadlineText, which is still computed
        /// when hidden.
        /// </summary>
        private bool _showHeadline = true;
        public bool ShowHeadline
        {
            get
            {
                return _showHeadline;
            }
            set
            {
                if (_showHeadline != value)
                {
                    bool oldValue = _showHeadline;
                    _showHeadline = value;
                    Validate();
                    FirePropertyChanged(nameof(ShowHeadline));
                }
            }
        }

        /// <summary>
        /// Whether the dialog's icon is shown; defaults to true like the other display flags.
        /// </summary>
        private bool _showIcon = true;
        public bool ShowIcon
        {
            get
            {
                return _showIcon;
            }
            set
            {
                if (_showIcon != value)
                {
                    bool oldValue = _showIcon;
                    _showIcon = value;
                    Validate();
                    FirePropertyChanged(nameof(ShowIcon));
                }
            }
        }
        /// <summary>
        /// Validate the ViewModel. This includes validation of dependencies between the values of
        /// the contained properties and the definition of validation errors to indicate detected 
        /// validation problems.
        /// </summary>
        protected override void Validate()
        {
            // Runs each per-property check in turn; every check here passes a null error, so a
            // full run clears any error previously registered for these property names.
            ValidateDirectoryName();
            ValidateDirectoryPath();
            ValidateUserDecision();
            ValidateDontAskAgain();
            ValidateShowDontAskAgainCheckBox();
            ValidateShowSkipButton();
            ValidateShowMergeButton();
            ValidateConflictMessage();
            ValidateConflictMessageLocalizationKey();
            ValidateSkipButtonContentLocalizationKey();
            ValidateMergeButtonContentLocalizationKey();
            ValidateHeadlineTextLocalizationKey();
            ValidateShowHeadline();
            ValidateShowIcon();
            ValidateDialogTitleLocalizationKey();
        }
        /// <summary>
        /// Passing null as the error marks DirectoryName as valid; no value of the name is
        /// rejected.
        /// </summary>
        private void ValidateDirectoryName()
        {
            String validationError = null;
            SetValidationError("DirectoryName", validationError);
        }
        private void ValidateDirectoryPath()
        {
            String validationError = null;
            SetValidationError("DirectoryPath", validationError);
        }
        private void ValidateUserDecision()
        {
            String validationError = null;
            SetValidationError("UserDecision", validationError);
        }
        private void ValidateDontAskAgain()
        {
            String validationError = null;
            SetValidationError("DontAskAgain", validationError);
        }
        /// <summary>
        ///  Copy the attribute values from given ViewData.This is the point where the ViewMedel copies 
        ///  the data from the instance of the ViewData and updates its properties.
        /// </summary>
        /// <param name="viewData">ViewData that should be transfered to the ViewModel.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the framework hands over view data of
            // another type.
            DirectoryProductAskOverwriteDialogData data = (DirectoryProductAskOverwriteDialogData)viewData;
            // Assigning through the property rather than the field triggers the conflict message
            // rebuild with whatever conflict key is current at that moment.
            DirectoryName = data.DirectoryName;
            DirectoryPath = data.DirectoryPath;
            UserDecision = data.UserDecision;
            // Only these four values are read; display flags, localization keys and the built
            // message keep their current values.
            DontAskAgain = data.DontAskAgain;
        }
        /// <summary>
        /// Access the attribute values from given ViewData.This is the point where the ViewModel copies its
        /// properties over into the instance of the ViewData.
        /// </summary>
        /// <param name="viewData">ViewData that should be filled from the ViewModel.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            // Same cast rule as in CopyFromViewData; the view data object is filled in place.
            DirectoryProductAskOverwriteDialogData data = (DirectoryProductAskOverwriteDialogData)viewData;
            data.DirectoryName = this.DirectoryName;
            data.DirectoryPath = this.DirectoryPath;
            // Writes back the user's choice so the caller reading the view data sees the selected
            // decision and the opt-out flag.
            data.UserDecision = this.UserDecision;
            data.DontAskAgain = this.DontAskAgain;
        }
        /// <summary>
        /// Implements <see cref="Ixtevo.RiaFramework.RiaViewModel.ViewModel"/> members
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields nothing when no entity id is set and otherwise exactly that one id.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// This and the following validators follow the same rule as ValidateDirectoryName: each
        /// clears the error for its property name.
        /// </summary>
        private void ValidateShowDontAskAgainCheckBox()
        {
            String validationError = null;
            SetValidationError("ShowDontAskAgainCheckBox", validationError);
        }
        private void ValidateShowSkipButton()
        {
            String validationError = null;
            SetValidationError("ShowSkipButton", validationError);
        }
        private void ValidateShowMergeButton()
        {
            String validationError = null;
            SetValidationError("ShowMergeButton", validationError);
        }
        /// <summary>
        /// ConflictMessage is validated here even though its own setter never calls Validate; it is
        /// checked only when another property change runs Validate.
        /// </summary>
        private void ValidateConflictMessage()
        {
            String validationError = null;
            SetValidationError("ConflictMessage", validationError);
        }

        private void ValidateConflictMessageLocalizationKey()
        {
            String validationError = null;
            SetValidationError("ConflictMessageLocalizationKey", validationError);
        }

        private void ValidateSkipButtonContentLocalizationKey()
        {
            String validationError = null;
            SetValidationError("SkipButtonContentLocalizationKey", validationError);
        }

        private void ValidateMergeButtonContentLocalizationKey()
        {
            String validationError = null;
            SetValidationError("MergeButtonContentLocalizationKey", validationError);
        }

        private void ValidateHeadlineTextLocalizationKey()
        {
            String validationError = null;
            SetValidationError("HeadlineTextLocalizationKey", validationError);
        }

        private void ValidateShowHeadline()
        {
            String validationError = null;
            SetValidationError("ShowHeadline", validationError);
        }

        private void ValidateShowIcon()
        {
            String validationError = null;
            SetValidationError("ShowIcon", validationError);
        }

        /// <summary>
        /// Called last in Validate, though DialogTitleLocalizationKey's setter itself does not
        /// trigger validation.
        /// </summary>
        private void ValidateDialogTitleLocalizationKey()
        {
            String validationError = null;
            SetValidationError("DialogTitleLocalizationKey", validationError);
        }
    }
}
