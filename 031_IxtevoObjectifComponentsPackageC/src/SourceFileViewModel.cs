/*
 * Holds a source file's name, stereotype, assigned language, syntax tree and stereotype hierarchy
 * for binding, plus tree display state. It owns two child collections, uninterpreted text fields
 * and file items, and a single current-element-state child. Values arrive in CopyFromViewData and
 * children through CopyFromViewDataCollection or AddChild; only the name, stereotype id, syntax
 * tree and language go back out. SubElements composes lists for display and, as built here, holds
 * only the file items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	/// <summary>
	///     Provides the view model for the source file object
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof (Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SourceFileViewData))]
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class SourceFileViewModel : ValidatingViewModel
    {
		#region  property SubElements and handling -----------------------
		private readonly ObservableCompositeList _subElements = new ObservableCompositeList();
		/// <summary>
		/// Private editable store; outside code reads it through SourceFileItems and through
		/// SubElements.
		/// </summary>
		private readonly ViewModelCollection<FileItemViewModel> _sourceFileItems = new ViewModelCollection<FileItemViewModel>();
        private readonly ViewModelCollection<UninterpretedTextFieldViewModel> _uninterpretedTextFields = new ViewModelCollection<UninterpretedTextFieldViewModel>();

        /// <summary>
        /// Order matters: InitSubElements reads SourceFileItems, so the wrapper must exist first or
        /// AddList would receive null.
        /// </summary>
        public SourceFileViewModel() : base()
        {
            UninterpretedTextFields = new ReadOnlyObservableCollection<UninterpretedTextFieldViewModel>(_uninterpretedTextFields);
            SourceFileItems = new ReadOnlyObservableCollection<FileItemViewModel>(_sourceFileItems);
            InitSubElements();
        }

		private void InitSubElements ()
		{
			// Only the file items are composed, so the uninterpreted text fields stay out of the
			// displayed sub-element list.
			_subElements.AddList(SourceFileItems);
		}

		#endregion  property SubElements and handling

		#region  SubElementsSortCriteria property and handling ----------

		private TreeViewSortCriteria _subElementsSortCriteria;

		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get { return _subElementsSortCriteria; }
			// Display state: this setter and IsExpanded only notify and never call Validate, and
			// neither value is copied to or from view data.
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}
		#endregion  SubElementsSortCriteria property and handling


		#region  IsExpanded property and handling ------------------

		private bool _isExpanded;

		public bool IsExpanded
		{
			get { return _isExpanded; }
			set
			{
				if (_isExpanded != value)
				{
					_isExpanded = value;
					FirePropertyChanged("IsExpanded");
				}
			}
		}
		#endregion  IsExpanded property and handling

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
			// Internal and unvalidated; loaded from view data but not sent back.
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
			// Always stores and revalidates; notifies unless both ids are null or name the same
			// entity, ignoring version.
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
        /// Eleven validators run in a fixed order on every validated change, each passing a null
        /// message for its property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateUninterpretedTextFields();
            ValidateSourceFileItems();
            ValidateAssignedLanguage();
            ValidateSyntaxTree();
            ValidateStereoTypeHierarchy();
            ValidateCurrentElementStateView();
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

		#region Data handling -----------
		/// <summary>
		/// Scalars go through their setters, then both collections are loaded, then the state view:
		/// non-null state data is resolved through ViewModelFactory.GetOrCreate, and null clears
		/// the property.
		/// </summary>
		protected override void CopyFromViewData (ViewData viewData)
		{
			SourceFileViewData data = (SourceFileViewData)viewData;
			Name = data.Name;
			StereoTypeName = data.StereoTypeName;
			StereoTypeId = data.StereoTypeId;

			AssignedLanguage = data.AssignedLanguage;
			SyntaxTree = data.SyntaxTree;
			StereoTypeHierarchy = data.StereoTypeHierarchy;

            _uninterpretedTextFields.CopyFromViewDataCollection(this, data.UninterpretedTextFields);
            _sourceFileItems.CopyFromViewDataCollection(this, data.SourceFileItems);
			CurrentElementStateView = data.CurrentElementStateView == null ? null : ViewModelFactory.GetOrCreate<CurrentElementStateViewModel>(this, data.CurrentElementStateView);
		}

		/// <summary>
		/// The tree is handed to the view data and then cleared through the SyntaxTree setter,
		/// which revalidates and notifies when the tree was non-null. A second call before the next
		/// load therefore sends null. StereoTypeName, StereoTypeHierarchy and the children are not
		/// copied out.
		/// </summary>
		protected override void CopyToViewData (ViewData viewData)
		{
			SourceFileViewData data = (SourceFileViewData)viewData;

			data.Name = Name;
			data.StereoTypeId = StereoTypeId;
			data.SyntaxTree = _syntaxTree;
SyntaxTree = null;
			data.AssignedLanguage = AssignedLanguage;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds ()
		{
			if (EntityId != null) {
				yield return EntityId;
			}

			if (StereoTypeId != null) {
				yield return StereoTypeId;
			}

		}
		#endregion Data handling

		#region  Collections (composites) ------

        public ReadOnlyObservableCollection<UninterpretedTextFieldViewModel> UninterpretedTextFields { get; private set; }
        /// <summary>
        /// Base children first, then text fields, then file items, then the state view.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_uninterpretedTextFields.Cast<ViewModel>());
            children.AddRange(_sourceFileItems.Cast<ViewModel>());
            children.Add(_currentElementStateView);
            return children;
        }

        /// <summary>
        /// propertyName must equal the property name, and the casts throw InvalidCastException for
        /// a mismatched type. The state-view branch writes the field directly, bypassing its
        /// setter, so no Validate or change event runs here. The parent is set after the branch for
        /// every case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "UninterpretedTextFields")
            {
                _uninterpretedTextFields.Add((UninterpretedTextFieldViewModel)childViewModel);
            }
            else if (propertyName == "SourceFileItems")
            {
                _sourceFileItems.Add((FileItemViewModel)childViewModel);
            }
            else if (propertyName == "CurrentElementStateView")
            {
                _currentElementStateView = (CurrentElementStateViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        public ReadOnlyObservableCollection<FileItemViewModel> SourceFileItems { get; private set; }

        public ObservableCompositeList SubElements {
            get {
                return _subElements;
            }
        }
		#endregion  Collections (composites)



		#region  AssignedLanguage property and handling ------------------

		private string _assignedLanguage;
		public string AssignedLanguage {
			get {
				return _assignedLanguage;
			}
			// Validated like Name: store, run all validators, then notify, but only for different
			// text.
			set {
				if (_assignedLanguage != value) {
					string oldValue = _assignedLanguage;
					_assignedLanguage = value;
					Validate ();
					FirePropertyChanged ("AssignedLanguage");
				}
			}
		}


		private void ValidateAssignedLanguage()
		{
			string errorMessage = null;
			SetValidationError("AssignedLanguage", errorMessage);
		} 
		#endregion  AssignedLanguage property and handling

		#region  SyntaxTree property and handling ------------------

		private List<object> _syntaxTree;
		public List<object> SyntaxTree {
			get {
				return _syntaxTree;
			}
			// Lists compare by reference, so handing back the same list after editing it raises
			// nothing; only a different instance revalidates and notifies.
			set {
				if (_syntaxTree != value) {
					List<object> oldValue = _syntaxTree;
					_syntaxTree = value;
					Validate ();
					FirePropertyChanged ("SyntaxTree");
				}
			}
		}


		private void ValidateSyntaxTree()
		{
			string errorMessage = null;
			SetValidationError("SyntaxTree", errorMessage);
		} 
		#endregion  SyntaxTree property and handling


		private void ValidateSubElementsSortCriteria()
		{
			string errorMessage = null;
			SetValidationError("SubElementsSortCriteria", errorMessage);
		}

		private void ValidateIsExpanded()
		{
			string errorMessage = null;
			SetValidationError("IsExpanded", errorMessage);
		}


		#region  StereoTypeHierarchy property and handling ------------------

		private string _stereoTypeHierarchy;
		public string StereoTypeHierarchy {
			get {
				return _stereoTypeHierarchy;
			}
			set {
				if (_stereoTypeHierarchy != value) {
					string oldValue = _stereoTypeHierarchy;
					_stereoTypeHierarchy = value;
					Validate ();
					FirePropertyChanged ("StereoTypeHierarchy");
				}
			}
		}


		private void ValidateStereoTypeHierarchy()
		{
			string errorMessage = null;
			SetValidationError("StereoTypeHierarchy", errorMessage);
		} 
		#endregion  StereoTypeHierarchy property and handling


		private void ValidateUninterpretedTextFields()
		{
			string errorMessage = null;
			SetValidationError("UninterpretedTextFields", errorMessage);
		}

		private void ValidateSourceFileItems()
		{
			string errorMessage = null;
			SetValidationError("SourceFileItems", errorMessage);
		}


		#region  CurrentElementStateView property and handling ------------------

		private CurrentElementStateViewModel _currentElementStateView;

		public CurrentElementStateViewModel CurrentElementStateView {
			get {
				return _currentElementStateView;
			}
			// The parent link is set before validation and notification, so listeners see an
			// attached child; assigning null clears the field without touching the previous child.
			private set {
				if (_currentElementStateView != value) {
					_currentElementStateView = value;
					if (_currentElementStateView != null) {
						_currentElementStateView.SetParentViewModel(this);
					}
					Validate ();
					FirePropertyChanged ("CurrentElementStateView");
				}
			}
		}

		private void ValidateCurrentElementStateView()
		{
			string errorMessage = null;
			SetValidationError("CurrentElementStateView", errorMessage);
		} 
		#endregion  CurrentElementStateView property and handling

    }
}
