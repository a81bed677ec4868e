using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    /// <summary>
    ///     View model to display and edit the data of a requirement or specification dialog.
    /// </summary>
    [ViewModel(typeof(SpecHierarchyDialogData))]
    public class SpecHierarchyDialogModel : ValidatingViewModel
    {
        #region IsReadOnly

        /// <summary>
        ///     The value of IsReadOnly.
        /// </summary>
        private bool _isReadOnly;

        /// <summary>
        ///     Gets or sets the value of IsReadOnly.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    this.FirePropertyChanged("IsReadOnly");
                }
            }
        }

        #endregion

        #region Description

        /// <summary>
        ///     The value of Description.
        /// </summary>
        private string _description;

        /// <summary>
        ///     Gets or sets the value of Description.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    this.Validate();
                    this.FirePropertyChanged("Description");
                }
            }
        }

        #endregion
        #region IsEditable

        /// <summary>
        ///     Flag indicating that the properties of this modell should be editable.
        /// </summary>
        private bool _isEditable;

        /// <summary>
        ///     Gets or sets the value of IsEditable.
        /// </summary>
        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                if (_isEditable != value)
                {
                    _isEditable = value;
                    this.Validate();
                    this.FirePropertyChanged("IsEditable");
                }
            }
        }

        #endregion
        #region Name

        /// <summary>
        ///     The name of the requirement or specification.
        /// </summary>
        private string _name;

        /// <summary>
        ///     Gets or sets the name of the requirement or specification.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }

        #endregion
        #region RequirementName

        /// <summary>
        ///     The name of the requirement that is defined by this hierarchy.
        /// </summary>
        private string _requirementName;

        /// <summary>
        ///     Gets or sets the name of the requirement that is defined by this hierarchy.
        /// </summary>
        public string RequirementName
        {
            get { return _requirementName; }
            set
            {
                if (_requirementName != value)
                {
                    _requirementName = value;
                    this.Validate();
                    this.FirePropertyChanged("RequirementName");
                }
            }
        }

        #endregion
        #region RequirementId

        /// <summary>
        ///     The entity ID of the requirement.
        /// </summary>
        private EntityId _requirementId;

        /// <summary>
        ///     Gets or sets the entity ID of the requirement.
        /// </summary>
        public EntityId RequirementId
        {
            get { return _requirementId; }
            set
            {
                var oldValue = _requirementId;
                _requirementId = value;
                // Validation runs before the equality check, so the error for a null requirement
                // is refreshed on every assignment, even one that raises no notification.
                this.Validate();

                // A change in version alone is stored and validated but not announced.
                if ((oldValue == null && _requirementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_requirementId)))
                {
                    this.FirePropertyChanged("RequirementId");
                }
            }
        }

        #endregion

        /// <summary>
        ///     Initializes a new instance of the <see cref="SpecHierarchyDialogModel" /> class.
        /// </summary>
        public SpecHierarchyDialogModel()
        {
            // Validating once in the constructor marks the empty dialog as invalid, with no name
            // and no requirement, before any data is copied in.
            this.Validate();
        }

        /// <summary>
        ///     Validates this view model.
        /// </summary>
        protected override void Validate()
        {
            // Every property setter runs this full pass, so each assignment in CopyFromViewData
            // revalidates all fields.
            this.ValidateDescription();
            this.ValidateIsEditable();
            this.ValidateName();
            this.ValidateRequirementName();
            this.ValidateRequirementId();
            this.ValidateIsReadOnly();
            this.ValidateStereoTypeName();
            this.ValidateStereoTypeId();
            this.ValidateElement();
        }

        /// <summary>
        ///     Validates the Description property.
        /// </summary>
        private void ValidateDescription()
        {
            string validationError = null;
            this.SetValidationError("Description", validationError);
        }

        /// <summary>
        ///     Validates the IsEditable property.
        /// </summary>
        private void ValidateIsEditable()
        {
            string validationError = null;
            this.SetValidationError("IsEditable", validationError);
        }

        /// <summary>
        ///     Validates the name.
        /// </summary>
        private void ValidateName()
        {
            string validationError = null;
            // A null name and an empty name are both rejected; a name made only of spaces passes.
            if (string.IsNullOrEmpty(this._name))
            {
                validationError = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            this.SetValidationError("Name", validationError);
        }

        /// <summary>
        ///     Validates the requirement name.
        /// </summary>
        private void ValidateRequirementName()
        {
            string validationError = null;
            this.SetValidationError("RequirementName", validationError);
        }

        /// <summary>
        ///     Validates the requirement entity ID.
        /// </summary>
        private void ValidateRequirementId()
        {
            string validationError = null;
            if (_requirementId == null)
            {
                // This message is a fixed string, unlike the localized message for an empty name.
                validationError = "<RequirementId> must not be null.";
            }
            this.SetValidationError("RequirementId", validationError);
        }

        /// <summary>
        ///     Copies the properties of the view data to the view model.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var requirementOrSpecDialogData = (SpecHierarchyDialogData) viewData;
            this.Description = requirementOrSpecDialogData.Description;
            this.IsEditable = requirementOrSpecDialogData.IsEditable;
            this.Name = requirementOrSpecDialogData.Name;
            this.RequirementId = requirementOrSpecDialogData.RequirementId;
            this.RequirementName = requirementOrSpecDialogData.RequirementName;
            this.StereoTypeName = requirementOrSpecDialogData.StereoTypeName;
            this.StereoTypeId = requirementOrSpecDialogData.StereoTypeId;
            // The element view model is obtained from the factory and its parent is set by the
            // Element setter; a null element clears the property.
            this.Element = requirementOrSpecDialogData.Element != null
                              ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, requirementOrSpecDialogData.Element)
                              : null;
        }

        /// <summary>
        ///     Copies the properties of the view model to the view data.
        /// </summary>
        /// <param name="viewData">The view data.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var requirementOrSpecDialogData = (SpecHierarchyDialogData) viewData;
            requirementOrSpecDialogData.Description = this.Description;
            requirementOrSpecDialogData.IsEditable = this.IsEditable;
            requirementOrSpecDialogData.Name = this.Name;
            // RequirementName and StereoTypeName are not written back; only the IDs travel to the
            // view data.
            requirementOrSpecDialogData.RequirementId = this.RequirementId;
            requirementOrSpecDialogData.StereoTypeId = this.StereoTypeId;
            // The element is turned back into view data only when one is present, otherwise null
            // is sent.
            requirementOrSpecDialogData.Element = this.Element != null ? this.Element.GetViewData<ElementViewData>() : null;
        }

        /// <summary>
        ///     Gets the entity IDs observed by this view model.
        /// </summary>
        /// <returns>The entity IDs observed by this view model.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.RequirementId != null)
            {
                yield return this.RequirementId;
            }
            // The stereotype is observed so that changes to it reach the dialog.
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
        }

        /// <summary>
        ///     Validates the IsReadOnly property.
        /// </summary>
        private void ValidateIsReadOnly()
        {
            string validationError = null;
            this.SetValidationError("IsReadOnly", validationError);
        }
        #region StereoTypeName

        /// <summary>
        ///     The value of StereoTypeName.
        /// </summary>
        private string _stereoTypeName;

        /// <summary>
        ///     Gets or sets the value of StereoTypeName.
        /// </summary>
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Only this property has an internal setter and no validation call; it is filled from
            // the view data.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        #endregion;
        #region StereoTypeId

        /// <summary>
        ///     The value of StereoTypeId.
        /// </summary>
        private EntityId _stereoTypeId;

        /// <summary>
        ///     Gets or sets the value of StereoTypeId.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Validation runs before the change check here too, so it happens even when no
                // notification is raised.
                this.Validate();

                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }

        #endregion
        #region Element

        /// <summary>
        ///     The value of Element.
        /// </summary>
        private ElementViewModel _element;

        /// <summary>
        ///     Gets or sets the value of Element.
        /// </summary>
        public ElementViewModel Element
        {
            get { return _element; }
            set
            {
                // The reference comparison means that handing in the same instance again neither
                // re-parents it nor revalidates.
                if (_element != value)
                {
                    _element = value;
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }

        #endregion;

        /// <summary>
        ///     Validates the stereo type name.
        /// </summary>
        private void ValidateStereoTypeName()
        {
            string validationError = null;
            this.SetValidationError("StereoTypeName", validationError);
        }

        /// <summary>
        ///     Validates the stereo type entity ID.
        /// </summary>
        private void ValidateStereoTypeId()
        {
            string validationError = null;
            this.SetValidationError("StereoTypeId", validationError);
        }

        /// <summary>
        ///     Validates the element.
        /// </summary>
        private void ValidateElement()
        {
            string validationError = null;
            this.SetValidationError("Element", validationError);
        }

        /// <summary>
        ///     Gets the children view models.
        /// </summary>
        /// <returns>The list of children view models.</returns>
        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            // The element is added even when it is null, so callers of GetChildren can receive a
            // null entry.
            list.Add(this._element);
            return list;
        }

        /// <summary>
        ///     Adds a child view model to the instance.
        /// </summary>
        /// <param name="childViewModel">The child view model.</param>
        /// <param name="propertyName">The property name of the property that defines the hierarchy relation.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                // This assignment writes the field directly, so no validation or change
                // notification fires; the parent is set just below.
                _element = (ElementViewModel) childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }
    }
}
