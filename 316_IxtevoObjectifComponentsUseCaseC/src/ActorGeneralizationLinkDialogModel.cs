/*
 * Wraps one actor generalization dialog view model as the semantic element of a validating link
 * dialog, and moves it between view data and view model. CopyFromViewData gets that child from
 * ViewModelFactory and assigns it through the setter. CopyToViewData asks the child for its own
 * view data. AddChild and GetChildren let the base class attach and list the same child, and only
 * this model's own entity id is observed.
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
	#region ActorGeneralizationLinkDialogModel

	[ViewModelAttribute(typeof(ActorGeneralizationLinkDialogData))]
	public class ActorGeneralizationLinkDialogModel : ValidatingViewModel
	{
		public ActorGeneralizationLinkDialogModel() : base() {}

		#region Properties

		private ActorGeneralizationDialogModel _semanticElement;
		public ActorGeneralizationDialogModel SemanticElement
		{
			get { return _semanticElement; }
			set
			{
				// A new child is taken only when != sees a change. It is parented to this model,
				// and Validate runs before PropertyChanged, so listeners find validation already
				// updated.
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
				// False while no child is set; otherwise it is the child's flag. This class raises
				// no change notification for IsReadOnly itself.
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
			result.Add(_semanticElement);
			return result;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
					case "SemanticElement": 
						// Writes the field directly and bypasses the setter, so this path neither
						// validates nor fires PropertyChanged.
						_semanticElement = (ActorGeneralizationDialogModel) childViewModel; 
						break; 
					default: 
						base.AddChild(childViewModel, propertyName);
						break;
			}
			// Reached for every property name, including names passed to the base, so each added
			// child is parented here.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copy from ViewData to ViewModel
		/// </summary>
		/// <param name="viewData"></param>
		protected override void CopyFromViewData(ViewData viewData) 
		{
			ActorGeneralizationLinkDialogData modelData = (ActorGeneralizationLinkDialogData)viewData;
			// Null nested data clears the child; otherwise the setter parents, validates and
			// notifies, as on any other change.
			SemanticElement = (modelData.SemanticElement != null) ?
				ViewModelFactory.GetOrCreate<ActorGeneralizationDialogModel>(this, modelData.SemanticElement) : null;
		}

		/// <summary>
		/// Copy from ViewModel to ViewData
		/// </summary>
		/// <param name="viewData"></param>
		protected override void CopyToViewData(ViewData viewData) 
		{
			((ActorGeneralizationLinkDialogData)viewData).SemanticElement =  (SemanticElement != null) ?
				SemanticElement.GetViewData<ActorGeneralizationDialogData>() : null;
		}

		/// <summary>
		/// Alle entityIds ermitteln, die dieses ViewModel beobachten soll.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Lazy iterator: EntityId is read at enumeration, and a null id gives an empty
			// sequence.
			if (this.EntityId != null)
				yield return this.EntityId;
		}		
		#endregion DataTransfer
	}
	#endregion ActorGeneralizationLinkDialogModel
}
