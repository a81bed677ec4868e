/*
 * Holds a named group tied to a stereotype: the name, the stereotype's id, name and hierarchy, and
 * a child view model for the current element state. CopyFromViewData fills all five from view
 * data, while CopyToViewData writes back only Name and StereoTypeId. The view model observes both
 * its own entity and the stereotype entity. Setters re-run Validate before notifying, but none of
 * the checks here ever sets an error message.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModel(typeof(SystemRelationGroupViewData))]
    [ViewModelCommandSettings(
        SupportedExtendedViewModelCommandKind.Generic
        | SupportedExtendedViewModelCommandKind.GenericDynamic)]
    public class SystemRelationGroupViewModel : ValidatingViewModel
    {
        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                // Strings compare by value, so assigning equal text does nothing.
                if(_name != value)
                {
                    var oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private string _stereoTypeName;

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // Only code in the same assembly can set this, such as CopyFromViewData. Unlike the
            // other setters it does not re-run Validate.
            internal set
            {
                if(_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        private EntityId _stereoTypeId;

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            // Always stores the value and re-validates, but notifies only when the id really
            // changes, ignoring version. For example, going from null to an id notifies, while
            // replacing an id with the same id at another version stores it silently.
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if((oldValue == null && StereoTypeId != null)
                    || (oldValue != null && !oldValue.EqualsIgnoreVersion(StereoTypeId)))
                {
                    FirePropertyChanged("StereoTypeId");
                }
            }
        }

        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            set
            {
                if(_stereoTypeHierarchy != value)
                {
                    var oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("StereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// Each check passes a null message for its property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateCurrentElementStateView();
        }

        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError("Name", errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeId", errorMessage);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;
            SetValidationError("StereoTypeHierarchy", errorMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (SystemRelationGroupViewData)viewData;
            Name = typedViewData.Name;
            StereoTypeName = typedViewData.StereoTypeName;
            StereoTypeId = typedViewData.StereoTypeId;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
            // Null view data clears the child; otherwise the factory supplies the child with this
            // instance as parent.
            CurrentElementStateView = typedViewData.CurrentElementStateView == null ? null : ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, typedViewData.CurrentElementStateView);
        }

        /// <summary>
        /// Name and StereoTypeId are the only values sent back; the stereotype name, the hierarchy
        /// and the state child flow one way only, from view data into this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (SystemRelationGroupViewData)viewData;
            typedViewData.Name = Name;
            typedViewData.StereoTypeId = StereoTypeId;
        }

        /// <summary>
        /// Yields its own id first and then the stereotype's id, skipping each one that is null, so
        /// changes to either entity concern this view model.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if(EntityId != null)
            {
                yield return EntityId;
            }

            if(StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        private CurrentElementStateViewModel _currentElementStateView;

        public CurrentElementStateViewModel CurrentElementStateView
        {
            get { return _currentElementStateView; }
            // Only this class can replace the child. A new child is parented to this instance
            // before validation and notification.
            private set
            {
                if(_currentElementStateView != value)
                {
                    _currentElementStateView = value;
                    if(_currentElementStateView != null)
                    {
                        _currentElementStateView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("CurrentElementStateView");
                }
            }
        }

        private void ValidateCurrentElementStateView()
        {
            string errorMessage = null;
            SetValidationError("CurrentElementStateView", errorMessage);
        }

        /// <summary>
        /// Adds the state child after the base class's children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.Add(_currentElementStateView);
            return result;
        }

        /// <summary>
        /// The state child goes straight into the field, bypassing the setter's validation and
        /// notification. Every child, including those passed to the base class, is parented to this
        /// instance.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if(propertyName == "CurrentElementStateView")
            {
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            }
            else 
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }
    }
}
