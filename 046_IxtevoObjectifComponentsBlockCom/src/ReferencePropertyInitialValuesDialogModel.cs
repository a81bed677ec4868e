/*
 * Keeps a dialog's list of initial-value property child view models in step with a
 * ReferencePropertyInitialValuesDialogData. CopyFromViewData fills the private collection from the
 * data, and CopyToViewData writes the children back as view data. InitialValueProperties exposes
 * that same collection read-only, so the UI sees every add and remove. Children arrive through
 * CreateItemInInitialValueProperties or through AddChild during loading. Validate runs three
 * validators, and each one clears its error with a null message. IsReadOnly and
 * ProcessResultAction live only on this object and are never written to the view data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	/// <summary>
	/// Implements the view-model ReferencePropertyInitialValuesDialogModel
	/// Initial values dialog model for reference properties
	/// </summary>
	[ViewModel(typeof(ReferencePropertyInitialValuesDialogData))]
	public class ReferencePropertyInitialValuesDialogModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel, Ixtevo.RiaFramework.RiaViewModel.IDialogModel
	{
		/// <summary>
		/// Defines the Entities ViewModelCollection.
		/// </summary>
		private readonly ViewModelCollection<InitialValuesDialogInitialValuePropertyViewModel> _initialValueProperties = new ViewModelCollection<InitialValuesDialogInitialValuePropertyViewModel>();

		/// <summary>
		/// Callback that takes a view model. This class never invokes it and never copies it to or
		/// from view data, so callers must set and use it themselves.
		/// </summary>
		public Action<ViewModel> ProcessResultAction { get; set; }

		/// <summary>
		/// Defines the Entities ReadOnlyCollection.
		/// </summary>
		public ReadOnlyObservableCollection<InitialValuesDialogInitialValuePropertyViewModel> InitialValueProperties { get; private set; }

		/// <summary>
		/// This method creates a new element of type InitialValuesDialogInitialValuePropertyViewModel.
		/// </summary>
		public InitialValuesDialogInitialValuePropertyViewModel CreateItemInInitialValueProperties(bool localInitialization)
		{
			InitialValuesDialogInitialValuePropertyViewModel newChild;
			// When true, the child is built here and initialized from this dialog's EntityId. When
			// false, ViewModelService creates it with the InitialValuePropertiesDefinition kind.
			if (localInitialization)
			{
				newChild = new InitialValuesDialogInitialValuePropertyViewModel();
				newChild.InitNew(this.EntityId, this); // Initialization is based on the EntityId of the parent ViewModel
			}
			else
			{
				newChild = ViewModelService.InitViewModel<InitialValuesDialogInitialValuePropertyViewModel>(this, InitialValuesDialogInitialValuePropertyDefinitionKind.InitialValuePropertiesDefinition, null);
			}

			// Adding with this dialog as owner puts the new child into the list that
			// InitialValueProperties wraps.
			_initialValueProperties.Add(this, newChild);
			return newChild;
		}

		/// <summary>
		/// Removes a child from a collection.
		/// </summary>
		public void RemoveItemFromInitialValueProperties(InitialValuesDialogInitialValuePropertyViewModel item)
		{
			_initialValueProperties.Remove(item);
		}

		public ReferencePropertyInitialValuesDialogModel()
		{
			// The wrapper is a live view over _initialValueProperties, so it never needs
			// rebuilding, and ObserveChildren hooks that same collection.
			InitialValueProperties = new ReadOnlyObservableCollection<InitialValuesDialogInitialValuePropertyViewModel>(_initialValueProperties);
			ObserveChildren(_initialValueProperties);
		}


		protected override void Validate()
		{
			ValidateInitialValueProperties();
			ValidateIsReadOnly();
			ValidateProcessResultAction();
		}







		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();

			// Base children come first, then each initial value property in collection order.
			children.AddRange(_initialValueProperties.Cast<ViewModel>());

			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{


			// Only the "InitialValueProperties" name is handled here and every other name falls
			// through to the base class. In both cases the child's parent is then set to this
			// dialog.
			if (propertyName == "InitialValueProperties")
			{
				_initialValueProperties.Add((InitialValuesDialogInitialValuePropertyViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			ReferencePropertyInitialValuesDialogData _viewData = (ReferencePropertyInitialValuesDialogData)viewData;

			// Only the child list is read from the data, and nothing else is copied from it.
			_initialValueProperties.CopyFromViewDataCollection(this, _viewData.InitialValueProperties);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			ReferencePropertyInitialValuesDialogData _viewData = (ReferencePropertyInitialValuesDialogData)viewData;

			// Replaces the data's list with freshly built view data, one entry per child.
			_viewData.InitialValueProperties = _initialValueProperties.GetViewDataCollection<InitialValuesDialogInitialValuePropertyViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
			{
				yield return this.EntityId;
			}
		}
		#region Properties ValidateOperations


		/// <summary>
		/// Validate the InitialValueProperties attribute.
		/// </summary>
		private void ValidateInitialValueProperties()
		{
			string message = null;
			// A null message clears any recorded error for the property, and the other validators
			// follow the same pattern.
			SetValidationError("InitialValueProperties", message);
		}
		#endregion

		#region IsReadOnly Property

		private bool _isReadOnly;
		/// <summary>
		/// Validate the IsReadOnly attribute.
		/// </summary>
		private void ValidateIsReadOnly()
		{
			string message = null;
			SetValidationError("IsReadOnly", message);
		}

		/// <summary>
		/// Get or set the value of the corresponding Model attribute.
		/// </summary>

		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				// Assigning the current value again fires no PropertyChanged, and unlike the
				// collection, the flag never reaches CopyToViewData.
				if (_isReadOnly != value)
				{
					// Do not back-propagate to the model!!!;
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}

		#endregion

		#region ProcessResultAction Property

		/// <summary>
		/// Validate the ProcessResultAction attribute.
		/// </summary>
		private void ValidateProcessResultAction()
		{
			string message = null;
			SetValidationError("ProcessResultAction", message);
		}

		#endregion

	}
}
