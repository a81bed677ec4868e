using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
	/// <summary>
	/// The 'ValidatingViewModel' of a TestCaseControlFlowDialog.
	/// </summary>
	[ViewModelAttribute(typeof(TestCaseControlFlowDialogData))]
	public class TestCaseControlFlowDialogModel : ValidatingViewModel
	{
		#region Type-dependent methods

		/// <summary>
		/// Validates all properties and references.
		/// </summary>
		protected override void Validate()
		{
			ValidateNote();
			ValidateName();
			ValidateElement();
			// IsReadOnly is validated here even though its own setter never calls Validate.
			ValidateIsReadOnly();
		}

		/// <summary>
		/// Validates the property 'Note'.
		/// </summary>
		private void ValidateNote()
		{
			string newValidationError = null ;
			SetValidationError("Note", newValidationError);
		}

		/// <summary>
		/// Validates the property 'Name'.
		/// </summary>
		private void ValidateName()
		{
			string newValidationError = null ;
			SetValidationError("Name", newValidationError);
		}

		/// <summary>
		/// Validates the property 'Element'.
		/// </summary>
		private void ValidateElement()
		{
			string newValidationError = null ;
			SetValidationError("Element", newValidationError);
		}
		#endregion

		#region Private data members

		/// <summary>
		/// Stores the property 'Note'.
		/// </summary>
		private string _note;
		
		/// <summary>
		/// Stores the property 'Name'.
		/// </summary>
		private string _name;
		
		/// <summary>
		/// Stores the property 'Element'.
		/// </summary>
		private ElementViewModel _element;
		
		/// <summary>
		/// Stores the property 'IsReadOnly'.
		/// </summary>
		private bool _isReadOnly;
		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the property 'Note'.
		/// </summary>
		public string Note
		{
			get
			{
				return _note;
			}
			set
			{
				string oldValue = _note;
				if (_note != value)
				{
					_note = value;
					Validate();
					FirePropertyChanged("Note");
				}
			}
		}

		/// <summary>
		/// Gets or sets the property 'Name'.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				string oldValue = _name;
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Gets or sets the property 'Element'.
		/// </summary>
		public ElementViewModel Element
		{
			get
			{
				return _element;
			}
			set
			{
				ElementViewModel oldValue = _element;
				// Compares by reference, so a different instance with the same data still counts
				// as a change and is re-parented.
				if (oldValue != value)
				{
					_element = value;
					if (_element != null)
					{
						// The new element is attached to this model, but the old one is not
						// detached.
						_element.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("Element");
				}
			}
		}

		/// <summary>
		/// Gets or sets the property 'IsReadOnly'.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				bool oldValue = _isReadOnly;
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					// Read-only changes raise an event but skip validation.
					FirePropertyChanged("IsReadOnly");
				}
			}
		}

		/// <summary>
		/// Validates the property 'IsReadOnly'.
		/// </summary>
		private void ValidateIsReadOnly()
		{
			string newValidationError = null ;
			SetValidationError("IsReadOnly", newValidationError);
		}
		#endregion

		#region Construction and Finalization

		/// <summary>
		/// Initializes a new instance of the TestCaseControlFlowDialogModel class.
		/// </summary>
		public TestCaseControlFlowDialogModel()
		{
		}
		#endregion

		#region Overridden Methods

		/// <summary>
		/// Gets all children ViewModels (not calling EntityViewModel.GetChildren). 
		/// This method is called by GetChildren. Add children ViewModels to this 
		/// list if the ViewModel has properties that refers to other ViewModels.
		/// </summary>
		/// <returns>List of children ViewModels.</returns>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			// The element is added even when it is null, so callers of the children list must
			// handle null entries.
			children.Add(_element);
			return children;
		}

		/// <summary>
		/// Adds a child ViewModel and informs it about its parent.
		/// </summary>
		/// <param name="childViewModel">The child ViewModel instance to add.</param>
		/// <param name="propertyName">Name of the property that refers to the child ViewModel.</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Element")
			{
				_element = (ElementViewModel) childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// Runs on both branches, so every child added gets this model as its parent.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copies the properties and references from a ViewData.
		/// </summary>
		/// <param name="viewData">Source view data.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			TestCaseControlFlowDialogData data = (TestCaseControlFlowDialogData) viewData;
			Note = data.Note;
			Name = data.Name;
			// The factory call may hand back an existing element model; a null element clears the
			// property.
			Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
		}

		/// <summary>
		/// Copies the properties and references to a ViewData.
		/// </summary>
		/// <param name="viewData">Destination view data.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			TestCaseControlFlowDialogData data = (TestCaseControlFlowDialogData) viewData;
			data.Note = Note;
			data.Name = Name;
			// CopyToViewData omits IsReadOnly, so it never reaches the view data.
			data.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
		}

		/// <summary>
		/// Gets an enumeration of IDs of the entities observed by this ViewModel.
		/// </summary>
		/// <returns>Enumeration of observed entity IDs.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		#endregion
	}
}
