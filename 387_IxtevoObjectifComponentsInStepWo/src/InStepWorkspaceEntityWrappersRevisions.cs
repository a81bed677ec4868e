/*
 * Wraps one revision of a domain element so that it reads as navigation bar settings, exposing its
 * id, version, name, stereotype, properties, a string property and the project user revision that
 * owns it. The extension methods build these wrappers in three ways: from a NavigationBarSettings
 * wrapper by revision point id, from the same wrapper over a time range, and from the domain
 * elements of a ProjectUserRevision. Each of the three keeps only revisions whose SubtypeName
 * equals the full type name of NavigationBarSettings. Each wrapper keeps the session it was built
 * with and uses it later to query the owner.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(NavigationBarSettings))]
    public class NavigationBarSettingsRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept so that ProjectUser can query the owning user revision in the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Set only by the constructor, which rejects null.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id
        {
            get { return Instance != null ? Instance.Id : 0L; }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0L; }
        }

        /// <summary>
        /// Returns the wrapped IDomainElementRevision itself, not this wrapper.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Both arguments are required, and a null one raises ArgumentNullException named after
        /// that parameter.
        /// </summary>
        public NavigationBarSettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            RiaSession = session;
            Instance = instance;
        }

        #region Properties

        [DomainElementProperty]
        public string ExpandedViewGroupUuids
        {
            get
            {
                // Starts empty so that callers get "" rather than null when the property is absent
                // or has no value.
                var output = "";
                // Only the first property with this exact name is read. For example, properties
                // named "A" and "ExpandedViewGroupUuids" with value null give "".
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ExpandedViewGroupUuids");
                if (prop != null && prop.ValueAsString != null)
                {
                    output = prop.ValueAsString;
                }
                return output;
            }
        }

        #endregion

        #region Associations

        /// <summary>
        /// Gets the project user that owns this element.
        /// </summary>
        /// <value>
        /// The owner.
        /// </value>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual ProjectUserRevision ProjectUser
        {
            get
            {
                // A null Instance or an element with no parent both give a null owner.
                var ownerElement = Instance?.Parent;

                if (ownerElement == null)
                {
                    return null;
                }

                // When the parent is already a ProjectUserRevision, it is returned as is and no
                // query is made.
                if (ownerElement is ProjectUserRevision ownerAsUserRevision)
                {
                    return ownerAsUserRevision;
                }

                // Otherwise the owner is loaded by the parent's id at the parent's context
                // revision point, so it matches the revision this element was read at.
                return EntityService.QueryEntity<ProjectUserRevision>(RiaSession, ownerElement.Id, ownerElement.ContextRevisionPointId);
            }
        }
        #endregion
    }

    /// <summary>
    /// Creates NavigationBarSettingsRevision wrappers from a NavigationBarSettings wrapper.
    /// </summary>
    public static class NavigationBarSettingsRevisionExtension
    {
        /// <summary>
        /// Gets a revision of the specified domain entity wrapper by ID and revision point ID.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">Session.</param>
        /// <param name="revisionPointId">The ID of the revision point.</param>
        /// <returns>The revision as required</returns>
        public static NavigationBarSettingsRevision GetRevisionByRevisionPointId(this NavigationBarSettings wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // A revision point id of zero counts as unset and is rejected before any lookup.
            if (revisionPointId == 0L)
            {
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            }
            
            // The revision is wrapped only if it exists and its subtype is NavigationBarSettings.
            // A revision of any other subtype gives null, not an exception.
            var revisionInstance = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if (revisionInstance != null && revisionInstance.SubtypeName == typeof (NavigationBarSettings).FullName)
            {
                return new NavigationBarSettingsRevision(session, revisionInstance);
            }
            return null;
        }

        /// <summary>
        /// Gets revision of the specified domain entity wrapper by ID in all revisions between start date and end date.
        /// </summary>
        /// <param name="wrapper">The wrapper.</param>
        /// <param name="session">Session.</param>
        /// <param name="startRevisionTime">The start revision time.</param>
        /// <param name="endRevisionTime">The end revision time.</param>
        /// <returns>The revisions as required</returns>
        public static IList<NavigationBarSettingsRevision> GetRevisionsByRevisionTime(this NavigationBarSettings wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", "session");
            }
            // Equal start and end times pass this check, and only a reversed range is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            }

            IList<NavigationBarSettingsRevision> revisions = new List<NavigationBarSettingsRevision>();

            // A wrapper without an instance gives an empty list instead of an exception.
            if (wrapper.Instance == null)
            {
                return revisions;
            }

            // Revisions of other subtypes in the range are skipped, so the list can be shorter
            // than what the time query returned, or empty.
            var revisionInstances = wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == typeof(NavigationBarSettings).FullName);
            foreach (var revInstance in revisionInstances)
            {
                revisions.Add(new NavigationBarSettingsRevision(session, revInstance));
            }

            return revisions;
        }
    }

    /// <summary>
    /// Adds to ProjectUserRevision a way to list the navigation bar settings among its domain
    /// elements.
    /// </summary>
    [EntityWrapperExtension(typeof(ProjectUserRevision))]
    public static class InStepWorkspaceEntityWrappersRevisionsProjectUserExt
    {
        /// <summary>
        /// Gets the NavigationBarSettings.
        /// </summary>
        /// <param name="projectUserRevision">The person element the property belongs to.</param>
        /// <param name="session">The session.</param>
        /// <returns>The NavigationBarSettings. </returns>
        [Subsets(typeof(IElementRevision), "DomainElements")]
        [ExtensionMethodWrapperType(typeof(NavigationBarSettingsRevision))]
        public static IList<NavigationBarSettingsRevision> GetNavigationBarSettings(this ProjectUserRevision projectUserRevision, RiaSession session)
        {
            // A new list is built on each call, and it is empty when the user has no matching
            // elements.
            IList<NavigationBarSettingsRevision> domainElements = new List<NavigationBarSettingsRevision>();
            // Only elements whose SubtypeName equals the NavigationBarSettings full name are
            // wrapped. Each is wrapped with the session passed in, not a session taken from the
            // project user.
            foreach (var p in projectUserRevision.DomainElements.Where(p => p.SubtypeName == typeof (NavigationBarSettings).FullName))
            {
                domainElements.Add(new NavigationBarSettingsRevision(session, p));
            }
            return domainElements;
        }
    }
}
