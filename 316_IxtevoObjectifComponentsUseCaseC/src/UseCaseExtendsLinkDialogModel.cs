/*
 * Keeps one use case extends dialog view model as the semantic element of a validating link
 * dialog, and transfers it in both directions. Loading obtains the child from ViewModelFactory and
 * routes it through the SemanticElement setter. Saving replaces the nested view data with the
 * child's own. The framework can reach the same field by property name through AddChild and
 * GetChildren, and this model observes only its own entity id.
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
	#region UseCaseExtendsLinkDialogModel

	[ViewModelAttribute(typeof(UseCaseExtendsLinkDialogData))]
	public class UseCaseExtendsLinkDialogModel : ValidatingViewModel
	{
		public UseCaseExtendsLinkDialogModel() : base() {}

		#region Properties

		private UseCaseExtendsDialogModel _semanticElement;
		public UseCaseExtendsDialogModel SemanticElement
		{
			get { return _semanticElement; }
			set
			{
				// Only a value that differs by != is taken. It gets this model as parent, then
				// Validate runs, and PropertyChanged comes last.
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
				// Reports false without a child and otherwise forwards the child's flag. No change
				// event is raised under this name.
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
			// Adds the semantic element after whatever the base class returned.
			result.Add(_semanticElement);
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
					case "SemanticElement": 
						// Sets the field without the setter, so no validation and no change
						// notification happen here.
						_semanticElement = (UseCaseExtendsDialogModel) childViewModel; 
						break; 
					default: 
						base.AddChild(childViewModel, propertyName);
						break;
			}
			// Every branch ends here, so children handled by the base are parented to this model
			// as well.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copy from ViewData to ViewModel
		/// </summary>
		/// <param name="viewData"></param>
		protected override void CopyFromViewData(ViewData viewData) 
		{
			UseCaseExtendsLinkDialogData modelData = (UseCaseExtendsLinkDialogData)viewData;
			// A null nested element yields null. Otherwise the setter handles parenting,
			// validation and notification.
			SemanticElement = (modelData.SemanticElement != null) ?
				ViewModelFactory.GetOrCreate<UseCaseExtendsDialogModel>(this, modelData.SemanticElement) : null;
		}

		/// <summary>
		/// Copy from ViewModel to ViewData
		/// </summary>
		/// <param name="viewData"></param>
		protected override void CopyToViewData(ViewData viewData) 
		{
			((UseCaseExtendsLinkDialogData)viewData).SemanticElement =  (SemanticElement != null) ?
				SemanticElement.GetViewData<UseCaseExtendsDialogData>() : null;
		}

		/// <summary>
		/// Alle entityIds ermitteln, die dieses ViewModel beobachten soll.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Evaluated on enumeration; a null EntityId gives an empty result.
			if (this.EntityId != null)
				yield return this.EntityId;
		}		
		#endregion DataTransfer
	}
	#endregion UseCaseExtendsLinkDialogModel
}
