/*
 * Wraps one revision of a block interface operation element together with the session it was read
 * through, so that it can be shown as a typed revision object. Id, Version, Name, StereoType and
 * AllProperties are passed straight through from the wrapped element. Description and Declaration
 * are looked up by name among the element's domain properties. BlockInterface walks up to the
 * parent element and wraps it only when it is a block interface. RiaSession and Instance have
 * private setters and are assigned only in the constructor, so every property reads the same
 * element and session for the wrapper's whole life.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    /// <summary>
    /// Revision wrapper class for wrapping BlockInterfaceOperation entity.
    /// </summary>
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceOperation))]
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainElementRevision))]
    public class BlockInterfaceOperationRevision : AbstractDomainEntityWrapperRevision
    {
        #region Construction
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="session">Session</param>
        /// <param name="instance">Instance</param>
        /// <exception cref="ArgumentNullException">Thrown when arguments were null.</exception>
        public BlockInterfaceOperationRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are checked before either is stored, so a wrapper never holds a null
            // session or a null element; BlockInterface later needs the session to query the
            // parent.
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


        #endregion

        #region Value Properties

        #region Id

        /// <summary>
        /// Gets the property value.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public long Id
        {
            get
            {
                // Gives 0 instead of throwing when no element is held; Version below follows the
                // same rule.
                return (this.Instance != null) ? Instance.Id : 0;
            }
        }

        #endregion

        #region Version
        /// <summary>
        /// Gets the property value.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public long Version
        {
            get
            {
                return (this.Instance != null) ? Instance.Version : 0;
            }
        }

        #endregion

        #region Instance
        /// <summary>
        /// Hands back the same element reference that the Instance property exposes, typed as
        /// object.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }
        #endregion

        #region Name

        /// <summary>
        /// Gets the property value.
        /// </summary>
        [DomainElementInstancePropertyAttribute]
        public string Name
        {
            get
            {
                return this.Instance.Name;
            }
        }
        #endregion
        #region StereoType

        /// <summary>
        /// Gets the property value.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
        }

        #endregion
        #region AllProperties

        /// <summary>
        /// Gets the property value.
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }

        #endregion

        #endregion

        #region Session
        /// <summary>
        /// The session that created this wrapper; it is also passed on to the
        /// BlockInterfaceRevision built from the parent.
        /// </summary>
        protected RiaSession RiaSession
        {
            get;
            private set;
        }
        #endregion
        #region Instance
        public IDomainElementRevision Instance
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Gets the property value.
        /// </summary>
        [DomainElementPropertyAttribute]
        [LargeTextFormatAttribute("RTF")]
		public string Description
		{
			get 
			{
            // Starting from an empty string means callers get "" rather than null when there is no
            // property named Description, or when that property has no RTF value.
            string returnString = "";
            // Matching is by exact property name, and FirstOrDefault takes only the first match if
            // several properties share the name.
            var descriptionProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
            if (descriptionProperty != null && descriptionProperty.ValueAsRtf != null)
            {
                returnString = descriptionProperty.ValueAsRtf;
            }
            return returnString;
			} 
		}



        /// <summary>
        /// Gets the property value.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockInterfaceRevision")]
        public virtual BlockInterfaceRevision BlockInterface
        {
            get
            {
                // There are three outcomes: with no parent the result is null; a parent that is
                // not a block interface also gives null; otherwise the parent is wrapped.
                var parent = this.Instance == null ? null : this.Instance.Parent;
                if (parent == null)
                {
                    return null;
                }
                // A parent that is already a domain element revision is used as it is. Otherwise
                // it is fetched again by its Id and ContextRevisionPointId, so the owner is read
                // at the same revision point that the parent reference carries.
                var po = parent as IDomainElementRevision;
                if (po == null)
                {
                    po = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
                }
                // A failed query, or an owner of any other subtype, returns null instead of a
                // wrongly typed wrapper.
                if (po != null && po.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")
                {
                    return new BlockInterfaceRevision(RiaSession, po);
                }
                return null;
            }
        }
		/// <summary>
        /// Gets the property value.
        /// </summary>
        [DomainElementPropertyAttribute]
		public string Declaration
		{
			get 
			{
            // Follows the Description pattern, but it reads the plain string value of the
            // Declaration property instead of its RTF form.
            string returnString = "";
            var descriptionProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Declaration");
            if (descriptionProperty != null && descriptionProperty.ValueAsString != null)
            {
                returnString = descriptionProperty.ValueAsString;
            }
            return returnString;
			} 
		}

    }
}
