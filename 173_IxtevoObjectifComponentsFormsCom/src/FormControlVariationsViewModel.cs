/*
 * Holds the state of a form control that lists variations: add and remove button visibility, a
 * source type choosing assigned or consumed variations, and a selected relationship. Each setter
 * acts only on a real change: it stores the value, revalidates the whole model and raises a change
 * notification. Copying from view data reads this state and then reconciles bindings so that one
 * binding exists under the current source type's name. Copying back writes the state and drops
 * automatically added bindings for the source type that is not selected, both here and in the
 * target view data.
 */
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using _HOST_ = Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using _BASE_ = Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormControlLabeledViewModel;
using _VIEW_MODEL_DATA_ = Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.FormControlVariationsViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	// generated preliminaries
	[ViewModel(typeof(_VIEW_MODEL_DATA_))]
	[_HOST_.Designer.FormControlAttribute(_HOST_.Designer.UsabilityKind.Enabled, Int64.MaxValue, new string[] { "AssignedVariations", "ConsumedVariations" }, _HOST_.Designer.ToolboxGroupKind.Relationship, null, _HOST_.Designer.FormControlContextAvailabilityKind.Project, FormControlSupportedUsageKind.EditElementProperties)]
	public class FormControlVariationsViewModel : _BASE_
	{
		#region generated members
  	// [[ mutable members
  	// <-- place your mutable members here

		private bool _isAddButtonVisible = true;

		private bool _isRemoveButtonVisible = true;

		// Starts as AssignedVariations; its enum name is the key used for Properties, bindings and
		// property actions below.
		private FormControlVariationsSourceType _sourceType = FormControlVariationsSourceType.AssignedVariations;

		private QueryRelationshipTargetViewModel _selectedRelationship;

  	// mutable members ]]
  	// generated members [.NET] ...
		public bool IsAddButtonVisible
		{
			get
			{
				return _isAddButtonVisible;
			}
			set
			{
				// Assigning the current value does nothing: no validation and no notification.
				if(_isAddButtonVisible != value)
				{
					bool previousValue = _isAddButtonVisible;
					_isAddButtonVisible = value;
					Validate ();
					FirePropertyChanged("IsAddButtonVisible");
				}
			}
		}
		public bool IsRemoveButtonVisible
		{
			get
			{
				return _isRemoveButtonVisible;
			}
			set
			{
				if(_isRemoveButtonVisible != value)
				{
					bool previousValue = _isRemoveButtonVisible;
					_isRemoveButtonVisible = value;
					Validate ();
					FirePropertyChanged("IsRemoveButtonVisible");
				}
			}
		}
		public FormControlVariationsSourceType SourceType
		{
			get
			{
				return _sourceType;
			}
			set
			{
				if(_sourceType != value)
				{
					FormControlVariationsSourceType previousValue = _sourceType;
					_sourceType = value;
					Validate ();
					FirePropertyChanged("SourceType");
				}
			}
		}
					public PropertySourceValueViewModel PropertiesSource
					{
						get
						{
							// Properties is indexed by the enum member name, so SourceType
							// ConsumedVariations reads Properties["ConsumedVariations"].
							return Properties[SourceType.ToString()];
						}
					}
		public QueryRelationshipTargetViewModel SelectedRelationship
		{
			get
			{
				return _selectedRelationship;
			}
			set
			{
				if(_selectedRelationship != value)
				{
					// The dirty-flag override below ignores this property, so selecting a
					// relationship does not mark the model dirty.
					_selectedRelationship = value;
					Validate ();
					FirePropertyChanged("SelectedRelationship");
				}
			}
		}
		// ... [.NET] generated members
		#endregion

		#region generated customizing methods
		/// <summary>
		/// Gets an array of the additional properties which should be ignored when setting
		/// <see cref="ViewModel.IsDirty">IsDirty</see> flag to <see langword="true" />. Default implementation
		/// returns an empty array.
		/// </summary>
		/// <value>An array of the additional properties to ignore.</value>
		protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
		{
			get
			{
				// Appends to the base list instead of replacing it, so properties the base ignores
				// stay ignored.
				return new string[] {"SelectedRelationship"}.Concat(base.AdditionalIgnoredPropertiesForSettingDirtyFlag).ToArray();
			}
		}
		#endregion

		// <-- place your nonpersistent members here
		#region generated validators
		// [[ mutable methods
		// <-- place your mutable methods here

		/// <summary>
		///	Validates this model.
		/// </summary>
		protected override void Validate ()
		{
			// Runs the base checks first, then one check per property added here.
			base.Validate();
			ValidateIsAddButtonVisible ();
			ValidateIsRemoveButtonVisible ();
			ValidateSourceType ();
			ValidateSelectedRelationship ();
		}

		/// <summary>
		///	Validates <see cref="IsAddButtonVisible">IsAddButtonVisible</see> property.
		/// </summary>
		private void ValidateIsAddButtonVisible ()
		{
			// Default-Implementation	
			string error = null;
			// The error is always null, so this only clears any error recorded for the property.
			SetValidationError ("IsAddButtonVisible", error);
		}

		/// <summary>
		///	Validates <see cref="IsRemoveButtonVisible">IsRemoveButtonVisible</see> property.
		/// </summary>
		private void ValidateIsRemoveButtonVisible ()
		{
			// Default-Implementation	
			string error = null;
			SetValidationError ("IsRemoveButtonVisible", error);
		}

		/// <summary>
		///	Validates <see cref="SourceType">SourceType</see> property.
		/// </summary>
		private void ValidateSourceType ()
		{
			// Default-Implementation	
			string error = null;
			SetValidationError ("SourceType", error);
		}

		/// <summary>
		///	Validates <see cref="SelectedRelationship">SelectedRelationship</see> property.
		/// </summary>
		private void ValidateSelectedRelationship ()
		{
			// Default-Implementation	
			string error = null;
			SetValidationError ("SelectedRelationship", error);
		}
		// mutable methods ]]
		// generated validators ...
		#endregion

		#region generated copy methods
		/// <summary>
		///	Copies from view data. Automatically called at InitFrom().
		/// </summary>
		/// <param name="viewData">The ViewData to copy from.</param>
		protected override void CopyFromViewData (ViewData viewData)
		{
			// The base copy runs first, so Bindings already holds the view data's bindings before
			// the reconciliation below.
			base.CopyFromViewData (viewData);
			_VIEW_MODEL_DATA_ sourceViewData = (_VIEW_MODEL_DATA_)viewData;
			// [[ mutable CopyFrom
			// <-- place your copy calls from here

			IsAddButtonVisible = sourceViewData.IsAddButtonVisible;

			IsRemoveButtonVisible = sourceViewData.IsRemoveButtonVisible;

			// SourceType must be set before the binding steps, because they match binding names
			// against its name.
			SourceType = sourceViewData.SourceType;

			// With null, stale automatically added bindings are removed from this model only, not
			// from any view data.
			ClearAlwaysRequestedProperties(null);
			// A binding is added only if none yet carries the current source type's name, so
			// reloading does not duplicate it.
			if (Bindings.All(binding => binding.Name != SourceType.ToString()))
			{
				BindingViewModel requestedBinding = AlwaysRequestedProperties.FirstOrDefault(binding => binding.Name == SourceType.ToString());
				if (requestedBinding != null)
				{
					// A binding still in the Added state is initialised with this model before it
					// is added.
					if (requestedBinding.ViewModelState == ViewModelState.Added)
						requestedBinding.InitNew(null, this);
					// The key is the prefix plus a random number from 100000000 to 999999998,
					// because the upper bound of Next is exclusive. ClearAlwaysRequestedProperties
					// finds these bindings by that prefix.
					requestedBinding.Key = $"AlwaysRequestedProperty_{AlwaysRequestedPropertyRandomizer.Next(100000000, 999999999)}";
					AddBinding(requestedBinding);
				}
			}
			
			// This takes the first binding named after either source type, even one that differs
			// from the current SourceType.
			BindingViewModel bindingUpdated = Bindings.FirstOrDefault(binding => Enum.GetNames(typeof(FormControlVariationsSourceType)).Contains(binding.Name));
			if (bindingUpdated != null)
			{
				bindingUpdated.RelationshipPropertyKind = RelationshipPropertyKind.FromLinkTable;
			}

			// mutable CopyFrom ]]
			// [.NET] generated data...
		}

		/// <summary>
		///	Copies to view data. Automatically called at ToViewData().
		/// </summary>
		/// <param name="viewData">The ViewData to copy into.</param>
		protected override void CopyToViewData (ViewData viewData)
		{
			base.CopyToViewData (viewData);
			_VIEW_MODEL_DATA_ targetViewData = (_VIEW_MODEL_DATA_)viewData;
			// [[ mutable CopyTo
			// <-- place your copy calls from here

			targetViewData.IsAddButtonVisible = IsAddButtonVisible;

			targetViewData.IsRemoveButtonVisible = IsRemoveButtonVisible;

			targetViewData.SourceType = SourceType;

			// Passing the target also removes the mismatching bindings from its Bindings items, so
			// they are not written back.
			ClearAlwaysRequestedProperties(targetViewData);

			// mutable CopyTo ]]
			// [.NET] generated data...
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds ()
		{
			// Yields this model's own id before the ids the base observes.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			// [.NET] generated entities...
			foreach (var id in base.GetObservedEntityIds())
			{
				yield return id;
			}
		}

		// generated copy methods ...
		#endregion

		#region overrides
		public override IEnumerable<BindingViewModel> AlwaysRequestedProperties
		{
			get
			{
				// Builds a new list on each read, holding one binding named after the current
				// source type.
				return new List<BindingViewModel> {
					new BindingViewModel
					{
						Name = SourceType.ToString(),
						ContextIsSource = true,
						RelationshipPropertyKind = RelationshipPropertyKind.FromLinkTable
					}
				};
			}
		}

		public override IEnumerable<string> BindingsForValueIsEmptyOrDefaultCheck
		{
			get
			{
				// Only the binding for the current source type is checked for an empty or default
				// value.
				return new List<string> { SourceType.ToString() };
			}
		}

		public override List<string> FrequentlyUsedCollectionProperties
		{
			get
			{
				return new List<string> { "Labels.Left", "Labels.Top" };
			}
		}

		public override string DefaultPropertyFromCollectionProperties
		{
			get
			{
				return "Labels.Top";
			}
		}

		public override LabelLocationKind? GetInitialVisibleLabel => LabelLocationKind.None;

		public override void FireBindablePropertiesChanged()
		{
			base.FireBindablePropertiesChanged();
			// PropertiesSource has no setter and depends on SourceType, so it is re-announced here
			// along with the bindable properties.
			FirePropertyChanged(nameof(PropertiesSource));
		}

		public override StretchingKind PreferedStretching
		{
			get
			{
				return StretchingKind.Both;
			}
		}

		public override IDictionary<string, Action> SelectedPropertyActions
		{
			get
			{
				// Keyed by enum member name; each action assigns SourceType through its setter,
				// which validates and notifies.
				return new Dictionary<string, Action>()
				{
					{FormControlVariationsSourceType.AssignedVariations.ToString(), () => SourceType = FormControlVariationsSourceType.AssignedVariations},
					{FormControlVariationsSourceType.ConsumedVariations.ToString(), () => SourceType = FormControlVariationsSourceType.ConsumedVariations},
				};
			}
		}

		private void ClearAlwaysRequestedProperties(FormControlVariationsViewData formControlVariationsViewData)
		{
			// Iterates a copy, so removing bindings inside the loop does not disturb the
			// enumeration.
			foreach (var binding in Bindings.ToList())
			{
				// Both conditions must hold. Bindings without the automatic key prefix, or with
				// other names, are kept.
				if (binding.Key.StartsWith("AlwaysRequestedProperty") && Enum.GetNames(typeof(FormControlVariationsSourceType)).Contains(binding.Name))
				{
					// Example: with SourceType AssignedVariations, an automatic ConsumedVariations
					// binding is removed and the AssignedVariations one is kept.
					if (binding.Name != SourceType.ToString())
					{
						RemoveItemFromBindings(binding);
						if (formControlVariationsViewData != null)
						{
							// The view data binding is matched on both key and name, so a
							// same-named binding with another key stays.
							BindingViewData bindingToRemove = formControlVariationsViewData.Bindings.Items.FirstOrDefault(bind => bind.Key == binding.Key && bind.Name == binding.Name);
							if (bindingToRemove != null)
								formControlVariationsViewData.Bindings.Items.Remove(bindingToRemove);
						}
					}
				}
			}
		}
		#endregion
	}
}
