/*
 * Holds the editable fields of a stakeholder-requirement-interest relationship for a dialog
 * (Weight, Name, Description, TabPositionSettings, IsReadOnly and a child ElementViewModel) and
 * moves them between the view model and StakeholderReqInterestRshpDialogData. Every setter except
 * the one for IsReadOnly compares with the stored value, stores the new one, runs Validate over
 * all fields and then raises PropertyChanged using the property's name as a string. Of the
 * per-field checks, only Weight consults a rule, through StakeholderReqInterestRshipValidator; the
 * others reset their error to null. Element is a child view model: it is parented on assignment,
 * listed by GetChildren and rebuilt through ViewModelFactory when copying from view data.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Validation;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(StakeholderReqInterestRshpDialogData))]
    public class StakeholderReqInterestRshpDialogModel : ValidatingViewModel
    {

        #region Fields
        /// <summary>
        /// Backing fields; each is written only through its property setter, except _element, which
        /// AddChild also assigns directly.
        /// </summary>
        private Int64 _weight;
        private String _name;
        private ElementViewModel _element;
        private String _description;
        private String _tabPositionSettings;
        private Boolean _isReadOnly;
		#endregion

        #region Properties
        /// <summary>
        /// The Weight property represents the weight for an StakeholderReqInterestRelationship.
        /// </summary>
        
        public Int64 Weight
        {
            get { return _weight; }
            set
            {
                // Value comparison on Int64: setting the same weight again skips both validation
                // and notification.
                if (_weight != value)
                {
                    _weight = value;
                    Validate();
                    FirePropertyChanged("Weight");
                }
            }
        }

        /// <summary>
        /// The Name property represents the name of an StakeholderReqInterestRelationship.
        /// </summary>
        public String Name
        {
            get { return _name; }
            set
            {
                // String != compares contents, so an equal string held in a different instance is
                // ignored.
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Element
        /// </summary>
        public ElementViewModel Element
        {
            get { return _element; }
            set
            {
                // Reference comparison between view models; a new element is parented to this
                // model before validation and notification run.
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
        #endregion

        #region Methods

        /// <summary>
        /// Validates ViewModel properties data
        /// </summary>
        protected override void Validate()
        {
            // All six checks run on each change, so the Weight rule is re-evaluated even when only
            // Name or Description changes.
            ValidateWeight();
            ValidateName();
            ValidateElement();
            ValidateDescription();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
		}

        private void ValidateWeight()
        {
            String errorMessage = null;
            // errorMessage is an out argument, so the validator must assign it and the null above
            // is overwritten; the resulting message, possibly null, is stored under the Weight
            // key.
            StakeholderReqInterestRshipValidator.ValidateWeight(_weight, out errorMessage);
            SetValidationError("Weight", errorMessage);
        }

        private void ValidateName()
        {
            String errorMessage = null;
            // Null clears any error previously set for Name; no rule is applied.
            SetValidationError("Name", errorMessage);
        }

        private void ValidateElement()
        {
            String errorMessage = null;
            SetValidationError("Element", errorMessage);
        }

        /// <summary>
        /// Gets all child view models of the <see cref="StakeholderReqInterestRshpDialogModel"/>.
        /// </summary>
        /// <returns></returns>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            // Added even when null, so the list then holds a null entry when no element is set.
            children.Add(_element);
            return children;
        }

        /// <summary>
        /// Adds a view model to the <see cref="StakeholderReqInterestRshpDialogModel"/> children.
        /// </summary>
        /// <param name="childViewModel">The child view model.</param>
        /// <param name="propertyName">The property name.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The literal must match the Element property name; any other name is passed to the
            // base implementation.
            if (propertyName == "Element")
            {
                // Direct field write: unlike the Element setter, this neither validates nor raises
                // PropertyChanged.
                _element = (ElementViewModel) childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Applies to both branches, so every child added here is parented to this model.
            childViewModel.SetParentViewModel(this);
        }
        /// <summary>
        /// Copies values from <see cref="StakeholderReqInterestRshpDialogData"/> to this <see cref="StakeholderReqInterestRshpDialogModel"/>.
        /// </summary>
        /// <param name="viewData"><see cref="StakeholderReqInterestRshpDialogData"/> to copy from.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            StakeholderReqInterestRshpDialogData StakeholderReqInterestRshpDialogData = (StakeholderReqInterestRshpDialogData) viewData;
            
            // Each assignment goes through a setter, so Validate runs once per changed value;
            // IsReadOnly is not read from the data here.
            Weight = StakeholderReqInterestRshpDialogData.Weight;
            Name = StakeholderReqInterestRshpDialogData.Name;
            Description = StakeholderReqInterestRshpDialogData.Description;
            TabPositionSettings = StakeholderReqInterestRshpDialogData.TabPositionSettings;
            // Element is copied last; a null in the data clears it, otherwise the child comes from
            // ViewModelFactory with this model as its parent argument.
            Element = StakeholderReqInterestRshpDialogData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, StakeholderReqInterestRshpDialogData.Element) : null;
		}

        /// <summary>
        /// Copies values from this <see cref="StakeholderReqInterestRshpDialogModel"/> to the given <see cref="StakeholderReqInterestRshpDialogData"/>.
        /// </summary>
        /// <param name="viewData"><see cref="StakeholderReqInterestRshpDialogData"/> to copy to.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            StakeholderReqInterestRshpDialogData StakeholderReqInterestRshpDialogData = (StakeholderReqInterestRshpDialogData) viewData;
            
            StakeholderReqInterestRshpDialogData.Weight = Weight;
            StakeholderReqInterestRshpDialogData.Name = Name;
            StakeholderReqInterestRshpDialogData.Description = Description;
            // The child is converted back through GetViewData, and a missing element is written as
            // null; IsReadOnly is not written to the data.
            StakeholderReqInterestRshpDialogData.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
            StakeholderReqInterestRshpDialogData.TabPositionSettings = TabPositionSettings;
		}

        /// <summary>
        /// Gets observed EntityIds from this <see cref="StakeholderReqInterestRshpDialogModel"/> but not from childs.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Lazy iterator yielding zero ids or one.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

		#endregion

        public String Description
        {
            get { return _description; }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }
        private void ValidateDescription()
        {
            String errorMessage = null;        
            SetValidationError("Description", errorMessage);
        }
        public String TabPositionSettings
        {
            get { return _tabPositionSettings; }
            set
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }
        private void ValidateTabPositionSettings()
        {
            String errorMessage = null;        
            SetValidationError("TabPositionSettings", errorMessage);
        }
        public Boolean IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                // Unlike the other setters, this one does not call Validate, so toggling read-only
                // only raises PropertyChanged.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }
        private void ValidateIsReadOnly()
        {
            String errorMessage = null;        
            // Runs as part of every Validate call and always clears the IsReadOnly error.
            SetValidationError("IsReadOnly", errorMessage);
        }
    }
}
