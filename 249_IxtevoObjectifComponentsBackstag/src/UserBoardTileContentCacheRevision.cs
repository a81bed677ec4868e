/*
 * Wraps one domain element revision as a read-only, historical view of a user board tile content
 * cache. Id, Version, Name, stereotype and property list read straight through to that revision.
 * The cached bytes and view type id are looked up by name among its element properties. The owning
 * tile is reached through the revision's parent and, when needed, loaded through the kept session.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions
{
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(UserBoardTileContentCache))]
    public class UserBoardTileContentCacheRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept so that navigation properties such as UserBoardTile can load related revisions and
        /// hand the same session on to the wrappers they create.
        /// </summary>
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

        public UserBoardTileContentCacheRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are required, and Instance is set only here, so a built wrapper
            // always has a revision to read from.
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
		[Ixtevo.RiaFramework.RiaEntityAttributes.ByteArrayFormatAttribute("Undefined")]
		public byte[] ValueAsByteArray
		{
			get
			{
				byte[] value = null;
				// Takes the first property whose name matches exactly; a missing property and a
				// null value both give null.
				IDomainElementPropertyRevision p = this.Instance.DomainElementProperties.FirstOrDefault(property => property.PropertyName == "ValueAsByteArray");
				if (p != null && p.ValueAsByteArray != null)
				{
					value = p.ValueAsByteArray;
				}
				return value;
			}
		}

		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementPropertyAttribute()]
		public string ViewTypeUuid
		{
			get
			{
				// Unlike the byte array, a missing property or a null value yields the empty
				// string, so callers never get null here.
				string value = "";
				IDomainElementPropertyRevision p = this.Instance.DomainElementProperties.FirstOrDefault(property => property.PropertyName == "ViewTypeUuid");
				if (p != null && p.ValueAsString != null)
				{
					value = p.ValueAsString;
				}
				return value;
			}
		}

		[SubsetsAttribute(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappersRevisions.UserBoardTileRevision")]
		public virtual UserBoardTileRevision UserBoardTile
		{
			get
			{
				// The tile is the revision's owner in the element tree, so no parent means no
				// tile.
				IElementRevision elementRevision = Instance?.Parent;
				if (elementRevision == null)
				{
					return null;
				}

				// The parent may come back as a plain element revision. In that case it is fetched
				// again through the session by its id and context revision point, so that its
				// subtype name can be checked.
				IDomainElementRevision domainElementRevision = elementRevision as IDomainElementRevision;
				if (domainElementRevision == null)
				{
					domainElementRevision = RiaSession.QueryEntity<IDomainElementRevision>(elementRevision.Id, elementRevision.ContextRevisionPointId);
				}
				// A parent of any other subtype is not treated as a tile, so the property returns
				// null rather than a mistyped wrapper.
				if (domainElementRevision != null && domainElementRevision.SubtypeName == "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.UserBoardTile")
				{
					return new UserBoardTileRevision(this.RiaSession, domainElementRevision);
				}
				return null;
			}
		}
		#endregion

	}
}
