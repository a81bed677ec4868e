/*
 * Backs a package import dialog that holds a note, a name, a tab-position settings string, a
 * read-only flag and a child ElementViewModel, all copied to and from PackageImportDialogData. The
 * setters for note, name, element and tab settings skip equal values, rerun Validate across every
 * property and then raise PropertyChanged. IsReadOnly only raises its event. Element acts as both
 * a property and a child: the setter and AddChild each make this dialog its parent, and
 * GetChildren lists it after the base children.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	/// <summary>
	/// Pairs the model with PackageImportDialogData, which is the type the copy methods cast to.
	/// </summary>
	[ViewModelAttribute(typeof(PackageImportDialogData))]
	
	public class PackageImportDialogModel : ValidatingViewModel
	{
		private string _note = null;
		private string _name = null;
		private ElementViewModel _element = null;
		
		public PackageImportDialogModel()
		{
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
		
		public ElementViewModel Element 
		{
			get
			{
				return _element;
			}
			// When the element is not null, it is reparented before validation and notification,
			// so handlers of the Element event already see this dialog as its parent.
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
		/// Runs five checks, one per property, including IsReadOnly even though that property's
		/// setter does not call Validate. Each check passes a null error, which clears any error
		/// stored for that property.
		/// </summary>
		protected override void Validate()
		{
			ValidateNote();
			ValidateName();
			ValidateElement();
			ValidateTabPositionSettings();
			ValidateIsReadOnly();
		}
		
		private void ValidateNote()
		{
				string validationError = null; 
			
				SetValidationError("Note", validationError);
		}
		
		private void ValidateName()
		{
				string validationError = null; 
			
				SetValidationError("Name", validationError);
		}
		
		private void ValidateElement()
		{
				string validationError = null; 
			
				SetValidationError("Element", validationError);
		}
		
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.Add(_element);
			return result;
		}
		
		/// <summary>
		/// An "Element" child is written straight to the field, so unlike the setter it runs no
		/// validation and raises no event. Any other name is passed to the base class. In every
		/// case the child is reparented here.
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
		/// Copies in the order Name, TabPositionSettings, Note, Element, and each value that
		/// differs reruns full validation. The factory takes this dialog as the owner, and Element
		/// becomes null when the data has none. IsReadOnly is not copied.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			PackageImportDialogData data = (PackageImportDialogData)viewData;
			Name = data.Name;
			TabPositionSettings = data.TabPositionSettings;
			Note = data.Note;
			Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
		}
		
		/// <summary>
		/// Converts the element back into an ElementViewData through GetViewData, or writes null
		/// when there is no element. IsReadOnly is not written.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			PackageImportDialogData data = (PackageImportDialogData)viewData;
			data.Name = Name;
			data.Note = Note;
			data.Element = Element != null ? Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementViewData>() : null;
			data.TabPositionSettings = TabPositionSettings;
		}
		
		/// <summary>
		/// Reports only the dialog's own EntityId, and only when it is set.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
			{
				yield return EntityId;
			}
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
		/// Lives only in this view model, because neither copy method carries it to or from the
		/// view data.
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
