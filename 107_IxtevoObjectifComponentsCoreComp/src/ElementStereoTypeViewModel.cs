/*
 * Mirrors a typed stereotype view data object: a name, the id of a parent stereotype and an
 * activation flag, plus two child lists of property types and static properties. The scalars go
 * through internal setters that notify only on change, and the child lists are filled through
 * CopyFromViewDataCollection with this model passed as owner. Each list lives in a private
 * writable collection, and the constructor wraps it in a read-only observable view for outside
 * code. GetChildren and AddChild both cover these two collections, so children reported and
 * children added stay consistent.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    [ViewModel(typeof(ElementStereoTypeViewData))]
    public class ElementStereoTypeViewModel : ViewModel
    {
        #region Constructors

        public ElementStereoTypeViewModel()
        {
            // The wrappers are built over the field instances, which field initializers create
            // before this body runs. Both fields must therefore keep the same instances, or the
            // public views would show stale lists.
            PropertyTypes = new ReadOnlyObservableCollection<PropertyTypeViewModel>(_propertyTypes);
            StaticProperties = new ReadOnlyObservableCollection<ElementStaticPropertyViewModel>(_staticProperties);
        }
        #endregion Constructors
        #region Property Name

        private string _name;

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;

                    FirePropertyChanged("Name");
                }
            }
        }
        #endregion

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if a view data of another type is passed.
            var typedViewData = (ElementStereoTypeViewData)viewData;

            // Scalars are assigned before the child lists are copied, and each setter notifies
            // only if its value changed.
            this.Name = typedViewData.Name;
            this.HierarchicalSuperStereoTypeId = typedViewData.HierarchicalSuperStereoTypeId;
            this.CalculatedPropertiesForAllInstancesActivated = typedViewData.CalculatedPropertiesForAllInstancesActivated;

            // This model is passed so the copied children can be tied to it as their owner.
            _propertyTypes.CopyFromViewDataCollection(this, typedViewData.PropertyTypes);
            _staticProperties.CopyFromViewDataCollection(this, typedViewData.StaticProperties);
        }
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        /// <summary>
        /// Gets all child viewmodels of this viewmodel
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            // The order of the result is base children first, then property types, then static
            // properties.
            children.AddRange(_propertyTypes);
            children.AddRange(_staticProperties);

            return children;
        }
        /// <summary>
        /// Adds a child viewmodel to this viewmodel
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // The keys must match the public property names exactly. Any other name, including a
            // wrong case such as "propertyTypes", falls through to the base class.
            switch (propertyName)
            {
                case "PropertyTypes":
                    // A child of the wrong type makes this cast throw InvalidCastException before
                    // anything is added.
                    _propertyTypes.Add((PropertyTypeViewModel)childViewModel);
                    break;
                case "StaticProperties":
                    _staticProperties.Add((ElementStaticPropertyViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // The parent is set in every branch, including the base fallback.
            childViewModel.SetParentViewModel(this);
        }

        private ViewModelCollection<ElementStaticPropertyViewModel> _staticProperties = new ViewModelCollection<ElementStaticPropertyViewModel>();

        public ReadOnlyObservableCollection<ElementStaticPropertyViewModel> StaticProperties { get; private set; }

        private ViewModelCollection<PropertyTypeViewModel> _propertyTypes = new ViewModelCollection<PropertyTypeViewModel>();

        public ReadOnlyObservableCollection<PropertyTypeViewModel> PropertyTypes { get; private set; }
        #region Property HierarchicalSuperStereoTypeId

        private string _hierarchicalSuperStereoTypeId;


        /// <summary>
        /// Id of StereoType this StereoType derivates from, or null
        /// </summary>
        public string HierarchicalSuperStereoTypeId
        {
            get
            {
                return _hierarchicalSuperStereoTypeId;
            }
            internal set
            {
                // The comparison is by string value, so a null parent id only notifies when it
                // replaces a non-null one, or the reverse.
                if (_hierarchicalSuperStereoTypeId != value)
                {
                    _hierarchicalSuperStereoTypeId = value;
                    this.FirePropertyChanged("HierarchicalSuperStereoTypeId");
                }
            }
        }
        #endregion

        #region Property CalculatedPropertiesForAllInstancesActivated

        private bool _calculatedPropertiesForAllInstancesActivated;

        /// <summary>
        /// If true, calculated properties are computed for every instance of this stereotype.
        /// </summary>
        public bool CalculatedPropertiesForAllInstancesActivated
        {
            get { return _calculatedPropertiesForAllInstancesActivated; }
            internal set
            {
                // Setting the flag to its current value raises nothing.
                if (_calculatedPropertiesForAllInstancesActivated != value)
                {
                    _calculatedPropertiesForAllInstancesActivated = value;

                    FirePropertyChanged("CalculatedPropertiesForAllInstancesActivated");
                }
            }
        }

        #endregion Property CalculatedPropertiesForAllInstancesActivated
   }
}
