/*
 * Holds the settings of a target and stereotype selection as bindable properties, loaded from and
 * written back to SelectTargetAndStereoTypeSettingViewData. Each public setter ignores an
 * unchanged value, otherwise stores it, runs Validate and then raises its change notification. As
 * a result, CopyFromViewData triggers a full validation pass for every field that differs.
 * Validate walks the per-property validation methods, each of which passes a null error text for
 * its own property name.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(SelectTargetAndStereoTypeSettingViewData))]
	public class SelectTargetAndStereoTypeSettingViewModel : ValidatingViewModel
	{
		private string _name;
		private string _contextStereoTypeName;
		private bool _isStereoTypeSelectable;
		private bool _isReferenceTargetSelectable;
		private bool _isMultiProjectTargetSelectable;
		private bool _isIgnoreRequirementDoublesSelectable;
		private bool _useTargetForSelection = false;
		/// <summary>
		/// No list is created here, so it stays null until one is assigned.
		/// </summary>
		private List<string> _targetAcceptedStereoTypeHierarchies;
		private bool _isNotOpenDialog;

		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;
					// Validate runs before the notification, so listeners see validation state
					// already updated for the new value.
					Validate();
					FirePropertyChanged(nameof(Name));
				}
			}
		}

		public string ContextStereoTypeName
		{
			get { return _contextStereoTypeName; }
			set
			{
				if (_contextStereoTypeName != value)
				{
					var oldValue = _contextStereoTypeName;
					_contextStereoTypeName = value;
					Validate();
					FirePropertyChanged(nameof(ContextStereoTypeName));
				}
			}
		}

		protected override void Validate()
		{
			// Every validation step runs unconditionally, so a change to any single property
			// revalidates all of them.
			ValidateName();
			ValidateContextStereoTypeName();
			ValidateIsStereoTypeSelectable();
			ValidateIsReferenceTargetSelectable();
            ValidateIsMultiProjectTargetSelectable();
			ValidateIsIgnoreRequirementDoublesSelectable();
			ValidateUseTargetForSelection();
			ValidateTargetAcceptedStereoTypeHierarchies();
			ValidateIsNotOpenDialog();
		}

		private void ValidateName()
		{
			string result = null;
			// Property names are string literals here rather than nameof, so renaming a property
			// means updating these strings by hand.
			SetValidationError("Name", result);
		}		
		
		private void ValidateContextStereoTypeName()
		{
			string result = null;
			SetValidationError("ContextStereoTypeName", result);
		}

		#region Copy ViewData into Model
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException for any other ViewData type.
			var data = (SelectTargetAndStereoTypeSettingViewData)viewData;
			// Every assignment goes through a setter, so loading runs Validate and raises a
			// notification once for each field that changed.
			Name = data.Name;
			ContextStereoTypeName = data.ContextStereoTypeName;
			IsStereoTypeSelectable = data.IsStereoTypeSelectable;
			IsReferenceTargetSelectable = data.IsReferenceTargetSelectable;
            IsMultiProjectTargetSelectable = data.IsMultiProjectTargetSelectable;
			IsIgnoreRequirementDoublesSelectable = data.IsIgnoreRequirementDoublesSelectable;
			UseTargetForSelection = data.UseTargetForSelection;
			TargetAcceptedStereoTypeHierarchies = data.TargetAcceptedStereoTypeHierarchies;
			IsNotOpenDialog = data.IsNotOpenDialog;
		}
		#endregion

		#region Copy ViewData from Model

		/// <summary>
		/// Copy current data into view data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (SelectTargetAndStereoTypeSettingViewData)viewData;
			// Fields are written back in the same order they are loaded.
			data.Name = Name;
			data.ContextStereoTypeName = ContextStereoTypeName;
			data.IsStereoTypeSelectable = IsStereoTypeSelectable;
			data.IsReferenceTargetSelectable = IsReferenceTargetSelectable;
            data.IsMultiProjectTargetSelectable = IsMultiProjectTargetSelectable;
			data.IsIgnoreRequirementDoublesSelectable = IsIgnoreRequirementDoublesSelectable;
			data.UseTargetForSelection = UseTargetForSelection;
			data.TargetAcceptedStereoTypeHierarchies = TargetAcceptedStereoTypeHierarchies;
			data.IsNotOpenDialog = IsNotOpenDialog;
		}
		#endregion

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only the model's own EntityId is reported; none of the settings hold ids.
			if (EntityId != null)
			{
				yield return EntityId;
			}		
		}

		public bool IsStereoTypeSelectable
		{
			get { return _isStereoTypeSelectable; }
			set
			{
				if (_isStereoTypeSelectable != value)
				{
					var oldValue = _isStereoTypeSelectable;
					_isStereoTypeSelectable = value;
					Validate();
					FirePropertyChanged(nameof(IsStereoTypeSelectable));
				}
			}
		}

		public bool IsReferenceTargetSelectable
		{
			get { return _isReferenceTargetSelectable; }
			set
			{
				if (_isReferenceTargetSelectable != value)
				{
					var oldValue = _isReferenceTargetSelectable;
					_isReferenceTargetSelectable = value;
					Validate();
					FirePropertyChanged(nameof(IsReferenceTargetSelectable));
				}
			}
		}
		
		public bool IsMultiProjectTargetSelectable
		{
			get => _isMultiProjectTargetSelectable;
			set
			{
				if (_isMultiProjectTargetSelectable != value)
				{
					var oldValue = _isMultiProjectTargetSelectable;
					_isMultiProjectTargetSelectable = value;
					Validate();
					FirePropertyChanged(nameof(IsMultiProjectTargetSelectable));
				}
			}
		}

		private void ValidateIsMultiProjectTargetSelectable()
		{
			string result = null;
			SetValidationError("IsMultiProjectTargetSelectable", result);
		}

		private void ValidateIsStereoTypeSelectable()
		{
			string result = null;
			SetValidationError("IsStereoTypeSelectable", result);
		}

		private void ValidateIsReferenceTargetSelectable()
		{
			string result = null;
			SetValidationError("IsReferenceTargetSelectable", result);
		}

		public bool IsIgnoreRequirementDoublesSelectable
		{
			get { return _isIgnoreRequirementDoublesSelectable; }
			set
			{
				if (_isIgnoreRequirementDoublesSelectable != value)
				{
					var oldValue = _isIgnoreRequirementDoublesSelectable;
					_isIgnoreRequirementDoublesSelectable = value;
					Validate();
					FirePropertyChanged(nameof(IsIgnoreRequirementDoublesSelectable));
				}
			}
		}		
		
		private void ValidateIsCheckboxIgnoreRequirementDoublesSelectable()
		{
			string result = null;
			SetValidationError("IsCheckboxIgnoreRequirementDoublesSelectable", result);
		}

		private void ValidateIsIgnoreRequirementDoublesSelectable()
		{
			string result = null;
			SetValidationError("IsIgnoreRequirementDoublesSelectable", result);
		}

		public bool UseTargetForSelection
		{
			get { return _useTargetForSelection; }
			set
			{
				if (_useTargetForSelection != value)
				{
					var oldValue = _useTargetForSelection;
					_useTargetForSelection = value;
					Validate();
					FirePropertyChanged(nameof(UseTargetForSelection));
				}
			}
		}

		public List<string> TargetAcceptedStereoTypeHierarchies
		{
			get { return _targetAcceptedStereoTypeHierarchies; }
			set
			{
				// Lists are compared by reference: a different list with the same contents still
				// counts as a change, while edits inside the same list raise nothing.
				if (_targetAcceptedStereoTypeHierarchies != value)
				{
					var oldValue = _targetAcceptedStereoTypeHierarchies;
					_targetAcceptedStereoTypeHierarchies = value;
					Validate();
					FirePropertyChanged(nameof(TargetAcceptedStereoTypeHierarchies));
				}
			}
		}

		private void ValidateUseTargetForSelection()
		{
			string result = null;
			SetValidationError("UseTargetForSelection", result);
		}

		private void ValidateTargetAcceptedStereoTypeHierarchies()
		{
			string result = null;
			SetValidationError("TargetAcceptedStereoTypeHierarchies", result);
		}

		public bool IsNotOpenDialog
		{
			get { return _isNotOpenDialog; }
			set
			{
				if (_isNotOpenDialog != value)
				{
					var oldValue = _isNotOpenDialog;
					_isNotOpenDialog = value;
					// Like the other setters, validation comes before the notification.
					Validate();
					FirePropertyChanged(nameof(IsNotOpenDialog));
				}
			}
		}

		private void ValidateIsNotOpenDialog()
		{
			string result = null;
			SetValidationError("IsNotOpenDialog", result);
		}
	}
}
