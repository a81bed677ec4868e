/*
 * Presents one revision of a domain element as a read-only navigation-path object. Id, Version,
 * Name, StereoType and AllProperties are read straight from the wrapped IDomainElementRevision.
 * Named string values are looked up in its DomainElementProperties list. Related wrappers are
 * built on demand: children come from DomainElements filtered by subtype name, and the owner comes
 * from Parent, fetched through EntityService when Parent is not already a revision element. The
 * session given to the constructor is handed to every wrapper created here, and nothing is cached,
 * so each read builds new lists and wrapper objects.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions
{
	/// <summary>
	/// Revisioned domain entity wrapper generated for: <see cref="PowerPointBookmarkMappingContextNavigationPath"/>
	/// </summary>
	[DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
	[RevisionOfDomainEntityWrapper(typeof(PowerPointBookmarkMappingContextNavigationPath))]
	public class PowerPointBookmarkMappingContextNavigationPathRevision : AbstractDomainEntityWrapperRevision
	{
		#region Utility fields

		/// <summary>
		/// The <see cref="RiaSession"/> instance.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The domain element instance.
		/// </summary>
		public new IDomainElementRevision Instance { get; private set; }

		#endregion
		
		#region Instance properties

		/// <summary>
		/// The id.
		/// </summary>
		[DomainElementInstanceProperty]
		public new long Id
		{
			// Returns 0 rather than throwing when Instance is null; the constructor rejects a null
			// instance, so normally the wrapped element's Id is returned.
			get
			{
				if (Instance != null)
				{
					return Instance.Id;
				}

				return 0;
			}
		}

		/// <summary>
		/// The version.
		/// </summary>
		[DomainElementInstanceProperty]
		public new long Version
		{
			// Same null fallback as Id: 0 when Instance is null, otherwise the wrapped element's
			// Version.
			get
			{
				if (Instance != null)
				{
					return Instance.Version;
				}

				return 0;
			}
		}

		/// <summary>
		/// Returns the instance object of the domain entity wrapper.
		/// </summary>
	    public override object GetInstance()
	    {
	        // Returns the IDomainElementRevision held by this class's own Instance property, which
	        // hides the base member of that name.
	        return Instance;
	    }

	    /// <summary>
	    /// The name.
	    /// </summary>
	    [DomainElementInstanceProperty]
	    public new string Name
	    {
	        get { return Instance.Name; }
	    }

        /// <summary>
        /// The stereo type.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        /// <summary>
        /// All properties of the element.
        /// </summary>
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties
        {
            // The collection comes straight from the wrapped element; it is not copied or filtered
            // here.
            get { return Instance.AllProperties; }
        }

		#endregion

		#region Constructors

		
		/// <summary>
		/// Creates a new PowerPointBookmarkMappingContextNavigationPathRevision.
		/// <param name="session">An instance of <see cref="RiaSession"/>.</param>
		/// <param name="instance">An instance of <see cref="IDomainElementRevision"/>.</param>
		/// </summary>
		public PowerPointBookmarkMappingContextNavigationPathRevision(RiaSession session, IDomainElementRevision instance)
		{
			// Both arguments are required; a null one throws ArgumentNullException naming that
			// parameter before any state is set.
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}
			// The session is kept so that wrappers created by ContextNavigationPath and the
			// inverse-subset getters reuse it, and so EntityService lookups run in it.
			RiaSession = session;
			Instance = instance;
		}
		#endregion

		#region Domain element property proxies

		/// <summary>
		/// The navigation property.
		/// </summary>
		[DomainElementProperty]
		public string NavigationProperty
		{
			get
			{
				// Starting from an empty string means both a missing property and a property whose
				// ValueAsString is null yield "", so callers never receive null.
				var toReturn = "";
				// The lookup matches the exact, case-sensitive property name; if several entries
				// share the name, FirstOrDefault takes the first in list order, and no entry named
				// "NavigationProperty" gives "".
				var propNavigationProperty =
					Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "NavigationProperty");
				if (propNavigationProperty != null && propNavigationProperty.ValueAsString != null)
				{
					toReturn = propNavigationProperty.ValueAsString;
				}
				return toReturn;
			}
		}

		/// <summary>
		/// The element or wrapper type full name.
		/// </summary>
		[DomainElementProperty]
		public string EntityOrWrapperTypeFullName
		{
			get
			{
				// Same lookup and empty-string fallback as NavigationProperty, keyed by
				// "EntityOrWrapperTypeFullName".
				var toReturn = "";
				var propEntityOrWrapperTypeFullName =
					Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EntityOrWrapperTypeFullName");
				if (propEntityOrWrapperTypeFullName != null && propEntityOrWrapperTypeFullName.ValueAsString != null)
				{
					toReturn = propEntityOrWrapperTypeFullName.ValueAsString;
				}
				return toReturn;
			}
		}

		/// <summary>
		/// The source artifact property name.
		/// </summary>
		[DomainElementProperty]
		public string SourceArtifactPropertyName
		{
			get
			{
				// Same lookup and empty-string fallback as NavigationProperty, keyed by
				// "SourceArtifactPropertyName".
				var toReturn = "";
				var propSourceArtifactPropertyName =
					Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceArtifactPropertyName");
				if (propSourceArtifactPropertyName != null && propSourceArtifactPropertyName.ValueAsString != null)
				{
					toReturn = propSourceArtifactPropertyName.ValueAsString;
				}
				return toReturn;
			}
		}

		/// <summary>
		/// The context stereotype name.
		/// </summary>
		[DomainElementProperty]
		public string ContextStereoTypeName
		{
			get
			{
				// Same lookup and empty-string fallback as NavigationProperty, keyed by
				// "ContextStereoTypeName".
				var toReturn = "";
				var propContextStereoTypeName =
					Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ContextStereoTypeName");
				if (propContextStereoTypeName != null && propContextStereoTypeName.ValueAsString != null)
				{
					toReturn = propContextStereoTypeName.ValueAsString;
				}
				return toReturn;
			}
		}

		/// <summary>
		/// The localization key.
		/// </summary>
		[DomainElementProperty]
		public string LocalizationKey
		{
			get
			{
				// Same lookup and empty-string fallback as NavigationProperty, keyed by
				// "LocalizationKey".
				var toReturn = "";
				var propLocalizationKey =
					Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "LocalizationKey");
				if (propLocalizationKey != null && propLocalizationKey.ValueAsString != null)
				{
					toReturn = propLocalizationKey.ValueAsString;
				}
				return toReturn;
			}
		}

		#endregion

		#region Subsets

		/// <summary>
		/// The context navigation path.
		/// </summary>
        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.PowerPointBookmarkMappingContextNavigationPathRevision")]
		public virtual IList<PowerPointBookmarkMappingContextNavigationPathRevision> ContextNavigationPath
        {
            get 
            {
				// A new list is built on each read, so adding to or removing from it does not
				// change the wrapped element.
				IList<PowerPointBookmarkMappingContextNavigationPathRevision> toReturn =
					new List<PowerPointBookmarkMappingContextNavigationPathRevision>();
				// With no instance the result is an empty list, not null.
				if (Instance == null)
				{
					return toReturn;
				}
            
				// Only child elements whose SubtypeName equals the non-revision wrapper's full
				// type name are kept; children of other subtypes are skipped, and the order
				// follows DomainElements.
				foreach (var el in Instance.DomainElements
				.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath"))
				{
					// Each match is wrapped with the same session, which lets nested paths be
					// walked further through their own ContextNavigationPath.
					toReturn.Add(new PowerPointBookmarkMappingContextNavigationPathRevision(RiaSession, el));
				}
				return toReturn;
            }
        }
		
		#endregion

		#region Inverse subsets

		/// <summary>
		/// Inverse subset for property <see cref="PowerPointBookmarkMapping"/>.<see cref="PowerPointBookmarkMapping.ContextNavigationPath"/>
		/// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.PowerPointBookmarkMappingRevision")]
		public virtual PowerPointBookmarkMappingRevision BookmarkMapping
        {
            get 
            {
				// The null-conditional makes both a missing instance and a missing parent return
				// null.
				var p = Instance?.Parent;
				if (p == null)
				{
					return null;
				}
					
				// If the parent is already a revision element it is used directly; otherwise it is
				// loaded through EntityService by its Id and ContextRevisionPointId, so the lookup
				// targets the parent's revision point.
				var idr = p as IDomainElementRevision;
				if (idr == null)
				{
					idr = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, p.Id, p.ContextRevisionPointId);
				}
		
				// The owner is returned only when its subtype is the bookmark mapping type; a
				// parent of another subtype, such as another navigation path, gives null here and
				// is reached through ParentContextNavigationPath instead.
				if (idr != null && idr.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMapping")
				{
					return new PowerPointBookmarkMappingRevision(RiaSession, idr);
				}
				return null;
            }
        }

		/// <summary>
		/// Inverse subset for property <see cref="PowerPointBookmarkMappingContextNavigationPath"/>.<see cref="PowerPointBookmarkMappingContextNavigationPath.ContextNavigationPath"/>
		/// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapperRevisions.PowerPointBookmarkMappingContextNavigationPathRevision")]
		public virtual PowerPointBookmarkMappingContextNavigationPathRevision ParentContextNavigationPath
        {
            get 
            {
				// Resolution works the same as in BookmarkMapping; the two getters differ only in
				// the subtype they accept, so for a given parent at most one of them returns a
				// wrapper.
				var p = Instance?.Parent;
				if (p == null)
				{
					return null;
				}
					
				var idr = p as IDomainElementRevision;
				if (idr == null)
				{
					idr = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, p.Id, p.ContextRevisionPointId);
				}
		
				if (idr != null && idr.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointBookmarkMappingContextNavigationPath")
				{
					return new PowerPointBookmarkMappingContextNavigationPathRevision(RiaSession, idr);
				}
				return null;
            }
        }

		#endregion
	}
}
