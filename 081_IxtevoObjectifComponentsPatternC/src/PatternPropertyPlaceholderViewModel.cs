/*
 * Represents one property placeholder: its display name, type kind, date flag, substitute value,
 * whether an activity requests it, and a child list of requesting entity models. CopyFromViewData
 * sets every scalar through its setter, synchronizes the child list and then derives Name from the
 * display name. CopyToViewData writes the same fields back, except Name. InitPropertyPlaceholder
 * copies the descriptive fields from another placeholder and clears the substitute value. Every
 * setter except Name reruns the whole Validate pass, whose seven checks only clear errors.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof(PatternPropertyPlaceholderViewData))]
    public class PatternPropertyPlaceholderViewModel : ValidatingViewModel, IPlaceholderViewModel
    {
        private string _placeholderDisplayName;

        public string PlaceholderDisplayName
        {
            get => _placeholderDisplayName;
            set
            {
                if (_placeholderDisplayName == value)
                    return;
                _placeholderDisplayName = value;

                Validate();
                FirePropertyChanged("PlaceholderDisplayName");
            }
        }

        private PropertyTypeKind _propertyTypeKind;

        public PropertyTypeKind PropertyTypeKind
        {
            get => _propertyTypeKind;
            set
            {
                if (_propertyTypeKind == value)
                    return;
                _propertyTypeKind = value;

                Validate();
                FirePropertyChanged("PropertyTypeKind");
            }
        }

        private bool _isDateTime;

        public bool IsDateTime
        {
            get => _isDateTime;
            set
            {
                if (_isDateTime == value)
                    return;
                _isDateTime = value;

                Validate();
                FirePropertyChanged("IsDateTime");
            }
        }

        private object _substituteValue;

        public object SubstituteValue
        {
            get => _substituteValue;
            set
            {
                // For an object field, == compares references. Two separately boxed equal values,
                // such as two boxed 5s, count as different and still trigger validation and
                // notification; only null to null or the same instance is skipped.
                if (_substituteValue == value)
                    return;
                _substituteValue = value;

                Validate();
                FirePropertyChanged("SubstituteValue");
            }
        }

        /// <summary>
        /// A read-only live view over the private collection; changes go through
        /// CreateItemInRequestingEntities and RemoveItemFromRequestingEntities.
        /// </summary>
        public ReadOnlyObservableCollection<PatternPropertyPlaceholderEntityViewModel> RequestingEntities { get; private set; }

        private readonly ViewModelCollection<PatternPropertyPlaceholderEntityViewModel> _requestingEntities = new ViewModelCollection<PatternPropertyPlaceholderEntityViewModel>();

        public PatternPropertyPlaceholderViewModel()
        {
            RequestingEntities = new ReadOnlyObservableCollection<PatternPropertyPlaceholderEntityViewModel>(_requestingEntities);
        }

        /// <summary>
        /// Each check passes a null error, so a pass clears errors for all seven property names and
        /// never records one.
        /// </summary>
        protected override void Validate()
        {
            ValidatePlaceholderDisplayName();
            ValidatePropertyTypeKind();
            ValidateIsDateTime();
            ValidateSubstituteValue();
            ValidateRequestingEntities();
            ValidateName();
            ValidateIsRequestedByActivity();
        }

        private void ValidatePlaceholderDisplayName()
        {
            string newValidationError = null;

            SetValidationError("PlaceholderDisplayName", newValidationError);
        }
        private void ValidatePropertyTypeKind()
        {
            string newValidationError = null;

            SetValidationError("PropertyTypeKind", newValidationError);
        }
        private void ValidateIsDateTime()
        {
            string newValidationError = null;

            SetValidationError("IsDateTime", newValidationError);
        }
        private void ValidateSubstituteValue()
        {
            string newValidationError = null;

            SetValidationError("SubstituteValue", newValidationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            PatternPropertyPlaceholderViewData patternPropertyPlaceholderViewData = (PatternPropertyPlaceholderViewData)viewData;

            PlaceholderDisplayName = patternPropertyPlaceholderViewData.PlaceholderDisplayName;
            PropertyTypeKind = patternPropertyPlaceholderViewData.PropertyTypeKind;
            IsDateTime = patternPropertyPlaceholderViewData.IsDateTime;
            SubstituteValue = patternPropertyPlaceholderViewData.SubstituteValue;
            IsRequestedByActivity = patternPropertyPlaceholderViewData.IsRequestedByActivity;
            _requestingEntities.CopyFromViewDataCollection(this, patternPropertyPlaceholderViewData.RequestingEntities);

            // Name is not read from the view data; it is rebuilt from the display name on every
            // load, e.g. a loaded display name "Due date" also becomes the Name.
            Name = PlaceholderDisplayName;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            PatternPropertyPlaceholderViewData patternPropertyPlaceholderViewData = (PatternPropertyPlaceholderViewData)viewData;

            // Name is not written back; only PlaceholderDisplayName carries that text out.
            patternPropertyPlaceholderViewData.PlaceholderDisplayName = PlaceholderDisplayName;
            patternPropertyPlaceholderViewData.PropertyTypeKind = PropertyTypeKind;
            patternPropertyPlaceholderViewData.IsDateTime = IsDateTime;
            patternPropertyPlaceholderViewData.SubstituteValue = SubstituteValue;
            patternPropertyPlaceholderViewData.IsRequestedByActivity = IsRequestedByActivity;
            patternPropertyPlaceholderViewData.RequestingEntities = _requestingEntities.GetViewDataCollection<PatternPropertyPlaceholderEntityViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public PatternPropertyPlaceholderEntityViewModel CreateItemInRequestingEntities(bool localInitialization)
        {
            PatternPropertyPlaceholderEntityViewModel item;
            // Local initialization builds the item here with this model's EntityId; otherwise
            // ViewModelService creates it with this model as parent. Either way it is added to the
            // list before it is returned.
            if (localInitialization)
            {
                item = new PatternPropertyPlaceholderEntityViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<PatternPropertyPlaceholderEntityViewModel>(this);
            }

            _requestingEntities.Add(this, item);
            return item;
        }

        public void RemoveItemFromRequestingEntities(PatternPropertyPlaceholderEntityViewModel item)
        {
            // Only removes the item from the list; nothing else is done to it here.
            _requestingEntities.Remove(item);
        }

        private void ValidateRequestingEntities()
        {
            string newValidationError = null;

            SetValidationError("RequestingEntities", newValidationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Requesting entity models are appended after the base class children.
            children.AddRange(_requestingEntities.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // Must match the public collection name; other names go to the base class, and
                // every child then gets this model as parent.
                case "RequestingEntities":
                    _requestingEntities.Add((PatternPropertyPlaceholderEntityViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies the descriptive fields from another placeholder, writing its display name into
        /// both PlaceholderDisplayName and Name. RequestingEntities and IsRequestedByActivity keep
        /// their current values. A null source throws NullReferenceException on the first line.
        /// </summary>
        public void InitPropertyPlaceholder(PatternPropertyPlaceholderViewModel sourcePlaceholder)
        {
            PlaceholderDisplayName = sourcePlaceholder.PlaceholderDisplayName;
            Name = sourcePlaceholder.PlaceholderDisplayName;
            IsDateTime = sourcePlaceholder.IsDateTime;
            PropertyTypeKind = sourcePlaceholder.PropertyTypeKind;
            // The substitute value is reset, not copied from the source.
            SubstituteValue = null;
        }

        private string _name;

        public string Name
        {
            get => _name;
            set
            {
                // Unlike the other setters, Name does not rerun Validate, so changing it only
                // raises notification.
                if (_name == value)
                {
                    return;
                }
                _name = value;
                FirePropertyChanged("Name");
            }
        }

        private bool _isRequestedByActivity;

        public bool IsRequestedByActivity
        {
            get => _isRequestedByActivity;
            set
            {
                if (_isRequestedByActivity == value)
                    return;
                _isRequestedByActivity = value;

                Validate();
                FirePropertyChanged("IsRequestedByActivity");
            }
        }


        private void ValidateName()
        {
            string newValidationError = null;

            SetValidationError("Name", newValidationError);
        }

        private void ValidateIsRequestedByActivity()
        {
            string newValidationError = null;

            SetValidationError("IsRequestedByActivity", newValidationError);
        }
        /// <summary>
        /// Always true here; subclasses may override it.
        /// </summary>
        public virtual bool IsEditable => true;
    }
}
