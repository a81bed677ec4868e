/*
 * Backs a dialog that edits a note, a name and tab position settings, together with two child view
 * models, an ElementViewModel and a DialogSettingsViewModel. CopyFromViewData turns the child view
 * data into models through ViewModelFactory.GetOrCreate, and CopyToViewData turns them back with
 * GetViewData, so the dialog data and the child models round-trip together. Children are adopted
 * either by the property setters, which parent, validate and notify, or by AddChild, which only
 * stores and parents. IsReadOnly is a local flag that neither copy method touches.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.AnalysisCoreComponent.AnalysisCoreConstants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/// <summary>
	/// The dialog model for the UCDerivedReqRshp dialog component.
	/// </summary>
	[ViewModel(typeof(UseCaseDerivedReqRshpDialogData))]
	public class UseCaseDerivedReqRshpDialogModel : ValidatingViewModel
	{
		#region Fields

		private string _note;
		private string _name;
		private string _tabPositionSettings;
		private bool _isReadOnly;

		/// <summary>
		/// Child view models; each non-null child is parented to this dialog when it is assigned
		/// through its setter or through AddChild.
		/// </summary>
		private ElementViewModel _element;
		private DialogSettingsViewModel _dialogSettings;

		#endregion //Fields

		#region Construction

		/// <summary>
		/// Creates a new instance of the UseCaseDerivedReqRshpDialogModel class.
		/// </summary>
		public UseCaseDerivedReqRshpDialogModel()
		{
		}

		#endregion //Construction

		#region Properties

		public string Note
		{
			get
			{
				return _note;
			}
			set
			{
				if (_note != value)
				{
					var oldValue = _note;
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
				if (_name != value)
				{
					var oldValue = _name;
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
			set
			{
				// Reference comparison: assigning the same instance does nothing, and assigning
				// null clears the element without setting any parent link.
				if (_element != value)
				{
					_element = value;
					if (_element != null)
					{
						_element.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Element");
				}
			}
		}

		#endregion //Properties

		#region Validation
		/// <summary>
		/// Validates the current instance.
		/// </summary>
		protected override void Validate()
		{
			// Every setter except IsReadOnly runs this pass. Each of the six validators sets a
			// null error, so no property of this dialog is marked invalid.
			ValidateNote();
			ValidateName();
			ValidateElement();
			ValidateTabPositionSettings();
			ValidateIsReadOnly();
			ValidateDialogSettings();
		}

		private void ValidateNote()
		{
			string validationErrorMessage = null;
			SetValidationError("Note", validationErrorMessage);
		}

		private void ValidateName()
		{
			string validationErrorMessage = null;
			SetValidationError("Name", validationErrorMessage);
		}

		private void ValidateElement()
		{
			string validationErrorMessage = null;
			SetValidationError("Element", validationErrorMessage);
		}
		#endregion //Validation

		#region ViewModel implementation

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_element);
			children.Add(_dialogSettings);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// Assigns the field directly instead of using the setter, so this path neither
			// validates nor raises property changes; the parent link is set after the branch.
			if (propertyName == "Element")
			{
				_element = (ElementViewModel)childViewModel;
			}
			else if (propertyName == "DialogSettings")
			{
				_dialogSettings = (DialogSettingsViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (UseCaseDerivedReqRshpDialogData)viewData;
			Note = data.Note;
			Name = data.Name;
			TabPositionSettings = data.TabPositionSettings;
			// GetOrCreate takes this dialog and the child view data; a null view data gives a null
			// child, and the setter then parents any resulting model.
			Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
			DialogSettings = data.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings) : null;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (UseCaseDerivedReqRshpDialogData)viewData;
			data.Note = Note;
			data.Name = Name;
			// Each child writes back its own view data through GetViewData, so edits made inside
			// Element and DialogSettings travel with the dialog data.
			data.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
			data.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
			data.TabPositionSettings = TabPositionSettings;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		#endregion ViewModel implementation

		public string TabPositionSettings
		{
			get
			{
				return _tabPositionSettings;
			}
			set
			{
				if (_tabPositionSettings != value)
				{
					var oldValue = _tabPositionSettings;
					_tabPositionSettings = value;
					Validate();
					FirePropertyChanged("TabPositionSettings");
				}
			}
		}


		private void ValidateTabPositionSettings()
		{
			string validationErrorMessage = null;
			SetValidationError("TabPositionSettings", validationErrorMessage);
		}

		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				// A plain flag set from outside; it skips Validate and only raises IsReadOnly.
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}


		private void ValidateIsReadOnly()
		{
			string validationErrorMessage = null;
			SetValidationError("IsReadOnly", validationErrorMessage);
		}

		public DialogSettingsViewModel DialogSettings
		{
			get
			{
				return _dialogSettings;
			}
			set
			{
				// Same pattern as Element: reference comparison, parenting only when the new value
				// is not null, then validation and notification.
				if (_dialogSettings != value)
				{
					_dialogSettings = value;
					if (_dialogSettings != null)
					{
						_dialogSettings.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("DialogSettings");
				}
			}
		}


		private void ValidateDialogSettings()
		{
			string validationErrorMessage = null;
			SetValidationError("DialogSettings", validationErrorMessage);
		}
	}
}
