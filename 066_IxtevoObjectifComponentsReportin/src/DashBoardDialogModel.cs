/*
 * Holds the editable state of a dashboard dialog: it copies Name, Description and an optional
 * child ElementViewModel in from DashBoardDialogData, and writes those three values back out. The
 * setters for Name, Description and ElementView rerun the whole Validate pass before raising
 * change notification, so validation errors stay current after each edit. Only Name can produce an
 * error, when it is null or empty. Name also carries Description along while the two still match.
 * ElementView is kept as a child view model through GetChildren and AddChild, with this model as
 * its parent, while OpenDiagram and IsReadOnly never reach the view data.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    /// <summary>
    /// Represents the 'DashBoardDialogModel' view model 
    /// </summary>
    [ViewModel(typeof(DashBoardDialogData))]
    public class DashBoardDialogModel : ValidatingViewModel
    {
        #region Public Properties
        /// <summary>
        /// Set to true by CopyFromViewData when Version is 0; it is neither validated nor copied
        /// back to the view data.
        /// </summary>
        private bool _openDiagram;
        /// <summary>
        /// Gets and sets the value of 'OpenDiagram' property.
        /// </summary>
        public bool OpenDiagram
        {
            get
            {
                return _openDiagram;
            }

            // Raises PropertyChanged on every assignment, even when the value is unchanged, and
            // does not call Validate.
            set
            {
                _openDiagram = value;
                FirePropertyChanged(nameof(OpenDiagram));
            }
        }
        private string _name;
        /// <summary>
        /// Gets and sets the value of 'Name' property.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                if (_name != value)
                {
                    // Keeps the old name so Description can follow Name while it has no separate
                    // value of its own.
                    string oldValue = _name;
                    _name = value;

                    // For example, if Name and Description are both "Sales" and Name is set to
                    // "Q3", Description also becomes "Q3". A Description of "Monthly figures"
                    // would stay as it is. Two nulls also count as a match.
                    if (oldValue == Description)
                    {
                        Description = value;
                    }

                    // Runs only after both fields hold their new values, so the Name error
                    // reflects the updated state.
                    Validate();

                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        #endregion

        #region Construction and destruction
        /// <summary>
        ///  Initializes a new instance of the DashBoardDialogModel class.
        /// </summary>
        public DashBoardDialogModel()
        {

        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Validates the given View Model: all validations that can be performed solely on the view model's model
        /// data without accessing related view models (see also "ValidateAllModelsTogether") should be implemented here.
        /// </summary>
        protected override void Validate()
        {
            // Only ValidateName can record an error; the other four checks pass null, which keeps
            // their keys free of errors.
            ValidateName();
            ValidateElementView();
            ValidateDescription();
            ValidateOpenDiagram();
            ValidateIsReadOnly();
        }

        private void ValidateName()
        {
            string error = null;
            // A name made only of spaces passes this check.
            if (string.IsNullOrEmpty(_name))
            {
                error = LocalizationService.Localize("DashBoardDialog_Error_NoName");
            }
            SetValidationError(nameof(Name), error);
        }

        /// <summary>
        /// Copies data from the view data to the view model
        /// </summary>
        /// <param name="viewData">Orginal data</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            DashBoardDialogData data = (DashBoardDialogData)viewData;

            // Name is set before Description. Setting Name can copy its value into Description,
            // and the next line then replaces that with the stored description.
            Name = data.Name;
            Description = data.Description;
            // A null ElementView in the data gives a null child. Otherwise the factory supplies
            // the child view model, with this model passed as the first argument.
            ElementView = data.ElementView != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.ElementView) : null;
            // When Version is 0, OpenDiagram is switched on. For any other version it keeps its
            // current value.
            if(Version == 0)
            {
                OpenDiagram = true;
            }
        }

        /// <summary>
        /// Copies data from the view model to the view data
        /// </summary>
        /// <param name="viewData">Orginal data</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            DashBoardDialogData data = (DashBoardDialogData)viewData;

            data.Name = Name;
            data.Description = Description;
            // The child is turned back into its ElementViewData; a null child writes null.
            data.ElementView = ElementView != null ? ElementView.GetViewData<ElementViewData>() : null;
        }

        /// <summary>
        /// Return the expected enumeration element
        /// </summary>
        /// <returns>IEnumerable<EntityId></returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields only this model's own id, and nothing when EntityId is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion
        private ElementViewModel _elementView;
        public ElementViewModel ElementView
        {
            get
            {
                return _elementView;
            }

            set
            {
                // Compares references, so assigning the same instance again does not run Validate
                // or raise PropertyChanged.
                if (_elementView != value)
                {
                    _elementView = value;
                    if (_elementView != null)
                    {
                        _elementView.SetParentViewModel(this);
                    }

                    Validate();

                    FirePropertyChanged(nameof(ElementView));
                }
            }
        }

        private void ValidateElementView()
        {
            string error = null;
            SetValidationError(nameof(ElementView), error);
        }

        protected override List<ViewModel> GetChildren()
        {
            var list = base.GetChildren();
            // The element view is appended to the children from the base class whether or not it
            // is null.
            list.Add(_elementView);
            return list;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(ElementView))
            {
                // Assigns the field directly rather than through the setter, so Validate and
                // PropertyChanged do not run here.
                _elementView = (ElementViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for both branches, so every added child gets this model as its parent.
            childViewModel.SetParentViewModel(this);
        }
        private string _description;

        public string Description
        {
            get
            {
                return _description;
            }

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

        private void ValidateDescription()
        {
            string error = null;
            SetValidationError(nameof(Description), error);
        }

        private void ValidateOpenDiagram()
        {
            string error = null;
            SetValidationError(nameof(OpenDiagram), error);
        }
        private bool _isReadOnly;
        /// <summary>
        /// Changes only raise PropertyChanged. The value is neither validated nor copied to or from
        /// the view data.
        /// </summary>
        public bool IsReadOnly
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
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError(nameof(IsReadOnly), error);
        }
    }
}
