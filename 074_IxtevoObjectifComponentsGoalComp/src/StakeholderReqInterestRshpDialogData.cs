using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

// This file can not be customized manually since it will be generated from ViewData.
// If you want to change it please run CreateViewdata.cmd after the customization of the ViewData.
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
	/// <summary>
	/// CustomView of StakeholderReqInterestRshpDialogData
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas" )]
	public class StakeholderReqInterestRshpDialogData : ViewData
	{
      /// <summary>
      /// Weight of the stakeholder interest.
      /// </summary>
      [DataMember]
      public long Weight { get; set; }

      /// <summary>
      /// Name of the stereotype using the derivateable language.
      /// Can not be <c>null</c>.
      /// </summary>
      [DataMember]
      public string Name { get; set; }

      /// <summary>
      /// The element that is connected the real requirement of this relationshop
      /// May be <c>null</c>.
      /// </summary>
      [DataMember]
      [ViewDataChildView]
      public ElementViewData Element { get; set; }

      /// <summary>
      /// Description for the relationship between the Stakeholder and the requirement.
      /// May be <c>null</c>.
      /// </summary>
      [DataMember]
      public string Description { get; set; }

      /// <summary>
      /// Settings of the tab positions of this dialog.
      /// </summary>
      [DataMember]
      public string TabPositionSettings { get; set; }
	}
}
