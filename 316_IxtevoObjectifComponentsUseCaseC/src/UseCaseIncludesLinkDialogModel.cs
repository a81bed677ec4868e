/*
 * Manages one use case includes dialog view model as the semantic element of a validating link
 * dialog, copying it to and from view data. On load, ViewModelFactory supplies the child and the
 * setter stores, parents and validates it. On save, the child produces its own view data. AddChild
 * and GetChildren let the framework set and list the child by property name, and the observed ids
 * are limited to this model's id.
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
	#region UseCaseIncludesLinkDialogModel

	[ViewModelAttribute(typeof(UseCaseIncludesLinkDialogData))]
	public class UseCaseIncludesLinkDialogModel : ValidatingViewModel
	{
		public UseCaseIncludesLinkDialogModel() : base() {}

		#region Properties

		private UseCaseIncludesDialogModel _semanticElement;
		public UseCaseIncludesDialogModel SemanticElement
		{
			get { return _semanticElement; }
			set
			{
				// Nothing happens unless != reports a different child. Otherwise the child is
				// stored and parented, validation runs, and the change is announced.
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
				// Null child means false; otherwise the child's own read-only flag is passed
				// through. Its change is not announced separately.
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
			// The child follows the base class entries in the returned list.
			result.Add(_semanticElement);
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
					case "SemanticElement": 
						// Stores the child without the setter, so this path fires no
						// PropertyChanged and runs no Validate.
						_semanticElement = (UseCaseIncludesDialogModel) childViewModel; 
						break; 
					default: 
						base.AddChild(childViewModel, propertyName);
						break;
			}
			// Shared by both branches, so children taken by the base are parented here too.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copy from ViewData to ViewModel
		/// </summary>
		/// <param name="viewData"></param>
		protected override void CopyFromViewData(ViewData viewData) 
		{
			UseCaseIncludesLinkDialogData modelData = (UseCaseIncludesLinkDialogData)viewData;
			// If the nested data is null the child becomes null. Otherwise the setter does
			// parenting, validation and notification.
			SemanticElement = (modelData.SemanticElement != null) ?
				ViewModelFactory.GetOrCreate<UseCaseIncludesDialogModel>(this, modelData.SemanticElement) : null;
		}

		/// <summary>
		/// Copy from ViewModel to ViewData
		/// </summary>
		/// <param name="viewData"></param>
		protected override void CopyToViewData(ViewData viewData) 
		{
			((UseCaseIncludesLinkDialogData)viewData).SemanticElement =  (SemanticElement != null) ?
				SemanticElement.GetViewData<UseCaseIncludesDialogData>() : null;
		}

		/// <summary>
		/// Alle entityIds ermitteln, die dieses ViewModel beobachten soll.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Produces no id while EntityId is null; the check happens at enumeration time.
			if (this.EntityId != null)
				yield return this.EntityId;
		}		
		#endregion DataTransfer
	}
	#endregion UseCaseIncludesLinkDialogModel
}
