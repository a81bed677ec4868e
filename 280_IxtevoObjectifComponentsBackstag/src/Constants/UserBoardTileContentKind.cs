/*
 * Kinds of content a user board tile can show, numbered from 0 in declaration order. For example,
 * Client is 18, None is 41 and Legacy is 42.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants
{
    public enum UserBoardTileContentKind
    {
        /// <summary>
        /// Only this member has an explicit value. Inserting a member mid-list renumbers every
        /// later one. default(UserBoardTileContentKind) is Organization, not None.
        /// </summary>
        Organization = 0,
        OrganizationTemplate,
        Project,
        ProjectTemplate,
        Programme,
        Portfolio,
        TutorialProject,
        TutorialProgram,
        TutorialPortfolio,
        ProgramTemplate,
        PortfolioTemplate,
        Task,
        TaskList,
        LargeTopOrganizationTile,
        LargeSubOrganizationTile,
        LargeProgramTile,
        StrategicPortfolioTile,
        LargeProjectTile,
        Client,
        PortfolioPermanent,
        PortfolioPlanner,
        ProgramPermanent,
        ProgramPlanner,
        ProjectPermanent,
        ProjectPlanner,
        Element,
        ProjectGraph,
        ProjectSituation,
        ProjectEvent,
        OrganizationGraph,
        OrganizationSituation,
        ProgramGraph,
        ProgramSituation,
        ProgramEvent,
        PortfolioGraph,
        PortfolioSituation,
        PortfolioEvent,
        Tutorial,
        TutorialProjectTemplate,
        Template,
        ProjectTemplateTutorial,
        None,
        Legacy
    }
}
