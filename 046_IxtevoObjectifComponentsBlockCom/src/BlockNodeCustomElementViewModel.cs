namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;
	using System.Collections.Generic;

	/// <summary>
	/// ViewModel for <see cref="BlockNodeCustomElementViewData"/>
	/// </summary>
	[ViewModel(typeof(BlockNodeCustomElementViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic | SupportedExtendedViewModelCommandKind.GenericDynamic | SupportedExtendedViewModelCommandKind.Dynamic)]
	public class BlockNodeCustomElementViewModel : ViewModel {
		/// <summary>
		/// Deviance commands for this node act only on its own entity, even when EntityId is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds() {
			yield return EntityId;
		}
		/// <summary>
		/// Tha name of the entity
		/// </summary>
		private string _name;

		/// <summary>
		/// The stereoTypeName of the entity
		/// </summary>
		private string _stereoTypeName;

		/// <summary>
		/// The stereoTypeId of the entity
		/// </summary>
		private EntityId _stereoTypeId;

		/// <summary>
		/// Tha hierarchy of the stereo type with separator "$"
		/// </summary>
		private string _stereoTypeHierarchy;
		/// <summary>
		/// Tha name of the entity
		/// </summary>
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

		/// <summary>
		/// The stereoTypeName of the entity
		/// </summary>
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

		/// <summary>
		/// The stereoTypeId of the entity
		/// </summary>
		public EntityId StereoTypeId {
			get {
				return _stereoTypeId;
			}
			internal set {
				EntityId old = _stereoTypeId;
				_stereoTypeId = value;
				// Ids are compared ignoring version; a change from non-null to null passes null
				// into EqualsIgnoreVersion.
				if (old == null && _stereoTypeId != null || (old != null && !old.EqualsIgnoreVersion(_stereoTypeId))) { FirePropertyChanged("StereoTypeId"); }
			}
		}

		/// <summary>
		/// Tha hierarchy of the stereo type with separator "$"
		/// </summary>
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

		/// <summary>
		/// View for current state of an Element.
		/// </summary>
		private CurrentElementStateViewModel _currentElementStateView;

		/// <summary>
		/// View for current state of an Element.
		/// </summary>
		public CurrentElementStateViewModel CurrentElementStateView {
			get {
				return _currentElementStateView;
			}
			private set {
				// On reference change the new child is parented to this node; a replaced child
				// keeps its old parent link.
				if (_currentElementStateView != value) {
					_currentElementStateView = value;
					if (_currentElementStateView != null) {
						_currentElementStateView.SetParentViewModel(this);
					}

					FirePropertyChanged("CurrentElementStateView");
				}
			}
		}

		/// <summary>
		/// Returns list of all view model children referenced by this instance.
		/// </summary>
		protected override List<ViewModel> GetChildren() {
			List<ViewModel> result = base.GetChildren();
			// The child is added even when it is null.
			result.Add(_currentElementStateView);
			return result;
		}

		/// <summary>
		/// Adds a child to given property
		/// </summary>
		/// <param name="childViewModel">child view model</param>
		/// <param name="propertyName">collection property name</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			if (propertyName == "CurrentElementStateView") {
				// The field is assigned directly, so no change notification fires in this path.
				_currentElementStateView = (CurrentElementStateViewModel)childViewModel;
			} else {
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copies values from view data to view model.
		/// </summary>
		/// <param name="viewData">viewData</param>
		protected override void CopyFromViewData(ViewData viewData) {
			BlockNodeCustomElementViewData typedViewData = (BlockNodeCustomElementViewData)viewData;

			Name = typedViewData.Name;
			StereoTypeName = typedViewData.StereoTypeName;
			// The stereotype id is observed as well, so a changed stereotype refreshes the node's
			// stereotype name and hierarchy.
			StereoTypeId = typedViewData.StereoTypeId;
			StereoTypeHierarchy = typedViewData.StereoTypeHierarchy;

			// A missing state in the view data clears the child to null instead of keeping a stale
			// one.
			CurrentElementStateView = (typedViewData.CurrentElementStateView != null ? ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, typedViewData.CurrentElementStateView) : null);
		}

		/// <summary>
		/// Returns all entity ids observed this ViewModel.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (EntityId != null) yield return EntityId;
			if (StereoTypeId != null) yield return StereoTypeId;
		}
	}
}
