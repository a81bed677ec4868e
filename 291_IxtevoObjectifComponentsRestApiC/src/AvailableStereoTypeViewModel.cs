using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq; using System;



namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
    /// <summary>
    /// View model for a stereotype: a tree of sub-stereotypes of the same type plus its property
    /// types.
    /// </summary>
    [ViewModel(typeof(AvailableStereoTypeViewData))]
    public class AvailableStereoTypeViewModel : ValidatingViewModel
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            // Only code in this assembly can set Name, and setting it does not run Validate,
            // unlike the other setters.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Sub-stereotypes use this same type, so the tree can nest to any depth.
        /// </summary>
        private readonly ViewModelCollection<AvailableStereoTypeViewModel> _subStereoTypes = new ViewModelCollection<AvailableStereoTypeViewModel>();

        /// <summary>
        /// Access to SubStereoTypes collection.
        /// </summary>
        public ReadOnlyObservableCollection<AvailableStereoTypeViewModel> SubStereoTypes { get; private set; }

        ///<summary>
        ///Create an item in SubStereoTypes collection.
        ///</summary>
        ///<param name="localInitialization">If true, the item is hold locally without sending
        ///any command to the microservice. Else initialization commands are sent to the microservice.</param>
        ///<remarks>
        ///The item returned is initialized and need not to receive the ViewModel.EntitiyInitialized
        ///event before to be used.
        ///</remarks>
        public AvailableStereoTypeViewModel CreateItemInSubStereoTypes(bool localInitialization)
        {
            AvailableStereoTypeViewModel item;
            // Local items take this view model's EntityId and send nothing to the microservice.
            if (localInitialization)
            {
                item = new AvailableStereoTypeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<AvailableStereoTypeViewModel>(this);
            }
            // Adding with the owner links the new item to this view model as its parent.
            _subStereoTypes.Add(this, item);
            return item;
        }

        ///<summary>
        ///Remove an item from SubStereoTypes collection.
        ///</summary>
        public void RemoveItemFromSubStereoTypes(AvailableStereoTypeViewModel item)
        {
            _subStereoTypes.Remove(item);
        }
        private readonly ViewModelCollection<AvailablePropertyTypeViewModel> _propertyTypes = new ViewModelCollection<AvailablePropertyTypeViewModel>();

        /// <summary>
        /// Access to PropertyTypes collection.
        /// </summary>
        public ReadOnlyObservableCollection<AvailablePropertyTypeViewModel> PropertyTypes { get; private set; }

        ///<summary>
        ///Create an item in PropertyTypes collection.
        ///</summary>
        ///<param name="localInitialization">If true, the item is hold locally without sending
        ///any command to the microservice. Else initialization commands are sent to the microservice.</param>
        ///<remarks>
        ///The item returned is initialized and need not to receive the ViewModel.EntitiyInitialized
        ///event before to be used.
        ///</remarks>
        public AvailablePropertyTypeViewModel CreateItemInPropertyTypes(bool localInitialization)
        {
            AvailablePropertyTypeViewModel item;
            if (localInitialization)
            {
                item = new AvailablePropertyTypeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<AvailablePropertyTypeViewModel>(this);
            }
            _propertyTypes.Add(this, item);
            return item;
        }

        ///<summary>
        ///Remove an item from PropertyTypes collection.
        ///</summary>
        public void RemoveItemFromPropertyTypes(AvailablePropertyTypeViewModel item)
        {
            _propertyTypes.Remove(item);
        }
        ///<summary>
        ///Constructor.
        ///</summary>
        public AvailableStereoTypeViewModel()
        {
            SubStereoTypes = new ReadOnlyObservableCollection<AvailableStereoTypeViewModel>(_subStereoTypes);
            PropertyTypes = new ReadOnlyObservableCollection<AvailablePropertyTypeViewModel>(_propertyTypes);
        }

        /// <summary>
        /// Check if the value of the property is valid and update ValidationError member.
        /// </summary>
        protected override void Validate()
        {
            // Validation covers only this node; children are checked through their own setters.
            ValidateName();
            ValidateSubStereoTypes();
            ValidatePropertyTypes();
            ValidateIsEmptyValue();
        }

        private void ValidateName()
        {
            string error = null;
            SetValidationError("Name", error);
        }

        private void ValidateSubStereoTypes()
        {
            string error = null;
            SetValidationError("SubStereoTypes", error);
        }

        private void ValidatePropertyTypes()
        {
            string error = null;
            SetValidationError("PropertyTypes", error);
        }

        /// <summary>
        /// Child view models of this view models.
        /// </summary>
        /// <remarks>
        /// Must be overridden by view models having child view models.
        /// </remarks>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> ret = base.GetChildren();
            // Sub-stereotypes are listed before property types, so any walk over the children
            // visits them in that order.
            ret.AddRange(_subStereoTypes.Cast<ViewModel>());
            ret.AddRange(_propertyTypes.Cast<ViewModel>());
            return ret;
        }

        /// <summary>
        /// Add a child to this view model in the propertyName collection (for deserialization).
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Names not matched here go to the base class; the parent is set in every case.
            if (propertyName == "SubStereoTypes"){ _subStereoTypes.Add((AvailableStereoTypeViewModel)childViewModel); }
            else if (propertyName == "PropertyTypes"){ _propertyTypes.Add((AvailablePropertyTypeViewModel)childViewModel); }
            else { base.AddChild(childViewModel, propertyName); }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // Both collections are rebuilt from the view data, so a nested sub-stereotype fills
            // its own children in turn.
            var avSTVD = (AvailableStereoTypeViewData)viewData;
            Name = avSTVD.Name;
            IsEmptyValue = avSTVD.IsEmptyValue;
            _subStereoTypes.CopyFromViewDataCollection<AvailableStereoTypeViewData>(this, avSTVD.SubStereoTypes);
            _propertyTypes.CopyFromViewDataCollection<AvailablePropertyTypeViewData>(this, avSTVD.PropertyTypes);
        }

        /// <summary>
        /// Name and IsEmptyValue are not written back; only the two child collections are sent.
        /// </summary>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var av_STViewData = (AvailableStereoTypeViewData)viewData;
            av_STViewData.SubStereoTypes = _subStereoTypes.GetViewDataCollection<AvailableStereoTypeViewData>();
            av_STViewData.PropertyTypes = _propertyTypes.GetViewDataCollection<AvailablePropertyTypeViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) { yield return EntityId; }
        }

        /// <summary>
        /// Value of the IsEmptyValue property.
        /// </summary>
		public bool IsEmptyValue
        {
            get { return _isEmptyValue; }
            set
            {
                // An equal value raises no notification and runs no validation.
                if (_isEmptyValue != value)
                {
                    _ = _isEmptyValue;
                    _isEmptyValue = value;
                    Validate();
                    FirePropertyChanged("IsEmptyValue");
                }
            }
        }
private bool _isEmptyValue;
        private void ValidateIsEmptyValue()
        {
            string error = null;
            SetValidationError("IsEmptyValue", error);
        }
    }
}
