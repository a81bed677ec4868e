/*
 * Backs an editable dialog whose values are loaded from, and written back to, a
 * ReqIfExchangeDialogData object. Name, TabPositionSettings, Element and Description rerun
 * Validate whenever they change, and Validate rechecks all six properties, storing one error or
 * null per property with SetValidationError. Only Name, which must not be empty, and Element,
 * which must exist and carry a StereoTypeId, can produce an error; the other checks clear theirs.
 * CopyToViewData writes back four properties; ReqIfToolId and IsReadOnly are not written back.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    /// <summary>
    /// Links this class to ReqIfExchangeDialogData, the type that both mapping methods cast to.
    /// </summary>
    [ViewModel(typeof(ReqIfExchangeDialogData))]
    public class ReqIfExchangeDialogModel : ValidatingViewModel
    {
        #region Attributes (Generated)

        private bool _isReadOnly;
        private string _reqIfToolId;
        private string _name;
        private string _tabPositionSettings;
        private ElementViewModel _element;
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                // Unlike the other public setters, this one notifies but does not call Validate.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }
        public string ReqIfToolId
        {
            get { return _reqIfToolId; }
            // Settable only inside the assembly and not validated on change; its (always empty)
            // check runs only when another property triggers Validate.
            internal set
            {
                if (_reqIfToolId != value)
                {
                    _reqIfToolId = value;
                    FirePropertyChanged(nameof(ReqIfToolId));
                }
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    // Validate runs before the notification, so by the time listeners hear about
                    // the change, the stored errors already reflect the new value.
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        public string TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged(nameof(TabPositionSettings));
                }
            }
        }
        public ElementViewModel Element
        {
            get { return _element; }
            set
            {
                if (_element != value)
                {
                    _element = value;
                    // Setting null skips the parent call, and the Validate that follows then
                    // records the missing-stereotype error under Element.
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged(nameof(Element));
                }
            }
        }
        #endregion Attributes (Generated)

        public ReqIfExchangeDialogModel() : base()
        {
        }

        #region Validation (Generated)

        /// <summary>
        /// Runs all six checks in a fixed order each time. For example, after Name is set to "",
        /// ValidateName stores the localized "GenericDialog_Validation_NameIsEmpty" text under
        /// Name, while ReqIfToolId, TabPositionSettings, Description and IsReadOnly get null.
        /// </summary>
        protected override void Validate()
        {
            ValidateReqIfToolId();
            ValidateName();
            ValidateTabPositionSettings();
            ValidateElement();
            ValidateDescription();
            ValidateIsReadOnly();
        }

        private void ValidateReqIfToolId()
        {
            string error = null;

            SetValidationError(nameof(ReqIfToolId), error);
        }

        private void ValidateName()
        {
            string error = null;

            // A string of only spaces is neither null nor empty, so it passes this check.
            if (string.IsNullOrEmpty(_name))
            {
                error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }

            SetValidationError(nameof(Name), error);
        }

        private void ValidateTabPositionSettings()
        {
            string error = null;

            SetValidationError(nameof(TabPositionSettings), error);
        }

        private void ValidateElement()
        {
            string error = null;

            // Both a missing element and an element with no StereoTypeId give the same message, so
            // the message alone doesn't tell the two cases apart.
            if (_element == null || _element.StereoTypeId == null)
            {
                error = LocalizationService.Localize("GenericDialog_Validation_StereotypeIsMissing");
            }

            SetValidationError(nameof(Element), error);
        }
        #endregion Validation (Generated)

        #region ChildViewModel handling (Generated)

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Added even when null, so the list can hold a null element.
            children.Add(_element);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(Element):
                    // Writes the field directly, so this path neither validates nor raises a
                    // notification; the parent is set just below.
                    _element = (ElementViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }
        #endregion ChildViewModel handling (Generated)

        #region ViewData mapping (Generated)

        protected override void CopyFromViewData(ViewData viewData)
        {
            ReqIfExchangeDialogData data = (ReqIfExchangeDialogData)viewData;

            // Because each setter validates only when its value changes, reloading identical data
            // runs no validation. Element is assigned last, so the checks triggered by earlier
            // setters still see the previous element.
            TabPositionSettings = data.TabPositionSettings;
            ReqIfToolId = data.ReqIfToolId;
            Name = data.Name;
            Description = data.Description;
            Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            ReqIfExchangeDialogData data = (ReqIfExchangeDialogData)viewData;

            data.Name = Name;
            data.Description = Description;
            // A null Element is written as null; otherwise the element's own view data is written.
            data.Element = Element?.GetViewData<ElementViewData>();
            data.TabPositionSettings = TabPositionSettings;
        }

        #endregion ViewData mapping (Generated)
        #region Observed Entity Logic (Generated)

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion Observed Entity Logic (Generated)
        #region Attributes (Generated)

        private string _description;
        /// <summary>
        /// Description managed manually for the moment.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    Validate();
                    FirePropertyChanged(nameof(Description));
                }
            }
        }
        #endregion Attributes (Generated)
        #region Validation (Generated)

        /// <summary>
        /// Like ValidateIsReadOnly below, this check never produces an error; it only clears any
        /// error stored under its property name.
        /// </summary>
        private void ValidateDescription()
        {
            string error = null;

            SetValidationError(nameof(Description), error);
        }

        private void ValidateIsReadOnly()
        {
            string error = null;

            SetValidationError(nameof(IsReadOnly), error);
        }
        #endregion Validation (Generated)

    }
}
