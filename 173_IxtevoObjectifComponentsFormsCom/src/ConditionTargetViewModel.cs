using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	/// <summary>
	/// The ConditionTargetViewModel is of type ValidatingViewModel
	/// </summary>
	[ViewModel(typeof(ConditionTargetViewData))]
	public class ConditionTargetViewModel : ValidatingViewModel
	{
		#region Fields

		private readonly ViewModelCollection<ConditionViewModel> _conditions = new ViewModelCollection<ConditionViewModel>();
		private string _name;
		private object _defaultValue;

		#endregion

		#region Customizable Properties

		/// <summary>
		/// Gets and sets the Name property
		/// </summary>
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
					string oldValue = _name;
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Returns the item from parameter Conditions
		/// </summary>
		/// <param name="localInitialization">Indicates whether to use local initialization</param>
		/// <returns>The created item</returns>
		public ConditionViewModel CreateItemInConditions(bool localInitialization)
		{
			ConditionViewModel newItem;
			if (localInitialization)
			{
				newItem = new ConditionViewModel();
				// The local path uses this target's own EntityId for the new condition. The other
				// path leaves the initialization to ViewModelService.
				newItem.InitNew(this.EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<ConditionViewModel>(this);
			}
			// The overload that takes this target as its first argument is used here; AddChild and
			// AddCondition use the single-argument Add.
			this._conditions.Add(this, newItem);
			return newItem;
		}

		/// <summary>
		/// Remove the item from parameter Conditions
		/// </summary>
		/// <param name="item">The item to be removed.</param>
		public void RemoveItemFromConditions(ConditionViewModel item)
		{
			this._conditions.Remove(item);
		}

		/// <summary>
		/// Gets the read-only collection of the Conditions property
		/// </summary>
		public ReadOnlyObservableCollection<ConditionViewModel> Conditions { get; private set; }

		#endregion

		#region Lifetime

		/// <summary>
		/// Creation
		/// </summary>
		public ConditionTargetViewModel()
		{
			// Callers only get a read-only view, so every change must go through the methods of
			// this class, and those methods raise the Conditions notification.
			this.Conditions = new ReadOnlyObservableCollection<ConditionViewModel>(this._conditions);
			this._conditions.CollectionChanged += (sender, e) => FirePropertyChanged("Conditions");
			// A change to ValueToSet on any condition is reported as a change of Conditions;
			// changes to the other condition properties are not.
			this._conditions.Observe(this, (sender, e) => FirePropertyChanged("Conditions"), "ValueToSet");
		}
		#endregion

		#region Validation

		/// <summary>
		/// Validates the entire ViewModel
		/// </summary>
		protected override void Validate()
		{
			this.ValidateName();
			this.ValidateConditions();
			this.ValidateDefaultValue();
		}

		/// <summary>
		/// Validates the Name property
		/// </summary>
		private void ValidateName()
		{
			string validationError = null;
			this.SetValidationError("Name", validationError);
		}

		/// <summary>
		/// Validates the Conditions property
		/// </summary>
		private void ValidateConditions()
		{
			string validationError = null;
			this.SetValidationError("Conditions", validationError);
		}
		#endregion

		#region Enumeration

		/// <summary>
		/// Gets all child view models, including the children of own collections.
		/// </summary>
		/// <returns>All child view models.</returns>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			// The conditions are appended after the base children, so walking the tree also
			// reaches every condition.
			children.AddRange(this._conditions.Cast<ViewModel>());
			return children;
		}
		#endregion

		#region Conversion

		/// <summary>
		/// Adds childViewModel as child of this instance.
		/// </summary>
		/// <param name="childViewModel">The child to be added</param>
		/// <param name="propertyName">The parent's collection or property name</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "Conditions":
					this._conditions.Add((ConditionViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// The parent is set after the switch, so a child taken by the default branch also gets
			// this instance as its parent.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copies all stored ViewData items to the ViewModel
		/// </summary>
		/// <param name="viewData">Source ViewData containing the item values</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			ConditionTargetViewData typedViewData = (ConditionTargetViewData)viewData;
			this.Name = typedViewData.Name;
			// DefaultValue goes through its setter, which compares by reference like the other
			// object properties.
			this.DefaultValue = typedViewData.DefaultValue;
			// The conditions are loaded last, after the scalar values, from the stored conditions
			// collection.
			this._conditions.CopyFromViewDataCollection(this, typedViewData.Conditions);
		}

		/// <summary>
		/// Copies all stored ViewModel items to the given ViewData instance.
		/// </summary>
		/// <param name="viewData">ViewData to be updated.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			ConditionTargetViewData typedViewData = (ConditionTargetViewData)viewData;
			typedViewData.Name = this.Name;
			typedViewData.DefaultValue = this.DefaultValue;
			// Each save replaces the conditions collection on the view data instead of updating it
			// in place.
			typedViewData.Conditions = this._conditions.GetViewDataCollection<ConditionViewData>();
		}

		/// <summary>
		/// Gets all EntityIds observed by the ViewModel and all core ViewModels.
		/// </summary>
		/// <returns>All observed EntityIds.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		public void ClearConditions()
		{
			this._conditions.Clear();
		}

		public void AddCondition(ConditionViewModel condition)
		{
			// This adds the condition with the single-argument Add, unlike CreateItemInConditions,
			// which also passes this target.
			this._conditions.Add(condition);
        }
        #endregion
        /// <summary>
        /// Gets and sets the DefaultValue property
        /// </summary>
        public object DefaultValue {
		get
			{
				return _defaultValue;
			}
			set
			{
				
				if (_defaultValue != value)
				{
					object oldValue = _defaultValue;
					_defaultValue = value;
					Validate();
					FirePropertyChanged("DefaultValue");
				}
			}
		}

		/// <summary>
		/// Validates the DefaultValue property
		/// </summary>
		private void ValidateDefaultValue()
		{
			string validationError = null;
			this.SetValidationError("DefaultValue", validationError);
		}
	}
}
