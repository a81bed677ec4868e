/*
 * When a Project's ParentActivityProgressCalculation changes, reschedules the project if the new
 * value is Manually. This happens at the RIA session's before-operation-completed stage: at once
 * if that stage has already been invoked, otherwise through a handler subscribed for it. Updates
 * made through an NHibernate session with no RIA session, or to other properties, are ignored.
 */
using log4net;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions
{
    public class ProjectChangedExtension : EntityExtensionBase<Project>
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ProjectChangedExtension));

        public override EntityExtensionType GetExtensionType() => EntityExtensionType.Delta;

        #region Override methods

        /// <summary>
        /// Only a change to ParentActivityProgressCalculation is acted on.
        /// </summary>
        public override void OnUpdate(ISession session, Project project, string propertyName)
        {
            RiaSession riaSession = null;
            if (!session.TryGetRiaSession(out riaSession))
            {
                return;
            }

            if (propertyName == nameof(Project.ParentActivityProgressCalculation))
            {
                if (riaSession.BeforeOperationCompletedInvoked)
                {
                    if (project.ParentActivityProgressCalculation == ParentActivityProgressCalculationKind.Manually)
                    {
                        ActivitySchedulerService.RescheduleProject(riaSession, project);
                    }
                }
                else
                {
                    // The lambda re-reads the property when the event fires, so the value checked
                    // is the one current at that time, not at the moment of this update.
                    riaSession.BeforeOperationCompletedEvent += (sender, args) =>
                                                                {
                                                                    if (project.ParentActivityProgressCalculation == ParentActivityProgressCalculationKind.Manually)
                                                                    {
                                                                        ActivitySchedulerService.RescheduleProject(riaSession, project);
                                                                    }
                                                                };
                }
            }
        }

        #endregion
    }
}
