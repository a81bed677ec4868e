using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// The view model that represents the hyperlink.
    /// </summary>
    [ViewModel(typeof(CreateUrlLinkDialogData))]
    public class CreateUrlLinkDialogModel : ValidatingViewModel
    {
        #region Fields

        /// <summary>
        /// Backing field for Name.
        /// </summary>
        private String _name;
        #endregion


        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        public CreateUrlLinkDialogModel()
        {
        }
        #endregion


        #region Properties

        /// <summary>
        /// The updated link.
        /// </summary>
        /// <remarks>Changes notification supported.</remarks>
        public String Name
        {
            get { return _name; }
            set
            {
                // Setting the same text again neither revalidates nor raises a change notice.
                if (_name != value)
                {
                    String oldvalue = _name;
                    // The field must hold the new value before Validate runs, because ValidateName
                    // reads the field.
                    _name = value;
                    // Validation runs before the change notice, so bound error indicators update
                    // together with the text.
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// Triggers the validation for all properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Triggers the validation for the Name property.
        /// </summary>
        private void ValidateName()
        {
            String validationResult = null;

            // Both patterns are rebuilt on each call, so every keystroke that changes Name
            // constructs them again.
            Regex localUriRegex = new Regex(@"([a-zA-Z]:(\\\w+)*\\[a-zA-Z0_9]+)?");
            // This pattern is anchored at both ends and requires an http, https or ftp scheme with
            // a two- or three-letter top-level label.
            Regex internetUriRegex = new Regex(@"^(http|https|ftp)\://[a-zA-Z0-9\-\.]+\.[a-zA-Z]{2,3}(:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~])*[^\.\,\)\(\s]$");

            // Null and empty text get their own message and are never tested against the patterns.
            if (String.IsNullOrEmpty(_name))
            {
                validationResult = LocalizationService.Localize("GenericDialog_Validation_LinkIsEmpty");
            }
            else if (!localUriRegex.IsMatch(_name) && !internetUriRegex.IsMatch(_name))
            {
                validationResult = LocalizationService.Localize("GenericDialog_Validation_LinkIsInvalid");
            }

            // A null result clears the Name error; otherwise the localized message becomes the
            // error.
            SetValidationError("Name", validationResult);
        }
        #endregion

        #region Copy

        /// <summary>
        /// Copy the contents of the ViewData to this instance.
        /// </summary>
        /// <param name="viewData">The ViewData to copy.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            CreateUrlLinkDialogData theViewData = (CreateUrlLinkDialogData)viewData;
            // Assigning through the property validates the loaded link immediately, so a stored
            // invalid link shows its error on open.
            Name = theViewData.Name;
        }

        /// <summary>
        /// Copies the content of the instance to the given view data.
        /// </summary>
        /// <param name="viewData">The view data to copy the content to</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            ((CreateUrlLinkDialogData)viewData).Name = Name;
        }
        #endregion

        #region IViewModelState

        /// <summary>
        /// Retrieves the object ids that are associated with this view model.
        /// </summary>
        /// <returns>Object identifiers.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // An unbound view model observes no entity.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion

    }
}
