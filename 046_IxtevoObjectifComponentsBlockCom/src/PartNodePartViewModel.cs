/*
 * Holds one part shown inside a part node. CopyFromViewData fills every property and the
 * InitialValueProperties children from a PartNodePartViewData, while CopyToViewData writes back
 * only name, cardinality, type id, part stereotype id, stereotype id and the query-only flag.
 * Validating setters store the value, run Validate, then raise a property-changed notification, so
 * validation state is refreshed before listeners react. Validate walks one check per property,
 * each passing a null message to SetValidationError. Initial-value children sit in a private
 * collection exposed read-only and reached through GetChildren and AddChild.
 */
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;                                                                                            
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(PartNodePartViewData))]
    public class PartNodePartViewModel : ValidatingViewModel
    {
        private string _name;
        private string _cardinality;
        private string _typeName;
        private string _partStereoTypeName;

        /// <summary>
        /// Backing store for the initial-value children; it is private, so within this class only
        /// CopyFromViewData and AddChild add to it, and callers see it through the read-only
        /// InitialValueProperties.
        /// </summary>
        private readonly ViewModelCollection<InitialValuePropertyViewModel> _initialValueProperties = new ViewModelCollection<InitialValuePropertyViewModel>();
        public PartNodePartViewModel()
	    {
            // The wrapper shares this exact collection instance, so later adds to the private
            // collection show through InitialValueProperties and raise its change events; the
            // private setter means it is built only here.
            InitialValueProperties = new System.Collections.ObjectModel.ReadOnlyObservableCollection<InitialValuePropertyViewModel>(_initialValueProperties);
            // Registers the private collection with the base class's child observation before any
            // item has been added.
            ObserveChildren(_initialValueProperties);
	    }

        public string Name
        {
            get
            {
                return _name;
            }

            // Public, unlike the TypeName setter, and validating: Validate runs before the
            // notification so listeners see refreshed errors.
            set
            {
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        public string Cardinality
        {
            get
            {
                return _cardinality;
            }

            set
            {
                if (_cardinality != value)
                {
                    string oldValue = _cardinality;
                    _cardinality = value;
                    Validate();
                    FirePropertyChanged(nameof(Cardinality));
                }
            }
        }

        public string TypeName
        {
            get
            {
                return _typeName;
            }

            // Internal and without Validate; TypeName is filled from view data and CopyToViewData
            // does not write it back.
            internal set
            {
                if (_typeName != value)
                {
                    _typeName = value;
                    FirePropertyChanged(nameof(TypeName));
                }
            }
        }

        public string PartStereoTypeName
        {
            get
            {
                return _partStereoTypeName;
            }

            internal set
            {
                if (_partStereoTypeName != value)
                {
                    _partStereoTypeName = value;
                    FirePropertyChanged(nameof(PartStereoTypeName));
                }
            }
        }

        private EntityId _typeId;

        private EntityId _partStereoTypeId;

        public EntityId TypeId
        {
            get
            {
                return _typeId;
            }

            // Validate runs on every assignment, even when the id is unchanged, while the
            // notification below still depends on the id comparison.
            set
            {
                EntityId oldValue = _typeId;
                _typeId = value;
                Validate();
                // Null to an id raises TypeId; null to null raises nothing; from a non-null old id
                // it raises only when EqualsIgnoreVersion returns false against the new value.
                if (((oldValue == null) &&
                     (_typeId != null)) ||
                    ((oldValue != null) &&
                     (!(oldValue.EqualsIgnoreVersion(_typeId)))))
                {
                    FirePropertyChanged(nameof(TypeId));
                }
            }
        }

        public EntityId PartStereoTypeId
        {
            get
            {
                return _partStereoTypeId;
            }

            set
            {
                EntityId oldValue = _partStereoTypeId;
                _partStereoTypeId = value;
                Validate();
                if (((oldValue == null) &&
                     (_partStereoTypeId != null)) ||
                    ((oldValue != null) &&
                     (!(oldValue.EqualsIgnoreVersion(_partStereoTypeId)))))
                {
                    FirePropertyChanged(nameof(PartStereoTypeId));
                }
            }
        }

        /// <summary>
        /// Checks run in a fixed order, properties first and the children collection among them.
        /// Because validating setters call this, one CopyFromViewData runs it between three times,
        /// from the three id setters that always validate, and seven times, when every validating
        /// property changes.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateCardinality();
            ValidateTypeName();
            ValidatePartStereoTypeName();
            ValidateTypeId();
            ValidatePartStereoTypeId();
            ValidateIsQueryOnly();                        
                                    
            ValidateInitialValueProperties();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeCustomColor();
        }

        /// <summary>
        /// Every Validate helper has this shape: a message left null and handed to
        /// SetValidationError under the property's name.
        /// </summary>
        private void ValidateName()
        {
            string errorMessage = null;
            SetValidationError(nameof(Name), errorMessage);
        }

        private void ValidateCardinality()
        {
            string errorMessage = null;
            SetValidationError(nameof(Cardinality), errorMessage);
        }

        private void ValidateTypeName()
        {
            string errorMessage = null;
            SetValidationError(nameof(TypeName), errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError(nameof(StereoTypeName), errorMessage);
        }

        private void ValidateTypeId()
        {
            string errorMessage = null;
            SetValidationError(nameof(TypeId), errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError(nameof(StereoTypeId), errorMessage);
        }

        /// <summary>
        /// The view data is cast unchecked, so any other ViewData type throws InvalidCastException
        /// before anything is copied.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            PartNodePartViewData dataViewData = (PartNodePartViewData)viewData;
            Name = dataViewData.Name;
            Cardinality = dataViewData.Cardinality;
            TypeName = dataViewData.TypeName;
            TypeId = dataViewData.TypeId;
            IsQueryOnly = dataViewData.IsQueryOnly;
            PartStereoTypeName = dataViewData.PartStereoTypeName;
            PartStereoTypeId = dataViewData.PartStereoTypeId;
            StereoTypeName = dataViewData.StereoTypeName;
            StereoTypeId = dataViewData.StereoTypeId;
            StereoTypeCustomColor = dataViewData.StereoTypeCustomColor;
            // The child collection is filled last, with this model passed as owner, after all
            // scalar properties are in place.
            _initialValueProperties.CopyFromViewDataCollection(this, dataViewData.InitialValueProperties);
        }

        /// <summary>
        /// Only editable values and ids go back; TypeName, PartStereoTypeName, StereoTypeName,
        /// StereoTypeCustomColor and the initial-value children are not written to the view data
        /// here.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            PartNodePartViewData dataViewData = (PartNodePartViewData)viewData;

            dataViewData.Name = Name;
            dataViewData.Cardinality = Cardinality;
            dataViewData.TypeId = TypeId;
            dataViewData.PartStereoTypeId = PartStereoTypeId;
            dataViewData.StereoTypeId = StereoTypeId;
            dataViewData.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// Yields up to four ids in a fixed order, skipping nulls; with only EntityId and TypeId
        /// set, for example, two ids come back.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (TypeId != null)
            {
                yield return TypeId;
            }
            if (PartStereoTypeId != null)
            {
                yield return PartStereoTypeId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        private bool _isQueryOnly;

        public bool IsQueryOnly
        {
            get
            {
                return _isQueryOnly;
            }

            set
            {
                if (_isQueryOnly != value)
                {
                    bool oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged(nameof(IsQueryOnly));
                }
            }
        }

        private void ValidateIsQueryOnly()
        {
            string errorMessage = null;
            SetValidationError(nameof(IsQueryOnly), errorMessage);
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<InitialValuePropertyViewModel> InitialValueProperties
        { get; private set; }

        /// <summary>
        /// Appends each initial-value child after the base class's children, so callers of
        /// GetChildren see both.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(from item in _initialValueProperties select item);
            return children;
        }

        /// <summary>
        /// Routes by property name: InitialValueProperties items go to the private collection,
        /// which throws InvalidCastException for any other model type; anything else goes to the
        /// base. Either way the child's parent is set to this model afterwards.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(InitialValueProperties))
            {
                _initialValueProperties.Add((InitialValuePropertyViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        private string _stereoTypeName;

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }

            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        private EntityId _stereoTypeId;

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }

            // Public and validating, unlike StereoTypeName, whose setter is internal and skips
            // Validate.
            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (((oldValue == null) &&
                     (_stereoTypeId != null)) ||
                    ((oldValue != null) &&
                     (!(oldValue.EqualsIgnoreVersion(_stereoTypeId)))))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        private void ValidatePartStereoTypeName()
        {
            string errorMessage = null;
            SetValidationError(nameof(PartStereoTypeName), errorMessage);
        }

        private void ValidateInitialValueProperties()
        {
            string errorMessage = null;
            SetValidationError(nameof(InitialValueProperties), errorMessage);
        }

        private void ValidatePartStereoTypeId()
        {
            string errorMessage = null;
            SetValidationError(nameof(PartStereoTypeId), errorMessage);
        }

        private long? _stereoTypeCustomColor;

        public long? StereoTypeCustomColor
        {
            get
            {
                return _stereoTypeCustomColor;
            }

            set
            {
                // Comparison of long? treats null and any value as different and two nulls as
                // equal, so clearing a colour that is already null does nothing.
                long? oldValue = _stereoTypeCustomColor;
                if (oldValue != value)
                {
                    long? oldValue2 = _stereoTypeCustomColor;
                    _stereoTypeCustomColor = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeCustomColor));
                }
            }
        }

        private void ValidateStereoTypeCustomColor()
        {
            string errorMessage = null;
            SetValidationError(nameof(StereoTypeCustomColor), errorMessage);
        }
    }
}
