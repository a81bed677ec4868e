/*
 * The four ways two activities are linked by their starts and finishes.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ControlFlowRelationshipType
    {
        FinishToFinish,
        FinishToStart,
        StartToFinish,
        StartToStart
    }
}
