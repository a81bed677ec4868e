/*
 * Edits an enum property type: a list of value view models, a build-in flag, sort criteria and a
 * selected value. The list is exposed read-only as Values and within SubElements. Loading drops
 * empty-named values and appends one blank at the next position, and saving strips empty-named
 * values from the view data. Each value's Name setter calls back ExtendEnumValueCollection, which
 * keeps one blank entry.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(EnumPropertyTypeViewData))]
	public class EnumPropertyTypeViewModel : ValidatingViewModel
	{
		/// <summary>
		/// The writable list of values; Values is a read-only view over it.
		/// </summary>
		private readonly ViewModelCollection<EnumPropertyTypeValueViewModel> _values = new ViewModelCollection<EnumPropertyTypeValueViewModel>();
		private ObservableCompositeList _subElements;
		public ReadOnlyObservableCollection<EnumPropertyTypeValueViewModel> Values { get; private set; }
		private bool _isBuildIn;
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
		private EnumPropertyTypeValueViewModel _selectedValue;

		#region Init

		public EnumPropertyTypeViewModel()
		{
			// Values must exist before InitSubElements, which adds it to the composite list.
			Values = new ReadOnlyObservableCollection<EnumPropertyTypeValueViewModel>(_values);
			InitSubElements();
			// "Values" fires when a value is added or removed, and when any value's Position or
			// Name changes.
			_values.CollectionChanged += (s, e) => FirePropertyChanged("Values");
			_values.Observe(this, () => FirePropertyChanged("Values"), "Position", "Name");

			ObserveChildren(_values);
		}
		private void InitSubElements()
		{
			var resultList = new ObservableCompositeList();
			resultList.AddList(Values);
			_subElements = resultList;
		}
		public void ObserveValues(ViewModel viewModelToNotify, Action<object, EventArgs> action, params string[] propertyNamesToObeserve)
		{
			if (_values != null)
			{
				_values.Observe(viewModelToNotify, action, propertyNamesToObeserve);
			}
		}

		#endregion Init

		#region Traverse children

		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.AddRange(_values);
			return result;
		}

		/// <summary>
		/// Only children for the "Values" property go into _values, and the cast throws for any
		/// other type. Every child, wherever it lands, gets this model as its parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Values")
			{
				_values.Add((EnumPropertyTypeValueViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Values are loaded, empty-named ones are dropped and one blank is appended, and only then
		/// is IsDirty reset, so the load itself leaves the model not dirty.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var enumPropertyTypeViewData = (EnumPropertyTypeViewData)viewData;

			IsBuildIn = enumPropertyTypeViewData.IsBuildIn;
			_values.CopyFromViewDataCollection(this, enumPropertyTypeViewData.Values);
			ExtendEnumValueCollection(true);

			IsDirty = false;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		/// <summary>
		/// A local item is created and initialized with this model's EntityId; otherwise
		/// ViewModelService builds it. Either way it is added to _values, passing this model.
		/// </summary>
		public EnumPropertyTypeValueViewModel CreateItemInValues(bool localInitialization)
		{
			EnumPropertyTypeValueViewModel vm;
			if (localInitialization)
			{
				vm = new EnumPropertyTypeValueViewModel();
				vm.InitNew(EntityId, this);
			}
			else
			{
				vm = ViewModelService.InitViewModel<EnumPropertyTypeValueViewModel>(this);
			}
			_values.Add(this, vm);
			return vm;
		}

		public void RemoveItemFromValues(EnumPropertyTypeValueViewModel item)
		{
			_values.Remove(item);
		}

		#endregion Traverse children

		#region Validations

		/// <summary>
		/// Each check passes a null message to SetValidationError, so no rule here produces an
		/// error.
		/// </summary>
		protected override void Validate()
		{
			ValidateValues();
			ValidateIsBuildIn();
			ValidateSubElementsSortCriteria();
			ValidateSelectedValue();
		}

		public void ExtendEnumValueCollection()
		{
			ExtendEnumValueCollection(false);
		}
		/// <summary>
		/// Afterwards exactly one empty-named value exists. With removal, as on load, values A at
		/// 0, B at 1 and a blank at 2 lose the blank, and a new blank goes to position 2. Without
		/// removal, a list with blanks at 2 and 3 keeps the first blank and drops the second. An
		/// empty list gets a blank at position 0.
		/// </summary>
		private void ExtendEnumValueCollection(bool removeEnumValuesWithEmptyName)
		{
			var nullNameValues = new List<EnumPropertyTypeValueViewModel>(_values.Where(v => string.IsNullOrEmpty(v.Name)));
			if (removeEnumValuesWithEmptyName)
			{
				nullNameValues.ForEach(v => _values.Remove(v));
				nullNameValues.Clear();
			}

			// The next position is the highest plus one, not the count: positions 0 and 5 give 6.
			long newPosition = _values.Any() ? _values.Select(v => v.Position).Max() + 1L : 0;
			if (nullNameValues.Count == 0)
			{
				// Only Position is set on the new value, so its Name setter, which would call back
				// here, does not run.
				CreateItemInValues(true).Position = newPosition;
			}
			else
			{
				for (int i = 1; i < nullNameValues.Count; i++)
				{
					_values.Remove(nullNameValues.ElementAt(i));
				}
			}
		}

		/// <summary>
		/// Empty-named values are removed from the saved view data only; the blank entry stays in
		/// _values.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var enumPropertyTypeViewData = (EnumPropertyTypeViewData)viewData;

			enumPropertyTypeViewData.Values = _values.GetViewDataCollection<EnumPropertyTypeValueViewData>();
			RemoveEmptyEnumValuesForSave(enumPropertyTypeViewData);
		}
		private static void RemoveEmptyEnumValuesForSave(EnumPropertyTypeViewData enumPropertyTypeViewData)
		{
			var valuesWithEmptyName = new List<EnumPropertyTypeValueViewData>(enumPropertyTypeViewData.Values.Items.Where(p => string.IsNullOrEmpty(p.Name)));
			foreach (var valueWithEmptyName in valuesWithEmptyName)
			{
				enumPropertyTypeViewData.Values.Items.Remove(valueWithEmptyName);
			}
		}
		private void ValidateValues()
		{
			string message = null;
			SetValidationError("Values", message);
		}

		public bool IsBuildIn
		{
			get { return _isBuildIn; }
			internal set
			{
				if (_isBuildIn != value)
				{
					_isBuildIn = value;
					FirePropertyChanged("IsBuildIn");
				}
			}
		}
		private void ValidateIsBuildIn()
		{
			string message = null;
			SetValidationError("IsBuildIn", message);
		}

		public override bool IsValid
		{
			get
			{
				PropagateDialogValidation();
				return base.IsValid;
			}
		}

		/// <summary>
		/// True only if this model and every value pass; an empty list counts as passing, and
		/// PropagateDialogValidation is not called.
		/// </summary>
		public bool SelfAndChildrenAreValid
		{
			get
			{
				if (!base.IsValid)
				{
					return false;
				}
				if (Values.Any(v => !v.SelfAndChildrenAreValid))
				{
					return false;
				}
				return true;
			}
		}

		#endregion Validations

		#region Misc properties

		public ObservableCompositeList SubElements
		{
			get { return _subElements; }
		}
		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get { return _subElementsSortCriteria; }
			set
			{
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}
		/// <summary>
		/// A reference-equal assignment returns early. The new value gets IsSelected set, and every
		/// other value, matched by InstanceId, has it cleared; assigning null clears all of them.
		/// </summary>
		public EnumPropertyTypeValueViewModel SelectedValue
		{
			get { return _selectedValue; }
			set
			{
				if (ReferenceEquals(_selectedValue, value))
				{
					return;
				}

				_selectedValue = value;
				if (_selectedValue != null)
				{
					_selectedValue.IsSelected = true;
				}
				foreach (var enumPropertyTypeValueViewModel in Values)
				{
					if (_selectedValue == null || _selectedValue.InstanceId != enumPropertyTypeValueViewModel.InstanceId)
					{
						enumPropertyTypeValueViewModel.IsSelected = false;
					}
				}

				FirePropertyChanged("SelectedValue", false);
			}
		}

		private void ValidateSubElementsSortCriteria()
		{
			string message = null;
			SetValidationError("SubElementsSortCriteria", message);
		}

		private void ValidateSelectedValue()
		{
			string message = null;
			SetValidationError("SelectedValue", message);
		}

		#endregion Misc properties
	}
}
