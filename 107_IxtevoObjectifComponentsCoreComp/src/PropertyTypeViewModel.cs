/*
 * Mirrors one property type from its view data as a bindable view model. CopyFromViewData copies
 * the scalar settings through internal setters. It then gets the default-value and enum-type
 * children from ViewModelFactory, passing this instance as their parent. Each setter stores a new
 * value and raises PropertyChanged only when it differs from the stored one, so reloading
 * identical data raises nothing. The two children are reported through GetChildren and can also be
 * attached by property name through AddChild, while GetObservedEntityIds reports the own id and
 * the accepted stereotype id.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Links this view model to PropertyTypeViewData, the type that CopyFromViewData casts its
    /// argument to.
    /// </summary>
    [ViewModel(typeof(PropertyTypeViewData))]
    public class PropertyTypeViewModel : ViewModel
    {
        private string _name;
        /// <summary>
        /// Child view model for the enum type, set through EnumPropertyType or AddChild; it stays
        /// null when the view data carries no enum type.
        /// </summary>
        private EnumPropertyTypeViewModel _enumPropertyType;
        private PropertyTypeType _type;
        private PropertyTypeCardinality _cardinality;
        /// <summary>
        /// Child view model for the default value, set through DefaultValue or AddChild; it stays
        /// null when the view data carries none.
        /// </summary>
        private DefaultPropertyViewModel _defaultValue;
        private bool _isHidden;
        private ByteArrayFormat _byteArrayFormat;
        private LargeTextFormat _largeTextFormat;
        private string _acceptedStereoTypeName;
        /// <summary>
        /// Its setter compares old and new ignoring version, so it can store a new id without
        /// raising a change event.
        /// </summary>
        private EntityId _acceptedStereoTypeId;
        private string _acceptedStereoTypeHierarchicalId;
        private string _acceptedStereoTypeHierarchy;
        private string _parentStereoTypeHierarchicalId;

        /// <summary>
        /// Fields keep their defaults (null, false and zero-valued enums) until CopyFromViewData
        /// fills them.
        /// </summary>
        public PropertyTypeViewModel() { }


        public string Name
        {
            get { return _name; }
            // Internal, so code outside the assembly can only read the name. Strings compare by
            // value here, so assigning an equal string raises no event.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }


        /// <summary>
        /// Extends the list the base class collects with the two child view models held by this
        /// type.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var childViewModels = base.GetChildren();

            childViewModels.Add(_defaultValue);
            childViewModels.Add(_enumPropertyType);


            return childViewModels;
        }

        /// <summary>
        /// Routes a child to the matching field by the name of the property it belongs to, and lets
        /// the base class handle other names. Unlike the DefaultValue and EnumPropertyType setters,
        /// this writes the field directly and raises no PropertyChanged.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(DefaultValue))
            {
                _defaultValue = (DefaultPropertyViewModel)childViewModel;
            }
            else if (propertyName == nameof(EnumPropertyType))
            {
                _enumPropertyType = (EnumPropertyTypeViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs after every branch, so a child the base class stores also gets this instance as
            // its parent.
            childViewModel.SetParentViewModel(this);
        }



        /// <summary>
        /// The cast throws InvalidCastException when the view data is of another type. Scalars are
        /// copied first and the children last, each through its setter, so every changed value
        /// raises its own event.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var specificViewData = (PropertyTypeViewData)viewData;

            Name = specificViewData.Name;
            Type = specificViewData.Type;
            Cardinality = specificViewData.Cardinality;

            IsHidden = specificViewData.IsHidden;

            ByteArrayFormat = specificViewData.ByteArrayFormat;
            LargeTextFormat = specificViewData.LargeTextFormat;

            AcceptedStereoTypeName = specificViewData.AcceptedStereoTypeName;
            AcceptedStereoTypeId = specificViewData.AcceptedStereoTypeId;
            AcceptedStereoTypeHierarchicalId = specificViewData.AcceptedStereoTypeHierarchicalId;
            AcceptedStereoTypeHierarchy = specificViewData.AcceptedStereoTypeHierarchy;
            ParentStereoTypeHierarchicalId = specificViewData.ParentStereoTypeHierarchicalId;

            // GetOrCreate gets this instance as parent plus the child view data. A null child view
            // data clears the property, which raises an event only if a child was set before.
            DefaultValue = specificViewData.DefaultValue != null ? ViewModelFactory.GetOrCreate<DefaultPropertyViewModel>(this, specificViewData.DefaultValue) : null;
            EnumPropertyType = specificViewData.EnumPropertyType != null ? ViewModelFactory.GetOrCreate<EnumPropertyTypeViewModel>(this, specificViewData.EnumPropertyType) : null;
        }

        /// <summary>
        /// Lazy iterator that yields at most two ids, the own EntityId first, and skips each one
        /// that is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (AcceptedStereoTypeId != null)
            {
                yield return AcceptedStereoTypeId;
            }
        }

        public DefaultPropertyViewModel DefaultValue
        {
            get { return _defaultValue; }
            // Private, so inside this type only CopyFromViewData replaces the default value
            // through the setter; AddChild writes the field directly.
            private set
            {
                if (_defaultValue != value)
                {
                    _defaultValue = value;
                    if (_defaultValue != null)
                    {
                        // Makes this instance the parent of the new child. A previously held child
                        // is not touched, and a null assignment just clears the reference.
                        _defaultValue.SetParentViewModel(this);
                    }
                    FirePropertyChanged(nameof(DefaultValue));
                }
            }
        }

        public EnumPropertyTypeViewModel EnumPropertyType
        {
            get { return _enumPropertyType; }
            // Public, unlike the other setters, so outside code can swap the enum type child; the
            // same parenting and change event apply.
            set
            {
                if (_enumPropertyType != value)
                {
                    _enumPropertyType = value;
                    if (_enumPropertyType != null)
                    {
                        _enumPropertyType.SetParentViewModel(this);
                    }
                    FirePropertyChanged(nameof(EnumPropertyType));
                }
            }
        }


        public PropertyTypeType Type
        {
            get
            {
                return _type;
            }
            internal set
            {
                if (_type != value)
                {
                    _type = value;
                    FirePropertyChanged(nameof(Type));
                }
            }
        }

        public PropertyTypeCardinality Cardinality
        {
            get
            {
                return _cardinality;
            }
            internal set
            {
                if (_cardinality != value)
                {
                    _cardinality = value;
                    FirePropertyChanged(nameof(Cardinality));
                }
            }
        }



        public bool IsHidden
        {
            get
            {
                return _isHidden;
            }
            internal set
            {
                if (_isHidden != value)
                {
                    _isHidden = value;
                    FirePropertyChanged(nameof(IsHidden));
                }
            }
        }

        public ByteArrayFormat ByteArrayFormat
        {
            get
            {
                return _byteArrayFormat;
            }
            internal set
            {
                if (_byteArrayFormat != value)
                {
                    _byteArrayFormat = value;
                    FirePropertyChanged(nameof(ByteArrayFormat));
                }
            }
        }

        public LargeTextFormat LargeTextFormat
        {
            get
            {
                return _largeTextFormat;
            }
            internal set
            {
                if (_largeTextFormat != value)
                {
                    _largeTextFormat = value;
                    FirePropertyChanged(nameof(LargeTextFormat));
                }
            }
        }

        public string AcceptedStereoTypeName
        {
            get
            {
                return _acceptedStereoTypeName;
            }
            internal set
            {
                if (_acceptedStereoTypeName != value)
                {
                    _acceptedStereoTypeName = value;
                    FirePropertyChanged(nameof(AcceptedStereoTypeName));
                }
            }
        }

        public EntityId AcceptedStereoTypeId
        {
            get 
            {
                return _acceptedStereoTypeId;
            }
            internal set
            {
                EntityId oldAcceptedStereoTypeId = _acceptedStereoTypeId;
                _acceptedStereoTypeId = value;
                // The value is always stored, but the event is limited. Old null and new non-null
                // raises it. Old and new both null raises nothing. When EqualsIgnoreVersion
                // reports the old and new ids equal, the new id replaces the old one silently.
                if (oldAcceptedStereoTypeId == null && _acceptedStereoTypeId != null || oldAcceptedStereoTypeId != null && !oldAcceptedStereoTypeId.EqualsIgnoreVersion(_acceptedStereoTypeId))
                {
                    FirePropertyChanged(nameof(AcceptedStereoTypeId));
                }
            }
        }

        public string AcceptedStereoTypeHierarchicalId
        {
            get { return _acceptedStereoTypeHierarchicalId; }
            internal set
            {
                if (_acceptedStereoTypeHierarchicalId != value)
                {
                    _acceptedStereoTypeHierarchicalId = value;
                    FirePropertyChanged(nameof(AcceptedStereoTypeHierarchicalId));
                }
            }
        }

        public string AcceptedStereoTypeHierarchy
        {
            get { return _acceptedStereoTypeHierarchy; }
            internal set
            {
                if (_acceptedStereoTypeHierarchy != value)
                {
                    _acceptedStereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(AcceptedStereoTypeHierarchy));
                }
            }
        }


        public string ParentStereoTypeHierarchicalId
        {
            get
            {
                return _parentStereoTypeHierarchicalId;
            }
            internal set
            {
                if (_parentStereoTypeHierarchicalId != value)
                {
                    _parentStereoTypeHierarchicalId = value;
                    FirePropertyChanged(nameof(ParentStereoTypeHierarchicalId));
                }
            }
        }

    }
}
