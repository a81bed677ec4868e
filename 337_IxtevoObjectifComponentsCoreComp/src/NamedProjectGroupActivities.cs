/*
 * Keeps only Activity rows that have an ActivityResource whose project group's IElement name
 * matches the pattern passed as the condition parameter. ObjectifSessionInfo serves only as a gate
 * here; its contents are not read.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreFilters
{
    [SqlFilterFragmentBuilderConfiguration(false, true, true)]
    public class NamedProjectGroupActivities : SqlFilterFragmentBuilderBase<SqlCondition, EntityComponent.Entities.Activity>
    {
        public override bool IsAvailableInSessionContext(RiaSession session)
        {
            return true;
        }

        protected override string GetWhereConditionFragment(RiaSession session, SqlCondition condition)
        {
            var info = session.SessionInfo as ObjectifSessionInfo;
            if (info == null)
                return null;

            // Formats the parameter as text and doubles each single quote so the value stays
            // inside the quoted literal; for example, Ops' team becomes Ops'' team.
            var groupName = $"{condition.Param}".Replace("'", "''");

            // Uses LIKE, so % and _ in the group name act as wildcards rather than as literal
            // characters.
            return $@"{ContextTableWithIdentifier} IN (SELECT activityElement.OwnerID FROM ActivityResource
  INNER JOIN IElement as activityElement ON ActivityResource.ID = activityElement.IElementID
  INNER JOIN PROJECTGROUP ON ActivityResource.PROJECTGROUP = PROJECTGROUP.ID
  INNER JOIN IElement as projectGroupElement ON PROJECTGROUP.ID = projectGroupElement.IElementID
  WHERE projectGroupElement.[Name] like '{groupName}')";
        }
    }
}
