/*
 * Holds Gantt colors as ints. Most are fixed literals below 0x1000000, so their top byte is zero.
 * The red and workday entries are read from System.Drawing once, at class initialization, and
 * carry a full alpha byte, with Color.Red.ToArgb() giving -65536.
 */
using System.Drawing;

namespace Ixtevo.Objectif.Components.UtilsComponent.ISIConstants
{
    public static class isGanttColor
    {
        public const int gc_ActivityBar_DEFAULT = 7003641;
        public const int gc_ActivityBar_FINISHED = 11857404;
        public static readonly int gc_ActivityBar_CRITICAL = System.Drawing.Color.Red.ToArgb();  //# FF0000
        public const int gc_ActivityBar_SUMMARY = 13746093;
        public const int gc_ActivityBar_SUMMARY_EDITABLE = 10583386;
        public const int gc_ActivityBar_MILESTONE = 8799259;
        public static readonly int gc_ActivityBar_CRITICAL_NEGATIVE_BUFFER = System.Drawing.Color.Red.ToArgb();
        public const int gc_Day_Holiday = 14546943;
        /// <summary>
        /// Captures the system window color when the class first initializes, so later system color
        /// changes are not picked up.
        /// </summary>
        public static readonly int gc_Day_Workday = System.Drawing.SystemColors.Window.ToArgb();
        public const int gc_Day_Gap = 15856113;  //# f1f1f1
        public const int gc_ActivityBar_DATE_BUFFER = 15395562;  //# eaeaea
        public const int gc_Arrow = 9868950;  //# 969696;
        public const int gc_ArrowSelected = 12937777;
    }
}
