/*
 * Keeps an Activity's Position equal to the Position of its PatternElementConfiguration. This
 * happens on save, and on an update only when the Position property changed. The new position is
 * written only when the pattern element is an Activity whose position differs, and the activity is
 * then saved through the RIA session.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.LifecycleExtensions
{
    public class PatternElementConfigurationLifecycleExtension : EntityExtensionBase<PatternElementConfiguration>
    {
        /// <summary>
        /// Registers this extension to run as a post-execution operation.
        /// </summary>
        public override RiaFramework.RiaServices.EntityExtensionType GetExtensionType()
        {
            return RiaFramework.RiaServices.EntityExtensionType.PostExecutionOperation;
        }

        public override void OnSave(ISession session, PatternElementConfiguration patternElementConfiguration)
        {
            ApplyPositionToActivity(session, patternElementConfiguration);
        }

        public override void OnUpdate(ISession session, PatternElementConfiguration patternElementConfiguration, string propertyName)
        {
            if (propertyName == nameof(PatternElementConfiguration.Position))
            {
                ApplyPositionToActivity(session, patternElementConfiguration);
            }
        }

        private void ApplyPositionToActivity(ISession session, PatternElementConfiguration patternElementConfiguration)
        {
            // Without a RIA session attached to the NHibernate session, nothing is applied.
            if (!session.TryGetRiaSession(out var riaSession))
                return;

            // Non-activity elements and positions that already match are skipped, so no redundant
            // save is issued.
            if (patternElementConfiguration?.PatternElement is not Activity activity || activity.Position == patternElementConfiguration.Position)
                return;

            activity.Position = patternElementConfiguration.Position;
            riaSession.SaveOrUpdate(activity);
        }
    }
}
