/*
 * Gives five Gantt time scales (years, quarters, months, weeks and days) as ComponentResourceKeys
 * built from the nested enum. Each getter returns a new key, but ComponentResourceKey equality
 * compares the type and the resource id, so any of these keys still matches a resource declared
 * with the same type and enum value.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Templates
{
	public class GanttChartScales
	{
		public static ComponentResourceKey Years { get { return new ComponentResourceKey(typeof(GanttChartScaleKeys), GanttChartScaleKeys.Years); } }
		public static ComponentResourceKey Quarters { get { return new ComponentResourceKey(typeof(GanttChartScaleKeys), GanttChartScaleKeys.Quarters); } }
		public static ComponentResourceKey Months { get { return new ComponentResourceKey(typeof(GanttChartScaleKeys), GanttChartScaleKeys.Months); } }
		public static ComponentResourceKey Weeks { get { return new ComponentResourceKey(typeof(GanttChartScaleKeys), GanttChartScaleKeys.Weeks); } }
		public static ComponentResourceKey Days { get { return new ComponentResourceKey(typeof(GanttChartScaleKeys), GanttChartScaleKeys.Days); } }

		public enum GanttChartScaleKeys { Years, Quarters, Months, Weeks, Days }

	}
}
