/*
 * Carries the data for an activity history dialog: a named list of history entries, plus the
 * project and activity ids that give the dialog its context.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
   using Ixtevo.RiaFramework.RiaViewData;
   using System.Runtime.Serialization;

   /// <summary>
   /// Only members marked DataMember are serialized, so a property added without the attribute is
   /// dropped.
   /// </summary>
   [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
   public class ActivityHistoryDialogData : ViewData
   {
      [DataMember, ViewDataChildViewCollection]
      public ViewDataCollection<ActivityHistoryEntryViewData> HistoryEntries { get; set; }

      [DataMember]
      public string Name { get; set; }

      [DataMember]
      public EntityId ContextProjectId { get; set; }

      [DataMember]
      public EntityId ContextActivityId { get; set; }
   }
}
