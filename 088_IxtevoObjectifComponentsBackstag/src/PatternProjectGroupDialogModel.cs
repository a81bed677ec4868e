/*
 * Backs an editing dialog for a pattern project group: it loads the name, the placeholder flag and
 * the functional scope assignments from PatternProjectGroupDialogData, keeps them editable and
 * validated, and writes them back. Changing Name or IsPlaceholder reruns Validate, which sets an
 * error entry for each of five properties, and only Name can receive a non-null message. The
 * assignments live in a private ViewModelCollection behind a read-only wrapper, so items are added
 * and removed only through this class. When the data is written back, a placeholder group is saved
 * with an empty assignment list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
	[ViewModel(typeof(PatternProjectGroupDialogData))]
	public class PatternProjectGroupDialogModel : ValidatingViewModel
	{
		private string _name;
		private bool _isReadOnly;
		private bool _isPlaceholder;
		
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				// Validation runs before the notification, so listeners reacting to the Name
				// change already see the updated error state. Assigning the current value does
				// nothing, and skips validation too.
				if(_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		protected override void Validate()
		{
			ValidateName();
			ValidateIsReadOnly();
			ValidateIsPlaceholder();
			ValidateFunctionalScopeAssignments();
			ValidateSelectedFunctionalScope();
		}

		private void ValidateName()
		{
			string name = null;
			// Null and empty both count as missing, but a name of only spaces passes. Otherwise
			// null is passed as the Name entry.
			if(string.IsNullOrEmpty(_name))
			{
				name = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}
			SetValidationError("Name", name);
		}
		
		private readonly ViewModelCollection<PatternProjectGroupDialogFunctionalScopeModel> _functionalScopeAssignments = new ViewModelCollection<PatternProjectGroupDialogFunctionalScopeModel>();
		
		public PatternProjectGroupDialogModel()
		{
			// The wrapper lets callers read and observe the assignments but not change them, so
			// every change goes through CreateItemInFunctionalScopeAssignments,
			// RemoveItemFromFunctionalScopeAssignments, AddChild or CopyFromViewData.
			FunctionalScopeAssignments = new ReadOnlyObservableCollection<PatternProjectGroupDialogFunctionalScopeModel>(_functionalScopeAssignments);
			ObserveChildren(_functionalScopeAssignments);
		}
		
		protected override void CopyFromViewData(ViewData viewData)
		{
			PatternProjectGroupDialogData patternProjectGroupDialogData = (PatternProjectGroupDialogData)viewData;
			Name = patternProjectGroupDialogData.Name;
			IsPlaceholder = patternProjectGroupDialogData.IsPlaceholder;
			_functionalScopeAssignments.CopyFromViewDataCollection(this, patternProjectGroupDialogData.FunctionalScopeAssignments);
			// The Name and IsPlaceholder setters validate only when their values change, and they
			// run before the assignments are copied. This final call makes validation cover the
			// fully loaded state, even when neither value changed.
			Validate();
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			PatternProjectGroupDialogData patternProjectGroupDialogData = (PatternProjectGroupDialogData)viewData;
			patternProjectGroupDialogData.Name = Name;
			patternProjectGroupDialogData.FunctionalScopeAssignments = _functionalScopeAssignments.GetViewDataCollection<PatternProjectGroupDialogFunctionalScopeData>();
			patternProjectGroupDialogData.IsPlaceholder = IsPlaceholder;
			if(IsPlaceholder)
			{
				// This clears the collection that was just assigned to the view data. A
				// placeholder group is therefore written with no assignments, whatever the dialog
				// holds.
				patternProjectGroupDialogData.FunctionalScopeAssignments.Items.Clear();
			}
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields nothing when the model has no id, and otherwise exactly its own id.
			if (EntityId != null) yield return EntityId;
		}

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
			// Always passes null for this entry. The IsPlaceholder, FunctionalScopeAssignments and
			// SelectedFunctionalScope validators do the same.
			string isReadOnly = null;
			SetValidationError("IsReadOnly", isReadOnly);
		}
		
		public bool IsPlaceholder
		{
			get
			{
				return _isPlaceholder;
			}
			set
			{
				if(_isPlaceholder != value)
				{
					_isPlaceholder = value;
					Validate();
					FirePropertyChanged("IsPlaceholder");
				}
			}
		}
		
		private void ValidateIsPlaceholder()
		{
			string isPlaceholder = null;
			SetValidationError("IsPlaceholder", isPlaceholder);
		}
		
		public ReadOnlyObservableCollection<PatternProjectGroupDialogFunctionalScopeModel> FunctionalScopeAssignments { get; private set; }
		public PatternProjectGroupDialogFunctionalScopeModel CreateItemInFunctionalScopeAssignments(bool localInitialization)
		{
			PatternProjectGroupDialogFunctionalScopeModel newItem;
			// With true, the item is built here and given this model's EntityId and this model as
			// parent. With false, ViewModelService creates it. In both cases it is added with this
			// model as owner and returned for the caller to fill in.
			if (localInitialization)
			{
				newItem = new PatternProjectGroupDialogFunctionalScopeModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<PatternProjectGroupDialogFunctionalScopeModel>(this);
			}
			_functionalScopeAssignments.Add(this, newItem);
			return newItem;
		}
		public void RemoveItemFromFunctionalScopeAssignments(PatternProjectGroupDialogFunctionalScopeModel item)
		{
			_functionalScopeAssignments.Remove(item);
		}
		
		private void ValidateFunctionalScopeAssignments()
		{
			string functionalScopeAssignments = null;
			SetValidationError("FunctionalScopeAssignments", functionalScopeAssignments);
		}
		
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			children.AddRange(_functionalScopeAssignments.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The string must match the property name exactly, and a child that is not a
			// PatternProjectGroupDialogFunctionalScopeModel throws on the cast. Other names go to
			// the base class. The parent link is set in both branches.
			if (propertyName == "FunctionalScopeAssignments")
			{
				_functionalScopeAssignments.Add((PatternProjectGroupDialogFunctionalScopeModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		
		private PatternProjectGroupDialogFunctionalScopeModel _selectedFunctionalScope;
		public PatternProjectGroupDialogFunctionalScopeModel SelectedFunctionalScope
		{
			get
			{
				return _selectedFunctionalScope;
			}
			set
			{
				if(_selectedFunctionalScope != value)
				{
					_selectedFunctionalScope = value;
					// Unlike Name and IsPlaceholder, a change of selection does not rerun
					// Validate.
					FirePropertyChanged("SelectedFunctionalScope", false);
				}
			}
		}

		private void ValidateSelectedFunctionalScope()
		{
			string selectedFunctionalScope = null;
			SetValidationError("SelectedFunctionalScope", selectedFunctionalScope);
		}
	}
}
