/*
 * Converts a bool to VB6-style integers: true becomes -1, false becomes 0.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    internal static class VB6BoolExtension
    {
        public static int ToVB6Int(this bool value) => value ? -1 : 0;
    }
}
