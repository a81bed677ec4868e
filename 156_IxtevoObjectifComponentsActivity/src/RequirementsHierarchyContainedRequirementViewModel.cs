/*
 * Builds SubElements, a single observable list combining the target requirement's realizing
 * activities and its contained requirements.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	public partial class RequirementsHierarchyContainedRequirementViewModel
	{
		/// <summary>
		/// Rebuilt only where InitSubElements runs: in the constructor and at the end of
		/// CopyFromViewData.
		/// </summary>
		private ObservableCompositeList _subElements;
		/// <summary>
		/// Observable list of RealizingActivityViewModel's and RequirementsHierarchyContainedRequirementDetailViewModel's
		/// </summary>
		public ObservableCompositeList SubElements { get { return _subElements; } }

		private void InitSubElements()
		{
			// A fresh list replaces the previous one; with no target requirement it stays empty.
			ObservableCompositeList subElements = new ObservableCompositeList();
			if (TargetRequirement != null)
			{
				// Realizing activities are added first, then contained requirements.
				subElements.AddList(TargetRequirement.RealizingActivities);
				subElements.AddList(TargetRequirement.ContainedRequirements);
			}
			_subElements = subElements;
		}
	}
}
