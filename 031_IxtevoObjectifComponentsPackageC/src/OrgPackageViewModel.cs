/*
 * Represents one package node of a tree. It carries a name, stereotype details, a sort kind and a
 * position copied from an OrgPackageViewData, and it owns child package nodes, an optional
 * current-state view and a set of additional children. The constructor wraps the two child
 * collections in read-only views and joins them into SubElements, so a binding sees the packages
 * first and the additional children after them in one list. A PropertyChanged handler that the
 * node registers on itself turns a PackageSortKind change into a SubElementsSortCriteria. The same
 * handler passes an ElementPositionId change on as a Position notification.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	/// <summary>
	/// Maps this view model to OrgPackageViewData, which is the type CopyFromViewData casts its
	/// argument to.
	/// </summary>
	[ViewModel(typeof(OrgPackageViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class OrgPackageViewModel : ViewModel
	{
		private string _name;
		private string _stereoTypeName;
		private EntityId _stereoTypeId;
		
		private readonly ViewModelCollection<OrgPackageViewModel> _packages = new ViewModelCollection<OrgPackageViewModel>();
		/// <summary>
		/// Starts at Position, the same value the sort handler picks for any sort kind other than
		/// TimeOrder.
		/// </summary>
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;

		public OrgPackageViewModel()
		{
			// Both read-only wrappers must exist before InitSubElements runs, because it reads
			// Packages and AdditionalChildren, and both properties are null until these lines
			// execute.
			this.Packages = new ReadOnlyObservableCollection<OrgPackageViewModel>(this._packages);
			this.AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(this._additionalChildren);

			InitSubElements();
			InitializeSortLogic();
		}

		public ObservableCompositeList SubElements
		{
			get { return _subElements; }
		}

		private void InitSubElements()
		{
			var subElements = new ObservableCompositeList();

			// The order of these calls fixes the order inside the composite list: packages come
			// first, then additional children.
			subElements.AddList(this.Packages);
			subElements.AddList(this.AdditionalChildren);

			this._subElements = subElements;
		}

		private void InitializeSortLogic()
		{
			// Subscribes to the node's own event, so internal setters such as those used by
			// CopyFromViewData reach this logic as well.
			this.PropertyChanged += (sender, e) =>
			{
				// For example, TimeOrder maps to ChangeTime, and every other kind maps to
				// Position. Because the criteria setter skips equal values, switching between two
				// non-time kinds raises nothing.
				if (e.PropertyName == nameof(PackageSortKind))
					SubElementsSortCriteria = 
						this.PackageSortKind == PackageSortKind.TimeOrder ? TreeViewSortCriteria.ChangeTime :
						TreeViewSortCriteria.Position;
				// Position is not recomputed here. The event only tells listeners to read Position
				// again once the element-position id changes.
				if (e.PropertyName == nameof(ElementPositionId))
					FirePropertyChanged(nameof(Position));
			};
		}
		
		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
			{
				return _subElementsSortCriteria;
			}
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;

					this.FirePropertyChanged("SubElementsSortCriteria");
				}
			}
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
				// Compares ignoring version. A new id that differs only in version replaces the
				// stored instance but raises no event, and null replaced by null raises nothing.
				EntityId _old = _stereoTypeId;
				_stereoTypeId = value;
				if ((_old == null) && (_stereoTypeId != null) ||
					(_old != null) && (!_old.EqualsIgnoreVersion(_stereoTypeId)))
				{
					this.FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// PackageSortKind is assigned before Position and ElementPositionId, so
		/// SubElementsSortCriteria is already updated by the handler while the copy is still
		/// running. ElementPositionId comes after Position, which means its extra Position
		/// notification follows the real Position update.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			OrgPackageViewData data = (OrgPackageViewData)viewData;

			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			PackageSortKind = data.PackageSortKind;
			Position = data.Position;
			ElementPositionId = data.ElementPositionId;

			this._packages.CopyFromViewDataCollection(this, data.Packages);
			// Takes a state view from the factory, either reused or newly created, when the data
			// holds one, and null otherwise. The private setter then makes this node its parent.
			this.CurrentElementStateView = data.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView) : null;
			this._additionalChildren.CopyFromViewDataCollection(this, data.AdditionalChildren);
		}

		/// <summary>
		/// Yields each id that is not null, in the order own id, stereotype id, element-position
		/// id, so the result holds zero to three ids.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
				yield return this.EntityId;
			if (StereoTypeId != null)
				yield return StereoTypeId;
			if (ElementPositionId != null)
				yield return ElementPositionId;
		}

		private string _stereoTypeHierarchy;

		public string StereoTypeHierarchy
		{
			get
			{
				return this._stereoTypeHierarchy;
			}
			internal set
			{
				if (this._stereoTypeHierarchy != value)
				{
					this._stereoTypeHierarchy = value;

					this.FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		/// <summary>
		/// The resulting order is base children, then child packages, then the current-state view,
		/// then the additional children.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();

			// Children
			result.AddRange(_packages.Cast<ViewModel>());
			result.Add(_currentElementStateView);
			result.AddRange(this._additionalChildren);

			return result;
		}

		/// <summary>
		/// Chooses the target by property name. The CurrentElementStateView case writes the field
		/// directly and so raises no PropertyChanged. Whatever the name, the child is reparented to
		/// this node afterwards.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "Packages":
					this._packages.Add((OrgPackageViewModel)childViewModel);
					break;

				case "CurrentElementStateView":
					this._currentElementStateView = (CurrentElementStateViewModel)childViewModel;
					break;

				case "AdditionalChildren":
					this._additionalChildren.Add(childViewModel);
					break;

				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}

			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Changed only by AddChild and CopyFromViewDataCollection. AdditionalChildren exposes it
		/// read-only, and SubElements includes it through that wrapper.
		/// </summary>
		private readonly ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();
		/// <summary>
		/// Assigned once, by InitSubElements, during construction.
		/// </summary>
		private ObservableCompositeList _subElements;

		public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

		private bool _isExpanded;

		public bool IsExpanded
		{
			get
			{
				return this._isExpanded;
			}
			set
			{
				if (this._isExpanded != value)
				{
					this._isExpanded = value;

					this.FirePropertyChanged("IsExpanded");
				}
			}
		}

		private PackageSortKind _packageSortKind;

		public PackageSortKind PackageSortKind
		{
			get
			{
				return _packageSortKind;
			}
			internal set
			{
				if (_packageSortKind != value)
				{
					_packageSortKind = value;

					this.FirePropertyChanged("PackageSortKind");
				}
			}
		}

		public ReadOnlyObservableCollection<OrgPackageViewModel> Packages { get; private set; }

		private long _position;

		public long Position
		{
			get
			{
				return _position;
			}
			internal set
			{
				if (_position != value)
				{
					_position = value;

					this.FirePropertyChanged("Position");
				}
			}
		}

		private EntityId _elementPositionId;

		public EntityId ElementPositionId
		{
			get
			{
				return _elementPositionId;
			}
			internal set
			{
				// Uses the same version-ignoring comparison as StereoTypeId. When the event does
				// fire, the constructor's handler also raises a Position notification.
				EntityId _old = _elementPositionId;
				_elementPositionId = value;
				if ((_old == null) && (_elementPositionId != null) ||
					(_old != null) && (!_old.EqualsIgnoreVersion(_elementPositionId)))
				{
					this.FirePropertyChanged("ElementPositionId");
				}

			}
		}

		private CurrentElementStateViewModel _currentElementStateView;

		public CurrentElementStateViewModel CurrentElementStateView
		{
			get
			{
				return _currentElementStateView;
			}
			// Private setter, so it is set only from CopyFromViewData. A new value that is not
			// null is reparented to this node before the notification.
			private set
			{
				if (_currentElementStateView != value)
				{
					_currentElementStateView = value;
					if (_currentElementStateView != null)
					{
						_currentElementStateView.SetParentViewModel(this);
					}

					this.FirePropertyChanged("CurrentElementStateView");
				}
			}
		}
	}
}
