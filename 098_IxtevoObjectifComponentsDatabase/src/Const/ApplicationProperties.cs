/*
 * Holds one constant title string for the database upgrader.
 */
namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrader.Const {
    public static class ApplicationProperties {
        public const string MessageTitel = "Database Upgrader";
    }
}
