namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	#region

	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;

	using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;

	#endregion

	#region ProjectGroupDialogFunctionalScopeViewModel
	/// <summary>
	/// Viewmodel for <see cref="ProjectGroupDialogFunctionalScopeViewData"/>.
	/// </summary>
	[ViewModel(typeof(ProjectGroupDialogFunctionalScopeViewData))]
	public class ProjectGroupDialogFunctionalScopeViewModel : ValidatingViewModel
	{
		#region Properties

		private string _functionalScopeName;
		private EntityId _functionalScopeId;

		/// <summary>
		/// Gets Functional Scope designation.
		/// </summary>
		public string FunctionalScopeName
		{
			get { return _functionalScopeName; }
			internal set
			{
				if (_functionalScopeName != value)
				{
					_functionalScopeName = value;
					FirePropertyChanged(nameof(FunctionalScopeName));
				}
			}
		}

		/// <summary>
		/// Gets or sets Functional Scope Id.
		/// </summary>
		public EntityId FunctionalScopeId
		{
			get { return _functionalScopeId; }
			set
			{
				EntityId oldValue = _functionalScopeId;
				_functionalScopeId = value;
				// Validation runs before the change notification, so listeners already see
				// up-to-date validation errors when they react.
				Validate();

				// The comparison ignores the entity version. A new Id that differs only in version
				// is stored, but no change is announced, and assigning null over null stays silent
				// as well.
				if ((oldValue == null && _functionalScopeId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_functionalScopeId)))
				{
					FirePropertyChanged(nameof(FunctionalScopeId));
				}
			}
		}

		#endregion

		#region Validation

		/// <summary>
		/// Validates this view model.
		/// </summary>
		protected override void Validate()
		{
			ValidateFunctionalScopeName();
			ValidateFunctionalScopeId();
		}

		/// <summary>
		/// Validates the <see cref="FunctionalScopeName"/> property.
		/// </summary>
		void ValidateFunctionalScopeName()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(FunctionalScopeName), errorMessage);
		}

		/// <summary>
		/// Validates the <see cref="FunctionalScopeId"/> property.
		/// </summary>
		void ValidateFunctionalScopeId()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(FunctionalScopeId), errorMessage);
		}

		#endregion

		#region ViewModel copying

		/// <summary>
		/// Copies data from the specified view data into this view model.
		/// </summary>
		protected override void CopyFromViewData( ViewData viewData )
		{
			ProjectGroupDialogFunctionalScopeViewData castedViewData = (ProjectGroupDialogFunctionalScopeViewData)viewData;

			FunctionalScopeName = castedViewData.FunctionalScopeName;
			FunctionalScopeId = castedViewData.FunctionalScopeId;
		}

		/// <summary>
		/// CopyToViewData
		/// </summary>
		protected override void CopyToViewData( ViewData viewData )
		{
			ProjectGroupDialogFunctionalScopeViewData castedViewData = (ProjectGroupDialogFunctionalScopeViewData)viewData;

			// Only the Id is written back. The name has an internal setter and is filled from the
			// server only, so it is treated as read-only display text.
			castedViewData.FunctionalScopeId = FunctionalScopeId;
		}

		/// <summary>
		/// GetObservedEntityIds
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return EntityId;
			}
			// The scope Id is observed in addition to this view model's own Id, so changes to the
			// referenced scope also concern this view model. Null Ids are skipped because they
			// identify nothing.
			if (FunctionalScopeId != null)
			{
				yield return FunctionalScopeId;
			}
		}

		#endregion
	}
	#endregion

	#region ProjectUserDialogProfileViewModel
	/// <summary>
	/// Viewmodel for <see cref="ProjectUserDialogProfileViewData"/>.
	/// </summary>
	[ViewModel(typeof(ProjectUserDialogProfileViewData))]
	public class ProjectUserDialogProfileViewModel : ValidatingViewModel
	{
		#region Properties

		private string _targetProfileName;
		private EntityId _targetProfileId;

		/// <summary>
		/// Gets Target profile designation.
		/// </summary>
		public string TargetProfileName
		{
			get { return _targetProfileName; }
			internal set
			{
				if (_targetProfileName != value)
				{
					_targetProfileName = value;
					FirePropertyChanged(nameof(TargetProfileName));
				}
			}
		}

		/// <summary>
		/// Gets or sets Target profile Id.
		/// </summary>
		public EntityId TargetProfileId
		{
			get { return _targetProfileId; }
			set
			{
				EntityId oldValue = _targetProfileId;
				_targetProfileId = value;
				// Validation runs before the notification, as in the other Id setters.
				Validate();

				// Changes that differ only in version are stored without being announced.
				if ((oldValue == null && _targetProfileId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_targetProfileId)))
				{
					FirePropertyChanged(nameof(TargetProfileId));
				}
			}
		}

		#endregion

		#region Validation

		/// <summary>
		/// Validates this view model.
		/// </summary>
		protected override void Validate()
		{
			ValidateTargetProfileName();
			ValidateTargetProfileId();
		}

		/// <summary>
		/// Validates the <see cref="TargetProfileName"/> property.
		/// </summary>
		void ValidateTargetProfileName()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(TargetProfileName), errorMessage);
		}

		/// <summary>
		/// Validates the <see cref="TargetProfileId"/> property.
		/// </summary>
		void ValidateTargetProfileId()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(TargetProfileId), errorMessage);
		}

		#endregion

		#region ViewModel copying

		/// <summary>
		/// Copies data from the specified view data into this view model.
		/// </summary>
		protected override void CopyFromViewData( ViewData viewData )
		{
			ProjectUserDialogProfileViewData castedViewData = (ProjectUserDialogProfileViewData)viewData;

			TargetProfileName = castedViewData.TargetProfileName;
			TargetProfileId = castedViewData.TargetProfileId;
		}

		/// <summary>
		/// CopyToViewData
		/// </summary>
		protected override void CopyToViewData( ViewData viewData )
		{
			ProjectUserDialogProfileViewData castedViewData = (ProjectUserDialogProfileViewData)viewData;

			// Only the profile Id goes back to the view data; the profile name is display-only.
			castedViewData.TargetProfileId = TargetProfileId;
		}

		/// <summary>
		/// GetObservedEntityIds
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return EntityId;
			}
			// The referenced profile is observed in addition to this entry, provided the Id is
			// set.
			if (TargetProfileId != null)
			{
				yield return TargetProfileId;
			}
		}

		#endregion
	}
	#endregion

	#region ProjectGroupDialogProfileViewModel
	/// <summary>
	/// Viewmodel for <see cref="ProjectGroupDialogProfileViewData"/>.
	/// </summary>
	[ViewModel(typeof(ProjectGroupDialogProfileViewData))]
	public class ProjectGroupDialogProfileViewModel : ValidatingViewModel
	{
		#region Properties

		private string _targetProfileName;
		private EntityId _targetProfileId;

		/// <summary>
		/// Gets Target profile designation.
		/// </summary>
		public string TargetProfileName
		{
			get { return _targetProfileName; }
			internal set
			{
				if (_targetProfileName != value)
				{
					_targetProfileName = value;
					FirePropertyChanged(nameof(TargetProfileName));
				}
			}
		}

		/// <summary>
		/// Gets or sets Target profile Id.
		/// </summary>
		public EntityId TargetProfileId
		{
			get { return _targetProfileId; }
			set
			{
				EntityId oldValue = _targetProfileId;
				_targetProfileId = value;
				// Validation runs before the notification, so listeners see current errors.
				Validate();

				// Version-only changes are stored but not announced.
				if ((oldValue == null && _targetProfileId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_targetProfileId)))
				{
					FirePropertyChanged(nameof(TargetProfileId));
				}
			}
		}

		#endregion

		#region Validation

		/// <summary>
		/// Validates this view model.
		/// </summary>
		protected override void Validate()
		{
			ValidateTargetProfileName();
			ValidateTargetProfileId();
		}

		/// <summary>
		/// Validates the <see cref="TargetProfileName"/> property.
		/// </summary>
		void ValidateTargetProfileName()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(TargetProfileName), errorMessage);
		}

		/// <summary>
		/// Validates the <see cref="TargetProfileId"/> property.
		/// </summary>
		void ValidateTargetProfileId()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(TargetProfileId), errorMessage);
		}

		#endregion

		#region ViewModel copying

		/// <summary>
		/// Copies data from the specified view data into this view model.
		/// </summary>
		protected override void CopyFromViewData( ViewData viewData )
		{
			ProjectGroupDialogProfileViewData castedViewData = (ProjectGroupDialogProfileViewData)viewData;

			TargetProfileName = castedViewData.TargetProfileName;
			TargetProfileId = castedViewData.TargetProfileId;
		}

		/// <summary>
		/// CopyToViewData
		/// </summary>
		protected override void CopyToViewData( ViewData viewData )
		{
			ProjectGroupDialogProfileViewData castedViewData = (ProjectGroupDialogProfileViewData)viewData;

			// Only the profile Id is copied back; the name comes from the server.
			castedViewData.TargetProfileId = TargetProfileId;
		}

		/// <summary>
		/// GetObservedEntityIds
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return EntityId;
			}
			// The referenced profile is observed in addition to this entry when an Id is present.
			if (TargetProfileId != null)
			{
				yield return TargetProfileId;
			}
		}

		#endregion
	}
	#endregion

	#region AssignableFunctionalScopeViewModel
	/// <summary>
	/// Viewmodel for <see cref="AssignableFunctionalScopeViewData"/>.
	/// </summary>
	[ViewModel(typeof(AssignableFunctionalScopeViewData))]
	public class AssignableFunctionalScopeViewModel : ValidatingViewModel
	{
		#region Properties

		private string _name;
		private string _stereoTypeHierarchy;

		/// <summary>
		/// Gets Functional Scope designation.
		/// </summary>
		public string Name
		{
			get { return _name; }
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged(nameof(Name));
				}
			}
		}

		/// <summary>
		/// Gets Functional Scope Stereotype hierarchy.
		/// </summary>
		public string StereoTypeHierarchy
		{
			get { return _stereoTypeHierarchy; }
			set
			{
				// Unlike the Id setters, this one checks for equality first, so an unchanged
				// string triggers neither validation nor a notification.
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					Validate();
					FirePropertyChanged(nameof(StereoTypeHierarchy));
				}
			}
		}
		#endregion

		#region Validation

		/// <summary>
		/// Validates this view model.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateStereoTypeHierarchy();
		}

		/// <summary>
		/// Validates the <see cref="Name"/> property.
		/// </summary>
		void ValidateName()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(Name), errorMessage);
		}

		/// <summary>
		/// Validates the <see cref="StereoTypeHierarchy"/> property.
		/// </summary>
		void ValidateStereoTypeHierarchy()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(StereoTypeHierarchy), errorMessage);
		}

		#endregion

		#region ViewModel copying

		/// <summary>
		/// Copies data from the specified view data into this view model.
		/// </summary>
		protected override void CopyFromViewData( ViewData viewData )
		{
			AssignableFunctionalScopeViewData castedViewData = (AssignableFunctionalScopeViewData)viewData;

			Name = castedViewData.Name;
			StereoTypeHierarchy = castedViewData.StereoTypeHierarchy;
		}

		/// <summary>
		/// CopyToViewData
		/// </summary>
		protected override void CopyToViewData( ViewData viewData )
		{
			// Nothing is copied back. Both properties come only from the server view data.
			AssignableFunctionalScopeViewData castedViewData = (AssignableFunctionalScopeViewData)viewData;
		}

		/// <summary>
		/// GetObservedEntityIds
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return EntityId;
			}
		}

		#endregion
	}
	#endregion

	#region AssignableFunctionalScopesDialogModel
	/// <summary>
	/// Viewmodel for <see cref="AssignableFunctionalScopesDialogData"/>.
	/// </summary>
	[ViewModel(typeof(AssignableFunctionalScopesDialogData))]
	public class AssignableFunctionalScopesDialogModel : ValidatingViewModel
	{
		#region Properties

		/// <summary>
		/// Gets Functional scope items. This property is read-only.
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyObservableCollection<AssignableFunctionalScopeViewModel>
			FunctionalScopes { get; private set; }

		#endregion

		#region Navigation

		/// <summary>
		/// Creates an item in the FunctionalScopes composite list
		/// </summary>
		/// <param name="localInitialization">Specifies whether the item should be created locally in the view model without
		/// any request to the server</param>
		/// <returns>The created item</returns>
		public AssignableFunctionalScopeViewModel CreateItemInFunctionalScopes( bool localInitialization )
		{
			AssignableFunctionalScopeViewModel item;
			// With local initialization the item is initialised from this dialog's EntityId
			// without a server request. Otherwise the view model service builds it.
			if (localInitialization)
			{
				item = new AssignableFunctionalScopeViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<AssignableFunctionalScopeViewModel>(this, 0);
			}
			// The item is added in both cases, so the caller gets an item that is already part of
			// FunctionalScopes and SubElements.
			_functionalScopes.Add(this, item);
			return item;
		}

		/// <summary>
		/// Removes an item from the FunctionalScopes composite list
		/// </summary>
		public void RemoveItemFromFunctionalScopes( AssignableFunctionalScopeViewModel item )
		{
			_functionalScopes.Remove(item);
		}

		#endregion
		#region Check selection

		#region AllElementsAreChecked

		/// <summary>
		/// Gets or sets whether all elements are checked
		/// </summary>
		public bool? AllElementsAreChecked
		{
			get => allElementAreChecked;
			set
			{
				// An equal value is ignored, so setting the current state again neither toggles
				// the items nor raises a notification.
				if (value != allElementAreChecked)
				{
					bool? selected;
					//user pressed on the header check box where it's curently checked, then uncheck it
					if (value == null && allElementAreChecked == true)
					{
						value = false;
					}
					else if (value == null)
					{
						selected = allElementAreChecked;
						bool negatedSelected = !(selected ?? false);
						if (negatedSelected == false)
							value = true;
					}
					// The field must be set before ToggleAllElements runs. Each item change then
					// re-enters FunctionalScope_PropertyChanged, which recomputes the field from
					// the items.
					allElementAreChecked = value;
					// Items are only touched when the stored value is true or false; a null leaves
					// every item selection as it is.
					ToggleAllElements(allElementAreChecked);
					FirePropertyChanged(nameof(AllElementsAreChecked));
				}
			}
		}

		#region ToggleAllElements
		/// <summary>
		/// Select all items
		/// </summary>
		/// <param name="selected">Value to set Functional Scope items selected state to</param>
		void ToggleAllElements( bool? selected )
		{
			// Null means the header is indeterminate, so there is no single state to push to the
			// items.
			if (!selected.HasValue)
				return;
			bool select = selected.Value;
			// Each assignment raises IsSelected on that item, so the header and the validation
			// state are recomputed once per item.
			foreach (AssignableFunctionalScopeViewModel Item in FunctionalScopes)
			{
				Item.IsSelected = select;
			}
		}
		#endregion

		#region AttachToFunctionalScopesPropertyChanged
		///<summary>
		/// Listen to <see cref="AssignableFunctionalScopeViewModel"/> changes
		///</summary>
		void AttachToFunctionalScopesPropertyChanged()
		{
			// Only the items present at this moment are subscribed. Items added later through
			// CreateItemInFunctionalScopes or AddChild do not update the header until the next
			// copy from view data.
			foreach (var item in this.FunctionalScopes)
			{
				item.PropertyChanged += new PropertyChangedEventHandler(FunctionalScope_PropertyChanged);
			}
		}

		#endregion

		#region FunctionalScope_PropertyChanged
		/// <summary>
		/// This method updates the value of allElementAreChecked according to its items checked state
		/// </summary>
		void FunctionalScope_PropertyChanged( object sender, PropertyChangedEventArgs e )
		{

			// Only selection changes matter here; every other item notification is ignored so that
			// name or hierarchy updates do not recompute the header.
			if (e.PropertyName == "IsSelected")
			{
				// On an empty list both All() calls return true, and because the selected branch
				// is tested first the header shows checked even though nothing is selected.
				// ValidateFunctionalScopes still reports an error in that case.
				bool allFunctionalScopeSelected = FunctionalScopes.All(cur => cur.IsSelected);
				bool allFunctionalScopeUnselected = FunctionalScopes.All(cur => cur.IsSelected == false);
				if (allFunctionalScopeSelected == true)
				{
					// The backing field is written directly rather than through
					// AllElementsAreChecked so that ToggleAllElements is not triggered. Going
					// through the setter would push the header state back onto every item, which
					// would raise IsSelected again and re-enter this handler.
					allElementAreChecked = true;
				}
				else if (allFunctionalScopeUnselected == true)
				{
					allElementAreChecked = false;
				}
				else
				{
					// A mix of selected and unselected items puts the header in the indeterminate
					// state. For example, with 2 of 5 items selected the header shows neither
					// checked nor unchecked.
					allElementAreChecked = null;
				}
				// The notification is raised unconditionally, even when the header value did not
				// change, because the field was bypassed.
				FirePropertyChanged(nameof(AllElementsAreChecked));
				// Validation is rerun on every selection change so that the "at least one
				// selected" error appears or clears as soon as the last item is toggled.
				Validate();
			}
		}
		#endregion

		#region private fields

		private bool? allElementAreChecked = false;
		private readonly ViewModelCollection<AssignableFunctionalScopeViewModel> _functionalScopes = new ViewModelCollection<AssignableFunctionalScopeViewModel>();
		#endregion

		#endregion
		#endregion
		#region Sorting

		/// <summary>
		/// Gets or sets sub elements sort criteria
		/// </summary>
		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get { return _subElementsSortCriteria; }
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged(nameof(SubElementsSortCriteria));
				}
			}
		}

		#region private fields

		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Unknown;
		#endregion

		#endregion
		#region Sub elements

		/// <summary>
		/// Gets sub elements of this view model 
		/// </summary>
		public Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList SubElements { get; private set; }

		#region InitSubElements

		/// <summary>
		/// Initialize SubElements
		/// </summary>
		void InitSubElements()
		{
			Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList subElements =
				new Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ObservableCompositeList();
			// SubElements exposes the scopes through a composite list, so changes to
			// _functionalScopes appear in it as well.
			subElements.AddList(_functionalScopes);
			SubElements = subElements;
		}

		#endregion

		#endregion
		#region ViewModel
		/// <summary>
		/// Constructor
		/// </summary>
		public AssignableFunctionalScopesDialogModel()
		{
			// The collection is wrapped, not copied, so the read-only view shows every later Add
			// or Remove on _functionalScopes. Field initializers have already run here, so
			// _functionalScopes exists before it is wrapped.
			FunctionalScopes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<AssignableFunctionalScopeViewModel>(_functionalScopes);

			// This must follow the line above only by convention; it depends solely on
			// _functionalScopes, which is why it can run in the constructor.
			InitSubElements();
		}

		#region Validation

		#region Validate

		/// <summary>
		/// Validates this view model.
		/// </summary>
		protected override void Validate()
		{
			ValidateFunctionalScopes();
			ValidateSubElementsSortCriteria();
			ValidateSubElements();
			ValidateAllElementsAreChecked();
		}

		#endregion

		#region ValidateFunctionalScopes

		/// <summary>
		/// Validates the <see cref="FunctionalScopes"/> property.
		/// </summary>
		void ValidateFunctionalScopes()
		{
			string errorMessage = null;

			// This is the rule that at least one scope must be selected. An empty list also fails
			// it, since Any() is false when there are no items.
			if (_functionalScopes.Any(fs => fs.IsSelected) == false)
			{
				errorMessage = "No <FunctionalScopes> have been selected.";
			}

			SetValidationError(nameof(FunctionalScopes), errorMessage);
		}

		#endregion

		#region ValidateSubElementsSortCriteria

		/// <summary>
		/// Validates the <see cref="SubElementsSortCriteria"/> property.
		/// </summary>
		void ValidateSubElementsSortCriteria()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(SubElementsSortCriteria), errorMessage);
		}

		#endregion

		#region ValidateSubElements

		/// <summary>
		/// Validates the <see cref="SubElements"/> property.
		/// </summary>
		void ValidateSubElements()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(SubElements), errorMessage);
		}

		#endregion

		#region ValidateAllElementsAreChecked

		/// <summary>
		/// Validates the <see cref="AllElementsAreChecked"/> property.
		/// </summary>
		void ValidateAllElementsAreChecked()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(AllElementsAreChecked), errorMessage);
		}

		#endregion

		#endregion

		#region GetChildren
		/// <summary>
		/// Returns this view-model's children
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var baseChildren = base.GetChildren();
			// The scope items are appended after the base children, so they are included in
			// whatever the base class does with its child list.
			baseChildren.AddRange(_functionalScopes.Cast<ViewModel>());
			return baseChildren;
		}
		#endregion

		#region AddChild
		/// <summary>
		/// Adds a child view-model to the designated composite list
		/// </summary>
		protected override void AddChild( ViewModel childViewModel, string propertyName )
		{
			switch (propertyName)
			{
				case nameof(FunctionalScopes):
					// Children reported for FunctionalScopes go into the composite list; any other
					// property name is handed to the base class.
					_functionalScopes.Add((AssignableFunctionalScopeViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// The parent is set after the add for every property name, including the ones handled
			// by the base class.
			childViewModel.SetParentViewModel(this);
		}
		#endregion

		#region ViewModel copying

		/// <summary>
		/// Copies data from the specified view data into this view model.
		/// </summary>
		/// <remarks>
		/// This method copies data from the specified view data into this view model. The method is used in several
		/// situations: in <see cref="ViewModel.InitFromViewData(ViewData)"/>, <see cref="ViewModel.InitNew(EntityId, ViewModel)"/>,
		/// when reinitializing existing view models using <see cref="ViewModelService.ReinitializeViewModel{TViewModel}"/> and
		/// when in-place saving a view model.
		/// </remarks>
		protected override void CopyFromViewData( ViewData viewData )
		{
			AssignableFunctionalScopesDialogData castedViewData = (AssignableFunctionalScopesDialogData)viewData;

			this._functionalScopes.CopyFromViewDataCollection(this, castedViewData.FunctionalScopes);
			// The subscription has to follow the collection copy, because the copy may create the
			// item view models that need listening to.
			AttachToFunctionalScopesPropertyChanged();

		}

		/// <summary>
		/// CopyToViewData
		/// </summary>
		protected override void CopyToViewData( ViewData viewData )
		{
			AssignableFunctionalScopesDialogData castedViewData = (AssignableFunctionalScopesDialogData)viewData;

			// Each item contributes its own view data.
			// AssignableFunctionalScopeViewModel.CopyToViewData writes no fields, so only what the
			// items already hold is sent back.
			castedViewData.FunctionalScopes = this._functionalScopes.GetViewDataCollection<AssignableFunctionalScopeViewData>();
		}

		/// <summary>
		/// GetObservedEntityIds
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				// ReSharper disable once AssignNullToNotNullAttribute
				yield return EntityId;
			}
		}

		#endregion
		#endregion
	}
	#endregion

	#region ProjectGroupFunctionalScopeAssignmentViewModel
	/// <summary>
	/// Viewmodel for <see cref="ProjectGroupFunctionalScopeAssignmentViewData"/>.
	/// </summary>
	[ViewModel(typeof(ProjectGroupFunctionalScopeAssignmentViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
	public class ProjectGroupFunctionalScopeAssignmentViewModel : ValidatingViewModel
	{
		#region Properties

		private string _functionalScopeName;
		private EntityId _functionalScopeId;

		/// <summary>
		/// Gets Functional Scope designation.
		/// </summary>
		public string FunctionalScopeName
		{
			get { return _functionalScopeName; }
			internal set
			{
				if (_functionalScopeName != value)
				{
					_functionalScopeName = value;
					FirePropertyChanged(nameof(FunctionalScopeName));
				}
			}
		}

		/// <summary>
		/// Gets or sets Functional Scope Id.
		/// </summary>
		public EntityId FunctionalScopeId
		{
			get { return _functionalScopeId; }
			set
			{
				EntityId oldValue = _functionalScopeId;
				_functionalScopeId = value;
				// Validation runs before the change notification.
				Validate();

				// Version-only changes of the scope Id are stored silently.
				if ((oldValue == null && _functionalScopeId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_functionalScopeId)))
				{
					FirePropertyChanged(nameof(FunctionalScopeId));
				}
			}
		}

		#endregion

		#region Validation

		/// <summary>
		/// Validates this view model.
		/// </summary>
		protected override void Validate()
		{
			ValidateFunctionalScopeName();
			ValidateFunctionalScopeId();
		}

		/// <summary>
		/// Validates the <see cref="FunctionalScopeName"/> property.
		/// </summary>
		void ValidateFunctionalScopeName()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(FunctionalScopeName), errorMessage);
		}

		/// <summary>
		/// Validates the <see cref="FunctionalScopeId"/> property.
		/// </summary>
		void ValidateFunctionalScopeId()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(FunctionalScopeId), errorMessage);
		}

		#endregion

		#region ViewModel copying

		/// <summary>
		/// Copies data from the specified view data into this view model.
		/// </summary>
		protected override void CopyFromViewData( ViewData viewData )
		{
			ProjectGroupFunctionalScopeAssignmentViewData castedViewData = (ProjectGroupFunctionalScopeAssignmentViewData)viewData;

			FunctionalScopeName = castedViewData.FunctionalScopeName;
			FunctionalScopeId = castedViewData.FunctionalScopeId;
		}

		/// <summary>
		/// CopyToViewData
		/// </summary>
		protected override void CopyToViewData( ViewData viewData )
		{
			ProjectGroupFunctionalScopeAssignmentViewData castedViewData = (ProjectGroupFunctionalScopeAssignmentViewData)viewData;

			// Only the Id is copied back; the name is for display only.
			castedViewData.FunctionalScopeId = FunctionalScopeId;
		}

		/// <summary>
		/// GetObservedEntityIds
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return EntityId;
			}
			if (FunctionalScopeId != null)
			{
				yield return FunctionalScopeId;
			}
		}

		#endregion

		#region extended viewmodel command procedures

		/// <summary>
		/// Returns the EntityIds of all context objects with which a deviance command is to be executed.
		/// </summary>
		/// <remarks>
		/// This method must be implemented if the CanDeviate property of the [ViewModelCommandSettings]
		/// attribute is true, since by default, the viewmodel EntityId is taken for the deviance command
		/// context EntityId, which is not necessarily desired.
		/// IMPORTANT: The context EntityId typically is the EntityId of the object you want to update, in
		/// particular, it requires that you don't modify the EntityId by executing a database request. This is
		/// because the context object will be checked-out before changing it! Since this usually hold true
		/// for the contained object and the entity object it belongs to, returning the EntityId of the master
		/// object is typically done.
		/// If the GetDevianceCommandContextEntityIds method is not implemented in a RIA client project, it may
		/// lead to problems at runtime. If the implementation returns null (which is the default), the
		/// deviance command will be issued, potentially leading to model corruptions; if there is a method,
		/// that implements something else than the default version, the deviance commands CanExecute method
		/// always returns false!
		/// </remarks>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			// The deviance command uses the assigned scope rather than this assignment's own
			// EntityId as its context. The Id is yielded even when it is null.
			yield return FunctionalScopeId;
		}

		#endregion
	}
	#endregion

	#region ProjectUserFunctionalScopeAssignmentViewModel
	/// <summary>
	/// Viewmodel for <see cref="ProjectUserFunctionalScopeAssignmentViewData"/>.
	/// </summary>
	[ViewModel(typeof(ProjectUserFunctionalScopeAssignmentViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
	public class ProjectUserFunctionalScopeAssignmentViewModel : ValidatingViewModel
	{
		#region Properties

		private string _parentProjectGroupName;
		private string _functionalScopeName;
		private EntityId _parentProjectGroupId;
		private EntityId _functionalScopeId;

		/// <summary>
		/// Gets Project name.
		/// </summary>
		public string ParentProjectGroupName
		{
			get { return _parentProjectGroupName; }
			internal set
			{
				if (_parentProjectGroupName != value)
				{
					_parentProjectGroupName = value;
					FirePropertyChanged(nameof(ParentProjectGroupName));
				}
			}
		}

		/// <summary>
		/// Gets Functional Scope designation.
		/// </summary>
		public string FunctionalScopeName
		{
			get { return _functionalScopeName; }
			internal set
			{
				if (_functionalScopeName != value)
				{
					_functionalScopeName = value;
					FirePropertyChanged(nameof(FunctionalScopeName));
				}
			}
		}

		/// <summary>
		/// Gets or sets Project (Id).
		/// </summary>
		public EntityId ParentProjectGroupId
		{
			get { return _parentProjectGroupId; }
			set
			{
				EntityId oldValue = _parentProjectGroupId;
				_parentProjectGroupId = value;
				// Validation runs before the change notification.
				Validate();

				// Version-only changes are stored but not announced.
				if ((oldValue == null && _parentProjectGroupId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_parentProjectGroupId)))
				{
					FirePropertyChanged(nameof(ParentProjectGroupId));
				}
			}
		}

		/// <summary>
		/// Gets or sets Functional Scope Id.
		/// </summary>
		public EntityId FunctionalScopeId
		{
			get { return _functionalScopeId; }
			set
			{
				EntityId oldValue = _functionalScopeId;
				_functionalScopeId = value;
				// Validation runs before the notification.
				Validate();

				// Version-only changes are stored silently.
				if ((oldValue == null && _functionalScopeId != null) ||
					(oldValue != null && !oldValue.EqualsIgnoreVersion(_functionalScopeId)))
				{
					FirePropertyChanged(nameof(FunctionalScopeId));
				}
			}
		}

		#endregion

		#region Validation

		/// <summary>
		/// Validates this view model.
		/// </summary>
		protected override void Validate()
		{
			ValidateParentProjectGroupName();
			ValidateFunctionalScopeName();
			ValidateParentProjectGroupId();
			ValidateFunctionalScopeId();
		}

		/// <summary>
		/// Validates the <see cref="ParentProjectGroupName"/> property.
		/// </summary>
		void ValidateParentProjectGroupName()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(ParentProjectGroupName), errorMessage);
		}

		/// <summary>
		/// Validates the <see cref="FunctionalScopeName"/> property.
		/// </summary>
		void ValidateFunctionalScopeName()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(FunctionalScopeName), errorMessage);
		}

		/// <summary>
		/// Validates the <see cref="ParentProjectGroupId"/> property.
		/// </summary>
		void ValidateParentProjectGroupId()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(ParentProjectGroupId), errorMessage);
		}

		/// <summary>
		/// Validates the <see cref="FunctionalScopeId"/> property.
		/// </summary>
		void ValidateFunctionalScopeId()
		{
			string errorMessage = null;

			// no validation required

			SetValidationError(nameof(FunctionalScopeId), errorMessage);
		}

		#endregion

		#region ViewModel copying

		/// <summary>
		/// Copies data from the specified view data into this view model.
		/// </summary>
		protected override void CopyFromViewData( ViewData viewData )
		{
			ProjectUserFunctionalScopeAssignmentViewData castedViewData = (ProjectUserFunctionalScopeAssignmentViewData)viewData;

			// The names are assigned before the Ids. Each Id setter runs Validate, which at that
			// point already sees the new names.
			ParentProjectGroupName = castedViewData.ParentProjectGroupName;
			FunctionalScopeName = castedViewData.FunctionalScopeName;
			ParentProjectGroupId = castedViewData.ParentProjectGroupId;
			FunctionalScopeId = castedViewData.FunctionalScopeId;
		}

		/// <summary>
		/// CopyToViewData
		/// </summary>
		protected override void CopyToViewData( ViewData viewData )
		{
			ProjectUserFunctionalScopeAssignmentViewData castedViewData = (ProjectUserFunctionalScopeAssignmentViewData)viewData;

			// The two Ids are the only values written back; both names are display-only.
			castedViewData.ParentProjectGroupId = ParentProjectGroupId;
			castedViewData.FunctionalScopeId = FunctionalScopeId;
		}

		/// <summary>
		/// GetObservedEntityIds
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return EntityId;
			}
			// Both the parent group and the scope are observed, so a change to either one concerns
			// this row. Null Ids are left out.
			if (ParentProjectGroupId != null)
			{
				yield return ParentProjectGroupId;
			}
			if (FunctionalScopeId != null)
			{
				yield return FunctionalScopeId;
			}
		}

		#endregion

		#region extended viewmodel command procedures

		/// <summary>
		/// Returns the EntityIds of all context objects with which a deviance command is to be executed.
		/// </summary>
		/// <remarks>
		/// This method must be implemented if the CanDeviate property of the [ViewModelCommandSettings]
		/// attribute is true, since by default, the viewmodel EntityId is taken for the deviance command
		/// context EntityId, which is not necessarily desired.
		/// IMPORTANT: The context EntityId typically is the EntityId of the object you want to update, in
		/// particular, it requires that you don't modify the EntityId by executing a database request. This is
		/// because the context object will be checked-out before changing it! Since this usually hold true
		/// for the contained object and the entity object it belongs to, returning the EntityId of the master
		/// object is typically done.
		/// If the GetDevianceCommandContextEntityIds method is not implemented in a RIA client project, it may
		/// lead to problems at runtime. If the implementation returns null (which is the default), the
		/// deviance command will be issued, potentially leading to model corruptions; if there is a method,
		/// that implements something else than the default version, the deviance commands CanExecute method
		/// always returns false!
		/// </remarks>
		protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
		{
			// The deviance context is the functional scope, not the parent group or this row, and
			// it is yielded even when null.
			yield return FunctionalScopeId;
		}

		#endregion
	}
	#endregion
}
