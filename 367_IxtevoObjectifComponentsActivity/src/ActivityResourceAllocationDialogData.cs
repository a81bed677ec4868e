/*
 * Supplies a resource allocation dialog with two lists of project users: those already allocated,
 * each with planned working time and a disabled flag, and those available for allocation.
 * Allocated entries refer to a user through ProjectUserId, while available entries carry both a
 * database user id and a user id.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
   using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
   using Ixtevo.RiaFramework.RiaViewData;
   using System.Runtime.Serialization;

   [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
   public class ActivityResourceAllocationDialogData : ViewData
   {
      [DataMember, ViewDataChildViewCollection]
      public ViewDataCollection<AllocatedActivityResourceViewData> ActivityResources { get; set; }

      [DataMember, ViewDataChildViewCollection]
      public ViewDataCollection<AvailableProjectUserViewData> AvailableProjectUsers { get; set; }

      [DataMember]
      public string Name { get; set; }
   }

   [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
   public class AllocatedActivityResourceViewData : ViewData
   {
      /// <summary>
      /// This is the unit for PlannedWorkingTime below. The long value has no scale of its own, so
      /// both members must be read together.
      /// </summary>
      [DataMember]
      public TimeUnit PlannedWorkingTimeUnit { get; set; }

      [DataMember]
      public long PlannedWorkingTime { get; set; }

      [DataMember]
      public bool ProjectUserIsDisabled { get; set; }

      [DataMember]
      public EntityId ProjectUserId { get; set; }
   }

   [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
   public class AvailableProjectUserViewData : ViewData
   {
      /// <summary>
      /// Display name for the user named by the two ids that follow.
      /// </summary>
      [DataMember]
      public string DatabaseUserFullName { get; set; }

      [DataMember]
      public EntityId DatabaseUserId { get; set; }

      [DataMember]
      public EntityId UserId { get; set; }
   }
}
