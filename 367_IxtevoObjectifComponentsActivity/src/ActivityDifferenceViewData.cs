/*
 * Describes one node of a comparison between a baseline and a current activity. The two activity
 * snapshots sit side by side, together with the kind of difference, the date difference, a
 * position and the names of differing properties. Child differences are of the same type, so the
 * nodes form a tree.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
   using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
   using Ixtevo.RiaFramework.RiaViewData;
   using System.Collections.Generic;
   using System.Runtime.Serialization;

   using ActivityViewDatas.Constants;

   [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
   public class ActivityDifferenceViewData : ViewData
   {
      [DataMember, ViewDataChildView]
      public ActivityViewData BaselineActivity { get; set; }

      [DataMember, ViewDataChildView]
      public ActivityViewData CurrentActivity { get; set; }

      [DataMember, LazyViewDataChildViewCollection]
      public LazyViewDataCollection<ActivityDifferenceViewData> ChildActivityDifferences { get; set; }

      [DataMember]
      public DifferenceKind DifferenceKind { get; set; }

      [DataMember]
      public long Position { get; set; }

      [DataMember]
      public DateDifferenceKind DateDifferenceKind { get; set; }

      /// <summary>
      /// These are the names of properties whose values differ. A null list and an empty list are
      /// serialized as different states.
      /// </summary>
      [DataMember]
      public List<string> DifferentPropertyNames { get; set; }
   }
}
