/*
 * Mirrors a block diagram's view data as a bindable view model: a name, a stereotype name and id,
 * and nine typed child collections of nodes, links and extra children. CopyFromViewData casts the
 * incoming data to BlockDiagramSimpleViewData, assigns the scalar properties through their
 * change-checking setters, and then refreshes every private collection from its matching source
 * list. Each private collection is exposed only through a read-only wrapper built once in the
 * constructor, and AddChild and CopyFromViewData are the only code here that changes them.
 * Elements merges the wrappers into one sequence for a single binding, while GetChildren and
 * GetObservedEntityIds report children and ids to the framework base class.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	/// The attribute ties this view model to BlockDiagramSimpleViewData, the type CopyFromViewData
	/// casts its argument to, so any other view data type makes that cast throw
	/// InvalidCastException.
	/// </summary>
	[ViewModel(typeof (BlockDiagramSimpleViewData))]
	public class BlockDiagramSimpleViewModel : ViewModel
	{
		/// <summary>
		/// Backing values for the scalar properties; each setter decides for itself whether a
		/// change is announced.
		/// </summary>
		private string _name;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;

		/// <summary>
		/// Mutable backing list for block nodes; outside code sees it only through
		/// SimpleBlockNodes, so items enter it through AddChild or CopyFromViewData.
		/// </summary>
		private readonly ViewModelCollection<BlockNodeSimpleViewModel> _simpleBlockNodes =
			new ViewModelCollection<BlockNodeSimpleViewModel>();

		private readonly ViewModelCollection<BlockInterfaceNodeSimpleViewModel> _simpleBlockInterfaceNodes =
			new ViewModelCollection<BlockInterfaceNodeSimpleViewModel>();

		private readonly ViewModelCollection<SignalNodeSimpleViewModel> _simpleSignalNodes =
			new ViewModelCollection<SignalNodeSimpleViewModel>();

		private readonly ViewModelCollection<UnitNodeSimpleViewModel> _simpleUnitNodes =
			new ViewModelCollection<UnitNodeSimpleViewModel>();

		private readonly ViewModelCollection<QuantityKindNodeSimpleViewModel> _simpleQuantityKindNodes =
			new ViewModelCollection<QuantityKindNodeSimpleViewModel>();

		private readonly ViewModelCollection<BlockValueTypeNodeSimpleViewModel> _simpleValueTypeNodes =
			new ViewModelCollection<BlockValueTypeNodeSimpleViewModel>();

		private readonly ViewModelCollection<FlowSpecificationNodeSimpleViewModel> _simpleFlowSpecificationNodes =
			new ViewModelCollection<FlowSpecificationNodeSimpleViewModel>();

		private readonly ViewModelCollection<BlockAggregationLinkSimpleViewModel> _simpleBlockAggregationLinks =
			new ViewModelCollection<BlockAggregationLinkSimpleViewModel>();

		/// <summary>
		/// Holds view models of any type, so AddChild adds to it without the cast that the typed
		/// lists need.
		/// </summary>
		private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

		public BlockDiagramSimpleViewModel()
		{
			// Each wrapper is created once over its backing list and relays that list's change
			// notifications, so bindings to these properties see later additions without the
			// property itself ever changing.
			SimpleBlockNodes = new ReadOnlyObservableCollection<BlockNodeSimpleViewModel>(_simpleBlockNodes);

			SimpleBlockInterfaceNodes =
				new ReadOnlyObservableCollection<BlockInterfaceNodeSimpleViewModel>(_simpleBlockInterfaceNodes);

			SimpleSignalNodes = new ReadOnlyObservableCollection<SignalNodeSimpleViewModel>(_simpleSignalNodes);
			SimpleUnitNodes = new ReadOnlyObservableCollection<UnitNodeSimpleViewModel>(_simpleUnitNodes);

			SimpleQuantityKindNodes =
				new ReadOnlyObservableCollection<QuantityKindNodeSimpleViewModel>(_simpleQuantityKindNodes);

			SimpleValueTypeNodes = new ReadOnlyObservableCollection<BlockValueTypeNodeSimpleViewModel>(_simpleValueTypeNodes);

			SimpleFlowSpecificationNodes =
				new ReadOnlyObservableCollection<FlowSpecificationNodeSimpleViewModel>(_simpleFlowSpecificationNodes);

			SimpleBlockAggregationLinks =
				new ReadOnlyObservableCollection<BlockAggregationLinkSimpleViewModel>(_simpleBlockAggregationLinks);

			AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
		}

		public string Name
		{
			get { return _name; }

			internal set
			{
				// String inequality compares text, so assigning an equal string, for example on a
				// repeated CopyFromViewData, raises no PropertyChanged.
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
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
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		public EntityId StereoTypeId
		{
			get { return _stereoTypeId; }

			internal set
			{
				// The new id is always stored, but the event fires only when an id appears where
				// there was none or when the old id's EqualsIgnoreVersion reports the new one as
				// different; a new id that it reports equal updates the field silently, and null
				// replaced by null stays silent too.
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;

				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Gets simple block nodes
		/// </summary>
		public ReadOnlyObservableCollection<BlockNodeSimpleViewModel> SimpleBlockNodes { get; private set; }

		/// <summary>
		/// Gets simple block interface nodes
		/// </summary>
		public ReadOnlyObservableCollection<BlockInterfaceNodeSimpleViewModel> SimpleBlockInterfaceNodes { get; private set; }

		/// <summary>
		/// Gets simple signal nodes
		/// </summary>
		public ReadOnlyObservableCollection<SignalNodeSimpleViewModel> SimpleSignalNodes { get; private set; }

		/// <summary>
		/// Gets simple unit nodes
		/// </summary>
		public ReadOnlyObservableCollection<UnitNodeSimpleViewModel> SimpleUnitNodes { get; private set; }

		/// <summary>
		/// Gets simple quantity kind nodes
		/// </summary>
		public ReadOnlyObservableCollection<QuantityKindNodeSimpleViewModel> SimpleQuantityKindNodes { get; private set; }

		/// <summary>
		/// Gets simple value type nodes
		/// </summary>
		public ReadOnlyObservableCollection<BlockValueTypeNodeSimpleViewModel> SimpleValueTypeNodes { get; private set; }

		/// <summary>
		/// Gets simple flow specification nodes
		/// </summary>
		public ReadOnlyObservableCollection<FlowSpecificationNodeSimpleViewModel> SimpleFlowSpecificationNodes { get; private set; }

		/// <summary>
		/// Gets simple block aggregation links
		/// </summary>
		public ReadOnlyObservableCollection<BlockAggregationLinkSimpleViewModel> SimpleBlockAggregationLinks { get; private set; }

		/// <summary>
		/// Gets additional children rendered on top of the diagram
		/// </summary>
		public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

		/// <summary>
		/// Gets merged collection of simple blocks, block interfaces, signals, units, quantity kind, value type and flow specifications
		/// </summary>
		public CompositeCollection Elements
		{
			get
			{
				// A fresh CompositeCollection is built on every read, so two reads return
				// different instances; its items follow the order in which containers are added,
				// which differs from GetChildren, with AdditionalChildren last.
				CompositeCollection collection = new CompositeCollection();

				// Containers hold the read-only wrappers rather than the backing lists, so changes
				// to the lists show up in the merged view while the merged view cannot modify
				// them.
				CollectionContainer simpleBlockContainer = new CollectionContainer {Collection = SimpleBlockNodes};
				collection.Add(simpleBlockContainer);

				CollectionContainer simpleSignalContainer = new CollectionContainer {Collection = SimpleSignalNodes};
				collection.Add(simpleSignalContainer);

				CollectionContainer simpleBlockInterfaceContainer = new CollectionContainer {Collection = SimpleBlockInterfaceNodes};
				collection.Add(simpleBlockInterfaceContainer);

				CollectionContainer simpleUnitContainer = new CollectionContainer {Collection = SimpleUnitNodes};
				collection.Add(simpleUnitContainer);

				CollectionContainer simpleFlowSpecificationContainer = new CollectionContainer { Collection = SimpleFlowSpecificationNodes };
				collection.Add(simpleFlowSpecificationContainer);

				CollectionContainer simpleValueTypeContainer = new CollectionContainer { Collection = SimpleValueTypeNodes };
				collection.Add(simpleValueTypeContainer);

				CollectionContainer simpleQuantityKindContainer = new CollectionContainer { Collection = SimpleQuantityKindNodes };
				collection.Add(simpleQuantityKindContainer);

				CollectionContainer simpleBlockAggregationLinkContainer = new CollectionContainer {Collection = SimpleBlockAggregationLinks};
				collection.Add(simpleBlockAggregationLinkContainer);

				CollectionContainer additionalChildrenContainer = new CollectionContainer { Collection = AdditionalChildren };
				collection.Add(additionalChildrenContainer);

				return collection;
			}
		}

		[SuppressMessage("ReSharper", "PossibleNullReferenceException", Justification = "VM structure assumes children to be not null")]
		protected override List<ViewModel> GetChildren()
		{
			// Starts from the base class's list and appends the items of all nine collections in
			// field declaration order, so base children come first and additional children last.
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_simpleBlockNodes.Cast<ViewModel>());
			children.AddRange(_simpleBlockInterfaceNodes.Cast<ViewModel>());
			children.AddRange(_simpleSignalNodes.Cast<ViewModel>());
			children.AddRange(_simpleUnitNodes.Cast<ViewModel>());
			children.AddRange(_simpleQuantityKindNodes.Cast<ViewModel>());
			children.AddRange(_simpleValueTypeNodes.Cast<ViewModel>());
			children.AddRange(_simpleFlowSpecificationNodes.Cast<ViewModel>());
			children.AddRange(_simpleBlockAggregationLinks.Cast<ViewModel>());
			children.AddRange(_additionalChildren.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The property name picks the target list; each typed branch casts the child, so a
			// child whose type does not match its named list throws InvalidCastException, and an
			// unrecognised name falls through to the base class.
			if (propertyName == "SimpleBlockNodes")
			{
				_simpleBlockNodes.Add((BlockNodeSimpleViewModel)childViewModel);
			}
			else if (propertyName == "SimpleBlockInterfaceNodes")
			{
				_simpleBlockInterfaceNodes.Add((BlockInterfaceNodeSimpleViewModel)childViewModel);
			}
			else if (propertyName == "SimpleSignalNodes")
			{
				_simpleSignalNodes.Add((SignalNodeSimpleViewModel)childViewModel);
			}
			else if (propertyName == "SimpleUnitNodes")
			{
				_simpleUnitNodes.Add((UnitNodeSimpleViewModel)childViewModel);
			}
			else if (propertyName == "SimpleQuantityKindNodes")
			{
				_simpleQuantityKindNodes.Add((QuantityKindNodeSimpleViewModel)childViewModel);
			}
			else if (propertyName == "SimpleValueTypeNodes")
			{
				_simpleValueTypeNodes.Add((BlockValueTypeNodeSimpleViewModel)childViewModel);
			}
			else if (propertyName == "SimpleFlowSpecificationNodes")
			{
				_simpleFlowSpecificationNodes.Add((FlowSpecificationNodeSimpleViewModel)childViewModel);
			}
			else if (propertyName == "SimpleBlockAggregationLinks")
			{
				_simpleBlockAggregationLinks.Add((BlockAggregationLinkSimpleViewModel)childViewModel);
			}
			else if (propertyName == "AdditionalChildren")
			{
				_additionalChildren.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			// Runs after every branch, including the base fallback, so each child added here is
			// pointed back to this diagram.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			// The hard cast throws if viewData is of another type, before any property or
			// collection has been touched.
			BlockDiagramSimpleViewData riaViewData = (BlockDiagramSimpleViewData) viewData;

			Name = riaViewData.Name;
			StereoTypeName = riaViewData.StereoTypeName;
			StereoTypeId = riaViewData.StereoTypeId;

			// Collections are refreshed after the scalars, each from the source list of the same
			// name, with this diagram passed as the first argument.
			_simpleBlockNodes.CopyFromViewDataCollection(this, riaViewData.SimpleBlockNodes);
			_simpleBlockInterfaceNodes.CopyFromViewDataCollection(this, riaViewData.SimpleBlockInterfaceNodes);
			_simpleSignalNodes.CopyFromViewDataCollection(this, riaViewData.SimpleSignalNodes);
			_simpleUnitNodes.CopyFromViewDataCollection(this, riaViewData.SimpleUnitNodes);
			_simpleQuantityKindNodes.CopyFromViewDataCollection(this, riaViewData.SimpleQuantityKindNodes);
			_simpleValueTypeNodes.CopyFromViewDataCollection(this, riaViewData.SimpleValueTypeNodes);
			_simpleFlowSpecificationNodes.CopyFromViewDataCollection(this, riaViewData.SimpleFlowSpecificationNodes);
			_simpleBlockAggregationLinks.CopyFromViewDataCollection(this, riaViewData.SimpleBlockAggregationLinks);
			_additionalChildren.CopyFromViewDataCollection(this, riaViewData.AdditionalChildren);
		}

		/// <summary>
		/// Yields at most two ids and skips nulls: the diagram's own EntityId and, when set, its
		/// stereotype id. With no stereotype only the own id comes back, with neither the sequence
		/// is empty, and equal ids are not merged.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			var entityId = EntityId;
			if (entityId != null)
			{
				yield return entityId;
			}
			if (StereoTypeId != null)
			{
				yield return StereoTypeId;
			}
		}
	}
}
