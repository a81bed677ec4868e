/*
 * Supplies ComponentResourceKey values that name the Gantt chart's XAML templates and styles: task
 * bars of the standard, summary, milestone, extra and diff kinds, dependency lines, tool tips, the
 * row style and the chart and grid templates. Each static property pairs this type with one member
 * of the nested key enum, so a resource declared in XAML with the same type and id is found by
 * lookup from code or markup. The getters hold no state and build a fresh key on every read.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Annotations;
using DlhSoft.Windows.Controls;
using DlhSoft.Windows.Data;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml
{
    /// <summary>
    /// Type used by XAML templates when available dependency properties do not allow to specify bindings directly
    /// </summary>
    public class GanttDataGridTemplates
    {
        /// <summary>
        /// All Gantt Chart DataGrid templates keys
        /// </summary>
        public enum GanttDataGridTemplateKeys
        {
            /// <summary>
            /// Each member is the resource id half of a key; renaming or removing one changes which
            /// XAML resource the matching property finds, so the XAML key declarations must be kept
            /// in step with this enum.
            /// </summary>
            CustomGanttChartDataGridTemplate, CustomGanttChartViewTemplate, StandardTaskTemplate, SummaryTaskTemplate, MilestoneTaskTemplate, AssignmentTemplate, DependencyLineTemplate,
            PredecessorToolTipTemplate, ToolTipTemplate, DataTreeGridExpanderTemplate, DataGridColumnHeaderControl,
            DataGridRowStyle, DataGridCellStyle,
            DiffStandardTaskTemplate, DiffSummaryTaskTemplate, DiffMilestoneTaskTemplate, DiffDependencyLineTemplate,
            ExtraTaskTemplate,
        }

        /// <summary>
        /// A new key is built on each read; ComponentResourceKey equality compares the type and the
        /// id, so it matches the key stored in the resource dictionary even though the instance
        /// differs.
        /// </summary>
        public static ComponentResourceKey CustomGanttChartDataGridTemplate
        {
            get { return new ComponentResourceKey(typeof(GanttDataGridTemplates), GanttDataGridTemplateKeys.CustomGanttChartDataGridTemplate); }
        }

        public static ComponentResourceKey CustomGanttChartViewTemplate
        {
            get { return new ComponentResourceKey(typeof(GanttDataGridTemplates), GanttDataGridTemplateKeys.CustomGanttChartViewTemplate); }
        }

        public static ComponentResourceKey StandardTaskTemplate
        {
            get { return new ComponentResourceKey(typeof(GanttDataGridTemplates), GanttDataGridTemplateKeys.StandardTaskTemplate); }
        }

        public static ComponentResourceKey SummaryTaskTemplate
        {
            get { return new ComponentResourceKey(typeof(GanttDataGridTemplates), GanttDataGridTemplateKeys.SummaryTaskTemplate); }
        }

        public static ComponentResourceKey MilestoneTaskTemplate
        {
            get { return new ComponentResourceKey(typeof(GanttDataGridTemplates), GanttDataGridTemplateKeys.MilestoneTaskTemplate); }
        }

        public static ComponentResourceKey AssignmentTemplate
        {
            get { return new ComponentResourceKey(typeof(GanttDataGridTemplates), GanttDataGridTemplateKeys.AssignmentTemplate); }
        }

        /// <summary>
        /// ExtraTaskTemplate is the last enum member, yet its property sits with the task
        /// templates; property order has no effect on the keys.
        /// </summary>
        public static ComponentResourceKey ExtraTaskTemplate
        {
            get { return new ComponentResourceKey(typeof(GanttDataGridTemplates), GanttDataGridTemplateKeys.ExtraTaskTemplate); }
        }

        public static ComponentResourceKey DependencyLineTemplate
        {
            get { return new ComponentResourceKey(typeof(GanttDataGridTemplates), GanttDataGridTemplateKeys.DependencyLineTemplate); }
        }
        public static ComponentResourceKey PredecessorToolTipTemplate
        {
            get { return new ComponentResourceKey(typeof(GanttDataGridTemplates), GanttDataGridTemplateKeys.PredecessorToolTipTemplate); }
        }
        public static ComponentResourceKey ToolTipTemplate
        {
            get { return new ComponentResourceKey(typeof(GanttDataGridTemplates), GanttDataGridTemplateKeys.ToolTipTemplate); }
        }

        public static ComponentResourceKey DataGridRowStyle
        {
            get { return new ComponentResourceKey(typeof(GanttDataGridTemplates), GanttDataGridTemplateKeys.DataGridRowStyle); }
        }

        /// <summary>
        /// The Diff keys have their own enum members, so their templates are looked up apart from
        /// the standard, summary, milestone and dependency line ones.
        /// </summary>
        public static ComponentResourceKey DiffStandardTaskTemplate
        {
            get { return new ComponentResourceKey(typeof(GanttDataGridTemplates), GanttDataGridTemplateKeys.DiffStandardTaskTemplate); }
        }

        public static ComponentResourceKey DiffSummaryTaskTemplate
        {
            get { return new ComponentResourceKey(typeof(GanttDataGridTemplates), GanttDataGridTemplateKeys.DiffSummaryTaskTemplate); }
        }

        public static ComponentResourceKey DiffMilestoneTaskTemplate
        {
            get { return new ComponentResourceKey(typeof(GanttDataGridTemplates), GanttDataGridTemplateKeys.DiffMilestoneTaskTemplate); }
        }

        public static ComponentResourceKey DiffDependencyLineTemplate
        {
            get { return new ComponentResourceKey(typeof(GanttDataGridTemplates), GanttDataGridTemplateKeys.DiffDependencyLineTemplate); }
        }
    }
}
