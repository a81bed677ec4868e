/*
 * Combinable bit flags; members are joined with bitwise OR into one value.
 */
using System;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Enums
{
    [Flags]
    public enum SetWindowPositionOptions
    {
        ASYNCWINDOWPOS = 0x4000,
        DEFERERASE = 0x2000,
        DRAWFRAME = 32, // SWP_DRAWFRAME
        /// <summary>
        /// FRAMECHANGED equals DRAWFRAME, and NOREPOSITION equals NOOWNERZORDER, so neither pair
        /// can be told apart in a combined value.
        /// </summary>
        FRAMECHANGED = 32,//SWP_DRAWFRAME | SWP_FRAMECHANGED
        HIDEWINDOW = 0x80,
        NOACTIVATE = 0x10,
        NOCOPYBITS = 0x100,
        NOMOVE = 2,
        NOOWNERZORDER = 0x200,
        NOREDRAW = 8,
        NOREPOSITION = 0x200,
        NOSENDCHANGING = 0x400,
        NOSIZE = 1,
        NOZORDER = 4,
        SHOWWINDOW = 0x40
    }
}
