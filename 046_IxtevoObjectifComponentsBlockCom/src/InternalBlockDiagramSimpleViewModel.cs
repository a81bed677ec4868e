/*
 * Presents an internal block diagram as a container of child view models: part nodes, block
 * interface nodes and a general list of additional children. Each list is a private
 * ViewModelCollection exposed through a read-only wrapper. Children enter through AddChild, which
 * picks the list by property name, or through CopyFromViewData, which also refreshes the name and
 * stereotype fields. GetChildren reports every child to the base class, and Elements merges the
 * three lists into one CompositeCollection for binding.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Binds this view model to InternalBlockDiagramSimpleViewData, the type CopyFromViewData casts
    /// to.
    /// </summary>
    [ViewModel(typeof(InternalBlockDiagramSimpleViewData))]
    public class InternalBlockDiagramSimpleViewModel : ViewModel
    {
        private string _name;

        private string _stereoTypeName;

        private EntityId _stereoTypeId;

        private readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

        public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

        /// <summary>
        /// Each read builds a new CompositeCollection: interface nodes, then part nodes, then
        /// additional children. The containers wrap the live read-only collections, so list changes
        /// show through, but two reads return two distinct objects.
        /// </summary>
        public CompositeCollection Elements
        {
            get
            {

                CompositeCollection composite = new CompositeCollection
                {
                    new CollectionContainer() { Collection = this.SimpleBlockInterfaceNodes },
                    new CollectionContainer() { Collection = this.SimplePartNodes },
                    new CollectionContainer() { Collection = this.AdditionalChildren },
                };

                return composite;
            }
        }


        /// <summary>
        /// Field initializers run before the constructor body, so the private lists declared at the
        /// bottom of the class already exist when they are wrapped here.
        /// </summary>
        public InternalBlockDiagramSimpleViewModel()
        {
            // Each wrapper is created once over its readonly list and stays tied to it for the
            // object's lifetime.
            SimplePartNodes = new ReadOnlyObservableCollection<PartNodeSimpleViewModel>(_simplePartNodes);
            SimpleBlockInterfaceNodes = new ReadOnlyObservableCollection<BlockInterfaceNodeSimpleViewModel>(_simpleBlockInterfaceNodes);
            AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
        }

        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }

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
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            internal set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Appends part nodes, then interface nodes, then additional children to the base result.
        /// This order differs from Elements, which puts interface nodes first.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.AddRange(_simplePartNodes.Cast<ViewModel>());
            result.AddRange(_simpleBlockInterfaceNodes.Cast<ViewModel>());
            result.AddRange(_additionalChildren.Cast<ViewModel>());
            return result;
        }

        /// <summary>
        /// Routes the child by property name, and any unrecognised name goes to the base class. A
        /// child of the wrong type for SimplePartNodes or SimpleBlockInterfaceNodes throws
        /// InvalidCastException before anything is added.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "SimplePartNodes")
            {
                _simplePartNodes.Add((PartNodeSimpleViewModel)childViewModel);
            }
            else if (propertyName == "SimpleBlockInterfaceNodes")
            {
                _simpleBlockInterfaceNodes.Add((BlockInterfaceNodeSimpleViewModel)childViewModel);
            }
            else if (propertyName == "AdditionalChildren")
            {
                // Additional children are accepted as any ViewModel, with no cast.
                _additionalChildren.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs after every branch, including the base one, so each added child gets this view
            // model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The scalar values go through the setters and notify on change. The three child lists are
        /// then refreshed from the matching view data lists, with this view model passed in as
        /// owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (InternalBlockDiagramSimpleViewData)viewData;
            this.Name = data.Name;
            this.StereoTypeName = data.StereoTypeName;
            this.StereoTypeId = data.StereoTypeId;

            _simplePartNodes.CopyFromViewDataCollection(this, data.SimplePartNodes);
            _simpleBlockInterfaceNodes.CopyFromViewDataCollection(this, data.SimpleBlockInterfaceNodes);
            _additionalChildren.CopyFromViewDataCollection(this, data.AdditionalChildren);
        }

        /// <summary>
        /// Yields its own EntityId and, if set, StereoTypeId. Child nodes are not included.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
        }

        /// <summary>
        /// Read-only view over _simplePartNodes, assigned once in the constructor.
        /// </summary>
        public ReadOnlyObservableCollection<PartNodeSimpleViewModel> SimplePartNodes { get; private set; }
        private readonly ViewModelCollection<PartNodeSimpleViewModel> _simplePartNodes = new ViewModelCollection<PartNodeSimpleViewModel>();

        /// <summary>
        /// Read-only view over _simpleBlockInterfaceNodes, assigned once in the constructor.
        /// </summary>
        public ReadOnlyObservableCollection<BlockInterfaceNodeSimpleViewModel> SimpleBlockInterfaceNodes { get; private set; }
        private readonly ViewModelCollection<BlockInterfaceNodeSimpleViewModel> _simpleBlockInterfaceNodes = new ViewModelCollection<BlockInterfaceNodeSimpleViewModel>();
    }
}
