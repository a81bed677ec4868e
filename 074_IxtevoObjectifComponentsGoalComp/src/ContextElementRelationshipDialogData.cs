using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

// This file can not be customized manually since it will be generated from ViewData.
// If you want to change it please run CreateViewdata.cmd after the customization of the ViewData.
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
	/// <summary>
	/// CustomView of ContextElementRelationshipDialogData
	/// </summary>
	[DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas" )]
	public class ContextElementRelationshipDialogData : ViewData
	{
      /// <summary>
      /// Description of the relationship.
      /// May be <c>null</c>.
      /// </summary>
      [DataMember]
      public string Description { get; set; }

      /// <summary>
      /// Indicated whether the ContextElement is an input of an SystemOfInterest
      /// </summary>
      [DataMember]
      public bool Input { get; set; }

      /// <summary>
      /// Indicated whether the ContextElement is an output of an SystemOfInterest
      /// </summary>
      [DataMember]
      public bool Output { get; set; }

      /// <summary>
      /// Name of the Element the Relationship is connected to.
      /// Can not be <c>null</c>.
      /// </summary>
      [DataMember]
      public string Name { get; set; }

      /// <summary>
      /// The element that is connected through this relationship.
      /// May be <c>null</c>.
      /// </summary>
      [DataMember]
      [ViewDataChildView]
      public ElementViewData Element { get; set; }

      /// <summary>
      /// Text caption of this dialog.
      /// The caption is parameterized by the <see cref="Name"/> of this semantic element.
      /// </summary>
      [DataMember]
      public string Caption { get; set; }

      /// <summary>
      /// Settings of the tab positions of this dialog.
      /// </summary>
      [DataMember]
      public string TabPositionSettings { get; set; }
	}
}
