/*
 * Edits one extension point's name and condition with validation, and copies both values both ways
 * between view data and view model. Each setter, on a real change, asks a parent
 * UseCaseDialogModel to extend its extension point collection, then re-validates both properties
 * and fires PropertyChanged. Because CopyFromViewData uses those setters, loading data triggers
 * the same parent call and validation.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	#region UseCaseExtensionPointViewModel

	[ViewModelAttribute(typeof(UseCaseExtensionPointViewData))]
	public class UseCaseExtensionPointViewModel : ValidatingViewModel
	{
		public UseCaseExtensionPointViewModel() : base() {}

		#region Properties

		private string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
					// The parent is called only when it is a UseCaseDialogModel; with any other
					// parent, or none, the edit just validates and notifies.
					if(this.ParentViewModel is UseCaseDialogModel)
					{
						((UseCaseDialogModel)this.ParentViewModel).ExtendExtensionPointCollection();
					}
					Validate();
					FirePropertyChanged("Name");
				}
			}     
		}

		#endregion Properties

		#region Validation
			
		protected override void Validate()    
		{ 
			// Both properties are rechecked on any change, so an edit to Name also refreshes the
			// Condition error entry.
			ValidateName();
			ValidateCondition();
		}

		private void ValidateName()
		{
			string errorMessage = null;
			SetValidationError("Name", errorMessage);
		}
		#endregion Validation

		#region Cloning
		#endregion Cloning

		#region DataTransfer

		/// <summary>
		/// Copy from ViewData to ViewModel
		/// </summary>
		/// <param name="viewData"></param>
		protected override void CopyFromViewData(ViewData viewData) 
		{
			UseCaseExtensionPointViewData modelData = (UseCaseExtensionPointViewData)viewData;
			// Name is set first, then Condition. When both differ from the current values, the
			// parent's ExtendExtensionPointCollection runs twice and Validate runs twice.
			Name = modelData.Name;
			Condition = modelData.Condition;
		}

		/// <summary>
		/// Copy from ViewModel to ViewData
		/// </summary>
		/// <param name="viewData"></param>
		protected override void CopyToViewData(ViewData viewData) 
		{
			UseCaseExtensionPointViewData modelData = (UseCaseExtensionPointViewData)viewData;
			modelData.Name = Name;
			modelData.Condition = Condition;
		}

		/// <summary>
		/// Alle entityIds ermitteln, die dieses ViewModel beobachten soll.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (this.EntityId != null)
				yield return this.EntityId;
		}		
		#endregion DataTransfer

		#region Overrides

		/// <summary>
		/// A fixed German placeholder text, the same for every instance.
		/// </summary>
		public string NewItemWatermarkText
		{
			get
			{ 
				return "Neuer Erweiterungspunkt";
			}
		}

		#endregion //Overrides

		#region Properties

		private string _condition;
		public string Condition
		{
			get { return _condition; }
			set
			{
				if (_condition != value)
				{
					_condition = value;
					// Uses the same parent hook as Name, so a change to only the condition also
					// reaches the dialog's collection.
					if(this.ParentViewModel is UseCaseDialogModel)
					{
						((UseCaseDialogModel)this.ParentViewModel).ExtendExtensionPointCollection();
					}
					Validate();
					FirePropertyChanged("Condition");
				}
			}     
		}

		#endregion Properties

		private void ValidateCondition()
		{
			string errorMessage = null;
			SetValidationError("Condition", errorMessage);
		}
	}
	#endregion UseCaseExtensionPointViewModel
}
