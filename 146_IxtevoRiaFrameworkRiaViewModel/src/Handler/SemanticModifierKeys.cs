/*
 * Bit flags with one bit per left or right modifier key. Each Is member joins both sides, so
 * IsCtrl is 8 | 16 = 24 and a test of keys & IsCtrl matches either Ctrl key.
 */
using System;

namespace Ixtevo.RiaFramework.RiaViewModel.Handler
{
	[Flags]
    public enum SemanticModifierKeys : int
    {
        Undefined = 0,
        /// <summary>
        /// None is bit value 1, not zero, so it stays distinct from Undefined.
        /// </summary>
        None = 1,
        ShiftLeft = 2,
        ShiftRight = 4,
        CtrlLeft = 8,
        CtrlRight = 16,
        Space = 32,
        AltLeft = 64,
        AltRight = 128,
        IsCtrl = CtrlLeft | CtrlRight,
        IsShift = ShiftLeft | ShiftRight,
        IsAlt = AltLeft | AltRight,
    }
}
