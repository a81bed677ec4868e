/*
 * Deletes the boards tied to an activity when that activity is deleted: OnDelete queries the
 * domain elements that reference the activity and whose subtype name marks them as a user story
 * board or kanban board, then deletes each in the same NHibernate session.
 */
using NHibernate;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    /// <summary>
    /// Ensures kanban and user story boards are deleted when 'parent'  activity is deleted
    /// </summary>
    public class ActivityDeleteExtension : EntityExtensionBase<Activity>
    {
        /// <summary>
        /// <see cref="EntityExtensionBase{T}.GetExtensionType"/>
        /// </summary>
        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.Delete;
        }

        /// <summary>
        /// <see cref="EntityExtensionBase{T}.OnDelete"/>
        /// </summary>
        public override void OnDelete(ISession session, Activity entity)
        {
            // The match is on the exact stored subtype name, so renaming or moving either board
            // class would drop its rows from this query.
            var q = session.CreateQuery("from IDomainElement de where de.ReferencedElement.Id = :id AND (SubtypeName = 'Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard' OR SubtypeName = 'Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.KanbanBoard' )");
            q.SetParameter("id", entity.Id);

            // List loads every match before the first delete; with no match, nothing is deleted.
            foreach (IDomainElement match in q.List<IDomainElement>())
            {
                session.Delete(match);
            }
        }
    }
}
