/*
 * Describes one resource assigned to an activity: planned working time with its unit, plus links
 * to a project group, resource pool, resource request and project user, with display names
 * alongside. The request dates are nullable, so either bound can be missing.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
   using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
   using Ixtevo.RiaFramework.RiaViewData;
   using System;
   using System.Collections.Generic;
   using System.Runtime.Serialization;

   [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
   public class ActivityResourceViewData : ViewData
   {
      [DataMember]
      public TimeUnit PlannedWorkingTimeUnit { get; set; }

      [DataMember]
      public long PlannedWorkingTime { get; set; }

      [DataMember]
      public EntityId ProjectGroupId { get; set; }

      [DataMember]
      public EntityId ResourceRequestId { get; set; }

      [DataMember]
      public DateTime? ResourceRequestDateFrom { get; set; }

      [DataMember]
      public DateTime? ResourceRequestDateTo { get; set; }

      [DataMember]
      public string ResourcePoolName { get; set; }

      [DataMember]
      public string DatabaseUserFullName { get; set; }

      /// <summary>
      /// This is a non-nullable DateTime, so an unset value is sent as DateTime.MinValue rather
      /// than being absent.
      /// </summary>
      [DataMember]
      public DateTime TimeStamp { get; set; }

      [DataMember]
      public string ProjectGroupName { get; set; }

      [DataMember]
      public EntityId ResourcePoolId { get; set; }

      [DataMember]
      public EntityId ProjectUserId { get; set; }

      /// <summary>
      /// Holds extra values keyed by name. With DataContractSerializer, each object value must be a
      /// type the serializer knows, or serialization fails.
      /// </summary>
      [DataMember]
      public Dictionary<string, Object> AdditionalValues { get; set; }

      [DataMember]
      public EntityId DatabaseUserId { get; set; }
   }
}
