/*
 * Describes one control-flow link between two activities of a project: source and target ids,
 * relationship type, loop-back flag, a delay given as amount and unit, and the project's
 * scheduling precision. Unlike PredecessorViewData and SuccessorViewData, it names both ends of
 * the link.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
   using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
   using Ixtevo.RiaFramework.RiaViewData;
   using System.Runtime.Serialization;

   [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
   public class ControlFlowViewData : ViewData
   {
      [DataMember]
      public ControlFlowRelationshipType RelationshipType { get; set; }

      [DataMember]
      public bool IsLoopBack { get; set; }

      /// <summary>
      /// A bare count; DelayDurationUnit gives its unit.
      /// </summary>
      [DataMember]
      public long DelayDuration { get; set; }

      [DataMember]
      public TimeUnit DelayDurationUnit { get; set; }

      [DataMember]
      public SchedulingPrecision ProjectSchedulingPrecision { get; set; }

      [DataMember]
      public EntityId TargetActivityId { get; set; }

      [DataMember]
      public EntityId ProjectId { get; set; }

      [DataMember]
      public EntityId SourceActivityId { get; set; }
   }
}
