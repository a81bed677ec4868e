/*
 * A read-only view model for an element state stereotype, filled from its view data.
 * CopyFromViewData copies the name, the super stereotype id and the calculated-properties flag,
 * attaches an initial state view model, and syncs the static properties collection. The initial
 * state and the static properties are reported to the framework as children through GetChildren,
 * and are attached as children through AddChild; both routes set this object as their parent.
 * Every setter except InitialState is internal, and nothing here copies values back to view data.
 * Change events fire only when a value actually differs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model for <see cref="ElementStateStereoTypeViewData"/>.
    /// </summary>
    [ViewModel(typeof(ElementStateStereoTypeViewData))]
    public class ElementStateStereoTypeViewModel : ViewModel
    {
        private string _name;
        private string _hierarchicalSuperStereoTypeId;
        private StateViewModel _initialState;
        private bool _calculatedPropertiesForAllInstancesActivated;
        /// <summary>
        /// Private backing list for the static properties; it is filled only through AddChild and
        /// CopyFromViewDataCollection, while callers see it through the StaticProperties wrapper.
        /// </summary>
        private readonly ViewModelCollection<ElementStaticPropertyViewModel> _staticProperties = new();

        /// <summary>
        /// Gets a read only list of <see cref="ElementStaticPropertyViewModel">static properties</see>.
        /// </summary>
        public ReadOnlyObservableCollection<ElementStaticPropertyViewModel> StaticProperties { get; private set; }

        /// <summary>
        /// Initializes a new instance of <see cref="ElementStateStereoTypeViewModel"/>.
        /// </summary>
        public ElementStateStereoTypeViewModel()
        {
            // The read-only wrapper views the same list, so later additions to _staticProperties
            // appear in StaticProperties without building a new wrapper.
            StaticProperties = new ReadOnlyObservableCollection<ElementStaticPropertyViewModel>(_staticProperties);
        }

        /// <summary>
        /// Gets the Name of the stereotype.
        /// </summary>
        public string Name
        {
            get => _name;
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
        /// Gets the ID of the super stereotype, with at least one epoche (version).
        /// </summary>
        public string HierarchicalSuperStereoTypeId
        {
            get => _hierarchicalSuperStereoTypeId;
            internal set
            {
                if (_hierarchicalSuperStereoTypeId != value)
                {
                    _hierarchicalSuperStereoTypeId = value;
                    FirePropertyChanged(nameof(HierarchicalSuperStereoTypeId));
                }
            }
        }

        /// <summary>
        /// Gets or sets the initial state of the element.
        /// </summary>
        public StateViewModel InitialState
        {
            get => _initialState;
            set
            {
                // Compares by reference, so assigning the same instance again neither re-parents
                // it nor raises a change event; a different instance with equal content still does
                // both.
                if (ReferenceEquals(_initialState, value))
                {
                    return;
                }

                _initialState = value;
                _initialState?.SetParentViewModel(this);
                FirePropertyChanged(nameof(InitialState));
            }
        }

        /// <summary>
        /// Returns the base children plus the initial state and then every static property;
        /// _initialState is added as it stands, even when no state is attached.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var viewModels = base.GetChildren();
            viewModels.Add(_initialState);
            viewModels.AddRange(_staticProperties);
            return viewModels;
        }

        /// <summary>
        /// Routes a child by the property name it belongs to, so the name must be
        /// nameof(InitialState) or nameof(StaticProperties) for this class to keep it. Unlike the
        /// InitialState setter, this path raises no change event. Every branch, including the base
        /// fallback, ends with the child's parent set to this object.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(InitialState))
            {
                _initialState = (StateViewModel)childViewModel;
            }
            else if (propertyName == nameof(StaticProperties))
            {
                _staticProperties.Add((ElementStaticPropertyViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Gets a value indicating whether inheritance is activated in which any state or state machine
        /// will be presented on an <see cref="ElementLiveViewData"/>.  
        /// </summary>
        public bool CalculatedPropertiesForAllInstancesActivated
        {
            get => _calculatedPropertiesForAllInstancesActivated;
            internal set
            {
                if (_calculatedPropertiesForAllInstancesActivated != value)
                {
                    _calculatedPropertiesForAllInstancesActivated = value;
                    FirePropertyChanged(nameof(CalculatedPropertiesForAllInstancesActivated));
                }
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (ElementStateStereoTypeViewData)viewData;
            Name = typedViewData.Name;
            HierarchicalSuperStereoTypeId = typedViewData.HierarchicalSuperStereoTypeId;
            CalculatedPropertiesForAllInstancesActivated = typedViewData.CalculatedPropertiesForAllInstancesActivated;

            // A null initial state in the view data clears the property. Otherwise the state view
            // model is obtained through ViewModelFactory.GetOrCreate with this object as owner,
            // and it is then re-parented by the setter if it is a different instance.
            InitialState = typedViewData.InitialState == null ? null : ViewModelFactory.GetOrCreate<StateViewModel>(this, typedViewData.InitialState);
            // Brings the static property children in line with the view data's list, passing this
            // object as the owner.
            _staticProperties.CopyFromViewDataCollection(this, typedViewData.StaticProperties);
        }

        /// <summary>
        /// Only this stereotype's own id is observed, and only once it has one.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
