/*
 * Backs a dialog for editing a goal's owns relationship: text fields, a numeric weight, a
 * read-only flag and a child element view model. Setters other than IsReadOnly re-run the whole
 * Validate when their value changes and then raise PropertyChanged. Only the weight check uses a
 * real rule, delegated to GoalOwnsRshipValidator. CopyFromViewData and CopyToViewData move values
 * between the model and GoalOwnsRelationshipDialogData; IsReadOnly takes part in neither.
 */
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Validation;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    /// Binds the model to GoalOwnsRelationshipDialogData, the type both copy methods cast their
    /// ViewData argument to.
    /// </summary>
    [ViewModel(typeof(GoalOwnsRelationshipDialogData))]
    public class GoalOwnsRelationshipDialogModel : ValidatingViewModel
    {
        private string _content;
        private long _weight;
        private string _name;
        private ElementViewModel _element;

        /// <summary>
        /// Initializes a new instance of the <see cref="GoalOwnsRelationshipDialogModel"/>.
        /// </summary>
        public GoalOwnsRelationshipDialogModel()
        {
        }

        public String Content
        {
            get => _content;
            set
            {
                if (_content != value)
                {
                    var oldValue_ = _content;
                    _content = value;
                    Validate();
                    FirePropertyChanged(nameof(Content));
                }
            }
        }

        public Int64 Weight
        {
            get => _weight;
            set
            {
                // A 64-bit value compared with !=. Each change re-runs Validate, which passes the
                // new weight to the weight validator.
                if (_weight != value)
                {
                    var oldValue_ = _weight;
                    _weight = value;
                    Validate();
                    FirePropertyChanged(nameof(Weight));
                }
            }
        }

        public String Name
        {
            get => _name;
            set
            {
                if (_name != value)
                {
                    var oldValue_ = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public ElementViewModel Element
        {
            get => _element;
            set
            {
                // Compared by reference. A new element is parented to this dialog, while null
                // clears it without a parent call.
                if (!ReferenceEquals(_element, value))
                {
                    _element = value;
                    _element?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(Element));
                }
            }
        }

        /// <summary>
        /// Every setter triggers the full list, so changing Content also re-checks Weight. Weight
        /// is the only entry that can set a non-null error in this class.
        /// </summary>
        protected override void Validate()
        {
            ValidateContent();
            ValidateWeight();
            ValidateName();
            ValidateElement();
            ValidateEffectOnStakeholders();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
        }

        private void ValidateContent()
        {
            String validationError_ = null;
            SetValidationError("Content", validationError_);
        }

        private void ValidateWeight()
        {
            String validationError_ = null;
            // The validator reports through its out parameter, replacing the null set above;
            // whatever it returns, null or a message, is stored under "Weight".
            GoalOwnsRshipValidator.ValidateWeight(this._weight, out validationError_);
            SetValidationError("Weight", validationError_);
        }

        private void ValidateName()
        {
            String validationError_ = null;
            SetValidationError("Name", validationError_);
        }

        private void ValidateElement()
        {
            String validationError_ = null;
            SetValidationError("Element", validationError_);
        }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children_ = base.GetChildren();
            children_.Add(_element);
            return children_;
        }

        /// <summary>
        /// The Element case assigns the field directly, with no Validate or notification; other
        /// names go to the base class. Every branch then parents the child, so a null child throws
        /// NullReferenceException.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, String propertyName)
        {
            switch (propertyName)
            {
                case "Element":
                    _element = (ElementViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Content is assigned before Weight, so its Validate first checks the old weight. The
            // Weight assignment then validates again with the loaded value, and that result is the
            // one that stays.
            var data = (GoalOwnsRelationshipDialogData)viewData;
            Content = data.Content;
            Weight = data.Weight;
            Name = data.Name;
            EffectOnStakeholders = data.EffectOnStakeholders;
            TabPositionSettings = data.TabPositionSettings;
            Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
        }

        protected override        void CopyToViewData(ViewData viewData)
        {
            var data = (GoalOwnsRelationshipDialogData)viewData;
            data.Content = Content;
            data.Weight = Weight;
            data.Name = Name;
            data.EffectOnStakeholders = EffectOnStakeholders;
            // The element is written back as ElementViewData through GetViewData, and a missing
            // element becomes null.
            data.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
            data.TabPositionSettings = TabPositionSettings;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Observes only this dialog's own EntityId, and nothing when it is null; the element's
            // id is not reported here.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private string _effectOnStakeholders;

        public string EffectOnStakeholders
        {
            get => _effectOnStakeholders;
            set
            {
                if (_effectOnStakeholders != value)
                {
                    var oldValue_ = _effectOnStakeholders;
                    _effectOnStakeholders = value;
                    Validate();
                    FirePropertyChanged(nameof(EffectOnStakeholders));
                }
            }
        }

        private void ValidateEffectOnStakeholders()
        {
            String validationError_ = null;
            SetValidationError("EffectOnStakeholders", validationError_);
        }
        private string _tabPositionSettings;

        public string TabPositionSettings
        {
            get => _tabPositionSettings;
            set
            {
                if (_tabPositionSettings != value)
                {
                    var oldValue_ = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged(nameof(TabPositionSettings));
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            String validationError_ = null;
            SetValidationError("TabPositionSettings", validationError_);
        }

        private bool _isReadOnly;

        /// <summary>
        /// Gets or sets the value of IsReadOnly
        /// </summary>
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                // Unlike the other setters, this one does not call Validate, so toggling read-only
                // raises only the notification.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            String validationError_ = null;
            SetValidationError("IsReadOnly", validationError_);
        }
    }
}
