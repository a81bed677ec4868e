/*
 * Returns true when Control or Shift is among the given modifier flags, alone or combined with any
 * others.
 */
using System.Windows.Input;

namespace Ixtevo.RiaFramework.RiaViewModel.Extensions
{
    public static class KeyboardExtensions
    {
        public static bool AreRedirectionKeysPressed(this ModifierKeys keys)
        {
            return (keys & ModifierKeys.Control) == ModifierKeys.Control ||
                (keys & ModifierKeys.Shift) == ModifierKeys.Shift;
        }
    }
}
