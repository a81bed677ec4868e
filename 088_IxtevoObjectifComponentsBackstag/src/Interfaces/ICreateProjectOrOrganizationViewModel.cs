using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Interfaces
{
    /// <summary>
    /// Implemented by views that create a project or an organization, either from a template or as
    /// a migration from another system.
    /// </summary>
    public interface ICreateProjectOrOrganizationViewModel
    {
        bool IsMigrationFromOtherSystem { get; set; }
        /// <summary>
        /// Versuch, ein templateBaseViewModel zu finden, in dem das Template selektiert ist.
        /// </summary>
        /// <param name="selectedTemplate"></param>
        /// <returns></returns>
        bool TryGetSelectedTemplate(out IProjectTemplateViewModel selectedTemplate);
        /// <summary>
        /// Versuch, ein templateBaseViewModel zu finden, in dem das Template selektiert ist; und das TemplateEntityId enthält.
        /// </summary>
        /// <param name="selectedTemplate"></param>
        /// <returns></returns>
        bool TryGetSelectedTemplate(EntityId templateEntityId, out IProjectTemplateViewModel selectedTemplate);
    }
}
