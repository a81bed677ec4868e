namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Collections.ObjectModel;
	using System.ComponentModel;
	using System.Collections;
	using System.Windows.Data;
	using System.Windows.Input;
	using Ixtevo.RiaFramework.RiaAccessScopes;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
	
	/// <summary>View model for accessing the view data ViewTypePropertySelectionViewData.</summary>
	[ViewModel(typeof(ViewTypePropertySelectionViewData))]	
	public class ViewTypePropertySelectionViewModel : ValidatingViewModel
	{
		private string _name;
		private string _type;
		private string _fullyQualifiedName;
		private Guid _viewUuid;
		private string _contextElementName;
		private string _contextElementSemanticName;
		private CompositeCollection _subElements;
		private Dictionary<string, string> _navigationPaths;
		private IEnumerable<KeyValuePair<string, ViewTypePropertyViewModel>> _properties;
		private IEnumerable<KeyValuePair<string, ViewTypePropertyViewModel>> _filterProperties;
		private string _localizationKey;
		private string _localizedName;
		private readonly ViewModelCollection<ViewTypePropertyViewModel> _viewTypeProperties = new ViewModelCollection<ViewTypePropertyViewModel>();
		private readonly ViewModelCollection<ViewTypePathViewModel> _viewTypePaths = new ViewModelCollection<ViewTypePathViewModel>();
		private readonly ViewModelCollection<SqlFilterFragmentViewModel> _sqlFilterFragments = new ViewModelCollection<SqlFilterFragmentViewModel>();
		
		///<summary>Constructor initializes all properties.</summary>
		public ViewTypePropertySelectionViewModel()
		{
			ViewTypeProperties = new ReadOnlyObservableCollection<ViewTypePropertyViewModel>(_viewTypeProperties);
			ViewTypePaths = new ReadOnlyObservableCollection<ViewTypePathViewModel>(_viewTypePaths);
			SqlFilterFragments = new ReadOnlyObservableCollection<SqlFilterFragmentViewModel>(_sqlFilterFragments);
			// The composite collection wraps the read-only wrappers, so it must be built after
			// they exist.
			InitSubElements();
			PropertyChanged += (sender, e) =>
				{
					// Names, properties and navigation paths are rebuilt only once the view model
					// reaches the Regular state. The order matters: navigation paths look keys up
					// in the property list, and both use LocalizedName.
					if (e.PropertyName == nameof(ViewModelState) && ViewModelState == ViewModelState.Synchronized)
					{
						LocalizeName();
						// RefreshProperties also refreshes FilterProperties, so there is no
						// separate call for it here.
						RefreshProperties();
						RefreshNavigationPaths();
					}
				};
		}
				
		/// <summary>The property Name provides Name.</summary>
		public string Name
		{
			get { return _name; }
			set 
			{ 
				if (_name != value)
				{
					_name = value;
					// Every setter runs the full Validate before the change notification, so
					// listeners see the validation state already updated.
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}
		
		/// <summary>The property Type provides Type.</summary>
		public string Type
		{
			get { return _type; }
			set 
			{ 
				if (_type != value)
				{
					_type = value;
					Validate();
					FirePropertyChanged("Type");
				}
			}
		}
		
		/// <summary>The property FullyQualifiedName provides FullyQualifiedName.</summary>
		public string FullyQualifiedName
		{
			get { return _fullyQualifiedName; }
			set 
			{ 
				if (_fullyQualifiedName != value)
				{
					_fullyQualifiedName = value;
					Validate();
					FirePropertyChanged("FullyQualifiedName");
				}
			}
		}
		
		/// <summary>The property ViewUuid provides ViewUuid.</summary>
		public Guid ViewUuid
		{
			get { return _viewUuid; }
			set 
			{ 
				if (_viewUuid != value)
				{
					_viewUuid = value;
					Validate();
					FirePropertyChanged("ViewUuid");
				}
			}
		}
		
		/// <summary>The property ContextElementName provides ContextElementName.</summary>
		public string ContextElementName
		{
			get { return _contextElementName; }
			set 
			{ 
				if (_contextElementName != value)
				{
					_contextElementName = value;
					Validate();
					FirePropertyChanged("ContextElementName");
				}
			}
		}
		
		/// <summary>The property ContextElementSemanticName provides ContextElementSemanticName.</summary>
		public string ContextElementSemanticName
		{
			get { return _contextElementSemanticName; }
			set 
			{ 
				if (_contextElementSemanticName != value)
				{
					_contextElementSemanticName = value;
					Validate();
					FirePropertyChanged("ContextElementSemanticName");
				}
			}
		}
		
		/// <summary>The property ViewTypeProperties provides the model data for the ViewTypeProperty containment.</summary>
		public ReadOnlyObservableCollection<ViewTypePropertyViewModel> ViewTypeProperties { get; private set; }
		
		/// <summary>Invoke this method to create and initialize a new item.</summary>
		/// <param name="localInitialization">Determines the initialization depth.</param>
		/// <returns>The new item.</returns>
		public ViewTypePropertyViewModel CreateItemInViewTypeProperties(bool localInitialization)
		{
			ViewTypePropertyViewModel item;
			
			if (localInitialization)
			{
				item = new ViewTypePropertyViewModel();
				// True builds the property item here under this view model's EntityId; false
				// leaves it to the view model service.
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ViewTypePropertyViewModel>(this);
			}
			_viewTypeProperties.Add(this, item);
			return item;
		}
		
		/// <summary>Invoke this method to remove an item from the collection.</summary>
		/// <param name="item">The item to remove.</param>
		public void RemoveItemFromViewTypeProperties(ViewTypePropertyViewModel item)
		{
			_viewTypeProperties.Remove(item);
		}
		
		/// <summary>Validates the whole view model object and its children.</summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateType();
			ValidateFullyQualifiedName();
			ValidateViewUuid();
			ValidateContextElementName();
			ValidateContextElementSemanticName();
			ValidateViewTypeProperties();
			ValidateViewTypePaths();
			ValidateLocalizationKey();
			ValidateLocalizedName();
			ValidateSqlFilterFragments();
		}
		
		/// <summary>Validate the value of the Name property.</summary>
		private void ValidateName()
		{
			string message = null;
			SetValidationError("Name", message);
		}
		
		/// <summary>Validate the value of the Type property.</summary>
		private void ValidateType()
		{
			string message = null;
			SetValidationError("Type", message);
		}
		
		/// <summary>Validate the value of the FullyQualifiedName property.</summary>
		private void ValidateFullyQualifiedName()
		{
			string message = null;
			SetValidationError("FullyQualifiedName", message);
		}
		
		/// <summary>Validate the value of the ViewUuid property.</summary>
		private void ValidateViewUuid()
		{
			string message = null;
			SetValidationError("ViewUuid", message);
		}
		
		/// <summary>Validate the value of the ContextElementName property.</summary>
		private void ValidateContextElementName()
		{
			string message = null;
			SetValidationError("ContextElementName", message);
		}
		
		/// <summary>Validate the value of the ContextElementSemanticName property.</summary>
		private void ValidateContextElementSemanticName()
		{
			string message = null;
			SetValidationError("ContextElementSemanticName", message);
		}
		
		/// <summary>Returns a list of all active children. Any child will be validated and accepted.</summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_viewTypeProperties.Cast<ViewModel>());
			children.AddRange(_viewTypePaths.Cast<ViewModel>());
			children.AddRange(_sqlFilterFragments.Cast<ViewModel>());
			return children;
		}
		
		/// <summary>This method is called in <see cref="InitializeFromViewData">InitFromViewData</see> 
		/// as a hook for derived implementations to add a new child to the view model.</summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The property name picks the target collection; an unknown name is passed on to the
			// base class.
			if (propertyName == "ViewTypeProperties")
			{
				_viewTypeProperties.Add((ViewTypePropertyViewModel)childViewModel);
			}
			else if (propertyName == "ViewTypePaths")
			{
				_viewTypePaths.Add((ViewTypePathViewModel)childViewModel);
			}
			else if (propertyName == "SqlFilterFragments")
			{
				_sqlFilterFragments.Add((SqlFilterFragmentViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		
		/// <summary>Transfers the provided view data object into the live model data.</summary>		
		protected override void CopyFromViewData(ViewData viewData)
		{
			ViewTypePropertySelectionViewData viewTypePropertySelectionViewData = (ViewTypePropertySelectionViewData)viewData;
			Name = viewTypePropertySelectionViewData.Name;
			Type = viewTypePropertySelectionViewData.Type;
			FullyQualifiedName = viewTypePropertySelectionViewData.FullyQualifiedName;
			ViewUuid = viewTypePropertySelectionViewData.ViewUuid;
			ContextElementName = viewTypePropertySelectionViewData.ContextElementName;
			ContextElementSemanticName = viewTypePropertySelectionViewData.ContextElementSemanticName;
			// LocalizationKey and ContextElementSemanticName must be set before LocalizeName runs
			// below.
			LocalizationKey = viewTypePropertySelectionViewData.LocalizationKey;
			_viewTypeProperties.CopyFromViewDataCollection(this, viewTypePropertySelectionViewData.ViewTypeProperties);
			_viewTypePaths.CopyFromViewDataCollection(this, viewTypePropertySelectionViewData.ViewTypePaths);
			_sqlFilterFragments.CopyFromViewDataCollection(this, viewTypePropertySelectionViewData.SqlFilterFragments);
			// The name is localized here as well, so LocalizedName is set right after loading, not
			// only on the change to Regular.
			LocalizeName();
			// Handlers are attached to every path at any depth so a checkbox change anywhere is
			// pushed down to its descendants.
			foreach (var viewTypePathViewModel in _viewTypePaths)
			{
				AttachPathEventHandlers(viewTypePathViewModel);
			}
		}

		/// <summary>
		/// Subscribes to this path and, recursively, to all its nested paths.
		/// </summary>
		private void AttachPathEventHandlers(ViewTypePathViewModel viewTypePathViewModel)
  		{
			viewTypePathViewModel.PropertyChanged += ViewTypePathViewPropertyChanged;
			viewTypePathViewModel.ViewTypePaths.ForEach(AttachPathEventHandlers);
   		}
		/// <summary>
		/// Mirrors AttachPathEventHandlers over the same tree, so each handler added is removed
		/// again.
		/// </summary>
		private void DetachPathEventHandlers(ViewTypePathViewModel viewTypePathViewModel)
		{
			viewTypePathViewModel.PropertyChanged -= ViewTypePathViewPropertyChanged;
			viewTypePathViewModel.ViewTypePaths.ForEach(DetachPathEventHandlers);
		}

		/// <summary>Transfers the live model data into the provided view data object.</summary>		
		protected override void CopyToViewData(ViewData viewData)
		{
			ViewTypePropertySelectionViewData viewTypePropertySelectionViewData = (ViewTypePropertySelectionViewData)viewData;
			viewTypePropertySelectionViewData.Name = Name;
			viewTypePropertySelectionViewData.Type = Type;
			viewTypePropertySelectionViewData.FullyQualifiedName = FullyQualifiedName;
			viewTypePropertySelectionViewData.ViewUuid = ViewUuid;
			viewTypePropertySelectionViewData.ContextElementName = ContextElementName;
			viewTypePropertySelectionViewData.ContextElementSemanticName = ContextElementSemanticName;
			viewTypePropertySelectionViewData.LocalizationKey = LocalizationKey;
			viewTypePropertySelectionViewData.ViewTypeProperties = _viewTypeProperties.GetViewDataCollection<ViewTypePropertyViewData>();
			viewTypePropertySelectionViewData.ViewTypePaths = _viewTypePaths.GetViewDataCollection<ViewTypePathViewData>();
			viewTypePropertySelectionViewData.SqlFilterFragments = _sqlFilterFragments.GetViewDataCollection<SqlFilterFragmentViewData>();
			// Handlers are detached after the paths are written back, ending the subscriptions
			// made in CopyFromViewData.
			foreach (var viewTypePathViewModel in _viewTypePaths)
			{
				DetachPathEventHandlers(viewTypePathViewModel);
			}
		}
		
		/// <summary>Called in order to determine which entities will be observed. EntityChanges inside and outside the ViewModel are then also propagated into the ViewModel.</summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}
		/// <summary>Returns the sub elements for the grid.</summary>
		public CompositeCollection SubElements
		{
			get { return _subElements; }
		}

		private void InitSubElements()
		{
			var subElements = new CompositeCollection();

			// Properties come first and paths second, so the grid shows the direct properties
			// before the navigation paths.
			subElements.Add(new CollectionContainer { Collection = this.ViewTypeProperties });

			subElements.Add(new CollectionContainer { Collection = this.ViewTypePaths });

			_subElements = subElements;
		}
		/// <summary>Returns the current navigation path.</summary>
		
		public Dictionary<string, string> NavigationPaths
		{
			 get { return _navigationPaths; }
		}
		/// <summary>Returns the available properties for the path.</summary>
		public IEnumerable<KeyValuePair<string, ViewTypePropertyViewModel>> Properties
		{
			get
			{
				return _properties;
			}
		}
		/// <summary>Returns the available properties of the path that can be used for filtering.</summary>
		public IEnumerable<KeyValuePair<string, ViewTypePropertyViewModel>> FilterProperties
		{
			get
			{
				return _filterProperties;
			}
		}

		private void RefreshNavigationPaths()
		{
 			var localizedViewTypeName = LocalizedName;
 
 			var navigationPathList = new Dictionary<string, string>();
 
 			// The root path is listed only when at least one property carries the context element
 			// name as its key.
 			if (_properties.Count(pair => pair.Key == ContextElementName) > 0) 
 				navigationPathList.Add(ContextElementName, localizedViewTypeName);
 
 			// Dictionary.Add throws on a duplicate key, so two paths that build the same dotted
 			// name would fail here.
 			foreach (var pair in GetNavigationPathsFromViewTypePath(ViewTypePaths, ContextElementName, localizedViewTypeName))
 			{
				navigationPathList.Add(pair.Key, pair.Value);
 			}
 
 			_navigationPaths = navigationPathList;
 
 			// Raised with false, which these Refresh methods use for every derived list.
 			FirePropertyChanged("NavigationPaths", false);
		}

		private void RefreshProperties()
		{
 			var properties = new List<KeyValuePair<string, ViewTypePropertyViewModel>>();
 
 			// Direct properties are sorted by localized name; nested properties that follow keep
 			// the tree order.
 			var propertyList = this.ViewTypeProperties.OrderBy(p => p.LocalizedName).ToList();
 
 			// Each direct property is keyed by the context element name, the root of every dotted
 			// path.
 			propertyList.ForEach(p => properties.Add(new KeyValuePair<string, ViewTypePropertyViewModel>(ContextElementName, p)));
 
 			properties.AddRange(GetProperties(ViewTypePaths, ContextElementName));
 
 			_properties = properties;
 
 			FirePropertyChanged("Properties", false);

			RefreshFilterProperties();
		}
		private void RefreshFilterProperties()
		{
			var properties = new List<KeyValuePair<string, ViewTypePropertyViewModel>>();

			foreach (var property in _properties)
			{
				// Ancestor and descendant attributes stay in Properties but are never offered for
				// filtering.
				if (property.Value.PropertyKind == ViewAttributeKind.Ancestors) continue;
				if (property.Value.PropertyKind == ViewAttributeKind.Descendants) continue;
				properties.Add(new KeyValuePair<string, ViewTypePropertyViewModel>(property.Key, property.Value));

			}

			_filterProperties = properties;

			FirePropertyChanged("FilterProperties", false);
		}

		private Dictionary<string, string> GetNavigationPathsFromViewTypePath(IEnumerable<ViewTypePathViewModel> viewTypePaths, string path, string semanticPath)
		{
			var pathList = new Dictionary<string, string>();

			foreach (var viewTypePath in viewTypePaths)
			{
				// Paths are built from the context element name and the navigation properties, for
				// example "Order.Customer.Address" for two nested paths.
				var navigationPath = $"{path}.{viewTypePath.NavigationProperty}";

				// The display path is built the same way from localized names and starts with the
				// localized view type name.
				var semanticNavigationPath = $"{semanticPath}.{viewTypePath.LocalizedNavigationProperty}";

				// A path gets an entry only if some property is keyed by it; its nested paths are
				// still searched either way.
				if (_properties.Count(pair => pair.Key == navigationPath) > 0)
				{
					pathList.Add(navigationPath, semanticNavigationPath);
				}

				foreach (var pair in GetNavigationPathsFromViewTypePath(viewTypePath.ViewTypePaths, navigationPath, semanticNavigationPath))
				{
					pathList.Add(pair.Key, pair.Value);
				}
			}
			return pathList;
		}
		/// <summary>Validates the child collection.</summary>
		private void ValidateViewTypeProperties()
		{
			string message = null;
			SetValidationError("ViewTypeProperties", message);
		}
		/// <summary>The property ViewTypePaths provides the model data for the ViewTypePath containment.</summary>
		public ReadOnlyObservableCollection<ViewTypePathViewModel> ViewTypePaths { get; private set; }
		
		private IEnumerable<KeyValuePair<string, ViewTypePropertyViewModel>> GetProperties(IEnumerable<ViewTypePathViewModel> viewTypePaths, string path)
		{
			foreach (var viewTypePath in viewTypePaths)
			{
				// Keys built here must match those in GetNavigationPathsFromViewTypePath so the
				// two lists line up.
				var navigationPath = path + "." + viewTypePath.NavigationProperty;

				// A path's own properties come before those of its nested paths, giving a
				// depth-first order.
				foreach (var property in viewTypePath.ViewTypeProperties)
					yield return new KeyValuePair<string, ViewTypePropertyViewModel>(navigationPath, property);

				foreach (var property in GetProperties(viewTypePath.ViewTypePaths, navigationPath))
					yield return property;
			}
		}

		/// <summary>Invoke this method to create and initialize a new item.</summary>
		/// <param name="localInitialization">Determines the initialization depth.</param>
		/// <returns>The new item.</returns>
		public ViewTypePathViewModel CreateItemInViewTypePaths(bool localInitialization)
		{
			ViewTypePathViewModel item;
			
			if (localInitialization)
			{
				item = new ViewTypePathViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ViewTypePathViewModel>(this);
			}
			_viewTypePaths.Add(this, item);
			return item;
		}
		
		/// <summary>Invoke this method to remove an item from the collection.</summary>
		/// <param name="item">The item to remove.</param>
		public void RemoveItemFromViewTypePaths(ViewTypePathViewModel item)
		{
			_viewTypePaths.Remove(item);
		}
		/// <summary>Validates the child collection.</summary>
		private void ValidateViewTypePaths()
		{
			string message = null;
			SetValidationError("ViewTypePaths", message);
		}

		private void ViewTypePathViewPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var viewModel = (ViewTypePathViewModel)sender;
			// Compares against the name of this view model's own IsMarkedThreeState property,
			// which is assumed to be the same text as the path's property name.
			if (e.PropertyName == nameof(IsMarkedThreeState))
			{
				// A null value is the mixed state and is not pushed down, so children keep their
				// own checked state.
				if (viewModel.IsMarkedThreeState != null)
				{
					UpdateAllChildren(viewModel, viewModel.IsMarkedThreeState);
				}
			}
		}

		/// <summary>
		/// Sets every descendant to the same checked state, depth first.
		/// </summary>
		private static void UpdateAllChildren(ViewModel model, bool? isChecked)
		{
			foreach (var child in model.GetAllChildren())
			{
				if (child != null)
				{
					// Each child raises its own change notification when the value changes;
					// UpdateAllChildren still goes on down to every level below it.
					child.IsMarkedThreeState = isChecked;
					UpdateAllChildren(child, isChecked);
				}
			}
		}
		
		/// <summary>The property LocalizationKey provides LocalizationKey.</summary>
		public string LocalizationKey
		{
			get { return _localizationKey; }
			set 
			{ 
				if (_localizationKey != value)
				{
					_localizationKey = value;
					Validate();
					FirePropertyChanged("LocalizationKey");
				}
			}
		}
		
		/// <summary>The property LocalizedName provides LocalizedName.</summary>
		public string LocalizedName
		{
			get { return _localizedName; }
			set 
			{ 
				if (_localizedName != value)
				{
					_localizedName = value;
					// LocalizedName is derived, so its setter does not run validation.
					FirePropertyChanged("LocalizedName");
				}
			}
		}
		
		private void LocalizeName()
		{
			// The key is looked up with ContextElementSemanticName passed to GetLocalizedString.
			LocalizedName = LocalizationKey.GetLocalizedString(ContextElementSemanticName);
		}

		/// <summary>Validate the value of the LocalizationKey property.</summary>
		private void ValidateLocalizationKey()
		{
			string message = null;
			SetValidationError("LocalizationKey", message);
		}
		/// <summary>Validate the value of the LocalizedName property.</summary>
		private void ValidateLocalizedName()
		{
			string message = null;
			SetValidationError("LocalizedName", message);
		}
		/// <summary>The property SqlFilterFragments provides the model data for the SqlFilterFragment containment.</summary>
		public ReadOnlyObservableCollection<SqlFilterFragmentViewModel> SqlFilterFragments { get; private set; }

		/// <summary>Invoke this method to create and initialize a new item.</summary>
		/// <param name="localInitialization">Determines the initialization depth.</param>
		/// <returns>The new item.</returns>
		public SqlFilterFragmentViewModel CreateItemInSqlFilterFragments(bool localInitialization)
		{
			SqlFilterFragmentViewModel item;
			
			if (localInitialization)
			{
				item = new SqlFilterFragmentViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<SqlFilterFragmentViewModel>(this);
			}
			_sqlFilterFragments.Add(this, item);
			return item;
		}
		
		/// <summary>Invoke this method to remove an item from the collection.</summary>
		/// <param name="item">The item to remove.</param>
		public void RemoveItemFromSqlFilterFragments(SqlFilterFragmentViewModel item)
		{
			_sqlFilterFragments.Remove(item);
		}
		/// <summary>Validates the child collection.</summary>
		private void ValidateSqlFilterFragments()
		{
			string message = null;
			SetValidationError("SqlFilterFragments", message);
		}
	}
}
