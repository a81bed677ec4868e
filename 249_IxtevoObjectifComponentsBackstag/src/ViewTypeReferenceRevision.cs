/*
 * Wraps one domain element revision as a read-only, historical view of a view type reference.
 * Identity, name, stereotype and property list come straight from the wrapped revision. The single
 * stored value, the view type id, is looked up by property name among the revision's element
 * properties.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ViewTypeReference))]
    public class ViewTypeReferenceRevision : AbstractDomainEntityWrapperRevision
    {
        protected RiaSession RiaSession { get; private set; }

        public IDomainElementRevision Instance { get; private set; }

        [DomainElementInstancePropertyAttribute]
        public long Id { get { return Instance == null ? 0 : Instance.Id; } }

        [DomainElementInstancePropertyAttribute]
        public long Version { get { return Instance == null ? 0 : Instance.Version; } }

        public override object GetInstance()
        {
            return Instance;
        }

		#region Domain Generated Properties
		/// <summary>
		/// Name, StereoType and AllProperties read through Instance with no null check, so they
		/// rely on the constructor's guard to avoid failing.
		/// </summary>
		[DomainElementInstancePropertyAttribute]
        public string Name
        {
            get
            {
                return Instance.Name;
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return Instance.StereoType;
            }
        }

        [SubsetsAttribute(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }
        #endregion

        public ViewTypeReferenceRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are required, so a built wrapper always holds a session and a
            // revision.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }

		#region Generated Properties
		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
		public string ViewTypeUuid
		{
			get
			{
				// Starts as the empty string, so a missing ViewTypeUuid property or a null string
				// value both come back as empty, never null.
				string value = "";
				// Property names are matched exactly, and if several properties share the name,
				// the first one wins.
				IDomainElementPropertyRevision p = this.Instance.DomainElementProperties.FirstOrDefault(property => property.PropertyName == "ViewTypeUuid");
				if (p != null && p.ValueAsString != null)
				{
					value = p.ValueAsString;
				}
				return value;
			}
		}
		#endregion

	}
}
