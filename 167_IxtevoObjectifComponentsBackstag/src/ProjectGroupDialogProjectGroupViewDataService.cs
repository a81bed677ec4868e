/*
 * Maps ProjectGroup entities to and from the group view data of the project group dialog. Only the
 * name and the owner id are transferred, and depth and filter are ignored. Writing copies the name
 * alone. Creation attaches the new group to a Project, Pattern or IElement parent, unwrapping
 * IDomainEntityWrapper parents first.
 */
using System; using System.Collections.Generic; using System.Linq; using System.Text; using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas; using Ixtevo.Objectif.Components.EntityComponent.Entities; using System.Collections; using Ixtevo.RiaFramework.RiaFilter;  using Ixtevo.RiaFramework.RiaServiceInterface; namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices {
    
    
    public class ProjectGroupDialogProjectGroupViewDataService : Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupDialogProjectGroupViewData, Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup> {
        
        /// <summary>
        /// With an entity, copies its name and, if it has an owner, the owner's id. Without an
        /// entity, only the owner id is set, taken from parentEntity.
        /// </summary>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupDialogProjectGroupViewData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
            if ((sourceEntity != null)) {
                resultViewData.Name = sourceEntity.Name;
                if ((sourceEntity.Owner != null)) {
                    resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
                }
                return;
            }
            if ((parentEntity != null)) {
                resultViewData.OwnerEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }
        }
        
        /// <summary>
        /// Only Name is written back. The owner and all other fields keep their current values on
        /// the entity before it is saved.
        /// </summary>
        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup targetEntity, Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectGroupDialogProjectGroupViewData sourceViewData) {
			
			
            targetEntity.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }
        
        /// <summary>
        /// The parent tests run in order and the first match decides how the group is linked: a
        /// Project sets Project, a Pattern sets ParentAsPattern, and an IElement adds the group to
        /// its owned elements.
        /// </summary>
        protected override Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity) {
			Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup result = null;
			if ((parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Project)) {
				Ixtevo.Objectif.Components.EntityComponent.Entities.Project parentProject = ((Ixtevo.Objectif.Components.EntityComponent.Entities.Project)(parentEntity));
				result = new Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup();
				result.Project = parentProject;
			}
			else if ((parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)) {
				Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern parentPattern = ((Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)(parentEntity));
				result = new Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup();
				result.ParentAsPattern = parentPattern;
			}
			else if ((parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)) {
				Ixtevo.Objectif.Components.EntityComponent.Entities.IElement parentIElement = ((Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)(parentEntity));
				result = new Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup();
				parentIElement.AddItemToOwnedElements(result);
			}
			else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				// An unwrapped parent goes through the same tests again. A parent that matches
				// none of them yields null, and a null parent reaches GetType, which throws
				// NullReferenceException.
				result = CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)(parentEntity)).GetInstance());
			}
			return result;
        }
    }
}
