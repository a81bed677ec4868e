/*
 * Holds one use case communicates dialog view model as the semantic element of a validating link
 * dialog, and copies it both ways between view data and view model. CopyFromViewData gets or
 * creates the child through ViewModelFactory and assigns it through the setter. CopyToViewData
 * stores the child's own view data. AddChild can also attach the child by property name,
 * GetChildren lists it, and the observed ids hold only this model's id.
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
	#region UseCaseCommunicatesLinkDialogModel

	[ViewModelAttribute(typeof(UseCaseCommunicatesLinkDialogData))]
	public class UseCaseCommunicatesLinkDialogModel : ValidatingViewModel
	{
		public UseCaseCommunicatesLinkDialogModel() : base() {}

		#region Properties

		private UseCaseCommunicatesDialogModel _semanticElement;
		public UseCaseCommunicatesDialogModel SemanticElement
		{
			get { return _semanticElement; }
			set
			{
				// On a change the child is stored, given this model as parent and validated before
				// PropertyChanged fires, so handlers read current validation results.
				if (_semanticElement != value)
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

		public bool IsReadOnly
		{ 
			get
			{
				// Returns false when the child is null and the child's value otherwise. No
				// separate change event exists for it here.
				return SemanticElement != null && SemanticElement.IsReadOnly;
			}					
		}

		#endregion Properties

		#region Validation
			
		protected override void Validate()    
		{ 
			ValidateSemanticElement();
		}

		private void ValidateSemanticElement()
		{
			string errorMessage = null;
			SetValidationError("SemanticElement", errorMessage);
		}
		#endregion Validation

		#region Cloning
		#endregion Cloning

		#region DataTransfer

		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren(); 
			// The child is listed after the base class entries.
			result.Add(_semanticElement);
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
					case "SemanticElement": 
						// A direct field write: unlike the setter, it calls no Validate and fires
						// no PropertyChanged.
						_semanticElement = (UseCaseCommunicatesDialogModel) childViewModel; 
						break; 
					default: 
						base.AddChild(childViewModel, propertyName);
						break;
			}
			// Runs after every branch, so a child handed to the base also gets this parent.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copy from ViewData to ViewModel
		/// </summary>
		/// <param name="viewData"></param>
		protected override void CopyFromViewData(ViewData viewData) 
		{
			UseCaseCommunicatesLinkDialogData modelData = (UseCaseCommunicatesLinkDialogData)viewData;
			// Uses the setter rather than the field, so loading triggers the same parenting,
			// validation and notification. Missing nested data sets null.
			SemanticElement = (modelData.SemanticElement != null) ?
				ViewModelFactory.GetOrCreate<UseCaseCommunicatesDialogModel>(this, modelData.SemanticElement) : null;
		}

		/// <summary>
		/// Copy from ViewModel to ViewData
		/// </summary>
		/// <param name="viewData"></param>
		protected override void CopyToViewData(ViewData viewData) 
		{
			((UseCaseCommunicatesLinkDialogData)viewData).SemanticElement =  (SemanticElement != null) ?
				SemanticElement.GetViewData<UseCaseCommunicatesDialogData>() : null;
		}

		/// <summary>
		/// Alle entityIds ermitteln, die dieses ViewModel beobachten soll.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Lazy iterator that yields nothing when EntityId is null.
			if (this.EntityId != null)
				yield return this.EntityId;
		}		
		#endregion DataTransfer
	}
	#endregion UseCaseCommunicatesLinkDialogModel
}
