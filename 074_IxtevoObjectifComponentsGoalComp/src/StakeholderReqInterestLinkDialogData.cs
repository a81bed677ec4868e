using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

// This file can not be customized manually since it will be generated from ViewData.
// If you want to change it please run CreateViewdata.cmd after the customization of the ViewData.
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
	/// <summary>
	/// CustomView of StakeholderReqInterestLinkDialogData
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas" )]
	public class StakeholderReqInterestLinkDialogData : ViewData
	{
      /// <summary>
      /// The model element relationship that is linked from the extent of this link.
      /// </summary>
      [DataMember]
      [ViewDataChildView]
      public StakeholderReqInterestRshpDialogData SemanticElement { get; set; }
	}
}
