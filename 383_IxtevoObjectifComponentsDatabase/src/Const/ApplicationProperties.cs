/*
 * Holds one constant string, the title text for message windows.
 */
namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.Const
{
    public static class ApplicationProperties
    {
        public const string MessageTitel = "Database CleanUp";
    }
}
