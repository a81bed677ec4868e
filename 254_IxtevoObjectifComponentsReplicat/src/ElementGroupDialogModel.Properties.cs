/*
 * Partial members of the element-group dialog view model: property setters that store a value and
 * notify only when it differs, per-property validators that each clear their own error, and the
 * backing collections for group items, criteria and extra children. The string setters call the
 * class-wide Validate before notifying, so a bound view sees refreshed errors for every property
 * in the same change. IsReadOnly and SelectedGroupItem skip validation. Callers only see read-only
 * wrappers over the collections, so criteria are created through CreateItemInElementGroupCriteria
 * and removed through RemoveItemFromElementGroupCriteria.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* property IsReadOnly */

	public partial class ElementGroupDialogModel
	{
		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			set
			{
				// Equality guard: assigning the current value does nothing, so no notification
				// fires for a repeated assignment.
				if (_isReadOnly != value)
				{
					_isReadOnly = value;						
					FirePropertyChanged("IsReadOnly");
				}
			}
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* ReadWrite2 part for class ElementGroupDialogModel */

	partial class ElementGroupDialogModel
	{
		private void ValidateIsReadOnly()
		{
			string errorText = null;

			// A null error text clears any error previously recorded under "IsReadOnly"; no rule
			// here ever sets one.
			SetValidationError("IsReadOnly", errorText);
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* property SelectedGroupItem */

	public partial class ElementGroupDialogModel
	{
		public ElementGroupItemViewModel SelectedGroupItem
		{
			get { return _selectedGroupItem; }
			set
			{
				if (_selectedGroupItem != value)
				{
					_selectedGroupItem = value;						
					// Raised with an extra false argument, unlike the other properties here; the
					// setter also does not call Validate, so changing the selection never
					// refreshes validation errors.
					FirePropertyChanged("SelectedGroupItem", false);
				}
			}
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{

	/* ReadWrite2 part for class ElementGroupDialogModel */

	partial class ElementGroupDialogModel
	{
		private void ValidateSelectedGroupItem()
		{
			string errorText = null;

			SetValidationError("SelectedGroupItem", errorText);
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* property TabPositionSettings */

	public partial class ElementGroupDialogModel
	{
		public string TabPositionSettings
		{
			get { return _tabPositionSettings; }
			set
			{
				if (_tabPositionSettings != value)
				{
					string oldValue = _tabPositionSettings;

					_tabPositionSettings = value;
					// Validate runs every validator of the class, not only
					// ValidateTabPositionSettings, so setting this property also re-checks Name.
					// It runs before the notification, so listeners see errors that are already
					// updated.
					Validate();					
					FirePropertyChanged("TabPositionSettings");
				}
			}
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{

	/* ReadWrite2 part for class ElementGroupDialogModel */

	partial class ElementGroupDialogModel
	{
		private void ValidateTabPositionSettings()
		{
			string errorText = null;

			SetValidationError("TabPositionSettings", errorText);
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /* collection GroupItems */

	public partial class ElementGroupDialogModel
	{
	 	/// <summary>
	 	/// Backing store for GroupItems; being readonly, it stays the same instance that the
	 	/// constructor wraps for the public view.
	 	/// </summary>
	 	private readonly ViewModelCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupItemViewModel> _groupItems = new ViewModelCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupItemViewModel>(); 

		private void ValidateGroupItems()
		{
			string errorText = null;

			SetValidationError("GroupItems", errorText);
		}
		public void RemoveItemFromGroupItems(Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupItemViewModel item)
		{
			// Removal goes through the private collection because callers cannot change the public
			// GroupItems wrapper.
			_groupItems.Remove(item);
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* collection ElementGroupCriteria */

	public partial class ElementGroupDialogModel
	{
	 	private readonly ViewModelCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupCriterionViewModel> _elementGroupCriteria = new ViewModelCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupCriterionViewModel>(); 

		public string Constraint
		{
			get { return _constraint; }
			set
			{
				if (_constraint != value)
				{
					string oldValue = _constraint;

					_constraint = value;
					// Same order as the other string setters: store the value, revalidate the
					// whole model, then notify.
					Validate();					
					FirePropertyChanged("Constraint");
				}
			}
		}
		private void ValidateConstraint()
		{
			string errorText = null;

			SetValidationError("Constraint", errorText);
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{

	/* ReadWrite2 part for class ElementGroupDialogModel */

	partial class ElementGroupDialogModel
	{
		public ReadOnlyObservableCollection<Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupCriterionViewModel> ElementGroupCriteria { get; private set; }

		public Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupCriterionViewModel CreateItemInElementGroupCriteria(bool localInitialization)
		{
			Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupCriterionViewModel newItem;
			// When true, the item is built here and initialised with this model's EntityId and
			// this model as parent. When false, ViewModelService creates it for this model.
			if (localInitialization)
			{
				newItem = new Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupCriterionViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<ElementGroupCriterionViewModel>(this);
			}

			// Both paths add the item through the two-argument Add with this model as owner and
			// return it for the caller to fill in.
			_elementGroupCriteria.Add(this, newItem);
			return newItem;
		}

		public void RemoveItemFromElementGroupCriteria(Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.ElementGroupCriterionViewModel item)
		{
			_elementGroupCriteria.Remove(item);
		}
		private void ValidateElementGroupCriteria()
		{
			string errorText = null;

			SetValidationError("ElementGroupCriteria", errorText);
		}
	}
}
namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /* collection AdditionalChildren */

	public partial class ElementGroupDialogModel
	{
		/// <summary>
		/// The AdditionalChildren wrapper shows this collection only while the field still holds
		/// the instance the constructor wrapped.
		/// </summary>
		private ViewModelCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel> _additionalChildren = new ViewModelCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel>();

		public ReadOnlyObservableCollection<Ixtevo.RiaFramework.RiaViewModel.ViewModel> AdditionalChildren { get; private set; }

		private void ValidateAdditionalChildren()
		{
			string errorText = null;

			SetValidationError("AdditionalChildren", errorText);
		}
	}
}
