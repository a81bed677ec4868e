/*
 * Represents a requirements diagram as a view model: a name, a stereotype and five child
 * collections holding requirement nodes, derived links, contains links, depends links and any
 * other view models. Each collection is a private ViewModelCollection, shown to callers only
 * through a ReadOnlyObservableCollection built once in the constructor. CopyFromViewData sets the
 * scalar properties and then has each collection sync itself from the matching view-data list,
 * passing this diagram along. GetChildren and AddChild expose the same five collections to the
 * base class by property name. Elements merges them into one CompositeCollection for binding.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// The attribute pairs this class with RequirementsDiagramSimpleViewData, the type that
    /// CopyFromViewData casts its argument to.
    /// </summary>
    [ViewModel(typeof(RequirementsDiagramSimpleViewData))]

    public class RequirementsDiagramSimpleViewModel : ViewModel
    {
        string _name;
        string _stereoTypeName;
        EntityId _stereoTypeId;
        /// <summary>
        /// These private lists are the only mutable storage for children. Callers see them through
        /// the matching read-only properties, and changes come only from AddChild and
        /// CopyFromViewData.
        /// </summary>
        readonly ViewModelCollection<RequirementNodeSimpleViewModel> _simpleRequirementNodes = new ViewModelCollection<RequirementNodeSimpleViewModel>();
        readonly ViewModelCollection<RequirementDerivedLinkSimpleViewModel> _simpleReqDerivedLinks = new ViewModelCollection<RequirementDerivedLinkSimpleViewModel>();

        readonly ViewModelCollection<RequirementContainsLinkSimpleViewModel> _simpleReqContainsLinks = new ViewModelCollection<RequirementContainsLinkSimpleViewModel>();

        /// <summary>
        /// Unlike the typed lists, this one accepts any ViewModel, so AddChild adds to it without a
        /// cast.
        /// </summary>
        readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<RequirementDependsLinkSimpleViewModel> _requirementDependsLinks = new ViewModelCollection<RequirementDependsLinkSimpleViewModel>();

        /// <summary>
        /// Each wrapper is created once over its live list, so it reflects later adds and removes.
        /// The property references never change after construction, so bindings made early stay
        /// valid.
        /// </summary>
        public RequirementsDiagramSimpleViewModel()
        {
            SimpleRequirementNodes =
                    new ReadOnlyObservableCollection<RequirementNodeSimpleViewModel>(_simpleRequirementNodes);

            SimpleReqDerivedLinks =
                    new ReadOnlyObservableCollection<RequirementDerivedLinkSimpleViewModel>(_simpleReqDerivedLinks);

            SimpleReqContainsLinks =
                    new ReadOnlyObservableCollection<RequirementContainsLinkSimpleViewModel>(_simpleReqContainsLinks);

            RequirementDependsLinks = new ReadOnlyObservableCollection<RequirementDependsLinkSimpleViewModel>(_requirementDependsLinks);

            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
        }

        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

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

        public EntityId StereoTypeId
        { 
            get { return _stereoTypeId; } 
            // The field is always overwritten, but the event fires only for null to non-null, or
            // when EqualsIgnoreVersion reports a different id. A change in version alone is
            // therefore silent.
            internal set 
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if (oldValue == null && _stereoTypeId != null ||
                        oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        /// <summary>
        /// Children come back in this order: the base class's children first, then nodes, derived
        /// links, contains links, depends links and additional children. This differs from the
        /// order in Elements, where contains links come before derived links.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_simpleRequirementNodes.Cast<ViewModel>());
            children.AddRange(_simpleReqDerivedLinks.Cast<ViewModel>());
            children.AddRange(_simpleReqContainsLinks.Cast<ViewModel>());
            children.AddRange(_requirementDependsLinks.Cast<ViewModel>());
            children.AddRange(_additionalChildren);
            return children;
        }

        /// <summary>
        /// The key is matched with nameof against the public collection properties, so renaming a
        /// property also renames its key. The cast throws if a child of the wrong type arrives
        /// under a typed key. Names that match none of the cases go to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(SimpleRequirementNodes):
                    _simpleRequirementNodes.Add((RequirementNodeSimpleViewModel) childViewModel);
                    break;
                case nameof(SimpleReqDerivedLinks):
                    _simpleReqDerivedLinks.Add((RequirementDerivedLinkSimpleViewModel) childViewModel);
                    break;
                case nameof(SimpleReqContainsLinks):
                    _simpleReqContainsLinks.Add((RequirementContainsLinkSimpleViewModel) childViewModel);
                    break;
                case nameof(RequirementDependsLinks):
                    _requirementDependsLinks.Add((RequirementDependsLinkSimpleViewModel) childViewModel);
                    break;
                case nameof(AdditionalChildren):
                    _additionalChildren.Add(childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // The parent is set after every branch, including the one that falls back to the base
            // class, so each child added here reports this diagram as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other ViewData type. The scalar properties
        /// are set first and then each collection syncs from its view-data list, with this diagram
        /// passed in as the owner of any view models created.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var simpleReqDiagramViewData = (RequirementsDiagramSimpleViewData) viewData;
            Name = simpleReqDiagramViewData.Name;
            StereoTypeName = simpleReqDiagramViewData.StereoTypeName;
            StereoTypeId = simpleReqDiagramViewData.StereoTypeId;
            _simpleRequirementNodes.CopyFromViewDataCollection(this, simpleReqDiagramViewData.SimpleRequirementNodes);
            _simpleReqDerivedLinks.CopyFromViewDataCollection(this, simpleReqDiagramViewData.SimpleReqDerivedLinks);
            _simpleReqContainsLinks.CopyFromViewDataCollection(this, simpleReqDiagramViewData.SimpleReqContainsLinks);
            _requirementDependsLinks.CopyFromViewDataCollection(this, simpleReqDiagramViewData.RequirementDependsLinks);
            _additionalChildren.CopyFromViewDataCollection(this, simpleReqDiagramViewData.AdditionalChildren);
        }

        /// <summary>
        /// Only the diagram's own id and its stereotype id are yielded, each only when non-null.
        /// Nodes and links are not listed here.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        /// <summary>
        /// The private setters are used only by the constructor, so these references are fixed for
        /// the life of the object.
        /// </summary>
        public ReadOnlyObservableCollection<RequirementNodeSimpleViewModel> SimpleRequirementNodes { get; private set; }
        public ReadOnlyObservableCollection<RequirementDerivedLinkSimpleViewModel> SimpleReqDerivedLinks { get; private set; }

        public ReadOnlyObservableCollection<RequirementContainsLinkSimpleViewModel> SimpleReqContainsLinks { get; private set; }

        /// <summary>
        /// A new CompositeCollection is built on every read, so each binding gets its own instance.
        /// Its CollectionContainers wrap the live read-only collections, so adds and removes still
        /// show. Items appear as nodes, then contains links, derived links, depends links and additional children.
        /// </summary>
        public CompositeCollection Elements
        {
            get
            {
                // The order of the Add calls below sets the order in which items appear.
                var completeCollection = new CompositeCollection();
                var requirementCollection = new CollectionContainer
                {
                    Collection = SimpleRequirementNodes
                };
                completeCollection.Add(requirementCollection);
                var containsCollection = new CollectionContainer
                {
                    Collection = SimpleReqContainsLinks
                };
                completeCollection.Add(containsCollection);
                var derivesCollection = new CollectionContainer
                {
                    Collection = SimpleReqDerivedLinks
                };
                completeCollection.Add(derivesCollection);
                var dependsCollection = new CollectionContainer
                {
                    Collection = RequirementDependsLinks
                };
                completeCollection.Add(dependsCollection);
                var additionalChildrenCollection = new CollectionContainer
                {
                    Collection = AdditionalChildren
                };
                completeCollection.Add(additionalChildrenCollection);
                return completeCollection;
            }
        }

        /// <summary>
        /// Typed as ViewModel, so it can expose whatever child kinds the AdditionalChildren list of
        /// the view data supplies.
        /// </summary>
        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        public ReadOnlyObservableCollection<RequirementDependsLinkSimpleViewModel> RequirementDependsLinks { get; private set; }
    }
}
