using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
	/// <summary>
	/// The 'ValidatingViewModel' of a TestCaseControlLinkDialog.
	/// </summary>
	[ViewModelAttribute(typeof(TestCaseControlLinkDialogData))]
	public class TestCaseControlLinkDialogModel : ValidatingViewModel
	{
		#region Type-dependent methods

		/// <summary>
		/// Validates all properties and references.
		/// </summary>
		protected override void Validate()
		{
			ValidateSemanticElement();
		}

		/// <summary>
		/// Validates the property 'SemanticElement'.
		/// </summary>
		private void ValidateSemanticElement()
		{
			string newValidationError = null ;
			SetValidationError("SemanticElement", newValidationError);
		}
		#endregion

		#region Private data members

		/// <summary>
		/// Stores the property 'SemanticElement'.
		/// </summary>
		private TestCaseControlFlowDialogModel _semanticElement;
		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the property 'SemanticElement'.
		/// </summary>
		public TestCaseControlFlowDialogModel SemanticElement
		{
			get
			{
				return _semanticElement;
			}
			set
			{
				TestCaseControlFlowDialogModel oldValue = _semanticElement;
				// Compares by reference, so a different instance with the same data still counts
				// as a change and is re-parented.
				if (oldValue != value)
				{
					_semanticElement = value;
					if (_semanticElement != null)
					{
						_semanticElement.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("SemanticElement");
				}
			}
		}
		#endregion

		#region Construction and Finalization

		/// <summary>
		/// Initializes a new instance of the TestCaseControlLinkDialogModel class.
		/// </summary>
		public TestCaseControlLinkDialogModel()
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
			// The semantic element is added even when it is null, so callers of the children list
			// must handle null entries.
			children.Add(_semanticElement);
			return children;
		}

		/// <summary>
		/// Adds a child ViewModel and informs it about its parent.
		/// </summary>
		/// <param name="childViewModel">The child ViewModel instance to add.</param>
		/// <param name="propertyName">Name of the property that refers to the child ViewModel.</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "SemanticElement")
			{
				_semanticElement = (TestCaseControlFlowDialogModel) childViewModel;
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
			TestCaseControlLinkDialogData data = (TestCaseControlLinkDialogData) viewData;
			// The factory call may hand back an existing model; a null semantic element clears the
			// property.
			SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<TestCaseControlFlowDialogModel>(this, data.SemanticElement) : null;
		}

		/// <summary>
		/// Copies the properties and references to a ViewData.
		/// </summary>
		/// <param name="viewData">Destination view data.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			TestCaseControlLinkDialogData data = (TestCaseControlLinkDialogData) viewData;
			data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<TestCaseControlFlowDialogData>() : null;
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

		/// <summary>
		/// Gets the property 'IsReadOnly'.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				// False when there is no semantic element; no change event is raised here when the
				// inner flag changes.
				return (SemanticElement != null && SemanticElement.IsReadOnly);
			}
		}
	}
}
