/*
 * Sets defaults on a package just before it is created. It fills a missing technical name from the
 * name and gives new packages a position among their siblings. It also resets the path and
 * language fields on every call.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.LifecycleExtension;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageServices.LifecycleExtensions
{
    public class PackageLifecycleExtension : LifecycleExtensionBase<IPackage>
    {
        public override void ExecutePreCreateOperation(RiaSession session, IPackage contextEntity, ViewData inputViewData)
        {
            // A null or empty technical name falls back to Name, or to an empty string when Name
            // is null. For example, Name "Core" with an empty TechnicalName gives TechnicalName
            // "Core".
            if (string.IsNullOrEmpty(contextEntity.TechnicalName))
            {
                contextEntity.TechnicalName = contextEntity.Name ?? string.Empty;
            }

            // An Id of 0 marks a package that has not been persisted yet, and only those get a
            // position. The parents are checked in order: project, then organization, then
            // package. A project or organization parent appends after the highest package
            // position, so a maximum of 4 gives position 5. A package parent assigns a position
            // only when its sort kind is Position.
            if (contextEntity.Id == 0)
            {
                if (contextEntity.ParentAsProject != null)
                {
                    contextEntity.SetPosition(contextEntity.ParentAsProject.GetMaxElementPosition<IPackage>() + 1);
                }
                else if (contextEntity.ParentAsOrganization != null)
                {
                    contextEntity.SetPosition(contextEntity.ParentAsOrganization.GetMaxElementPosition<IPackage>() + 1);
                }
                else if (contextEntity.ParentAsPackage != null && contextEntity.ParentAsPackage.PackageSortKind == PackageSortKind.Position)
                {
                    contextEntity.SetPositionIfParentSortable();
                }
            }

            // These three assignments run on every call, whatever the input held. The path becomes
            // relative and empty, and no language is assigned.
            contextEntity.IsRelativePath = true;
            contextEntity.Path = null;
            contextEntity.AssignedLanguage = null;
        }
    }
}
