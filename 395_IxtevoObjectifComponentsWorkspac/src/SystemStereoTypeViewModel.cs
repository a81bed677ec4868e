/*
 * Holds one node of a stereotype tree for a bound view. The node keeps a three-state selection
 * flag and reports each change to its parent node, which recomputes its own flag, and the change
 * keeps moving up the tree. CopyFromViewData loads the scalar fields and the child nodes from a
 * SystemStereoTypeViewData. It then finds the nearest SystemStereoTypesViewModel ancestor and asks
 * it to re-highlight the detailed item among this node's children. Last, it derives the
 * hierarchical-query flags from the '|'-separated StereoTypeHierarchy string.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;


namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
	[ViewModel(typeof(SystemStereoTypeViewData))]
	public class SystemStereoTypeViewModel : ViewModel
	{
		private string _name;
		/// <summary>
		/// True means selected and false means not selected. Null is set by
		/// OnChildStereoTypeIsSelectedChanged when this node is unselected but at least one child
		/// is true or null.
		/// </summary>
		private bool? _stereoTypeIsSelected;
		private bool _isExpanded;
		private string _stereoTypeHierarchy;
		private long _buildIn;
		private readonly ViewModelCollection<SystemStereoTypeViewModel> _subStereoTypes = new ViewModelCollection<SystemStereoTypeViewModel>();
		private bool _typeHasIdentifier;
		private bool _abstract;
		private bool _isArtifact;
		private bool _isArtifactRelationship;
		private StereoTypeContextKind _contextKind;
		private bool _canAssignHierarchicalQueries;
		private string _hierarchicalQueryExecutionKindContext;


		public SystemStereoTypeViewModel()
		{
			// Bindings see the children through this read-only wrapper. Only this class changes
			// them, through _subStereoTypes.
			SubStereoTypes = new ReadOnlyObservableCollection<SystemStereoTypeViewModel>(_subStereoTypes);
		}


		public string Name
		{
			get { return _name; }
			internal set { if (_name != value) { _name = value; FirePropertyChanged("Name"); } }
		}


		public bool? StereoTypeIsSelected
		{
			get { return _stereoTypeIsSelected; }
			// SetStereoTypeIsSelected runs only when the value really changes, so setting the same
			// value does not notify the parent chain again.
			set { if (_stereoTypeIsSelected != value) { SetStereoTypeIsSelected(value); } }
		}


		internal void SetStereoTypeIsSelected(bool? value)
		{
			// The field is stored before the parent is told, so the parent's scan of
			// SubStereoTypes already sees the new value.
			_stereoTypeIsSelected = value;
			// Only a stereotype parent is notified. A top-level item whose parent is the list
			// model ends the upward chain here.
			if (ParentViewModel != null && ParentViewModel is SystemStereoTypeViewModel)
			{
				(ParentViewModel as SystemStereoTypeViewModel).OnChildStereoTypeIsSelectedChanged(value);
			}

			FirePropertyChanged("StereoTypeIsSelected");
		}


		internal void OnChildStereoTypeIsSelectedChanged(bool? childStereoTypeIsSelected)
		{
			// An explicitly selected node keeps true whatever its children do.
			if (StereoTypeIsSelected == true)
			{
				return;
			}

			bool existsSomethingSelected = false;

			// A child that is now true or null is enough by itself, so no scan is needed.
			if (childStereoTypeIsSelected != false)
			{
				existsSomethingSelected = true;
			}
			else
			{
				// This point is reached only when the changing child became false, so the scan
				// checks whether some sibling still holds a selection.
				foreach (SystemStereoTypeViewModel childViewModel in SubStereoTypes)
				{
					if (childViewModel.StereoTypeIsSelected != false)
					{
						existsSomethingSelected = true;
						break;
					}
				}
			}

			// For children A=false and B=true, A turning false still finds B and gives null. If
			// every child is false the result is false. Going through the public setter sends the
			// change on to the grandparent.
			StereoTypeIsSelected = existsSomethingSelected ? null : false;
		}


		public ReadOnlyObservableCollection<SystemStereoTypeViewModel> SubStereoTypes { get; private set; }


		protected override System.Collections.Generic.List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			// The sub-stereotypes are added to the base children so that framework walks over
			// children reach them.
			children.AddRange(_subStereoTypes);
			return children;
		}


		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Children bound under "SubStereoTypes" go into the tree collection. The cast throws
			// if the child is of another type.
			if (propertyName == "SubStereoTypes")
			{
				_subStereoTypes.Add((SystemStereoTypeViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			// The parent link is set on both branches, and selection propagation depends on it.
			childViewModel.SetParentViewModel(this);
		}


		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (SystemStereoTypeViewData)viewData;

			Name = data.Name;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			BuildIn = data.BuildIn;
			TypeHasIdentifier = data.TypeHasIdentifier;
			Abstract = data.Abstract;
			IsArtifact = data.IsArtifact;
			IsArtifactRelationship = data.IsArtifactRelationship;
			ContextKind = data.ContextKind;
			// The children are synced before the detail lookup below, so the lookup searches the
			// refreshed items.
			_subStereoTypes.CopyFromViewDataCollection(this, data.SubStereoTypes);

			// The walk climbs ancestors until it reaches the list model. It ends at null when this
			// node is not under one.
			ViewModel parentViewModel = ParentViewModel;
			while (parentViewModel != null && !(parentViewModel is SystemStereoTypesViewModel))
			{
				parentViewModel = parentViewModel.ParentViewModel;
			}

			if (parentViewModel != null)
			{
				SystemStereoTypesViewModel typesViewModel = parentViewModel as SystemStereoTypesViewModel;

				if (typesViewModel != null)
				{
					// Only this node's direct children are searched. Each node does this for its
					// own level while it loads, which covers the whole tree.
					typesViewModel.SelectDetailViewModel(_subStereoTypes);
				}
			}

			// This runs after StereoTypeHierarchy has been copied, because the flags are derived
			// from it.
			InitHierarchicalQueryContextProperties();
		}


		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
		{
			// The sequence is empty when the node has no EntityId yet.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}


		public bool IsExpanded
		{
			get { return _isExpanded; }
			set { if (_isExpanded != value) { _isExpanded = value; FirePropertyChanged("IsExpanded"); } }
		}


		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			internal set { if (_stereoTypeHierarchy != value) { _stereoTypeHierarchy = value; FirePropertyChanged("StereoTypeHierarchy"); } }
		}


		public long BuildIn
		{
			get { return _buildIn; }
			internal set { if (_buildIn != value) { _buildIn = value; FirePropertyChanged("BuildIn"); } }
		}


		public SystemStereoTypeViewModel CreateItemInSubStereoTypes(Boolean localInitialization)
		{
			SystemStereoTypeViewModel newCollectionItem;
			// With local initialization the item is built and initialized here with this node's
			// EntityId. Otherwise ViewModelService creates it.
			if (localInitialization)
			{
				newCollectionItem = new SystemStereoTypeViewModel();
				newCollectionItem.InitNew(EntityId, this);
			}
			else
			{
				newCollectionItem = ViewModelService.InitViewModel<SystemStereoTypeViewModel>(this);
			}
			_subStereoTypes.Add(this, newCollectionItem);
			return newCollectionItem;
		}


		public void RemoveItemFromSubStereoTypes(SystemStereoTypeViewModel item)
		{
			_subStereoTypes.Remove(item);
		}


		public bool TypeHasIdentifier
		{
			get { return _typeHasIdentifier; }
			internal set { if (_typeHasIdentifier != value) { _typeHasIdentifier = value; FirePropertyChanged("TypeHasIdentifier"); } }
		}


		public bool Abstract
		{
			get { return _abstract; }
			internal set { if (_abstract != value) { _abstract = value; FirePropertyChanged("Abstract"); } }
		}


		public bool IsArtifact
		{
			get { return _isArtifact; }
			internal set { if (_isArtifact != value) { _isArtifact = value; FirePropertyChanged("IsArtifact"); } }
		}


		public bool IsArtifactRelationship
		{
			get { return _isArtifactRelationship; }
			internal set { if (_isArtifactRelationship != value) { _isArtifactRelationship = value; FirePropertyChanged("IsArtifactRelationship"); } }
		}


		/// <summary>
		/// Raises the change event without changing the value, so bindings read StereoTypeHierarchy
		/// again.
		/// </summary>
		public void NotifyStereoTypeHierarchy()
		{
			FirePropertyChanged("StereoTypeHierarchy");
		}


		public StereoTypeContextKind ContextKind
		{
			get { return _contextKind; }
			internal set { if (_contextKind != value) { _contextKind = value; FirePropertyChanged("ContextKind"); } }
		}


		public bool CanAssignHierarchicalQueries
		{
			get
			{
				return _canAssignHierarchicalQueries;
			}

			private set
			{
				if (_canAssignHierarchicalQueries == value)
				{
					return;
				}

				_canAssignHierarchicalQueries = value;
				FirePropertyChanged(nameof(CanAssignHierarchicalQueries));
			}
		}


		public string HierarchicalQueryExecutionKindContext
		{
			get
			{
				return _hierarchicalQueryExecutionKindContext;
			}

			private set
			{
				if (_hierarchicalQueryExecutionKindContext == value)
				{
					return;
				}

				_hierarchicalQueryExecutionKindContext = value;
				FirePropertyChanged(nameof(HierarchicalQueryExecutionKindContext));
			}
		}


		/// <summary>
		/// A null hierarchy clears both flags. Otherwise the first match in the order Package,
		/// Activity, Artifact decides the execution kind.
		/// </summary>
		internal void InitHierarchicalQueryContextProperties()
		{
			if (StereoTypeHierarchy == null)
			{
				SetHierarchicalQueryContextPropertyValues(false, null);
				return;
			}

			// Empty segments are dropped, so "Element||Package" gives ["Element", "Package"].
			// Contains then compares whole segments and is case-sensitive.
			var stereoTypeHierarchyStrings = StereoTypeHierarchy.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);

			if (stereoTypeHierarchyStrings.Contains("Package"))
			{
				SetHierarchicalQueryContextPropertyValues(true, "Package");
				return;
			}

			if (stereoTypeHierarchyStrings.Contains("Activity"))
			{
				SetHierarchicalQueryContextPropertyValues(true, "Activity");
				return;
			}

			// A hierarchy that is exactly "Artifact" gives no flags, but "Element|Artifact" gives
			// true and "Artifact".
			if (stereoTypeHierarchyStrings.Contains("Artifact") && StereoTypeHierarchy != "Artifact")
			{
				SetHierarchicalQueryContextPropertyValues(true, "Artifact");
				return;
			}

			SetHierarchicalQueryContextPropertyValues(false, null);
		}


		/// <summary>
		/// Both properties raise their change events only when their values change.
		/// </summary>
		private void SetHierarchicalQueryContextPropertyValues(bool canAssignHierarchicalQueries, string hierarchicalQueryExecutionKind)
		{
			CanAssignHierarchicalQueries = canAssignHierarchicalQueries;
			HierarchicalQueryExecutionKindContext = hierarchicalQueryExecutionKind;
		}
	}
}
