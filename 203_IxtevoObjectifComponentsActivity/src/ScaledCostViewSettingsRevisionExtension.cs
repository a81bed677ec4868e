/*
 * Adds lookup methods to the ScaledCostViewSettings wrapper that fetch historical revisions of its
 * underlying element and wrap each one as a ScaledCostViewSettingsRevision. Both methods validate
 * their arguments with ArgumentException, delegate to the instance's revision queries, and keep
 * only elements whose SubtypeName marks them as scaled cost view settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
    public static class ScaledCostViewSettingsRevisionExtension
    {
        public static ScaledCostViewSettingsRevision GetRevisionByRevisionPointId(this ScaledCostViewSettings wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper is null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session is null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // 0 counts as "not set", so callers must pass an actual revision point id.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }

            var element = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Returns null both when no revision exists at that point and when the element found
            // there has a different subtype.
            if (element != null && element.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ScaledCostViewSettings")
            {
                return new ScaledCostViewSettingsRevision(session, element);
            }

            return null;
        }

        public static IList<ScaledCostViewSettingsRevision> GetRevisionsByRevisionTime(this ScaledCostViewSettings wrapper, RiaSession session,
            DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper is null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session is null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Equal start and end times are allowed; only a reversed range throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<ScaledCostViewSettingsRevision> list = new List<ScaledCostViewSettingsRevision>();
            // A wrapper without an instance yields an empty list rather than an exception.
            if (wrapper.Instance == null)
            {
                return list;
            }

            // Revisions of other subtypes are dropped, so the list can be shorter than what the
            // instance query returns; each kept element gets its own wrapper sharing the given
            // session.
            foreach (var el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el =>
                el.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.ScaledCostViewSettings"))
            {
                list.Add(new ScaledCostViewSettingsRevision(session, el));
            }
            return list;
        }
    }
}
