/*
 * Adds two lookups to OrganizationRoadMapChartInstance that fetch earlier states of its underlying
 * element and wrap them as OrganizationRoadMapChartInstanceRevision. Both check their arguments
 * first, hand the revision search to the wrapper's Instance, and keep only results whose
 * SubtypeName is the road map chart type name. A revision of another kind is therefore never
 * wrapped.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
    public static class OrganizationRoadMapChartInstanceRevisionExtension
    {
        public static OrganizationRoadMapChartInstanceRevision GetRevisionByRevisionPointId(this OrganizationRoadMapChartInstance wrapper, RiaSession session, long revisionPointId)
        {
            // Null arguments raise ArgumentException, not ArgumentNullException, with the
            // parameter name set.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
        
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
        
            // Only 0 is rejected. Any other value, including a negative one, goes on to the
            // lookup.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }
        
            IDomainElementRevision el = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Null is returned both when no revision is found and when the revision found is of
            // another subtype, so callers must check for null.
            if (el != null)
            {
                if (el.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance")
                {
                    return new OrganizationRoadMapChartInstanceRevision(session, el);
                }
            }
        
            return null;
        }

        public static IList<OrganizationRoadMapChartInstanceRevision> GetRevisionsByRevisionTime(this OrganizationRoadMapChartInstance wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
        
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
        
            // Equal start and end times are allowed. Only a start later than the end throws.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }
        
            IList<OrganizationRoadMapChartInstanceRevision> elements = new List<OrganizationRoadMapChartInstanceRevision>();
            // A wrapper with no instance yields an empty list instead of an exception.
            if (wrapper.Instance == null)
            {
                return elements;
            }
        
            foreach (IDomainElementRevision el in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime))
            {
                // Results keep the order the instance returns them in, and entries of other
                // subtypes are skipped rather than reported.
                if (el.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.OrganizationRoadMapChartInstance")
                {
                    elements.Add(new OrganizationRoadMapChartInstanceRevision(session, el));
                }
            }
        
            return elements;
        }

    }
}
