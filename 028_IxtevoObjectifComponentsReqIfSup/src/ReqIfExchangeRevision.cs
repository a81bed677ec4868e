namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions
{
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    
    /// <summary>
    /// Revision wrapper for EntityType <see cref="ReqIfExchange"/>.
    /// </summary>
    /// <remarks>
    /// For the definition of the wrapper, refer to the provisioned EntityType.
    /// </remarks>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange))]
    public partial class ReqIfExchangeRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Held so reference lookups can query the session for targets that are not already
        /// revision instances.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Set only by the constructor, which rejects null, so it is never null once construction
        /// succeeds.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

		#region predefined/inherited properties

        /// <summary>
        /// Wrapper reverting to base-EntityType predefined property 'Id'.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id { get { return this.Instance != null ? this.Instance.Id : default(long); } }

        /// <summary>
        /// Wrapper reverting to base-EntityType predefined property 'Version'.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version { get { return this.Instance != null ? this.Instance.Version : default(long); } }

        /// <summary>
		/// Returns the wrapped revision instance.
        /// </summary>
        /// <returns>
        /// The wrapped revision instance.
        /// </returns>
		public override object GetInstance()
		{
            // Returns the raw revision, not this wrapper, so callers get the underlying domain
            // element.
            return this.Instance;
		}

        /// <summary>
        /// Wrapper reverting to base-EntityType predefined property 'Name'.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name { get { return this.Instance.Name; } }

        /// <summary>
        /// Wrapper reverting to base-EntityType predefined property reference 'StereoType'.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")] 
        public IStereoTypeRevision StereoType { get { return this.Instance.StereoType; } }

        /// <summary>
        /// Wrapper reverting to base-EntityType predefined reference 'AllProperties'.
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")] 
        public ReadOnlyCollection<IPropertyRevision> AllProperties { get { return this.Instance.AllProperties; } }
		#endregion

		#region constructors
        /// <summary>
        /// Initializes a new wrapper instance for <see cref="ReqIfExchange"/>.
        /// </summary>
        /// <param name="session">Corresponding RiaSession.</param>
        /// <param name="instance">RevisionDomainElement wrapped by the new instance.</param>
        public ReqIfExchangeRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are checked before either is stored, so a failed construction leaves
            // no half-set wrapper.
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
		#endregion

		#region properties

        /// <summary>
        /// Revision wrapper for the property "Identifier" defined by EntityType <see cref="ReqIfExchange"/>.
        /// </summary>
		[DomainElementProperty]
        public string Identifier
        {
            // Reads the stored revision on every access; nothing is cached, so each call searches
            // the property list again.
            get
            {
                // default value, if the property is not provisioned on the EntityType.
                string @result = "";

				// get the provisioned property.
		        var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                // A missing property and a property with a null value both yield the empty string,
                // so callers cannot tell them apart.
                if (prop != null && prop.ValueAsString != null)
                {
                    // If several properties share the name, only the first one found is used.
                    @result = prop.ValueAsString;
                }
				
                return @result;
            }
        }

        /// <summary>
        /// Revision wrapper for the property "CreationTime" defined by EntityType <see cref="ReqIfExchange"/>.
        /// </summary>
		[DomainElementProperty]
        public System.DateTime? CreationTime
        {
            get
            {
                // Stays null when the property is missing or has no date, unlike the string
                // properties, which fall back to "".
                DateTime? @result = default(DateTime?);
                
				// get the provisioned property.
		        var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "CreationTime");
                if (prop != null)
                {
                    if(prop.ValueAsDateTime.HasValue)
                    {
                        @result = prop.ValueAsDateTime;
                    }
                }
				
                return @result;
            }
        }

        /// <summary>
        /// Revision wrapper for the property "RepositoryId" defined by EntityType <see cref="ReqIfExchange"/>.
        /// </summary>
		[DomainElementProperty]
        public string RepositoryId
        {
            // Same rule as Identifier: an absent or null value reads as "".
            get
            {
                // default value, if the property is not provisioned on the EntityType.
                string @result = "";

				// get the provisioned property.
		        var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RepositoryId");
                if (prop != null && prop.ValueAsString != null)
                {
                    @result = prop.ValueAsString;
                }
				
                return @result;
            }
        }

        /// <summary>
        /// Revision wrapper for the property "ReqIfToolId" defined by EntityType <see cref="ReqIfExchange"/>.
        /// </summary>
		[DomainElementProperty]
        public string ReqIfToolId
        {
            // Same rule as Identifier: an absent or null value reads as "".
            get
            {
                // default value, if the property is not provisioned on the EntityType.
                string @result = "";

				// get the provisioned property.
		        var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ReqIfToolId");
                if (prop != null && prop.ValueAsString != null)
                {
                    @result = prop.ValueAsString;
                }
				
                return @result;
            }
        }

        /// <summary>
        /// Revision wrapper for the property "SourceToolId" defined by EntityType <see cref="ReqIfExchange"/>.
        /// </summary>
		[DomainElementProperty]
        public string SourceToolId
        {
            // Same rule as Identifier: an absent or null value reads as "".
            get
            {
                // default value, if the property is not provisioned on the EntityType.
                string @result = "";

				// get the provisioned property.
		        var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceToolId");
                if (prop != null && prop.ValueAsString != null)
                {
                    @result = prop.ValueAsString;
                }
				
                return @result;
            }
        }

        /// <summary>
        /// Revision wrapper for the property "RevisionPointId" defined by EntityType <see cref="ReqIfExchange"/>.
        /// </summary>
		[DomainElementProperty]
        public long RevisionPointId
        {
            // A missing property and a stored 0 both read as 0, so 0 cannot mark the absence of a
            // revision point.
            get
            {
                // default value, if the property is not provisioned on the EntityType.
                long @result = default(long);
                
				// get the provisioned property.
		        var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RevisionPointId");
                if (prop != null)
                {
                    if(prop.ValueAsLong.HasValue)
                    {
                        @result = prop.ValueAsLong.Value;
                    }
                }
				
                return @result;
            }
        }

        /// <summary>
        /// Revision wrapper for the property "ReqIfMapping" defined by EntityType <see cref="ReqIfExchange"/>.
        /// </summary>
        /// <remarks>
        /// The revision target type is <see cref="ReqIfMappingRevision"/>.
        /// </remarks>
		[Subsets(typeof(IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.ReqIfMappingRevision")]
        public virtual ReqIfMappingRevision ReqIfMapping
        {
            // Every read builds a new ReqIfMappingRevision, so two reads give different wrapper
            // objects for the same target.
            get
            {
                // get the provisioned property.
                IElementRevision @baseResult = this.Instance?.ReferencedElement;
                // The mapping is stored as the element's generic referenced element, not as a
                // named property.
                IElementRevision @propertyValue = @baseResult;

                // return null in case of a null value.
                if (@propertyValue == null)
                {
                    return null;
                }
                
                // test cast to the revision property "TargetRevision".
                if (@propertyValue is IDomainElementRevision targetRevision)
                {
                    // test the target-type and create a wrapper instance.
                    if (targetRevision.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfMapping")
                    {
                        // A referenced element of any other subtype yields null rather than a
                        // wrapper of the wrong type.
                        return new ReqIfMappingRevision(this.RiaSession, targetRevision);
                    }
                }
                else
                {
                    // Reloads the target from the session at the reference's own revision point,
                    // so the mapping is read as of that point in history.
                    targetRevision = RiaSession.QueryEntity<IDomainElementRevision>(@propertyValue.Id, @propertyValue.ContextRevisionPointId);
                    // The query may return nothing, and the result then falls through to null.
                    if (targetRevision != null)
                    {
                        // test the target-type and create a wrapper instance.
                        if (targetRevision.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfMapping")
                        {
                            return new ReqIfMappingRevision(this.RiaSession, targetRevision);
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Revision wrapper for the property "Package" defined by EntityType <see cref="ReqIfExchange"/>.
        /// </summary>
        /// <remarks>
        /// The revision target type is <see cref="IPackageRevision"/>.
        /// </remarks>
		[Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Package
        {
            // The owning package is the element's parent; no subtype check is made, only the cast
            // to IPackageRevision.
            get
            {
                // get the provisioned property.
                IElementRevision @baseResult = this.Instance?.Parent;
                IElementRevision @propertyValue = @baseResult;

                // return null in case of a null value.
                if (@propertyValue == null)
                {
                    return null;
                }
                
                // test cast to the revision property "TargetRevision".
                if (@propertyValue is IPackageRevision targetRevision)
                {
                    // A parent that is already a package revision is returned directly, with no
                    // query to the session.
                    return targetRevision;
                }
                else
                {
                    // Otherwise the package is loaded at the parent's revision point; the query
                    // result is returned as it is, even if null.
                    return this.RiaSession.QueryEntity<IPackageRevision>(@propertyValue.Id, @propertyValue.ContextRevisionPointId);
                }
            }
        }
		#endregion

        #region FileStream gets delegated through Revisions to FileStreams on EntityType
        /// <summary>
        /// Delegate to the "FileStream" revision property for the property "ReqIFToolExtensions" defined by EntityType <see cref="ReqIfExchange"/>.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="createProperty">Create property, if it is missing.</param>
        /// <returns>FileStream-wrapper-revision instance.</returns>
        public virtual IDomainElementPropertyRevision GetFileStreamProperty(string propertyName, bool createProperty)
        {
            // Stays null when the known file property has not been stored on this revision.
            IDomainElementPropertyRevision @result = null;
            
            // Only the name "ReqIFToolExtensions" is accepted; any other name throws instead of
            // returning null.
            if(propertyName == "ReqIFToolExtensions")
            {
                // createProperty is ignored, because a stored revision cannot gain new properties.
                @result = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == propertyName);
            }
            else
            {
                throw new Exception(String.Format("filestream property '{0}' does not exist.", propertyName));
            }
            
            return @result;
        }

        /// <summary>
        /// Delegate to the "FileStream" revision property for the property "ReqIFToolExtensions" defined by EntityType <see cref="ReqIfExchange"/>.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <exception cref="System.NotSupportedException">Always!</exception>
        public virtual void DeleteFileStreamProperty(string propertyName)
        {
            // Revisions are read-only, so removing a file always throws, whatever name is passed.
            throw new System.NotSupportedException("Removing of FileStreams on Revision is not allowed.");
        }

        /// <summary>
        /// Delegate to the "FileStream" revision property for the property "ReqIFToolExtensions" defined by EntityType <see cref="ReqIfExchange"/>.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <exception cref="System.NotSupportedException">Always!</exception>
        public virtual void ResetFileStreamProperty(string propertyName)
        {
            // Resetting would change stored history, so it always throws, like Delete.
            throw new System.NotSupportedException("Removing of FileStreams on Revision is not allowed.");
        }

        /// <summary>
        /// Name of the "FileStream" property "ReqIFToolExtensions" defined by EntityType <see cref="ReqIfExchange"/>.
        /// </summary>
        public string ReqIFToolExtensions
        {
            get
            {
                // This property returns the property name, not the file, and is the key used by
                // the typed get, delete and reset methods below.
                return "ReqIFToolExtensions";
            }
        }

        /// <summary>
        /// Gets the "FileStream" revision property "ReqIFToolExtensions" defined by EntityType <see cref="ReqIfExchange"/>.
        /// </summary>
        /// <param name="createProperty">Create property, if it is missing.</param>
        /// <returns>FileStream-wrapper-revision instance.</returns>
        public virtual IDomainElementPropertyRevision GetReqIFToolExtensionsProperty(bool createProperty)
        {
            // Because of the name check in GetFileStreamProperty, this never throws; it returns
            // null if no file is stored.
            return GetFileStreamProperty(ReqIFToolExtensions, createProperty);
        }

        /// <summary>
        /// Deletes the "FileStream" revision property "ReqIFToolExtensions" defined by EntityType <see cref="ReqIfExchange"/>.
        /// </summary>
        /// <exception cref="System.NotSupportedException">Always!</exception>
        public virtual void DeleteReqIFToolExtensionsProperty()
        {
            DeleteFileStreamProperty(ReqIFToolExtensions);
        }

        /// <summary>
        /// Resets the "FileStream" revision property "ReqIFToolExtensions" defined by EntityType <see cref="ReqIfExchange"/>.
        /// </summary>
        /// <exception cref="System.NotSupportedException">Always!</exception>
        public virtual void ResetReqIFToolExtensionsProperty()
        {
            ResetFileStreamProperty(ReqIFToolExtensions);
        }
        #endregion
    }
}
