using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// Method view model
    /// </summary>
    /// <viewmodelinfo dataclass="MethodViewData" />
    /// <viewmodelcommandsettings supporteddefaultcommands="EditGeneralizationUnit"/>
    [ViewModel(typeof(MethodViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class MethodViewModel : ViewModel
    {
        private string _technicalName;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private TreeViewSortCriteria _subElementsSortCriteria;
        private bool _isExpanded;
        /// <summary>
        /// SubElements is created once and never replaced, so bindings to it stay valid for the
        /// whole life of the view model.
        /// </summary>
        private readonly ObservableCompositeList _subElements = new ObservableCompositeList();
        private string _name;
        private MethodKind _kind;
        private long _position;
        private EntityId _elementPositionId;
        private bool _isPartial;
        private bool _isPartialDefinition;
        private string _stereoTypeHierarchy;
        private ViewModelCollection<ParameterViewModel> _parameters = new ViewModelCollection<ParameterViewModel>();

        /// <summary>
        /// Initializes a new <see cref="MethodViewModel"/> instance.
        /// </summary>
        public MethodViewModel()
        {
            // Parameters is a read-only view over _parameters, so outside code sees additions made
            // through AddChild and CopyFromViewData but cannot change the list itself.
            Parameters = new ReadOnlyObservableCollection<ParameterViewModel>(_parameters);
        }

        /// <summary>
        /// Gets the subelements (e.g. to create a composite list showing all subelements of the method)
        /// </summary>
        /// <propertyinfo index="25.01" />
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Gets or sets the sort criteria of the method's subelements.
        /// </summary>
        /// <propertyinfo index="25.03" />
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set {
                // Raising PropertyChanged only on a real change keeps the sort from running again
                // when the same criteria is assigned twice.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the associated element is expanded<br/>
        /// </summary>
        /// <propertyinfo index="25.05" />
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged(nameof(IsExpanded));
                }
            }
        }

        /// <summary>
        /// Gets or sets the TechnicalName of this method <br/>
        /// The technical name of the corresponding class element.
        /// </summary>
        /// <propertyinfo index="25.07" />
        public string TechnicalName
        {
            get { return _technicalName; }
            internal set
            {
                if (_technicalName != value)
                {
                    _technicalName = value;
                    FirePropertyChanged(nameof(TechnicalName));
                }
            }
        }

        /// <summary>
        /// Gets or sets the StereoTypeName<br/>
        /// Name of the stereotype.
        /// </summary>
        /// <propertyinfo index="25.08" />
        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// Gets or sets the StereoTypeId <br/>
        /// Id of the assigned stereotype.
        /// </summary>
        /// <propertyinfo index="25.09" />
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                // The field is written before the comparison, so readers see the new id even when
                // no notification is raised.
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Ids are compared ignoring their version, so a newer version of the same
                // stereotype raises no notification. Going from a non-null id to null does notify,
                // because EqualsIgnoreVersion is called with null; going from null to null does
                // not.
                if (
                    (oldValue == null && _stereoTypeId != null)
                    ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                )
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Parameters of the method.
        /// </summary>
        /// <propertyinfo index="25.29" />
        public ReadOnlyObservableCollection<ParameterViewModel> Parameters
        {
            get;
            private set;
        }

        /// <summary>
        /// The children ViewModels contained in all collection properties.
        /// </summary>
        /// <childrenproperties names="Parameters" />
        protected override List<ViewModel> GetChildren()
        {
            // The base list comes first, so parameters always appear after any children the base
            // class reports.
            List<ViewModel> children = base.GetChildren();

            children.AddRange(_parameters.Cast<ViewModel>());

            return children;
        }

        /// <summary>
        /// Handles the creation of a child ViewModel. This method needs to be overridden if the ViewModel has any child <see cref="ViewModel"/>s.
        /// </summary>
        /// <param name="childViewModel">The child ViewModel.</param>
        /// <param name="propertyName">The name of the property that represents the relationship between the parent ViewModel and the new child ViewModel.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // Only the Parameters relationship is kept locally; any other property name goes
                // to the base class.
                case nameof(Parameters):
                    // The cast throws InvalidCastException when a non-parameter child arrives
                    // under the Parameters name.
                    _parameters.Add((ParameterViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // The parent is set for every child, including those handled by the base class, so the
            // base implementation should not set it a second time.
            childViewModel.SetParentViewModel(viewModel: this);
        }

        /// <summary>
        /// Copies all relevant information from a <see cref="ViewData"/> into this <see cref="ViewModel"/>. This variant expects that the <paramref name="viewData" /> is really of type <see cref="MethodViewData"/>.
        /// </summary>
        /// <remarks>
        /// Implementations of this method should read all relevant information from the <paramref name="viewData" /> and store it in the <see cref="ViewModel"/>.
        /// </remarks>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException when the view data is not a MethodViewData.
            var typedViewData = (MethodViewData)viewData;

            // Each setter raises PropertyChanged only for the values that actually changed, so
            // refreshing from the same data is quiet apart from the parameter collection.
            StereoTypeName = typedViewData.StereoTypeName;
            StereoTypeId = typedViewData.StereoTypeId;
            Name = typedViewData.Name;
            Position = typedViewData.Position;
            ElementPositionId = typedViewData.ElementPositionId;
            TechnicalName = typedViewData.TechnicalName;
            Kind = typedViewData.Kind;
            IsPartial = typedViewData.IsPartial;
            IsPartialDefinition = typedViewData.IsPartialDefinition;
            StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;
            // The parameters are synchronized last, with this instance as their parent, after
            // every scalar property has been updated.
            _parameters.CopyFromViewDataCollection(this, typedViewData.Parameters);
        }

        /// <summary>
        /// Returns all entity ids, which are present in this view model at the moment or might be after an update. Do not return ids from child view models.
        /// </summary>
        /// <remarks>
        /// The default implementation returns all relevant entity ids from properties of type <see cref="EntityId" /> that are no simple entity ids.
        /// </remarks>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Null ids are skipped, so the sequence can be empty; child parameter ids are left out
            // because the parameters report their own.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }

            if (ElementPositionId != null)
            {
                yield return ElementPositionId;
            }
        }

        /// <summary>
        /// Gets or sets the Name<br/>
        /// Navigational name of the method.
        /// </summary>
        /// <propertyinfo index="25.56" />
        public string Name
        {
            get { return _name; }
            internal set {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Kind<br/>
        /// Determines the kind of the method (e.g. constructor, destructor...).
        /// </summary>
        /// <propertyinfo index="25.58" />
        public MethodKind Kind
        {
            get { return _kind; }
            internal set {
                if (_kind != value)
                {
                    _kind = value;
                    FirePropertyChanged(nameof(Kind));
                }
            }
        }

        /// <summary>
        /// Gets or sets the Position<br/>
        /// The position of the class element.
        /// </summary>
        /// <propertyinfo index="25.67" />
        public long Position
        {
            get { return _position; }
            internal set {
                if (_position != value)
                {
                    _position = value;
                    FirePropertyChanged(nameof(Position));
                }
            }
        }

        /// <summary>
        /// Gets or sets the ElementPositionId<br/>
        /// The element position corresponding to the method.
        /// </summary>
        /// <propertyinfo index="25.69" />
        public EntityId ElementPositionId
        {
            get { return _elementPositionId; }
            internal set
            {
                // The same version-insensitive comparison as for StereoTypeId is used, so a change
                // of version alone does not notify.
                var oldValue = _elementPositionId;
                _elementPositionId = value;
                if (
                    (oldValue == null && _elementPositionId != null)
                    ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementPositionId))
                )
                {
                    FirePropertyChanged(nameof(ElementPositionId));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the method is partial.
        /// </summary>
        /// <propertyinfo index="25.70" />
        public bool IsPartial
        {
            get { return _isPartial; }
            internal set {
                if (_isPartial != value)
                {
                    _isPartial = value;
                    FirePropertyChanged(nameof(IsPartial));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this method is partial definition.
        /// </summary>
        /// <propertyinfo index="25.72" />
        public bool IsPartialDefinition
        {
            get { return _isPartialDefinition; }
            internal set {
                if (_isPartialDefinition != value)
                {
                    _isPartialDefinition = value;
                    FirePropertyChanged(nameof(IsPartialDefinition));
                }
            }
        }

        /// <summary>
        /// Gets or sets a string containing a list of elements belonging to the hierarchy of this element
        /// order from furthest to nearest
        /// list elements are separated by a "|"
        /// list wil be empty if there is no parent element like in global code
        /// currently only namespaces are included.
        /// </summary>
        /// <propertyinfo index="25.74" />
        public string StereoTypeHierarchy
        {
            get { return _stereoTypeHierarchy; }
            internal set {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }
    }
}
