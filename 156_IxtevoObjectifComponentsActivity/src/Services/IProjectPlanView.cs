/*
 * The contract for the project plan view that owns activity rows. Through it a row reaches the
 * grid columns and filter, scheduling precision and units, the Gantt and export settings, and the
 * root sub-elements with their lazy-loading flags. It also holds critical-path and inline-creation
 * switches, the current ActivityWithPorts and a child-changed event that implementers can raise on
 * request.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services
{
   public interface IProjectPlanView
   {
      ViewModel AsViewModel { get; }

      /// <summary>
      /// Read-only here; an implementer decides when refreshes are turned off.
      /// </summary>
      Boolean RefreshDisabled { get; }

      ReadOnlyObservableCollection<GridColumnViewModel> GridColumns { get; }

      SchedulingPrecision SchedulingPrecision { get; }
      TimeUnit TimeUnit { get; }
      WorkloadUnit WorkloadUnit { get; }
      GridFilterViewModel GridFilter { get; }
      GanttViewSettingsModel CurrentGanttViewSettings { get; }
      Boolean HasLazyLoadedChildren { get; }
      Boolean AreLazyChildrenLoaded { get; }

      ObservableCompositeList SubElements { get; }

      Boolean ShowCriticalPathOnDemand { get; set; }
      Boolean ShowCriticalPath { get; set; }
      Boolean SupportsDisplayOfCriticalPath { get; }
      Boolean SupportsInlineCreationOfActivities { get; }
      Boolean IsShowCriticalPathOnDemandInitialized { get; set; }

      Boolean InlineCreationOfActivitiesEnabled { get; set; }
      /// <summary>
      /// Nullable instance ids; null means no row is waiting to be expanded or focused.
      /// </summary>
      Int64? InstanceIdOfActivityViewWithInlineCreateRowToExpand { get; set; }
      Int64? InstanceIdOfCreateActivityViewToFocus { get; set; }

      /// <summary>
      /// The event is paired with InvokeChildViewModelsChanged, so callers outside the implementer
      /// can raise it.
      /// </summary>
      event EventHandler<EventArgs> ChildViewModelsChanged;

      void InvokeChildViewModelsChanged(EventArgs e);

      Double? GridWidth { get; set; }
      ProjectPlanExportGanttViewSettingsModel GanttViewExportSettings { get; }

      /// <summary>
      /// Settable, so the plan view keeps a single current ActivityWithPorts that commands and
      /// views can swap.
      /// </summary>
      ActivityWithPortsViewModel CurrentActivityWithPorts { get; set; }
      Boolean HideInputOutputButton { get; }
   }
}
