/*
 * Represents an outgoing control flow held in ActivityViewData.OutputControlFlows. Only the target
 * activity is named, because the list's owner is the source. Apart from that id, it matches
 * PredecessorViewData member for member.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
   using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
   using Ixtevo.RiaFramework.RiaViewData;
   using System;
   using System.Collections.Generic;
   using System.Runtime.Serialization;

   [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
   public class SuccessorViewData : ViewData
   {
      [DataMember]
      public ControlFlowRelationshipType RelationshipType { get; set; }

      [DataMember]
      public bool IsLoopBack { get; set; }

      [DataMember]
      public long DelayDuration { get; set; }

      [DataMember]
      public TimeUnit DelayDurationUnit { get; set; }

      [DataMember]
      public EntityId TargetActivityId { get; set; }

      [DataMember]
      public Dictionary<string, Object> AdditionalValues { get; set; }

      [DataMember]
      public DateTime TimeStamp { get; set; }
   }
}
