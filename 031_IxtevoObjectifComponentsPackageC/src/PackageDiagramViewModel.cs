/*
 * Represents a package diagram as a tree item whose content comes from its view data.
 * CopyFromViewData fills the name and stereotype fields, creates or reuses the current element
 * state child via ViewModelFactory, and loads the additional children collection. Those children
 * are exposed read-only through AdditionalChildren, which is also the single list composed into
 * SubElements. GetChildren and AddChild keep the child walk and child attachment in line with the
 * same two fields.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	[ViewModel(typeof(PackageDiagramViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.Dynamic) ]
	public class PackageDiagramViewModel : ViewModel
	{
		public override CommandExtensionKind ValidCommandExtensionKinds
		{
			// Combines the flags with values 2 and 4, giving 6.
			get { return (CommandExtensionKind)(1 << 1) | (CommandExtensionKind)(1 << 2); }
		}

		private string _name;

		/// <summary>
		/// Replaced by InitSubElements in the constructor, so the instance created here is
		/// discarded.
		/// </summary>
		private ObservableCompositeList _subElements = new ObservableCompositeList();

		private TreeViewSortCriteria _subElementsSortCriteria;

		private bool _isExpanded;

		private string _stereoTypeName;

		private EntityId _stereoTypeId;

		private string _stereoTypeHierarchy;

		private CurrentElementStateViewModel _currentElementStateView;

		/// <summary>
		/// Backing store for AdditionalChildren; all changes go through this collection, while the
		/// public wrapper only reads it.
		/// </summary>
		private ViewModelCollection<ViewModel> _additionalChildren = new ViewModelCollection<ViewModel>();

		public ReadOnlyObservableCollection<ViewModel> AdditionalChildren { get; private set; }

		public PackageDiagramViewModel()
		{
			// Must come before InitSubElements, which adds AdditionalChildren to the composite
			// list; in the reverse order it would add a null list.
			AdditionalChildren = new ReadOnlyObservableCollection<ViewModel>(_additionalChildren);
			InitSubElements();
		}

		private void InitSubElements()
		{
			// Builds a fresh composite list whose only member list is the read-only
			// AdditionalChildren view.
			_subElements = new ObservableCompositeList();
			_subElements.AddList(AdditionalChildren);
		}

		public ObservableCompositeList SubElements { get { return _subElements; } }

		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get { return _subElementsSortCriteria; }
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}

		public bool IsExpanded
		{
			get
			{
				return _isExpanded;
			}
			set
			{
				if (_isExpanded != value)
				{
					_isExpanded = value;
					FirePropertyChanged("IsExpanded");
				}
			}
		}

		public string Name
		{
			get { return _name; }
			// Name and stereotype setters are internal, so only code in this assembly can change
			// them.
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (PackageDiagramViewData) viewData;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			StereoTypeHierarchy = data.StereoTypeHierarchy;
			// Reuses or creates the child state model with this model as owner; a null in the data
			// clears it.
			CurrentElementStateView = data.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView) : null;
			// Loads the additional children from the data, passing this model as their owner.
			_additionalChildren.CopyFromViewDataCollection(this, data.AdditionalChildren);
		}

		/// <summary>
		/// Yields its own EntityId, then StereoTypeId, skipping either when null.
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
				var oldValue = _stereoTypeId;

				_stereoTypeId = value;

				// Null to an id fires, null to null stays silent, and between two ids it fires
				// only when EqualsIgnoreVersion reports a difference.
				if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
				{
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			internal set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		public CurrentElementStateViewModel CurrentElementStateView
		{
			get { return _currentElementStateView; }
			private set
			{
				if (!ReferenceEquals(_currentElementStateView, value))
				{
					_currentElementStateView = value;
					if (_currentElementStateView != null)
					{
						_currentElementStateView.SetParentViewModel(this);
					}
					FirePropertyChanged("CurrentElementStateView");
				}
			}
		}

		/// <summary>
		/// Adds the state child and then each additional child, in collection order.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_currentElementStateView);
			children.AddRange(_additionalChildren.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "CurrentElementStateView")
			{
				_currentElementStateView = (CurrentElementStateViewModel) childViewModel;
			}
			else if (propertyName == "AdditionalChildren")
			{
				// Additional children arrive one at a time and are appended in arrival order.
				_additionalChildren.Add(childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}
	}
}
