// ###########################################################
// WARNING: this file has been generated. Your code will be overwritten
// ###########################################################
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
	/// <summary>
	/// Read-only display model bound to BlockValueTypeViewData, with command support set by the
	/// attribute. It derives from ViewModel rather than ValidatingViewModel, so it has no
	/// validation step and no CopyToViewData.
	/// </summary>
	[ViewModel(typeof(BlockValueTypeViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic
     |SupportedExtendedViewModelCommandKind.GenericDynamic
     |SupportedExtendedViewModelCommandKind.Dynamic
     | SupportedExtendedViewModelCommandKind.Extended)]
    public class BlockValueTypeViewModel : ViewModel {

		private string _name;
		public string Name {
			get {
				return _name;
			}
			internal set {
				if (_name != value) {
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}
		private bool _isExpanded;
		public bool IsExpanded {
			get {
				return _isExpanded;
			}
			// Pure UI state: it is public and is not loaded from the view data, so
			// CopyFromViewData never resets it.
			set {
				if (_isExpanded != value) {
					_isExpanded = value;
					FirePropertyChanged("IsExpanded");
				}
			}
		}

		private string _stereoTypeName;
		public string StereoTypeName {
			get {
				return _stereoTypeName;
			}
			internal set {
				if (_stereoTypeName != value) {
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		private EntityId _stereoTypeId;
		public EntityId StereoTypeId {
			get {
				return _stereoTypeId;
			}
			// Stores the value every time, but notifies only when it goes from null to an id, or
			// from an id to one for which EqualsIgnoreVersion returns false.
			internal set {
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				if ((oldValue == null && _stereoTypeId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Built once in the constructor and never replaced. SubElements has no setter.
		/// </summary>
		private ObservableCompositeList _subElements;

		private readonly ViewModelCollection<BlockValueTypePropertyViewModel> _childBlockValueTypeProperties = new ViewModelCollection<BlockValueTypePropertyViewModel>();
		public BlockValueTypeViewModel() {
			ChildBlockValueTypeProperties = new ReadOnlyObservableCollection<BlockValueTypePropertyViewModel>(_childBlockValueTypeProperties);

			// Must run after ChildBlockValueTypeProperties is assigned. Called earlier, it would
			// pass a null list to AddList.
			InitSubElements();
		}
		/// <summary>
		/// The composite receives the read-only wrapper over the child collection, not a snapshot
		/// of its items.
		/// </summary>
		private void InitSubElements() {
			ObservableCompositeList sublist = new ObservableCompositeList();
			sublist.AddList(ChildBlockValueTypeProperties);


			_subElements = sublist;
		}
		public ObservableCompositeList SubElements {
			get{
				return _subElements;
			}
		}
		/// <summary>
		/// Assigns through the internal and private setters, so each changed value raises
		/// PropertyChanged.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData) {
			BlockValueTypeViewData c = (BlockValueTypeViewData)viewData;

			Name = c.Name;
			StereoTypeName = c.StereoTypeName;
			StereoTypeId = c.StereoTypeId;

			StereoTypeHierarchy = c.StereoTypeHierarchy;

			_childBlockValueTypeProperties.CopyFromViewDataCollection<BlockValueTypePropertyViewData>(this, c.ChildBlockValueTypeProperties);

			// A null nested view data clears the slot. Otherwise ViewModelFactory.GetOrCreate is
			// called with this model, and the result goes through the private setter, which sets
			// the parent.
			CurrentElementStateView = c.CurrentElementStateView == null ? null : ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, c.CurrentElementStateView);
		}
		/// <summary>
		/// Observes only its own id and the stereotype id, skipping nulls. It yields lazily, so the
		/// values are read when the sequence is enumerated.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (EntityId != null) yield return EntityId;

			if (StereoTypeId != null) yield return StereoTypeId;

		}


        /// <summary>
        /// Alla childlistor hettar "ChildBlockValueTypeProperties".
        /// </summary>
        public ReadOnlyObservableCollection<BlockValueTypePropertyViewModel> ChildBlockValueTypeProperties { get; private set; }



        /// <summary>
        /// The list order is: base children, then each child property, then the current element
        /// state child.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            children.AddRange(_childBlockValueTypeProperties.Cast<ViewModel>());


            // Added even when the current element state child is null.
            children.Add(_currentElementStateView);


            return children;
        }

        /// <summary>
        /// Routes by property name: the collection is appended to, the state slot is replaced, and
        /// any other name goes to the base class. Every child then gets this model as its parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {

            if (propertyName == "ChildBlockValueTypeProperties")
            {
                _childBlockValueTypeProperties.Add((BlockValueTypePropertyViewModel)childViewModel);
            }
            else if (propertyName == "CurrentElementStateView")
            {
                // Writes the field directly, so no PropertyChanged is raised for a state child
                // attached here.
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            }

            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }


		#region CustomCode (StereoTypeHierarchy)
		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy {
			get {
				return _stereoTypeHierarchy;
			}
			internal set {
				if (_stereoTypeHierarchy != value) {
					_stereoTypeHierarchy = value;
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		#endregion // CustomCode (StereoTypeHierarchy)


		#region CustomCode (CurrentElementState)
		private CurrentElementStateViewModel _currentElementStateView;
		public CurrentElementStateViewModel CurrentElementStateView {
			get {
				return _currentElementStateView;
			}
			// The private setter means only this class can assign it. CopyFromViewData uses it,
			// while AddChild bypasses it.
			private set {
				if(_currentElementStateView != value) {
					_currentElementStateView = value;

					if (_currentElementStateView != null) {
						_currentElementStateView.SetParentViewModel(this);
					}

					FirePropertyChanged("CurrentElementStateView");
				}
			}
		}
		#endregion // CustomCode (CurrentElementState)
    }
}
