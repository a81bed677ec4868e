/*
 * Wraps a shared element history entry with activity-specific context: the owning project's id and
 * kind, and a parent organization id.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
   using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
   using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
   using Ixtevo.RiaFramework.RiaViewData;
   using System.Runtime.Serialization;

   [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
   public class ActivityHistoryEntryViewData : ViewData
   {
      /// <summary>
      /// This child view holds the common history fields, and the remaining members only add
      /// context to it.
      /// </summary>
      [DataMember, ViewDataChildView]
      public ElementHistoryEntryViewData ElementHistoryEntryView { get; set; }

      [DataMember]
      public EntityId ParentOrganizationId { get; set; }

      [DataMember]
      public ProjectKind ProjectProjectKind { get; set; }

      [DataMember]
      public EntityId ProjectId { get; set; }
   }
}
