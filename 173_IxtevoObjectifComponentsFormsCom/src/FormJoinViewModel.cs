/*
 * Models one join node in a form-designer tree: a navigation from one element to another that
 * holds its own form properties and nested joins. Both child lists live in private writable
 * collections, are exposed as read-only wrappers and are merged into one composite list for
 * display. CopyFromViewData fills the node from FormJoinViewData in a fixed order: scalar fields,
 * then the child collections, then Localize, which derives the display strings from the fields
 * just copied. Parent links set in AddChild let GetBoundPropertyName walk up through enclosing
 * joins to build a dotted binding path.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	/// <summary>
	/// A FormJoin contains FormProperties and FormJoins
	/// </summary>
	[ViewModel(typeof(FormJoinViewData))]
	[DebuggerDisplay("\\{FormJoinViewModel, NavigationProperty={NavigationProperty}\\}")]
	public class FormJoinViewModel : ViewModel, IFormProperty
	{
		#region Constructor

		/// <summary>
		/// Writable backing stores for the children. All additions and removals go through these
		/// two fields, while callers only see the read-only wrappers created in the constructor.
		/// </summary>
		private readonly ViewModelCollection<FormPropertyViewModel> _formProperties = new ViewModelCollection<FormPropertyViewModel>();
        private readonly ViewModelCollection<FormJoinViewModel> _formJoins = new ViewModelCollection<FormJoinViewModel>();

		public FormJoinViewModel()
		{
            // The wrappers must be assigned before InitSubElements runs, because it reads
            // FormProperties and FormJoins; calling it first would hand null lists to the
            // composite list.
            FormProperties = new ReadOnlyObservableCollection<FormPropertyViewModel>(_formProperties);
            FormJoins = new ReadOnlyObservableCollection<FormJoinViewModel>(_formJoins);
            InitSubElements();
		}

        #endregion

        #region SubElements

        /// <summary>
        /// Builds the composite list from the two read-only wrappers, properties first and joins
        /// second, so SubElements lists form properties ahead of nested joins.
        /// </summary>
        private void InitSubElements()
        {
            var newValue = new ObservableCompositeList();
            newValue.AddList(FormProperties);
            newValue.AddList(FormJoins);
            // The composite list is built in a local and then stored, so SubElements is set once
            // per instance and has no setter or change notification.
            _subElements = newValue;
        }

        private ObservableCompositeList _subElements;

        /// <summary>
        /// all sub elements of the current join, which are FormJoins or FormProperties.
        /// </summary>
        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Only stored and announced through change notification; nothing in this class sorts the
        /// sub elements by it.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria;

        /// <summary>
        /// How subelements shall be sorted.
        /// </summary>
        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                // The equality check suppresses redundant PropertyChanged events; every notifying
                // setter in this class follows the same pattern.
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        #endregion

        #region NavigationProperty      

        private string _navigationProperty;

        /// <summary>
        /// The name of the property which this form property represents.
        /// </summary>
        public string NavigationProperty
		{
			get { return _navigationProperty; }
			// Internal setter, so within this assembly the value comes from code such as
			// CopyFromViewData rather than from bindings.
			internal set
			{
				if (_navigationProperty != value)
				{
					_navigationProperty = value;
					FirePropertyChanged("NavigationProperty");
				}
			}
		}

		#endregion

		#region TargetElementName

		private string _targetElementName;

		/// <summary>
		/// The non-localized name, which is technical name, of the target element this form ui element represents.
		/// (e.g. EntityType or AttributeType)
		/// </summary>
		public string TargetElementName
		{
			get { return _targetElementName; }
			internal set
			{
				if (_targetElementName != value)
				{
					_targetElementName = value;
					FirePropertyChanged("TargetElementName");
				}
			}
		}

		#endregion

		#region TargetElementSemanticName

		private string _targetElementSemanticName;

		/// <summary>
		/// The non localized semantic name of the target element this form ui element represents
		/// (e.g. Requirement or Task).
		/// </summary>
		public string TargetElementSemanticName
		{
			get { return _targetElementSemanticName; }
			internal set
			{
				if (_targetElementSemanticName != value)
				{
					_targetElementSemanticName = value;
					FirePropertyChanged("TargetElementSemanticName");
				}
			}
		}

		#endregion

		#region FormProperties

		public ReadOnlyObservableCollection<FormPropertyViewModel> FormProperties { get; private set; }

		/// <summary>
		/// Creates a child form property and appends it to this join. With localInitialization
		/// true, the item is built directly and InitNew receives this join's EntityId and this join
		/// as parent; otherwise ViewModelService produces it. In both paths the two-argument Add
		/// passes this join along with the item.
		/// </summary>
		public FormPropertyViewModel CreateItemInFormProperties(bool localInitialization)
		{
			FormPropertyViewModel item;
			if (localInitialization)
			{
				item = new FormPropertyViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<FormPropertyViewModel>(this);
			}
			_formProperties.Add(this, item);
			return item;
		}

        /// <summary>
        /// Returns the base children followed by all form properties and then all nested joins, so
        /// the child order matches the SubElements order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_formProperties.Cast<ViewModel>());
            children.AddRange(_formJoins.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes a child into a collection by the string propertyName, which must match
        /// "FormProperties" or "FormJoins" exactly; any other name goes to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "FormProperties":
                    // The cast throws InvalidCastException if a child of another type arrives
                    // under this name.
                    _formProperties.Add((FormPropertyViewModel)childViewModel);
                    break;
                case "FormJoins":
                    _formJoins.Add((FormJoinViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Runs for every branch, including the default one. The parent link is what
            // GetBoundPropertyName and NameForSelectionDialog later follow upward.
            childViewModel.SetParentViewModel(this);
        }

        #endregion

        #region Clone

        /// <inheritdoc />
        protected override void CopyFromViewData(ViewData viewData)
		{
			// A direct cast, so passing view data of another type throws instead of silently
			// copying nothing.
			var formJoinViewData = (FormJoinViewData) viewData;
			NavigationProperty = formJoinViewData.NavigationProperty;
			TargetElementName = formJoinViewData.TargetElementName;
			TargetElementSemanticName = formJoinViewData.TargetElementSemanticName;
			IsSubsetsProperty = formJoinViewData.IsSubsetsProperty;
			HasWrappingStereoType = formJoinViewData.HasWrappingStereoType;
			LocalizationKey = formJoinViewData.LocalizationKey;
			TargetElementFullName = formJoinViewData.TargetElementFullName;
            IsReadOnly = formJoinViewData.IsReadOnly;
            IsElementProperty = formJoinViewData.IsElementProperty;
            PropertyDescription = formJoinViewData.PropertyDescription;

            // Child collections are copied after the scalar fields and receive this join as owner.
            _formProperties.CopyFromViewDataCollection(this, formJoinViewData.FormProperties);
            _formJoins.CopyFromViewDataCollection(this, formJoinViewData.FormJoins);     
            // Must come last: Localize reads LocalizationKey, NavigationProperty,
            // HasWrappingStereoType, TargetElementFullName and TargetElementSemanticName, which
            // are only current after the assignments above.
            Localize();
        }

        #endregion

        #region GetObservedObjectId

        /// <inheritdoc />
        protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Observes only this join's own entity and yields nothing while EntityId is null.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

        #endregion

        #region FormJoins

        public ReadOnlyObservableCollection<FormJoinViewModel> FormJoins
        {
            get; 
            private set;
        }

        /// <summary>
        /// Same two creation paths as CreateItemInFormProperties, for nested joins.
        /// </summary>
        public FormJoinViewModel CreateItemInFormJoins(bool localInitialization)
        {
            FormJoinViewModel item;
            if (localInitialization)
            {
                item = new FormJoinViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<FormJoinViewModel>(this);
            }
            _formJoins.Add(this, item);
            return item;
        }
       
		#endregion

        #region RemoveItemFromFormProperties

        public void RemoveItemFromFormProperties(FormPropertyViewModel item)
        {
            // Uses the single-argument Remove; no parent link is cleared here.
            _formProperties.Remove(item);
        }

        #endregion

        #region RemoveItemFromFormJoins

        public void RemoveItemFromFormJoins(FormJoinViewModel item)
        {
            _formJoins.Remove(item);
        }

        #endregion

        #region IsExpanded
        
        private bool _isExpanded;

		/// <summary>
		/// IsExpanded is true when this FormJoin element is expended in the ui so that its child elements are visible.
		/// </summary>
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

		#endregion
        #region IsSubsetsProperty

        private bool _isSubsetsProperty;

        /// <summary>
        /// True when this property contains
        /// all possible sub types and not only the sub types of this property.
        /// </summary>
        public bool IsSubsetsProperty
        {
            get { return _isSubsetsProperty; }
            internal set
            {
                if (_isSubsetsProperty != value)
                {
                    _isSubsetsProperty = value;
                    FirePropertyChanged("IsSubsetsProperty");
                }
            }
        }

        #endregion
        #region HasSourceStereoType
                
        /// <summary>
        /// The field is named for the wrapping stereotype even though the region title says source
        /// stereotype; HasWrappingStereoType is the value that Localize reads.
        /// </summary>
        private bool _hasWrappingStereoType;

        /// <summary>
        /// Indicates whether this join is mounted on a stereo type (true) or on an object type (false).
        /// Only in this case the join can be displayed in a stereo type artefact view.
        /// </summary>
        public bool HasWrappingStereoType
        {
            get { return _hasWrappingStereoType; }
            internal set
            {
                if (_hasWrappingStereoType != value)
                {
                    _hasWrappingStereoType = value;
                    FirePropertyChanged("HasWrappingStereoType");
                }
            }
        }

        #endregion
        #region LocalizationKey

        private string _localizationKey;

        /// <summary>
        /// TargetElementName oder SourceElementName. Wird für die Lokalisierung der Propertynamen verwendet.
        /// </summary>
        public string LocalizationKey
        {
            get { return _localizationKey; }
            internal set
            {
                if (_localizationKey != value)
                {
                    _localizationKey = value;
                    FirePropertyChanged("LocalizationKey");
                }
            }
        }

        #endregion
        #region TargetElementFullName

        private string _targetElementFullName;

        /// <summary>
        /// Full name of the target element e.g. "Ixtevo.EntityTypes.RequirementArtefact"
        /// TargetElementFullName and TargetElementName are identical except in polymorphic types.
        /// </summary>
        public string TargetElementFullName
        {
            get { return _targetElementFullName; }
            internal set
            {
                if (_targetElementFullName != value)
                {
                    _targetElementFullName = value;
                    FirePropertyChanged("TargetElementFullName");
                }
            }
        }

        #endregion
        #region LocalizedNavigationProperty

        private string _localizedNavigationProperty;

        /// <summary>
        /// The localized name of NavigationProperty.
        /// </summary>
        public string LocalizedNavigationProperty
        {
            get { return _localizedNavigationProperty; }
            internal set
            {
                if (_localizedNavigationProperty != value)
                {
                    _localizedNavigationProperty = value;
                    FirePropertyChanged("LocalizedNavigationProperty");
                }
            }
        }

        #endregion
        #region LocalizedTargetType

        private string _localizedTargetType;

        /// <summary>
        /// The localized name of the target type.
        /// </summary>
        public string LocalizedTargetType
        {
            get { return _localizedTargetType; }
            internal set
            {
                if (_localizedTargetType != value)
                {
                    _localizedTargetType = value;
                    FirePropertyChanged("LocalizedTargetType");
                }
            }
        }

        #endregion
        #region DisplayName

        private string _displayName;

        public string DisplayName
        {
            get { return _displayName; }
            internal set
            {
                if (_displayName != value)
                {
                    _displayName = value;
                    FirePropertyChanged("DisplayName");
                }
            }
        }

        #endregion
        #region Localize

        /// <summary>
        /// Localisiert die weiteren Eigenschaften und cacht diese, zur Steigerung der Performance.
        /// </summary>
        public void Localize()
        {
            // The navigation label comes from a lookup with LocalizationKey and NavigationProperty
            // as its two arguments.
            LocalizedNavigationProperty = LocalizationExtension.GetLocalizedString(LocalizationKey, NavigationProperty);
            // With a wrapping stereotype, the semantic name is used as is; otherwise a lookup is
            // made with TargetElementFullName and TargetElementSemanticName as arguments.
            LocalizedTargetType = HasWrappingStereoType ? TargetElementSemanticName : LocalizationExtension.GetLocalizedString(TargetElementFullName, TargetElementSemanticName);
            // Combines both labels, e.g. "Owner" and "Task" give "Owner (Task)". Because all three
            // setters check for changes, repeated calls with unchanged inputs raise no events.
            DisplayName = string.Format("{0} ({1})", LocalizedNavigationProperty, LocalizedTargetType);
        }

        #endregion
        #region IsReadOnly

        private bool _isReadOnly;

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            internal set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        #endregion       
        #region SuggestedControlTypeFullName

        private string _suggestedControlTypeFullName;

        /// <summary>
        /// Gets or sets a value indicating which type should be used for the WPF binding.
        /// </summary>
        public string SuggestedControlTypeFullName
        {
            get { return _suggestedControlTypeFullName; }
            // Public setter that also keeps SuggestedControlLocalizedName in step. The localized
            // name is recomputed only when the full name actually changes, after that change has
            // been announced.
            set
            {
                if (_suggestedControlTypeFullName != value)
                {
                    _suggestedControlTypeFullName = value;
                    FirePropertyChanged("SuggestedControlTypeFullName");
                    SuggestedControlLocalizedName = FormControlViewModel.GetLocalizedControlName(_suggestedControlTypeFullName);
                }
            }
        }

        #endregion
        #region SuggestedControlLocalizedName

        private string _suggestedControlLocalizedName;

        /// <summary>
        /// The localized name of the SuggestedControlTypeFullName
        /// </summary>
        public string SuggestedControlLocalizedName
        {
            get { return _suggestedControlLocalizedName; }
            // The protected setter leaves SuggestedControlTypeFullName's setter as the route to
            // this value from outside the type hierarchy.
            protected set
            {
                if (_suggestedControlLocalizedName != value)
                {
                    _suggestedControlLocalizedName = value;
                    FirePropertyChanged("SuggestedControlLocalizedName");
                }
            }
        }
        /// <summary>
        /// A plain auto-property that raises no PropertyChanged, so bindings do not see later
        /// changes to it.
        /// </summary>
        public bool IsBoundInDesigner
        {
            get;
            set;
        }

        #endregion
        #region GetBoundPropertyName
      
        /// <summary>
        /// This method returns the full name of the property for the data context binding,
        /// e.g. ToDo.AssignedPerson
        /// </summary>
        public string GetBoundPropertyName()
        {
            var propertyNameBuilder = new StringBuilder();
            propertyNameBuilder.Append(GetJoinNavigationName());
            FormJoinViewModel parentJoin = ParentViewModel as FormJoinViewModel;
            while(parentJoin != null)
            {
                propertyNameBuilder.Insert(0, parentJoin.GetJoinNavigationName() + ".");
                parentJoin = parentJoin.ParentViewModel as FormJoinViewModel;
            }

            return propertyNameBuilder.ToString();
        }

        /// <summary>
        /// Returns NavigationProperty unchanged except for "ArtifactParent", which gets the
        /// semantic name appended, e.g. "ArtifactParent (Task)". A null NavigationProperty is not
        /// equal to "ArtifactParent", so null is returned, and Append(null) then adds nothing.
        /// </summary>
        internal string GetJoinNavigationName()
        {
            var platformProperty = NavigationProperty;
            if(platformProperty != "ArtifactParent")
                return platformProperty;

            return string.Format("{0} ({1})", NavigationProperty, TargetElementSemanticName);
        }

        #endregion
        #region IFormProperty Members


        /// <summary>
        /// Explicit interface members that map the IFormProperty navigation parts onto this join's
        /// navigation name and its localized form.
        /// </summary>
        string IFormProperty.NavigationPart
        {
            get { return NavigationProperty; }
        }

        string IFormProperty.LocalizedNavigationPart
        {
            get { return LocalizedNavigationProperty; }
        }

        /// <summary>
        /// A join always reports no source/target context (null) and is never pseudo.
        /// </summary>
        bool? IFormProperty.ContextIsSource
        {
            get { return null; }
        }

        bool IFormProperty.IsPseudo
        {
            get { return false; }
        }
       
      

        #endregion
        #region HandledByAutoGenerator

        /// <summary>
        /// An auto-property with no change notification.
        /// </summary>
        public bool HandledByAutoGenerator { get; set; }

        #endregion
        #region NameForSelectionDialog

        /// <summary>
        /// Der Name, der für Dialoge verwendet werden soll, welche die Verbundliste darstellen.
        /// Es ist entweder der technische Name oder der Anzeigename.
        /// </summary>
        public string NameForSelectionDialog
        {
            get
            {
                // Returns the technical NavigationProperty only when the top-most view model is a
                // FormDesignerWindowModel with non-null settings and ShowTechnicalPropertyNames
                // set. In every other case, including a different top-most model, it falls back to
                // DisplayName, which stays null until Localize has run.
                var formDesignerWindow = TopMostViewModel as FormDesignerWindowModel;
                if (formDesignerWindow?.FormDesignerSettings != null  && formDesignerWindow.FormDesignerSettings.ShowTechnicalPropertyNames)
                    return this.NavigationProperty;

                return this.DisplayName;
            }
        }

        #endregion
        #region IsElementProperty

        private bool _isElementProperty;

        /// <summary>
        /// Flag indicating whether the current join is an element
        /// </summary>
        public bool IsElementProperty
        {
            get { return _isElementProperty; }
            internal set
            {
                if (_isElementProperty != value)
                {
                    _isElementProperty = value;
                    FirePropertyChanged("IsElementProperty");
                }
            }
        }

        #endregion
        #region PropertyDescription

        private string _propertyDescription;

        /// <summary>
        /// Gets or sets PropertyDescription.
        /// </summary>
        public string PropertyDescription
        {
            get { return _propertyDescription; }
            internal set
            {
                if (_propertyDescription != value)
                {
                    _propertyDescription = value;
                    FirePropertyChanged("PropertyDescription");
                }
            }
        }

        #endregion
    }
}
