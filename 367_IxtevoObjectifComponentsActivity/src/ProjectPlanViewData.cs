/*
 * Carries what a project plan view needs: working-day defaults and scheduling precision, Gantt
 * display, export and label settings, and grid columns. It also holds the root activities whose
 * children form the activity tree, value stream roots, and flags plus stereotype id lists for
 * creating and editing activities.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
   using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
   using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
   using Ixtevo.RiaFramework.RiaViewData;
   using System;
   using System.Collections.Generic;
   using System.Runtime.Serialization;
   using ActivityViewDatas.Settings;

   [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
   public class ProjectPlanViewData : ViewData
   {
      [DataMember]
      public DateTime DefaultWorkingDayStartTime { get; set; }

      [DataMember]
      public DateTime DefaultWorkingDayEndTime { get; set; }

      [DataMember]
      public SchedulingPrecision SchedulingPrecision { get; set; }

      [DataMember]
      public TimeUnit DefaultWorkingTimeUnit { get; set; }

      /// <summary>
      /// A count paired with DefaultWorkingTimeUnit above; read both together.
      /// </summary>
      [DataMember]
      public long DefaultWorkingTimePerDay { get; set; }

      [DataMember]
      public string ProjectName { get; set; }

      [DataMember]
      public Dictionary<string, Object> AdditionalValues { get; set; }

      [DataMember, ViewDataChildViewCollection]
      public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }

      [DataMember]
      public string Name { get; set; }

      /// <summary>
      /// Display settings and GanttViewExportSettings are separate child views, so they can hold
      /// different values.
      /// </summary>
      [DataMember, ViewDataChildView]
      public GanttViewSettingsData GanttViewSettings { get; set; }

      [DataMember, ViewDataChildView]
      public CustomizedViewTypeSettingsViewData Settings { get; set; }

      [DataMember]
      public String StereoTypeHierarchy { get; set; }

      [DataMember]
      public WorkloadUnit WorkloadUnit { get; set; }

      [DataMember]
      public TimeUnit TimeUnit { get; set; }
      [DataMember]
      public GanttActivityLabelSettings ActivityLabelSettings { get; set; }
      
      [DataMember, ViewDataChildView]
      public ProjectPlanExportGanttViewSettingsData GanttViewExportSettings { get; set; }

      [DataMember]
      public bool ShowCriticalPath { get; set; }

      /// <summary>
      /// Top level only; deeper activities come through each ActivityViewData.ChildActivities.
      /// </summary>
      [DataMember, ViewDataChildViewCollection]
      public ViewDataCollection<ActivityViewData> RootActivities { get; set; }

      [DataMember, ViewDataChildViewCollection]
      public ViewDataCollection<ProjectRootViewData> ValueStreams { get; set; }

      [DataMember]
      public bool InlineCreationOfActivitiesEnabled { get; set; }

      [DataMember]
      public bool IsCalendarExportPossible { get; set; }

      /// <summary>
      /// These are held as strings, unlike the EntityId-typed StereoTypeId on ActivityViewData. The
      /// same holds for the edit-rights list below.
      /// </summary>
      [DataMember]
      public List<string> ActivityStereoTypeIdsWithCreateRights { get; set; }

      [DataMember]
      public List<string> ActivityStereoTypeIdsWithEditRights { get; set; }

      [DataMember]
      public bool HideExpanderButton { get; set; }
   }
}
