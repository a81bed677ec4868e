using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model for the <see cref="GenericCopyToClipboardDialogData"/>.
    /// </summary>
    [ViewModel(typeof(GenericCopyToClipboardDialogData))]
    public class GenericCopyToClipboardDialogModel : ValidatingViewModel
    {

        /// <summary>
        /// Stores the value of <see cref="TextToCopy"/>.
        /// </summary>
        private string _textToCopy;
        /// <summary>
        /// Stores the value of <see cref="SuccessLocalizationKey"/>.
        /// </summary>
        private string _successLocalizationKey;
        /// <summary>
        /// Stores the value of <see cref="FailueLocalizationKey"/>.
        /// </summary>
        private string _failueLocalizationKey;
        /// <summary>
        /// Stores the value of <see cref="TitleKey"/>.
        /// </summary>
        private string _titleKey;
        /// <summary>
        /// Stores the value of <see cref="IsJsonText"/>.
        /// </summary>
        private bool _isJsonText;

        /// <summary>
        /// Gets or sets the text to copy.
        /// </summary>
        /// <value>
        /// The text to copy.
        /// </value>
        public string TextToCopy
        {
            get
            {
                return _textToCopy;
            }
            set
            {
                // Plain string comparison, so setting the same text again neither validates nor
                // notifies.
                if (_textToCopy != value)
                {
                    _textToCopy = value;
                    // Validate runs before the change is raised so bound views read validation
                    // errors that match the new value.
                    Validate();
                    FirePropertyChanged("TextToCopy");
                }
            }
        }

        /// <summary>
        /// Gets or sets the localization key of the success message.
        /// </summary>
        /// <value>
        /// The success localization key.
        /// </value>
        public string SuccessLocalizationKey
        {
            get
            {
                return _successLocalizationKey;
            }
            set
            {
                if (_successLocalizationKey != value)
                {
                    _successLocalizationKey = value;
                    // Every setter runs the full Validate, which clears the errors for all five
                    // properties, not only this one.
                    Validate();
                    FirePropertyChanged("SuccessLocalizationKey");
                }
            }
        }

        /// <summary>
        /// Gets or sets the localization key of the failure message.
        /// </summary>
        /// <value>
        /// The failure localization key.
        /// </value>
        public string FailueLocalizationKey
        {
            get
            {
                return _failueLocalizationKey;
            }
            set
            {
                if (_failueLocalizationKey != value)
                {
                    _failueLocalizationKey = value;
                    Validate();
                    FirePropertyChanged("FailueLocalizationKey");
                }
            }
        }

        /// <summary>
        /// Gets or sets the localization key of the title.
        /// </summary>
        /// <value>
        /// The title localization key.
        /// </value>
        public string TitleKey
        {
            get
            {
                return _titleKey;
            }
            set
            {
                if (_titleKey != value)
                {
                    _titleKey = value;
                    Validate();
                    FirePropertyChanged("TitleKey");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text to copy is JSON.
        /// </summary>
        public bool IsJsonText
        {
            get
            {
                return _isJsonText;
            }
            set
            {
                if (_isJsonText != value)
                {
                    _isJsonText = value;
                    Validate();
                    FirePropertyChanged("IsJsonText");
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GenericCopyToClipboardDialogModel"/> class.
        /// </summary>
        public GenericCopyToClipboardDialogModel()
        {
            // must alwas be empty to prevent copy back
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        protected override void Validate()
        {
            // Each step only sets a null error, so this clears any error for these properties and
            // never blocks anything.
            ValidateTextToCopy();
            ValidateSuccessLocalizationKey();
            ValidateFailueLocalizationKey();
            ValidateTitleKey();
            ValidateIsJsonText();
        }

        /// <summary>
        /// Validates the text to copy.
        /// </summary>
        private void ValidateTextToCopy()
        {
            string validationError = null;
            // A null error clears any previous error for this property.
            SetValidationError("TextToCopy", validationError);
        }

        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        private void ValidateSuccessLocalizationKey()
        {
            string validationError = null;
            SetValidationError("SuccessLocalizationKey", validationError);
        }

        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        private void ValidateFailueLocalizationKey()
        {
            string validationError = null;
            SetValidationError("FailueLocalizationKey", validationError);
        }

        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        private void ValidateTitleKey()
        {
            string validationError = null;
            SetValidationError("TitleKey", validationError);
        }

        /// <summary>
        /// Validates the attribute value.
        /// </summary>
        private void ValidateIsJsonText()
        {
            string validationError = null;
            SetValidationError("IsJsonText", validationError);
        }

        /// <summary>
        /// Copies the model relevant parts of the <paramref name="viewData" /> into <c>this</c>.<br />
        /// Must not be called by clients, will be called from <see cref="ViewModel.Connect" /> method or
        /// <see cref="ViewModel.CopyFromData(RiaFramework.RiaViewData.ViewData)" /> method.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            GenericCopyToClipboardDialogData copyToClipboardDialogData = (GenericCopyToClipboardDialogData)viewData;
            // Each assignment goes through its setter, so Validate and a change notification run
            // for every value that differs.
            TextToCopy = copyToClipboardDialogData.TextToCopy;
            SuccessLocalizationKey = copyToClipboardDialogData.SuccessLocalizationKey;
            FailueLocalizationKey = copyToClipboardDialogData.FailueLocalizationKey;
            TitleKey = copyToClipboardDialogData.TitleKey;
            IsJsonText = copyToClipboardDialogData.IsJsonText;
        }

        /// <summary>
        /// Copies the model into the <paramref name="viewData" />.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            GenericCopyToClipboardDialogData copyToClipboardDialogData = (GenericCopyToClipboardDialogData)viewData;
            // Mirrors CopyFromViewData field for field; a property added to one method must be
            // added to the other or it will not round-trip.
            copyToClipboardDialogData.TextToCopy = TextToCopy;
            copyToClipboardDialogData.SuccessLocalizationKey = SuccessLocalizationKey;
            copyToClipboardDialogData.FailueLocalizationKey = FailueLocalizationKey;
            copyToClipboardDialogData.TitleKey = TitleKey;
            copyToClipboardDialogData.IsJsonText = IsJsonText;
        }

        /// <summary>
        /// If this <see cref="ViewModel" /> is bound to any server side <see cref="ViewData">viewdata</see>,
        /// this method must return the <see cref="EntityId" /> of that viewdata.
        /// </summary>
        /// <returns>
        /// An enumeration of observed entity ids.
        /// </returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds() {
            // Only the dialog's own id is observed; it is skipped while null.
            if (EntityId != null) {
                yield return EntityId;
            }
    
        }
    }
}
