/*
 * Renders an AccessKind as six characters, List through ChangeState, showing a letter for each set
 * flag and a dash otherwise.
 */
using System;

namespace Ixtevo.RiaFramework.RiaAccessScopes
{
    public static class AccessKindExtension
    {
        public static String GetAccessKindAsString(this AccessKind accessKind)
        {
            // Flags outside 0x2–0x40 are ignored, so None prints "------" and Read|Write (12)
            // prints "-rw---".
            return string.Format("{0}{1}{2}{3}{4}{5}", ((int)accessKind & 2) > 0 ? "l" : "-", ((int)accessKind & 4) > 0 ? "r" : "-", ((int)accessKind & 8) > 0 ? "w" : "-", ((int)accessKind & 16) > 0 ? "c" : "-", ((int)accessKind & 32) > 0 ? "d" : "-", ((int)accessKind & 64) > 0 ? "s" : "-");
        }
    }
}
