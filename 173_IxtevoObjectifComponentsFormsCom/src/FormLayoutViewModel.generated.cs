#pragma warning disable
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Designer;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Xml.Linq;
	using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
    
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Is Generated")]
	[ViewModelAttribute(typeof(FormLayoutViewData))]
	[FormControl(UsabilityKind.NoToolBoxEntry, 9223372036854775807L, null, ToolboxGroupKind.Undefined, null, FormControlContextAvailabilityKind.All,FormControlSupportedUsageKind.EditElementProperties)]
	public partial class FormLayoutViewModel : FormControlPanelViewModel
	{
		#region Properties (Non Bindable, Non Serialized)
		private string _title;
		private string _layoutVersion;
		private readonly ViewModelCollection<FormLayoutButtonViewModel> _buttons = new ViewModelCollection<FormLayoutButtonViewModel>();
		private bool _allowSaveAndNew;
		private FormsCommon.Enums.FormLayoutContainerKind _containerType;
		#endregion

		#region Properties (Bindable, Serialized)
		
		/// <summary>
		/// Returns the value of property 'Title'.
		/// </summary>
		[DefaultCustomizableProperty(PropertyGroupKind.Common, null, ValueSourceKind.Manual | ValueSourceKind.Localization, null, null, RelationshipPropertyKind.None, RelationshipPropertyDirectionKind.None, PreferedControlKind.None)]
		public string Title 
		{
		   	get { return _title; }
		   	set 
		   	{
		   		// This is a reference comparison of strings, so assigning equal text does not
		   		// raise a notification.
		   		if (_title != value)
		   		{
					_title = value;
					
					// Validate property changes in an overridable method.
					Validate();
					
					FirePropertyChanged("Title");
				}
		   	}
		}
		
		/// <summary>
		/// Returns the value of property 'LayoutVersion'.
		/// </summary>
		public string LayoutVersion 
		{
		   	get { return _layoutVersion; }
		   	set 
		   	{
		   		if (_layoutVersion != value)
		   		{
					_layoutVersion = value;
					
					// Validate property changes in an overridable method.
					Validate();
					
					FirePropertyChanged("LayoutVersion");
				}
		   	}
		}
		
		/// <summary>
		/// This attribute sits above the doc comment, so the summary is not attached to the Buttons
		/// property.
		/// </summary>
		[CustomizableCollection("Type")]
		/// <summary>
		/// Represents a read-only view of property 'Buttons'.
		/// </summary>
		public ReadOnlyObservableCollection<FormLayoutButtonViewModel> Buttons { get; private set; }
		
		/// <summary>
		/// Adds a new item to the collection.
		/// </summary>
		/// <param name="button">The new item.</param>
		public void AddButton(FormLayoutButtonViewModel button)
		{
			// Unlike CreateItemInButtons, this adds an item that was built outside this class.
			_buttons.Add(this, button);
		}

		/// <summary>
		/// Creates new ViewModel item within collection.
		/// </summary>
		/// <param name="localInitialization">Determines whether item should be initialized locally.</param>
		public FormLayoutButtonViewModel CreateItemInButtons(bool localInitialization)
		{
			FormLayoutButtonViewModel newItem;
			if (localInitialization)
			{
				newItem = new FormLayoutButtonViewModel();
				// Local initialization ties the button to this layout's EntityId, with this layout
				// as its parent.
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<FormLayoutButtonViewModel>(this, 0, null);
			}

			_buttons.Add(this, newItem);
			return newItem;
		}

		/// <summary>
		/// Removes item from collection.
		/// </summary>
		/// <param name="item">object to remove</param>
		public void RemoveItemFromButtons(FormLayoutButtonViewModel item)
		{
			_buttons.Remove(item);
		}
		
		/// <summary>
		/// Returns the value of property 'AllowSaveAndNew'.
		/// </summary>
		public bool AllowSaveAndNew 
		{
		   	get { return _allowSaveAndNew; }
		   	set 
		   	{
		   		if (_allowSaveAndNew != value)
		   		{
					_allowSaveAndNew = value;
					
					// Validate property changes in an overridable method.
					Validate();
					
					FirePropertyChanged("AllowSaveAndNew");
				}
		   	}
		}
		
		/// <summary>
		/// Returns the value of property 'ContainerType'.
		/// </summary>
		public FormsCommon.Enums.FormLayoutContainerKind ContainerType 
		{
		   	get { return _containerType; }
		   	set 
		   	{
		   		if (_containerType != value)
		   		{
					_containerType = value;
					
					// Validate property changes in an overridable method.
					Validate();
					
					FirePropertyChanged("ContainerType");
				}
		   	}
		}
		#endregion

		#region Methods (Accessors)
		#endregion

		#region Methods (Constructors, Dispose, Change Tracking)
		/// <summary>
		/// Constructs an instance of FormLayoutViewModel.
		/// </summary>
		public FormLayoutViewModel()
		{
			Buttons = new ReadOnlyObservableCollection<FormLayoutButtonViewModel>(_buttons);
			// Defaults are written to the fields, so construction runs no validation and raises no
			// change events. Width and Height are set through properties in the base class.
			_title = "Title";
			_allowSaveAndNew = true;
			_containerType = FormsCommon.Enums.FormLayoutContainerKind.ModalDialog;
			// The default size is 550 by 400, with a minimum size of 300 by 200.
			Width = 550L;
			Height = 400L;
			MinWidth = 300L;
			MinHeight = 200L;
		}

		#region Validation

		/// <summary>
		/// Validates the properties of current instance.
		/// </summary>
		protected override void Validate()
		{
			// Call the base class Validate() function first.
			base.Validate();
			
			ValidateTitle();
			ValidateLayoutVersion();
			ValidateButtons();
			ValidateAllowSaveAndNew();
			// MinWidth and MinHeight are validated at this level because this class redeclares
			// them.
			ValidateMinWidth();
			ValidateMinHeight();
			ValidateContainerType();
		}
	
		/// <summary>
		/// Validates the specified property.
		/// </summary>
		private void ValidateTitle()
		{
			var message = (string) null;
			// [CustomValidatorTag] Insert custom code here (Optionals).
			SetValidationError("Title", message);
		}
	
		/// <summary>
		/// Validates the specified property.
		/// </summary>
		private void ValidateLayoutVersion()
		{
			var message = (string) null;
			// [CustomValidatorTag] Insert custom code here (Optionals).
			SetValidationError("LayoutVersion", message);
		}
	
		#region InCompositions
		#endregion // InCompositions
		#region InAssociations
		#endregion // InAssociations

		/// <summary>
		/// Validates the specified property.
		/// </summary>
		private void ValidateButtons()
		{
			var message = (string) null;
			// [CustomValidatorTag] Insert custom code here (Optionals).
			SetValidationError("Buttons", message);
		}
	
		/// <summary>
		/// Validates the specified property.
		/// </summary>
		private void ValidateAllowSaveAndNew()
		{
			var message = (string) null;
			// [CustomValidatorTag] Insert custom code here (Optionals).
			SetValidationError("AllowSaveAndNew", message);
		}
	
		/// <summary>
		/// Validates the specified property.
		/// </summary>
		private void ValidateMinWidth()
		{
			var message = (string) null;
			// [CustomValidatorTag] Insert custom code here (Optionals).
			SetValidationError("MinWidth", message);
		}
	
		/// <summary>
		/// Validates the specified property.
		/// </summary>
		private void ValidateMinHeight()
		{
			var message = (string) null;
			// [CustomValidatorTag] Insert custom code here (Optionals).
			SetValidationError("MinHeight", message);
		}
	
		/// <summary>
		/// Validates the specified property.
		/// </summary>
		private void ValidateContainerType()
		{
			var message = (string) null;
			// [CustomValidatorTag] Insert custom code here (Optionals).
			SetValidationError("ContainerType", message);
		}
	
		#endregion // Validation
		
		/// <summary>
		/// Gets all direct viewmodels currently contained as properties in this viewmodel.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
		        var result = base.GetChildren();
			result.AddRange(_buttons.Cast<ViewModel>());
		
		        return result;
		}

		/// <summary>
		/// Adds directly contained viewmodel under the specified property to this viewmodel.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Buttons")
			{
				_buttons.Add((FormLayoutButtonViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel,propertyName);
			}
			// The parent is set in both branches, including for children the base class adds.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copies the properties of the ViewData instance to the properties of current ViewModel instance.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			base.CopyFromViewData(viewData);
			
			var typedViewData = (FormLayoutViewData)viewData;
			// Each property assignment runs the full Validate, so copying data validates several
			// times.
			Title = typedViewData.Title;
			LayoutVersion = typedViewData.LayoutVersion;
			AllowSaveAndNew = typedViewData.AllowSaveAndNew;
			ContainerType = typedViewData.ContainerType;
			// Buttons are copied after base.CopyFromViewData, which has already loaded the panel's
			// controls.
			_buttons.CopyFromViewDataCollection(this, typedViewData.Buttons);
		}
		
		/// <summary>
		/// Copies the properties values of the current ViewModel instance to the properties of given ViewData instance.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			base.CopyToViewData(viewData);
			
			// Cast viewData to subtype.
			var typedViewData = (FormLayoutViewData)viewData;
			typedViewData.Title = Title;
			typedViewData.LayoutVersion = LayoutVersion;
			typedViewData.AllowSaveAndNew = AllowSaveAndNew;
			typedViewData.ContainerType = ContainerType;
			typedViewData.Buttons = _buttons.GetViewDataCollection<FormLayoutButtonViewData>();
		}
		
		#region Repository
		
		/// <summary>
		/// Returns all registered entity ids in this object.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
	
			foreach (var id in base.GetObservedEntityIds())
			{
				yield return id;
			}
		}
		#endregion

		/// <summary>
		/// Creates a new view data object 
		/// and copies the current object values into it.
		/// </summary>
		internal new FormLayoutViewData CreateViewData()
		{
			var viewData = new FormLayoutViewData();
			// The returned object is a new FormLayoutViewData, filled in through the overridden
			// CopyToViewData chain.
			CopyToViewData(viewData);
			return viewData;
		}

		/// <summary>
		/// Copies the values of the given object into current object.
		/// </summary>
		internal new void CopyViewData(FormLayoutViewData formLayoutViewData)
		{
			CopyFromViewData(formLayoutViewData);
		}
	    #endregion
	}
}
