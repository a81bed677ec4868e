/*
 * Holds the state of a file-conflict dialog: the file name and path, the user's decision, a
 * don't-ask-again flag, visibility flags, and localization keys whose display texts are looked up
 * through LocalizationService each time they are read. ConflictMessage is rebuilt from
 * ConflictMessageLocalizationKey and FileName whenever either of them changes. Most setters store
 * the value only on a real change, then call Validate, which runs all sixteen per-property
 * validators, and then raise their change notification. Only FileName, FilePath, DontAskAgain and
 * UserDecision are copied to and from the view data; the flags and keys are set on the model
 * directly.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ProductComponent;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// The attribute pairs this model with FileProductAskOverwriteDialogData, and both copy methods
    /// cast to that type, so passing any other ViewData throws InvalidCastException.
    /// </summary>
    [ViewModelAttribute(typeof(Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.FileProductAskOverwriteDialogData))]
    public class FileProductAskOverwriteDialogModel : ValidatingViewModel
    {
        #region FileName

        /// <summary>
        /// Null until set; RebuildConflictMessage uses an empty string in place of null when it
        /// builds the message.
        /// </summary>
        private string _fileName;

        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                // String != compares by value, so assigning the same text again does nothing: no
                // rebuild, no validation and no notification.
                if (_fileName != value)
                {
                    // The field must be assigned before RebuildConflictMessage runs, because that
                    // method reads FileName through the getter; if the order were reversed, the
                    // message would be built from the old name.
                    _fileName = value;
                    // This sets ConflictMessage, so listeners receive that notification before the
                    // one for FileName.
                    RebuildConflictMessage();
                    Validate();

                    FirePropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// Every ValidateX method in this class has this shape: it checks no condition and reports
        /// its key with a null message. Validate calls all of them after any change, so a rule
        /// added to one of them is re-evaluated whenever any property changes.
        /// </summary>
        private void ValidateFileName()
        {
            string message = null;

            SetValidationError("FileName", message);
        }

        #endregion

        #region FilePath

        /// <summary>
        /// Copied to and from the view data, but not used by the conflict message or by any derived
        /// text here.
        /// </summary>
        private string _filePath;

        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                if (_filePath != value)
                {
                    _filePath = value;
                    Validate();

                    FirePropertyChanged("FilePath");
                }
            }
        }

        private void ValidateFilePath()
        {
            string message = null;

            SetValidationError("FilePath", message);
        }

        #endregion

        #region DontAskAgain

        /// <summary>
        /// Copied to and from the view data together with UserDecision, so the view data receives
        /// the checkbox state when the dialog's result is written back.
        /// </summary>
        private bool _dontAskAgain;

        /// <remarks generator="generated" />
        public bool DontAskAgain
        {
            get
            {
                return _dontAskAgain;
            }
            set
            {
                if (_dontAskAgain != value)
                {
                    _dontAskAgain = value;
                    Validate();

                    FirePropertyChanged("DontAskAgain");
                }
            }
        }

        private void ValidateDontAskAgain()
        {
            string message = null;

            SetValidationError("DontAskAgain", message);
        }
        #endregion

        #region ShowDontAskAgainCheckBox

        /// <summary>
        /// Defaults to true, like every other Show flag here; none of these flags is copied from or
        /// to the view data, so a new model shows each element until a caller turns it off.
        /// </summary>
        private bool _showDontAskAgainCheckBox = true;

        /// <summary>
        ///   Determines, if the the DontAskAgain checkbox should be visible.
        /// </summary>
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
                    _showDontAskAgainCheckBox = value;
                    Validate();

                    FirePropertyChanged("ShowDontAskAgainCheckBox");
                }
            }
        }

        private void ValidateShowDontAskAgainCheckBox()
        {
            string message = null;

            SetValidationError("ShowDontAskAgainCheckBox", message);
        }

        #endregion

        #region ShowSkipButton

        /// <summary>
        /// Defaults to true and changes only when a caller sets it on the model.
        /// </summary>
        private bool _showSkipButton = true;

        /// <summary>
        ///   Determines, if the skip button should be visible.
        /// </summary>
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
                    _showSkipButton = value;
                    Validate();

                    FirePropertyChanged("ShowSkipButton");
                }
            }
        }

        private void ValidateShowSkipButton()
        {
            string message = null;

            SetValidationError("ShowSkipButton", message);
        }

        #endregion

        #region ShowOverwriteButton

        /// <summary>
        /// Defaults to true and is not read from or written to the view data.
        /// </summary>
        private bool _showOverwriteButton = true;

        /// <summary>
        ///   Determines, if the overwrite button should be visible.
        /// </summary>
        public bool ShowOverwriteButton
        {
            get
            {
                return _showOverwriteButton;
            }
            set
            {
                if (_showOverwriteButton != value)
                {
                    _showOverwriteButton = value;
                    Validate();

                    FirePropertyChanged("ShowOverwriteButton");
                }
            }
        }

        private void ValidateShowOverwriteButton()
        {
            string message = null;

            SetValidationError("ShowOverwriteButton", message);
        }

        #endregion

        #region ShowRenameButton

        /// <summary>
        /// Defaults to true; no label key exists for this button in this class, unlike the skip and
        /// overwrite buttons.
        /// </summary>
        private bool _showRenameButton = true;

        /// <summary>
        ///   Determines, if the rename button should be visible.
        /// </summary>
        public bool ShowRenameButton
        {
            get
            {
                return _showRenameButton;
            }
            set
            {
                if (_showRenameButton != value)
                {
                    _showRenameButton = value;
                    Validate();

                    FirePropertyChanged("ShowRenameButton");
                }
            }
        }

        private void ValidateShowRenameButton()
        {
            string message = null;

            SetValidationError("ShowRenameButton", message);
        }

        #endregion

        #region ConflictMessage

        /// <summary>
        /// Holds the localized conflict text. RebuildConflictMessage writes it, and it stays null
        /// until the first rebuild.
        /// </summary>
        private string _conflictMessage;

        public string ConflictMessage
        {
            get
            {
                return _conflictMessage;
            }
            set
            {
                // This setter only stores the value and raises a notification; unlike most setters
                // here it does not call Validate.
                if (_conflictMessage != value)
                {
                    _conflictMessage = value;

                    FirePropertyChanged("ConflictMessage");
                }
            }
        }

        private void ValidateConflictMessage()
        {
            string message = null;
            SetValidationError("ConflictMessage", message);
        }

        #endregion

        #region ConflictMessageLocalizationKey

        /// <summary>
        /// Starts as String.Empty, so assigning an empty key is not a change and triggers no
        /// rebuild; ConflictMessage stays null until FileName or a different key is set.
        /// </summary>
        private String _conflictMessageLocalizationKey = String.Empty;

        public String ConflictMessageLocalizationKey
        {
            get { return _conflictMessageLocalizationKey; }
            set
            {
                if (_conflictMessageLocalizationKey != value)
                {
                    _conflictMessageLocalizationKey = value;
                    // No notification is raised for the key itself; bound views see the effect
                    // through ConflictMessage's notification, which fires when the rebuilt text
                    // differs from the old one.
                    RebuildConflictMessage();
                }
            }
        }

        /// <summary>
        /// Builds the text in two steps: BuildMessage combines the key with the item name, and
        /// Localize turns that result into display text. For example, if the key is set while
        /// FileName is still null, the message is built with an empty name; setting FileName later
        /// rebuilds it with the real name.
        /// </summary>
        private void RebuildConflictMessage()
        {
            // The null-coalescing operator keeps a null FileName from reaching BuildMessage.
            string itemName = FileName ?? string.Empty;
            string key = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.BuildMessage(ConflictMessageLocalizationKey, itemName);
            ConflictMessage = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize(key);
        }

        private void ValidateConflictMessageLocalizationKey()
        {
            string message = null;

            SetValidationError("ConflictMessageLocalizationKey", message);
        }

        #endregion

        #region DialogTitleLocalizationKey

        /// <summary>
        /// Starts null, and no initializer supplies a default key, unlike the button labels.
        /// </summary>
        private String _dialogTitleLocalizationKey;
        public String DialogTitleLocalizationKey
        {
            get { return _dialogTitleLocalizationKey; }
            set
            {
                if (_dialogTitleLocalizationKey != value)
                {
                    _dialogTitleLocalizationKey = value;
                    FirePropertyChanged("DialogTitleLocalizationKey");

                    // DialogTitle has no backing field, so bindings read it again only when this
                    // second notification tells them it changed.
                    FirePropertyChanged("DialogTitle");
                }
            }
        }

        /// <summary>
        /// Computed on every read and never cached, so the result always reflects the current key.
        /// </summary>
        public String DialogTitle
        {
            get { return Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize(_dialogTitleLocalizationKey); }
        }

        private void ValidateDialogTitleLocalizationKey()
        {
            string message = null;

            SetValidationError("DialogTitleLocalizationKey", message);
        }
        #endregion

        #region SkipButtonContentLocalizationKey

        /// <summary>
        /// This default key gives the skip button a label even when no caller sets one.
        /// </summary>
        private String _skipButtonContentLocalizationKey = "FileProductAskOverwriteDialog_Button_Skip";
        public String SkipButtonContentLocalizationKey
        {
            get { return _skipButtonContentLocalizationKey; }
            set
            {
                if (_skipButtonContentLocalizationKey != value)
                {
                    _skipButtonContentLocalizationKey = value;
                    FirePropertyChanged("SkipButtonContentLocalizationKey");

                    // Raised so that bindings to the computed SkipButtonContent ask the
                    // localization service again.
                    FirePropertyChanged("SkipButtonContent");
                }
            }
        }

        public String SkipButtonContent
        {
            // Localizes the current key on each read.
            get { return Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize(_skipButtonContentLocalizationKey); }
        }

        private void ValidateSkipButtonContentLocalizationKey()
        {
            string message = null;

            SetValidationError("SkipButtonContentLocalizationKey", message);
        }
        #endregion

        #region OverwriteButtonContentLocalizationKey

        /// <summary>
        /// This default key gives the overwrite button a label without setup.
        /// </summary>
        private String _overwriteButtonContentLocalizationKey = "FileProductAskOverwriteDialog_Button_Overwrite";
        public String OverwriteButtonContentLocalizationKey
        {
            get { return _overwriteButtonContentLocalizationKey; }
            set
            {
                if (_overwriteButtonContentLocalizationKey != value)
                {
                    _overwriteButtonContentLocalizationKey = value;
                    FirePropertyChanged("OverwriteButtonContentLocalizationKey");

                    // Needed because OverwriteButtonContent is derived and cannot raise its own
                    // notification.
                    FirePropertyChanged("OverwriteButtonContent");
                }
            }
        }

        public String OverwriteButtonContent
        {
            get { return Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize(_overwriteButtonContentLocalizationKey); }
        }

        private void ValidateOverwriteButtonContentLocalizationKey()
        {
            string message = null;

            SetValidationError("OverwriteButtonContentLocalizationKey", message);
        }
        #endregion

        #region HeadlineTextLocalizationKey

        /// <summary>
        /// Starts null, like the dialog title key.
        /// </summary>
        private String _headlineTextLocalizationKey;
        public String HeadlineTextLocalizationKey
        {
            get { return _headlineTextLocalizationKey; }
            set
            {
                if (_headlineTextLocalizationKey != value)
                {
                    _headlineTextLocalizationKey = value;
                    FirePropertyChanged("HeadlineTextLocalizationKey");

                    // Tells bindings to re-read the derived HeadlineText, which has no field of
                    // its own.
                    FirePropertyChanged("HeadlineText");
                }
            }
        }

        public String HeadlineText
        {
            get { return Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService.Localize(_headlineTextLocalizationKey); }
        }

        private void ValidateHeadlineTextLocalizationKey()
        {
            string message = null;

            SetValidationError("HeadlineTextLocalizationKey", message);
        }
        #endregion

        #region ShowHeadline

        /// <summary>
        /// Defaults to true; independent of HeadlineTextLocalizationKey, which this class never
        /// checks.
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
                    _showHeadline = value;
                    Validate();

                    FirePropertyChanged("ShowHeadline");
                }
            }
        }

        private void ValidateShowHeadline()
        {
            string message = null;

            SetValidationError("ShowHeadline", message);
        }

        #endregion

        #region ShowIcon

        /// <summary>
        /// Defaults to true and is not part of the view data.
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
                    _showIcon = value;
                    Validate();

                    FirePropertyChanged("ShowIcon");
                }
            }
        }

        private void ValidateShowIcon()
        {
            string message = null;

            SetValidationError("ShowIcon", message);
        }

        #endregion

        #region UserDecision

        /// <summary>
        /// Holds the enum's default value until the view data or the view assigns one.
        /// </summary>
        private Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.HandleDoubleFileProductKind _userDecision;
        public Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.HandleDoubleFileProductKind UserDecision
        {
            get
            {
                return _userDecision;
            }
            set
            {
                // Enum values compare by value, so reassigning the current choice raises nothing.
                if (_userDecision != value)
                {
                    _userDecision = value;
                    Validate();

                    FirePropertyChanged("UserDecision");
                }
            }
        }

        private void ValidateUserDecision()
        {
            string message = null;

            SetValidationError("UserDecision", message);
        }

        #endregion

        /// <summary>
        /// Does no setup: field initializers supply the defaults, and ConflictMessage stays null
        /// until a setter triggers a rebuild.
        /// </summary>
        public FileProductAskOverwriteDialogModel()
        {
        }

        /// <summary>
        /// Runs all sixteen validators in a fixed order, so each setter that calls this re-checks
        /// every property, not only the one that changed.
        /// </summary>
        protected override void Validate()
        {
            ValidateFileName();
            ValidateFilePath();
            ValidateDontAskAgain();
            ValidateUserDecision();
            ValidateConflictMessage();
            ValidateShowDontAskAgainCheckBox();
            ValidateShowSkipButton();
            ValidateShowOverwriteButton();
            ValidateShowRenameButton();
            ValidateConflictMessageLocalizationKey();
            ValidateSkipButtonContentLocalizationKey();
            ValidateOverwriteButtonContentLocalizationKey();
            ValidateHeadlineTextLocalizationKey();
            ValidateShowHeadline();
            ValidateShowIcon();
            ValidateDialogTitleLocalizationKey();
        }

        /// <summary>
        /// Assigns through the setters, so only values that differ from the current ones cause
        /// validation and notifications; FileName comes first and rebuilds ConflictMessage with the
        /// current key.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var theViewData = (Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.FileProductAskOverwriteDialogData)viewData;

            FileName = theViewData.FileName;
            FilePath = theViewData.FilePath;
            DontAskAgain = theViewData.DontAskAgain;
            UserDecision = theViewData.UserDecision;
        }

        /// <summary>
        /// Writes back only the four data fields; the flags, keys and ConflictMessage stay in the
        /// model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var theViewData = (Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.FileProductAskOverwriteDialogData)viewData;

            theViewData.FileName = this.FileName;
            theViewData.FilePath = this.FilePath;
            theViewData.DontAskAgain = this.DontAskAgain;
            theViewData.UserDecision = this.UserDecision;
        }

        /// <summary>
        /// Observes only this model's own EntityId; when it is null the sequence is empty.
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
