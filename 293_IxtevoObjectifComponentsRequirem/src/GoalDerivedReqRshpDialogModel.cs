/*
 * Dialog model for the editable fields of a goal's derived requirement relationship: note, name,
 * tab position settings, a read-only flag, and child element and dialog settings view models.
 * CopyFromViewData fills it through the setters, so each changed value reruns Validate and then
 * raises its notification, and CopyToViewData writes the values back to a
 * GoalDerivedReqRshpDialogData. The element and dialog settings children are parented to this
 * model, whether they arrive through a setter or through AddChild.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/// <summary>
	/// The dialog model holding the editable fields of a goal's derived requirement relationship; its link dialog wraps it.
	/// </summary>
	[ViewModel(typeof(GoalDerivedReqRshpDialogData))]
	public class GoalDerivedReqRshpDialogModel : ValidatingViewModel
	{
		#region Fields

		/// <summary>
		/// Backing fields; AddChild is the only code here that writes the two child fields without
		/// going through their setters.
		/// </summary>
		private string _note;
		private string _name;
		private string _tabPositionSettings;
		private bool _isReadOnly;

		private ElementViewModel _element;
		private DialogSettingsViewModel _dialogSettings;

		#endregion //Fields

		#region Construction

		public GoalDerivedReqRshpDialogModel()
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
				// Value comparison for strings, so assigning an equal string is a no-op with no
				// validation or notification.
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
				// Reference comparison; a non-null element is parented to this dialog model, and a
				// null one only clears the field before validating and notifying.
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
		/// Runs every field validator each time one validated property changes.
		/// </summary>
		protected override void Validate()
		{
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

		/// <summary>
		/// Adds the element and dialog settings children to the base list so a walk of the tree
		/// reaches both.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_element);
			children.Add(_dialogSettings);
			return children;
		}

		/// <summary>
		/// Known names write the backing field directly, skipping Validate and notifications; other
		/// names go to the base, and every child is parented here afterwards.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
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

		/// <summary>
		/// Scalars go through the setters; nested view data is turned into child view models with
		/// ViewModelFactory.GetOrCreate, and null stays null.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (GoalDerivedReqRshpDialogData)viewData;
			Note = data.Note;
			Name = data.Name;
			TabPositionSettings = data.TabPositionSettings;
			Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
			DialogSettings = data.DialogSettings != null ? ViewModelFactory.GetOrCreate<DialogSettingsViewModel>(this, data.DialogSettings) : null;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (GoalDerivedReqRshpDialogData)viewData;
			data.Note = Note;
			data.Name = Name;
			data.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
			data.DialogSettings = DialogSettings != null ? DialogSettings.GetViewData<DialogSettingsViewData>() : null;
			data.TabPositionSettings = TabPositionSettings;
		}

		/// <summary>
		/// Yields only this model's own id, and nothing when that id is null.
		/// </summary>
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

		/// <summary>
		/// Changes only raise a notification; unlike the other setters here, this one never runs
		/// Validate.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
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

		/// <summary>
		/// Same pattern as Element: reference check, parenting when non-null, Validate, then
		/// notification.
		/// </summary>
		public DialogSettingsViewModel DialogSettings
		{
			get
			{
				return _dialogSettings;
			}
			set
			{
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
