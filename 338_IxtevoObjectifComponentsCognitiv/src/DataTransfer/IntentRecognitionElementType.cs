/*
 * Kinds of target element an intent-recognition result can name, from boards and charts to
 * requirements and issues; Unknown, the first member, is the default value.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesInterface.DataTransfer
{
    public enum IntentRecognitionElementType
    {
        Unknown,

        Query_CVT,

        GanttChart,

        Diagram,

        Dashboard,

        KanbanBoard,

        UserStoryBoard,

        BurnUp,

        Staff,

        CumulativeFlow,

        EVA,

        Roadmap,

        TimeRecording,

        Requirement,

        UseCase,

        TestCase,

        Issue,

        Element
    }
}
