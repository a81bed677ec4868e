/*
 * Treats one use case generalization dialog view model as the semantic element of a validating
 * link dialog, and shuttles it between view data and view model. CopyFromViewData fetches or
 * builds the child via ViewModelFactory and passes it to the setter. CopyToViewData writes back
 * the child's view data. AddChild and GetChildren give the base class a path to the same field,
 * and observation covers only this model's own id.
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
	#region UseCaseGeneralizationLinkDialogModel

	[ViewModelAttribute(typeof(UseCaseGeneralizationLinkDialogData))]
	public class UseCaseGeneralizationLinkDialogModel : ValidatingViewModel
	{
		public UseCaseGeneralizationLinkDialogModel() : base() {}

		#region Properties

		private UseCaseGeneralizationDialogModel _semanticElement;
		public UseCaseGeneralizationDialogModel SemanticElement
		{
			get { return _semanticElement; }
			set
			{
				// Acts only on a value that differs by !=. The child is parented, Validate runs,
				// and then PropertyChanged fires, in that order.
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
				// Without a child the dialog counts as writable; otherwise the child's flag
				// decides. No notification for this property is raised here.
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
			// The semantic element comes after the entries from the base class.
			result.Add(_semanticElement);
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
					case "SemanticElement": 
						// Direct assignment to the field: the setter's validation and
						// PropertyChanged are skipped on this path.
						_semanticElement = (UseCaseGeneralizationDialogModel) childViewModel; 
						break; 
					default: 
						base.AddChild(childViewModel, propertyName);
						break;
			}
			// Executed after both branches, so any added child is parented to this model.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copy from ViewData to ViewModel
		/// </summary>
		/// <param name="viewData"></param>
		protected override void CopyFromViewData(ViewData viewData) 
		{
			UseCaseGeneralizationLinkDialogData modelData = (UseCaseGeneralizationLinkDialogData)viewData;
			// Routed through the setter, so a load validates and notifies. A null nested element
			// clears the child.
			SemanticElement = (modelData.SemanticElement != null) ?
				ViewModelFactory.GetOrCreate<UseCaseGeneralizationDialogModel>(this, modelData.SemanticElement) : null;
		}

		/// <summary>
		/// Copy from ViewModel to ViewData
		/// </summary>
		/// <param name="viewData"></param>
		protected override void CopyToViewData(ViewData viewData) 
		{
			((UseCaseGeneralizationLinkDialogData)viewData).SemanticElement =  (SemanticElement != null) ?
				SemanticElement.GetViewData<UseCaseGeneralizationDialogData>() : null;
		}

		/// <summary>
		/// Alle entityIds ermitteln, die dieses ViewModel beobachten soll.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields the own id only if it is non-null, and is evaluated when enumerated.
			if (this.EntityId != null)
				yield return this.EntityId;
		}		
		#endregion DataTransfer
	}
	#endregion UseCaseGeneralizationLinkDialogModel
}
