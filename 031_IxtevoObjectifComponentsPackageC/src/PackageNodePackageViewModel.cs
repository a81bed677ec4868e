/*
 * Holds a package node's name, stereotype, query-only flag and current state for binding, plus
 * three child collections: package diagrams, additional elements and additional diagrams. The
 * constructor wraps each private collection in a read-only view and registers it with
 * ObserveChildren. Children arrive through AddChild, keyed by property name, or through
 * CopyFromViewDataCollection when view data is loaded; diagrams can also be created or removed
 * directly. CopyToViewData sends back the name, stereotype id, query-only flag and diagram
 * collection, while the additional collections and current state only come in.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	/// <summary>
	///     Provides the view model for the package node object
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof (Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageNodePackageViewData))]
	public class PackageNodePackageViewModel : ValidatingViewModel
    {
		#region  Collections and construction ------

        /// <summary>
        /// Typed as plain ViewModel so any kind of child can be held; outside code sees it only
        /// through the read-only AdditionalDiagrams wrapper.
        /// </summary>
        private ViewModelCollection<ViewModel> _additionalDiagrams = new ViewModelCollection<ViewModel>();
        private ViewModelCollection<ViewModel> _additionalElements = new ViewModelCollection<ViewModel>();
        private readonly ViewModelCollection<PackageNodePackageDiagramViewModel> _packageDiagrams = new ViewModelCollection<PackageNodePackageDiagramViewModel>();

        /// <summary>
        /// The wrappers are views over the private collections, so items added later show through
        /// them without reassigning the properties.
        /// </summary>
        public PackageNodePackageViewModel()
        {
            PackageDiagrams = new ReadOnlyObservableCollection<PackageNodePackageDiagramViewModel>(_packageDiagrams);
            AdditionalElements = new ReadOnlyObservableCollection<ViewModel>(_additionalElements);
            AdditionalDiagrams = new ReadOnlyObservableCollection<ViewModel>(_additionalDiagrams);
            ObserveChildren(_packageDiagrams);
            ObserveChildren(_additionalElements);
            ObserveChildren(_additionalDiagrams);
        }

		#endregion  Collections and construction

		#region Properties ---------

		/// <summary>
		///     Gets or sets the Name instance property.
		/// </summary>
		/// <value>The Name property.</value>
		private string _name;
		public string Name {
			get {
				return _name;
			}
			set {
				if (_name != value) {
					string oldValue = _name;
					_name = value;
					Validate ();
					FirePropertyChanged ("Name");
				}
			}
		}

		/// <summary>
		///     Gets or sets the StereoTypeName instance property.
		/// </summary>
		/// <value>The StereoTypeName property.</value>
		private string _stereoTypeName;
		public string StereoTypeName {
			get {
				return _stereoTypeName;
			}
			// Internal and unvalidated: set from view data and never written back.
			internal set {
				if (_stereoTypeName != value) {
					_stereoTypeName = value;
					FirePropertyChanged ("StereoTypeName");
				}
			}
		}

		/// <summary>
		///     Gets or sets the StereoTypeId instance property.
		/// </summary>
		/// <value>The StereoTypeId property.</value>
		private EntityId _stereoTypeId;
		public EntityId StereoTypeId {
			get {
				return _stereoTypeId;
			}
			// Always stores and revalidates; notification is skipped when both ids are null or
			// name the same entity, ignoring version.
			set {
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				Validate ();
				if (oldValue == null && _stereoTypeId != null || oldValue != null && !(oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
					FirePropertyChanged ("StereoTypeId");
				}
			}
		}


        /// <summary>
        /// Ten validators, including ones for collections and current-state values whose setters
        /// never call Validate themselves; those entries refresh only when Name, StereoTypeId or
        /// IsQueryOnly change. Each passes a null message.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
            ValidateAdditionalElements();
            ValidateAdditionalDiagrams();
            ValidateCurrentStateIcon();
            ValidateCurrentStateName();
            ValidateCurrentStateId();
            ValidatePackageDiagrams();
        }

		private void ValidateName()
		{
			string errorMessage = null;
			SetValidationError("Name", errorMessage);
		}

		private void ValidateStereoTypeName()
		{
			string errorMessage = null;
			SetValidationError("StereoTypeName", errorMessage);
		}

		private void ValidateStereoTypeId()
		{
			string errorMessage = null;
			SetValidationError("StereoTypeId", errorMessage);
		}

		#endregion Properties

        /// <summary>
        /// Order of the result: the base class's children, then package diagrams, then additional
        /// elements, then additional diagrams.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_packageDiagrams.Cast<ViewModel>());
            children.AddRange(_additionalElements.Cast<ViewModel>());
            children.AddRange(_additionalDiagrams.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// The propertyName strings must match the property names exactly, and any other name goes
        /// to the base class. The diagram branch casts, so another view model type under
        /// "PackageDiagrams" throws InvalidCastException. Every branch ends with this node set as
        /// the child's parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "PackageDiagrams")
            {
                _packageDiagrams.Add((PackageNodePackageDiagramViewModel)childViewModel);
            }
            else if (propertyName == "AdditionalElements")
            {
                _additionalElements.Add(childViewModel);
            }
            else if (propertyName == "AdditionalDiagrams")
            {
                _additionalDiagrams.Add(childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

		#region Data handling -----------
		/// <summary>
		/// Scalars first through their setters, then the three collections; the current-state
		/// setters are internal and raise change events without validating.
		/// </summary>
		protected override void CopyFromViewData (ViewData viewData)
		{
			PackageNodePackageViewData data = (PackageNodePackageViewData)viewData;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;
			IsQueryOnly = data.IsQueryOnly;
			CurrentStateIcon = data.CurrentStateIcon;
			CurrentStateName = data.CurrentStateName;
			CurrentStateId = data.CurrentStateId;

			_packageDiagrams.CopyFromViewDataCollection(this, data.PackageDiagrams);

			_additionalElements.CopyFromViewDataCollection(this, data.AdditionalElements);
			_additionalDiagrams.CopyFromViewDataCollection(this, data.AdditionalDiagrams);

		}

		protected override void CopyToViewData (ViewData viewData)
		{
			PackageNodePackageViewData data = (PackageNodePackageViewData)viewData;

			data.Name = Name;
			data.StereoTypeId = StereoTypeId;
			// Rebuilt from the child view models, so edits made in the diagram children travel
			// back with the node.
			data.PackageDiagrams = _packageDiagrams.GetViewDataCollection<PackageNodePackageDiagramViewData>();
			data.IsQueryOnly = IsQueryOnly;
		}

		/// <summary>
		/// Yields the node, stereotype and current-state ids, each only when non-null, evaluated
		/// lazily.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds ()
		{
			if (EntityId != null) {
				yield return EntityId;
			}

			if (StereoTypeId != null) {
				yield return StereoTypeId;
			}

			if (CurrentStateId != null) {
				yield return CurrentStateId;
			}

		}
		#endregion Data handling

		#region  IsQueryOnly property and handling ------------------

		private bool _isQueryOnly;

		public bool IsQueryOnly {
			get {
				return _isQueryOnly;
			}
			set {
				if (_isQueryOnly != value) {
					bool oldValue = _isQueryOnly;
					_isQueryOnly = value;
					Validate ();
					FirePropertyChanged ("IsQueryOnly");
				}
			}
		}


		private void ValidateIsQueryOnly()
		{
			string errorMessage = null;
			SetValidationError("IsQueryOnly", errorMessage);
		} 
		#endregion  IsQueryOnly property and handling

        public ReadOnlyObservableCollection<ViewModel> AdditionalDiagrams { get; private set; }

        public ReadOnlyObservableCollection<ViewModel> AdditionalElements { get; private set; }

		#region  CurrentStateIcon property and handling ------------------

		private byte[] _currentStateIcon;
		public byte[] CurrentStateIcon {
			get {
				return _currentStateIcon;
			}
			// Arrays compare by reference, so a new array with the same bytes still raises the
			// event, while changing bytes in the current array raises none.
			internal set {
				if (_currentStateIcon != value) {
					_currentStateIcon = value;
					FirePropertyChanged ("CurrentStateIcon");
				}
			}
		}
		#endregion  CurrentStateIcon property and handling


		#region  CurrentStateName property and handling ------------------

		private string _currentStateName;
		public string CurrentStateName {
			get {
				return _currentStateName;
			}
			internal set {
				if (_currentStateName != value) {
					_currentStateName = value;
					FirePropertyChanged ("CurrentStateName");
				}
			}
		}
		#endregion  CurrentStateName property and handling


		#region  CurrentStateId property and handling ------------------

		private EntityId _currentStateId;
		public EntityId CurrentStateId {
			get {
				return _currentStateId;
			}
			// Always stores but never validates; notifies only when the entity changes, ignoring
			// version.
			internal set {
				EntityId oldValue = _currentStateId;
				_currentStateId = value;
				if (oldValue == null && _currentStateId != null || oldValue != null && !(oldValue.EqualsIgnoreVersion(_currentStateId))) {
					FirePropertyChanged ("CurrentStateId");
				}
			}
		}
		#endregion  CurrentStateId property and handling


		private void ValidateCurrentStateIcon()
		{
			string errorMessage = null;
			SetValidationError("CurrentStateIcon", errorMessage);
		}

		private void ValidateCurrentStateName()
		{
			string errorMessage = null;
			SetValidationError("CurrentStateName", errorMessage);
		}


        public ReadOnlyObservableCollection<PackageNodePackageDiagramViewModel> PackageDiagrams { get; private set; }
        /// <summary>
        /// With localInitialization true the diagram is built here and initialised with this node's
        /// EntityId and this node; otherwise ViewModelService builds it with this node, 0 and null.
        /// Either way it joins the collection through the two-argument Add and is returned for the
        /// caller to fill.
        /// </summary>
        public PackageNodePackageDiagramViewModel CreateItemInPackageDiagrams(bool localInitialization)
        {
            PackageNodePackageDiagramViewModel packageDiagramViewModel;
            if (localInitialization)
            {
                packageDiagramViewModel = new PackageNodePackageDiagramViewModel();
            packageDiagramViewModel.InitNew(this.EntityId, this);
            }
            else
            {
                packageDiagramViewModel = ViewModelService.InitViewModel<PackageNodePackageDiagramViewModel>(this, 0, null);
            }
            _packageDiagrams.Add(this, packageDiagramViewModel);
            return packageDiagramViewModel;
        }
		private void ValidateCurrentStateId()
		{
			string errorMessage = null;
			SetValidationError("CurrentStateId", errorMessage);
		}

		private void ValidateAdditionalElements()
		{
			string errorMessage = null;
			SetValidationError("AdditionalElements", errorMessage);
		}

        public void RemoveItemFromPackageDiagrams(PackageNodePackageDiagramViewModel item)
        {
            _packageDiagrams.Remove( item);
        }
		private void ValidatePackageDiagrams()
		{
			string errorMessage = null;
			SetValidationError("PackageDiagrams", errorMessage);
		}

		private void ValidateAdditionalDiagrams()
		{
			string errorMessage = null;
			SetValidationError("AdditionalDiagrams", errorMessage);
		}

    }
}
