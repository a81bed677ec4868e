/*
 * Models an artifact parent type: a ParentType string plus a child list of
 * ArtifactParentRootStereoTypeModel entries. CopyFromViewData sets ParentType through its setter
 * and refreshes the child list from the view data, while CopyToViewData writes ParentType back.
 * Children enter either through CreateItemInArtifactParentRootStereoTypes or through the
 * framework's AddChild, and GetChildren reports them after the base children.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
	[ViewModel(typeof(ArtifactParentTypeData))]
	public class ArtifactParentTypeModel : ValidatingViewModel
	{
		private string _parentType;
		
		/// <summary>
		/// Mutable backing list exposed only through the read-only wrapper built in the
		/// constructor, which reflects later additions and removals.
		/// </summary>
		private readonly ViewModelCollection<ArtifactParentRootStereoTypeModel> _artifactParentRootStereoTypes = new ViewModelCollection<ArtifactParentRootStereoTypeModel>();
		
		public ArtifactParentTypeModel()
		{
			ArtifactParentRootStereoTypes = new ReadOnlyObservableCollection<ArtifactParentRootStereoTypeModel>(_artifactParentRootStereoTypes);
		}
		
		public ReadOnlyObservableCollection<ArtifactParentRootStereoTypeModel> ArtifactParentRootStereoTypes { get; private set; }
		
		public string ParentType
		{
			get
			{
				return _parentType;
			}
		
			set
			{
				// Only a real change reruns Validate, then raises PropertyChanged.
				if (_parentType != value)
				{
					var oldValue = _parentType;
					_parentType = value;
					Validate();
					FirePropertyChanged("ParentType");
				}
			}
		}
		
		
		/// <summary>
		/// The name "ArtifactParentRootStereoTypes" selects the child list and any other name goes
		/// to the base class; every child then gets this model as parent.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "ArtifactParentRootStereoTypes":
				    _artifactParentRootStereoTypes.Add((ArtifactParentRootStereoTypeModel)childViewModel);
				    break;
			
				default:
				    base.AddChild(childViewModel, propertyName);
				    break;
			}

			childViewModel.SetParentViewModel(this);
		}
		

		/// <summary>
		/// Requires an ArtifactParentTypeData; the as-cast gives null for other types and the first
		/// member access throws.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var artifactParentTypeData = viewData as ArtifactParentTypeData;
			
			
			ParentType = artifactParentTypeData.ParentType;
			
			
			_artifactParentRootStereoTypes.CopyFromViewDataCollection(this, artifactParentTypeData.ArtifactParentRootStereoTypes);
			
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			var artifactParentTypeData = viewData as ArtifactParentTypeData;
			
			
			
			artifactParentTypeData.ParentType = ParentType;
			
			
			

		}
		

		
		/// <summary>
		/// localInitialization true builds the child here and calls InitNew with this EntityId and
		/// this model as parent; false lets ViewModelService.InitViewModel create it. The result is
		/// added to the list and returned.
		/// </summary>
		public ArtifactParentRootStereoTypeModel CreateItemInArtifactParentRootStereoTypes(bool localInitialization)
		{
			ArtifactParentRootStereoTypeModel artifactParentRootStereoType;
			
			if (localInitialization)
			{
				artifactParentRootStereoType = new ArtifactParentRootStereoTypeModel();
				artifactParentRootStereoType.InitNew(this.EntityId, this);
			}
			else
			{
				artifactParentRootStereoType = ViewModelService.InitViewModel<ArtifactParentRootStereoTypeModel>(this);
			}
			
			_artifactParentRootStereoTypes.Add(this, artifactParentRootStereoType);

			return artifactParentRootStereoType;
		}


		protected override System.Collections.Generic.List<ViewModel> GetChildren()
		{
			List<ViewModel> result = base.GetChildren();
			result.AddRange(_artifactParentRootStereoTypes.Cast<ViewModel>());
			return result;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
	

		
		public void RemoveItemFromArtifactParentRootStereoTypes(ArtifactParentRootStereoTypeModel item)
		{
			_artifactParentRootStereoTypes.Remove(item);
		}
		

		/// <summary>
		/// Each check passes a null error, so ParentType and the child list both read as valid
		/// after a pass.
		/// </summary>
		protected override void Validate()
		{
			ValidateParentType();
			ValidateArtifactParentRootStereoTypes();
		}
		
		private void ValidateArtifactParentRootStereoTypes()
		{
			string validationError = null;
		
			SetValidationError("ArtifactParentRootStereoTypes", validationError);
			
		}
		
		private void ValidateParentType()
		{
			string validationError = null;
		
			SetValidationError("ParentType", validationError);
			
		}
		
	}
}
