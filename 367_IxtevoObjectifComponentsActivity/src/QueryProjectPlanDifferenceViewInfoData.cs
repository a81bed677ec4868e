/*
 * Identifies a project plan comparison: a query id plus two activity revision ids, one serving as
 * baseline and one as current.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
   using Ixtevo.RiaFramework.RiaViewData;
   using System.Runtime.Serialization;

   [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
   public class QueryProjectPlanDifferenceViewInfoData : ViewData
   {
      [DataMember]
      public EntityId QueryId { get; set; }

      [DataMember]
      public EntityId BaselineActivityRevisionId { get; set; }

      [DataMember]
      public EntityId CurrentActivityRevisionId { get; set; }
   }
}
