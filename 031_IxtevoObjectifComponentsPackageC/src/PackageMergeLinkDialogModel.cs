/*
 * Wraps a single PackageMergeDialogModel, exposed as SemanticElement, together with a read-only
 * flag, and keeps it in sync with PackageMergeLinkDialogData. Copying in goes through the
 * view-model factory with this dialog as owner, and copying out goes through GetViewData on the
 * nested model. The nested dialog is therefore converted as a whole, including its own element.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
	/// <summary>
	/// Binds this model to PackageMergeLinkDialogData for the casts in the copy methods.
	/// </summary>
	[ViewModelAttribute(typeof(PackageMergeLinkDialogData))]
	
	public class PackageMergeLinkDialogModel : ValidatingViewModel
	{
		private PackageMergeDialogModel _semanticElement = null;
		
		public PackageMergeLinkDialogModel()
		{
		}
		
		public PackageMergeDialogModel SemanticElement 
		{
			get
			{
				return _semanticElement;
			}
			// On a change, a new nested dialog that is not null is parented to this one, and then
			// validation and the change event follow.
			set
			{
				if(_semanticElement != value)
				{
					_semanticElement = value;
					if(_semanticElement != null)
					{
						_semanticElement.SetParentViewModel(this);
					}
					
					Validate();
					
					FirePropertyChanged("SemanticElement");
				}
			}
		}
		
		/// <summary>
		/// Both checks pass a null error, so each one clears the stored error for its property.
		/// </summary>
		protected override void Validate()
		{
			ValidateSemanticElement();
			ValidateIsReadOnly();
		}
		
		private void ValidateSemanticElement()
		{
				string validationError = null; 
			
				SetValidationError("SemanticElement", validationError);
		}
		
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.Add(_semanticElement);
			return result;
		}
		
		/// <summary>
		/// "SemanticElement" sets the field directly, with no validation or event, and other names
		/// go to the base class. The child is reparented here in all cases.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch(propertyName)
			{
				case "SemanticElement":
					_semanticElement = (PackageMergeDialogModel)childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			
			childViewModel.SetParentViewModel(this);
		}
		
		protected override void CopyFromViewData(ViewData viewData)
		{
			PackageMergeLinkDialogData data = (PackageMergeLinkDialogData)viewData;
			// When the data has no nested dialog data, SemanticElement becomes null, and the
			// setter raises its event only if a nested dialog existed before.
			SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<PackageMergeDialogModel>(this, data.SemanticElement) : null;
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			PackageMergeLinkDialogData data = (PackageMergeLinkDialogData)viewData;
			// Serialises the nested dialog as PackageMergeDialogData, or writes null when there is
			// none.
			data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<PackageMergeDialogData>() : null;
		}
		
		/// <summary>
		/// Reports only this dialog's own EntityId, when set. The nested dialog's ids are not
		/// included here.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if(EntityId != null)
			{
				yield return EntityId;
			}
		}
		
		private bool _isReadOnly;
		
		/// <summary>
		/// Neither copy method carries this flag, and its setter only raises PropertyChanged.
		/// </summary>
		public bool IsReadOnly 
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				if(_isReadOnly != value)
				{
					_isReadOnly = value;
					
					FirePropertyChanged("IsReadOnly");
				}
			}
		}
		
		private void ValidateIsReadOnly()
		{
				string validationError = null; 
			
				SetValidationError("IsReadOnly", validationError);
		}
	}
}
