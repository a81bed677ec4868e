/*
 * Holds resource view colors as ints in the same form as the Gantt colors. Several entries share a
 * value, such as 16764108 for the project, project user availability and resource pool request
 * backgrounds, so they cannot be told apart by value.
 */
using System.Drawing;

namespace Ixtevo.Objectif.Components.UtilsComponent.ISIConstants
{
    public static class isResourceViewColor
    {
        //# BACK COLORS
        public const int rvc_BackColor_User = 15138815;
        public const int rvc_BackColor_Project = 16764108;
        public const int rvc_BackColor_No_WorkDay = 15395562;
        public const int rvc_BackColor_No_WorkDay_Mix = 15856113;
        public const int rvc_BackColor_UserAvailability = 11842740;
        public const int rvc_BackColor_ProjectUserAvailability = 16764108;
        public const int rvc_BackColor_ProjectUserAvailability_Project = 16772075;
        public const int rvc_BackColor_ResourcePool = 15138815;
        public const int rvc_BackColor_ResourcePool_Capacity = 16772075;
        public const int rvc_BackColor_ResourcePool_ResourceRequest = 16764108;
        public const int rvc_BackColor_User_SuitableRole_Primary = 13434828;
        public const int rvc_BackColor_User_SuitableRole_Secondary = 15138790;

        /// <summary>
        /// Read from SystemColors once at class initialization. Like the red fore color below, it
        /// carries an alpha byte that the literal values lack.
        /// </summary>
        public static readonly int rvc_BackColor_WorkDay = System.Drawing.SystemColors.Window.ToArgb();

        public static readonly int rvc_ForeColor_WorkTime_Critical = System.Drawing.Color.Red.ToArgb();  //# FF0000


    }
}
