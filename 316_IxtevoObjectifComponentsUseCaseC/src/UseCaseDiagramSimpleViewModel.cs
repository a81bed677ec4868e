/*
 * Holds the display state of a whole use case diagram: its name and stereotype, plus seven child
 * collections of node and link view models. CopyFromViewData sets the scalar properties and then
 * refreshes each child collection from the matching view data list. AddChild routes a single child
 * into a collection by property name and makes this diagram its parent. The collections stay
 * private and mutable, are exposed only through read-only observable wrappers, and are merged by
 * Elements into one CompositeCollection for a view. GetChildren hands every child to the base
 * class, while GetObservedEntityIds reports only the diagram's own id and stereotype id.
 */
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	[ViewModel(typeof(UseCaseDiagramSimpleViewData))]
	public class UseCaseDiagramSimpleViewModel : ViewModel
	{
		private string _name;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		/// <summary>
		/// The backing collections are created in field initializers, which run before the
		/// constructor body, so they already exist when the constructor wraps them.
		/// </summary>
		private ViewModelCollection<UseCaseNodeSimpleViewModel> _useCaseNodes = new ViewModelCollection<UseCaseNodeSimpleViewModel>();
		private ViewModelCollection<ActorNodeSimpleViewModel> _actorNodes = new ViewModelCollection<ActorNodeSimpleViewModel>();
		private ViewModelCollection<UseCaseCommunicatesLinkSimpleViewModel> _useCaseCommunicatesLinks = new ViewModelCollection<UseCaseCommunicatesLinkSimpleViewModel>();
		private ViewModelCollection<UseCaseExtendsLinkSimpleViewModel> _useCaseExtendsLinks = new ViewModelCollection<UseCaseExtendsLinkSimpleViewModel>();
		private ViewModelCollection<UseCaseIncludesLinkSimpleViewModel> _useCaseIncludesLinks = new ViewModelCollection<UseCaseIncludesLinkSimpleViewModel>();
		private ViewModelCollection<UseCaseGeneralizationLinkSimpleViewModel> _useCaseGeneralizationLinks = new ViewModelCollection<UseCaseGeneralizationLinkSimpleViewModel>();
		private ViewModelCollection<ActorGeneralizationLinkSimpleViewModel> _actorGeneralizationLinks = new ViewModelCollection<ActorGeneralizationLinkSimpleViewModel>();

		public UseCaseDiagramSimpleViewModel()
		{
			// Each wrapper references its backing collection rather than a copy. Items added
			// through AddChild or CopyFromViewDataCollection therefore appear in the public
			// property and raise its collection change events, while outside code cannot add or
			// remove items.
			UseCaseNodes = new ReadOnlyObservableCollection<UseCaseNodeSimpleViewModel>(_useCaseNodes);
			ActorNodes = new ReadOnlyObservableCollection<ActorNodeSimpleViewModel>(_actorNodes);
			UseCaseCommunicatesLinks = new ReadOnlyObservableCollection<UseCaseCommunicatesLinkSimpleViewModel>(_useCaseCommunicatesLinks);
			UseCaseExtendsLinks = new ReadOnlyObservableCollection<UseCaseExtendsLinkSimpleViewModel>(_useCaseExtendsLinks);
			UseCaseIncludesLinks = new ReadOnlyObservableCollection<UseCaseIncludesLinkSimpleViewModel>(_useCaseIncludesLinks);
			UseCaseGeneralizationLinks = new ReadOnlyObservableCollection<UseCaseGeneralizationLinkSimpleViewModel>(_useCaseGeneralizationLinks);
			ActorGeneralizationLinks = new ReadOnlyObservableCollection<ActorGeneralizationLinkSimpleViewModel>(_actorGeneralizationLinks);
		}

		public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				// String value comparison, so reapplying the same name from view data stays
				// silent.
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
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
					FirePropertyChanged("StereoTypeName");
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
				// The new id is stored before the check. Only a change from null to an id, or to
				// an id that differs beyond its version, fires the notification.
				var oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Assigned once in the constructor; the private setter keeps callers from swapping out the
		/// wrapper.
		/// </summary>
		public ReadOnlyObservableCollection<UseCaseNodeSimpleViewModel> UseCaseNodes { get; private set; }

		public ReadOnlyObservableCollection<ActorNodeSimpleViewModel> ActorNodes { get; private set; }

		public ReadOnlyObservableCollection<UseCaseCommunicatesLinkSimpleViewModel> UseCaseCommunicatesLinks { get; private set; }

		public ReadOnlyObservableCollection<UseCaseExtendsLinkSimpleViewModel> UseCaseExtendsLinks { get; private set; }

		public ReadOnlyObservableCollection<UseCaseIncludesLinkSimpleViewModel> UseCaseIncludesLinks { get; private set; }

		public ReadOnlyObservableCollection<UseCaseGeneralizationLinkSimpleViewModel> UseCaseGeneralizationLinks { get; private set; }

		public ReadOnlyObservableCollection<ActorGeneralizationLinkSimpleViewModel> ActorGeneralizationLinks { get; private set; }

		/// <summary>
		/// A new CompositeCollection is built on every read, so each read returns a distinct
		/// object. Each container points at the live read-only collection, so items added later
		/// still show through. The order is use case nodes, actor nodes, then communicates,
		/// includes, extends, use case generalization and actor generalization links. This puts
		/// includes before extends, unlike GetChildren.
		/// </summary>
		public CompositeCollection Elements
		{
			get
			{
				CompositeCollection result = new CompositeCollection();
				CollectionContainer node = new CollectionContainer() { Collection = UseCaseNodes };
				result.Add(node);
				CollectionContainer node1 = new CollectionContainer() { Collection = ActorNodes };
				result.Add(node1);
				CollectionContainer node2 = new CollectionContainer() { Collection = UseCaseCommunicatesLinks };
				result.Add(node2);
				CollectionContainer node3 = new CollectionContainer() { Collection = UseCaseIncludesLinks };
				result.Add(node3);
				CollectionContainer node4 = new CollectionContainer() { Collection = UseCaseExtendsLinks };
				result.Add(node4);
				CollectionContainer node5 = new CollectionContainer() { Collection = UseCaseGeneralizationLinks };
				result.Add(node5);
				CollectionContainer node6 = new CollectionContainer() { Collection = ActorGeneralizationLinks };
				result.Add(node6);
				return result;
			}
		}

		/// <summary>
		/// Starts from the base class list and appends every item of the seven collections, so
		/// anything walking the children through this method reaches every node and link of the
		/// diagram.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_useCaseNodes.Cast<ViewModel>());
			children.AddRange(_actorNodes.Cast<ViewModel>());
			children.AddRange(_useCaseCommunicatesLinks.Cast<ViewModel>());
			children.AddRange(_useCaseExtendsLinks.Cast<ViewModel>());
			children.AddRange(_useCaseIncludesLinks.Cast<ViewModel>());
			children.AddRange(_useCaseGeneralizationLinks.Cast<ViewModel>());
			children.AddRange(_actorGeneralizationLinks.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// The property name picks the target collection; a name not listed here is passed on to
		/// the base class. The cast throws if the child's type does not match the named collection,
		/// and in that case no parent is set.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "UseCaseNodes":
					_useCaseNodes.Add((UseCaseNodeSimpleViewModel)childViewModel);
					break;
				case "ActorNodes":
					_actorNodes.Add((ActorNodeSimpleViewModel)childViewModel);
					break;
				case "UseCaseCommunicatesLinks":
					_useCaseCommunicatesLinks.Add((UseCaseCommunicatesLinkSimpleViewModel)childViewModel);
					break;
				case "UseCaseExtendsLinks":
					_useCaseExtendsLinks.Add((UseCaseExtendsLinkSimpleViewModel)childViewModel);
					break;
				case "UseCaseIncludesLinks":
					_useCaseIncludesLinks.Add((UseCaseIncludesLinkSimpleViewModel)childViewModel);
					break;
				case "UseCaseGeneralizationLinks":
					_useCaseGeneralizationLinks.Add((UseCaseGeneralizationLinkSimpleViewModel)childViewModel);
					break;
				case "ActorGeneralizationLinks":
					_actorGeneralizationLinks.Add((ActorGeneralizationLinkSimpleViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Runs after every branch, including the default one, so any child added here gets
			// this diagram as its parent.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			UseCaseDiagramSimpleViewData typedViewData = (UseCaseDiagramSimpleViewData)viewData;
			// The scalar properties are set before the child collections are refreshed.
			Name = typedViewData.Name;
			StereoTypeName = typedViewData.StereoTypeName;
			StereoTypeId = typedViewData.StereoTypeId;
			// Each collection is refreshed from its own list in the view data, with this diagram
			// passed in alongside it.
			_useCaseNodes.CopyFromViewDataCollection(this, typedViewData.UseCaseNodes);
			_actorNodes.CopyFromViewDataCollection(this, typedViewData.ActorNodes);
			_useCaseCommunicatesLinks.CopyFromViewDataCollection(this, typedViewData.UseCaseCommunicatesLinks);
			_useCaseExtendsLinks.CopyFromViewDataCollection(this, typedViewData.UseCaseExtendsLinks);
			_useCaseIncludesLinks.CopyFromViewDataCollection(this, typedViewData.UseCaseIncludesLinks);
			_useCaseGeneralizationLinks.CopyFromViewDataCollection(this, typedViewData.UseCaseGeneralizationLinks);
			_actorGeneralizationLinks.CopyFromViewDataCollection(this, typedViewData.ActorGeneralizationLinks);
		}

		/// <summary>
		/// Only the diagram's own id and stereotype id are listed; node and link view models list
		/// their ids in their own overrides.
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
	}
}
