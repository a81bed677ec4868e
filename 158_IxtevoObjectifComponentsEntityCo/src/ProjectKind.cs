/*
 * Kinds of project, fourteen members numbered 0 to 13; default(ProjectKind) is TemplateProject
 * (0), not None (4).
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityEnums
{
    public enum ProjectKind
    {
        TemplateProject,
        Project,
        Tutorial,
        Simulated,
        None,
        CommonLibrary,
        ADMIN_PROJECT,
        StandardProject,
        StrategicPortfolio,
        Permanent,
        Planner,
        Variant,
        Collaboration,
        Benchmark
    }
}
