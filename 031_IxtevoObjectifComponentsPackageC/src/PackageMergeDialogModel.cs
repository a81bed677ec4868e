/*
 * Backs a package merge dialog with a name, a note, a tab-position settings string, a read-only
 * flag and a child ElementViewModel, all synchronised with PackageMergeDialogData. It follows the
 * same setter pattern as the import dialog: equal values are ignored, and a change runs Validate
 * across every property and then raises PropertyChanged, except IsReadOnly, which only notifies.
 * PackageMergeLinkDialogModel embeds this type as its SemanticElement and converts it through the
 * same copy methods.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	/// <summary>
	/// Links this type to PackageMergeDialogData, which both copy methods and
	/// PackageMergeLinkDialogModel rely on.
	/// </summary>
	[ViewModelAttribute(typeof(PackageMergeDialogData))]
	public 
	class PackageMergeDialogModel : ValidatingViewModel
	{
		private string _name = null;
		private string _note = null;
		private ElementViewModel _element = null;
		
		public string Name 
		{
			get
			{
				return _name;
			}
			set
			{
				if(_name != value)
				{
					string _old = _name;
					_name = value;
					
					Validate();
					
					FirePropertyChanged("Name");
				}
			}
		}
		
		public string Note 
		{
			get
			{
				return _note;
			}
			set
			{
				if(_note != value)
				{
					string _old = _note;
					_note = value;
					
					Validate();
					
					FirePropertyChanged("Note");
				}
			}
		}
		
		public ElementViewModel Element 
		{
			get
			{
				return _element;
			}
			// A new element that is not null is made a child of this dialog before Validate and
			// the change event run.
			set
			{
				if(_element != value)
				{
					_element = value;
					if(_element != null)
					{
						_element.SetParentViewModel(this);
					}
					
					Validate();
					
					FirePropertyChanged("Element");
				}
			}
		}
		
		/// <summary>
		/// Each of the five checks records a null error for its property, which clears that
		/// property's error. IsReadOnly is checked here although its own setter does not trigger
		/// validation.
		/// </summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateNote();
			ValidateElement();
			ValidateTabPositionSettings();
			ValidateIsReadOnly();
		}
		
		private void ValidateName()
		{
				string validationError = null; 
			
				SetValidationError("Name", validationError);
		}
		
		private void ValidateNote()
		{
				string validationError = null; 
			
				SetValidationError("Note", validationError);
		}
		
		private void ValidateElement()
		{
				string validationError = null; 
			
				SetValidationError("Element", validationError);
		}
		
		/// <summary>
		/// Adds the element after the base children, using whatever the field currently holds.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.Add(_element);
			return result;
		}
		
		/// <summary>
		/// "Element" goes directly into the field, with no validation and no event. Other names
		/// fall through to the base class, and every child is reparented to this dialog afterwards.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch(propertyName)
			{
				case "Element":
					_element = (ElementViewModel)childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			
			childViewModel.SetParentViewModel(this);
		}
		
		/// <summary>
		/// Copies in the order Name, Note, TabPositionSettings, Element, and each value that
		/// changes triggers full validation. The element is obtained from the factory with this
		/// dialog as owner, or set to null when the data has none. IsReadOnly is left untouched.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			PackageMergeDialogData data = (PackageMergeDialogData)viewData;
			Name = data.Name;
			Note = data.Note;
			TabPositionSettings = data.TabPositionSettings;
			Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
		}
		
		/// <summary>
		/// The element is turned back into an ElementViewData through GetViewData, or written as
		/// null when there is no element. IsReadOnly is not part of the data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			PackageMergeDialogData data = (PackageMergeDialogData)viewData;
			data.Name = Name;
			data.Note = Note;
			data.Element = Element != null ? Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>() : null;
			data.TabPositionSettings = TabPositionSettings;
		}
		
		/// <summary>
		/// Yields this dialog's EntityId when it is set, and nothing otherwise.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
			{
				yield return EntityId;
			}
		}
		
		public PackageMergeDialogModel()
		{
		}
		
		private string _tabPositionSettings;
		
		public string TabPositionSettings 
		{
			get
			{
				return _tabPositionSettings;
			}
			set
			{
				if(_tabPositionSettings != value)
				{
					string _old = _tabPositionSettings;
					_tabPositionSettings = value;
					
					Validate();

					FirePropertyChanged("TabPositionSettings");
				}
			}
		}
		
		private void ValidateTabPositionSettings()
		{
				string validationError = null; 
			
				SetValidationError("TabPositionSettings", validationError);
		}
		
		private bool _isReadOnly;
		
		/// <summary>
		/// Not copied in either direction and not validated on change; setting it only raises
		/// PropertyChanged.
		/// </summary>
		public bool IsReadOnly 
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				if(_isReadOnly != value)
				{
					_isReadOnly = value;
					
					FirePropertyChanged("IsReadOnly");
				}
			}
		}
		
		private void ValidateIsReadOnly()
		{
				string validationError = null; 
			
				SetValidationError("IsReadOnly", validationError);
		}
	}
}
