/*
 * Holds one root stereotype entry of an artifact parent: a hierarchical stereotype id and a
 * stereotype hierarchy string. Values arrive through CopyFromViewData or other code in the same
 * assembly, since both setters are internal, and each actual change raises PropertyChanged.
 */
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
	[ViewModel(typeof(ArtifactParentRootStereoTypeData))]
	public class ArtifactParentRootStereoTypeModel : ViewModel
	{
		private string _hierarchicalStereoTypeId;
		private string _stereoTypeHierarchy;
		
		public ArtifactParentRootStereoTypeModel()
		{
		}

		/// <summary>
		/// Expects an ArtifactParentRootStereoTypeData; any other type makes the as-cast null and
		/// the first member access throws.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var artifactParentRootStereoTypeData = viewData as ArtifactParentRootStereoTypeData;
			
			
			HierarchicalStereoTypeId = artifactParentRootStereoTypeData.HierarchicalStereoTypeId;
			
			
			
			StereoTypeHierarchy = artifactParentRootStereoTypeData.StereoTypeHierarchy;
			
			
			
		}

		/// <summary>
		/// Observes this model's EntityId only when it is set.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		
		public string HierarchicalStereoTypeId
		{
			get
			{
				return _hierarchicalStereoTypeId;
			}
		
			internal set
			{
				if (_hierarchicalStereoTypeId != value)
				{
					_hierarchicalStereoTypeId = value;
					FirePropertyChanged("HierarchicalStereoTypeId");
				}
			}
		}
		
		public string StereoTypeHierarchy
		{
			get
			{
				return _stereoTypeHierarchy;
			}
		
			internal set
			{
				if (_stereoTypeHierarchy != value)
				{
					_stereoTypeHierarchy = value;
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}
		
	}
}
