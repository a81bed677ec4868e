using System;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
  /// <summary>
  /// <p>This class represents a revision of a the <code>ActivityActionDerivedBlockRshp</code> class.</p>
  /// <p>It encapsulates a revision of a domain dependency. When you create an instance you provide an instance of <code>RiaSession</code> which is used to perform service calls.</p>
  /// </summary>
 [DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))] 
 [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ActivityActionDerivedBlockRshp))]
public class ActivityActionDerivedBlockRshpRevision : AbstractDomainEntityWrapperRevision
{
     /// <summary>
    /// Session property for the ActivityActionDerivedBlockRshpRevision.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
     /// <summary>
    /// Instance property for the ActivityActionDerivedBlockRshpRevision.
    /// </summary>
    public IDomainDependencyRevision Instance { get; private set; }

/// <summary>
/// ID property for the ActivityActionDerivedBlockRshpRevision.
/// </summary>
   [DomainElementInstanceProperty] 
public Int64 Id
{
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
/// Version property for the ActivityActionDerivedBlockRshpRevision.
/// </summary>
   [DomainElementInstanceProperty] 
public Int64 Version
{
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
/// GetInstance method for the ActivityActionDerivedBlockRshpRevision.
/// </summary>
	public override object GetInstance()
	{
		return this.Instance;
	}

/// <summary>
/// Name property for the ActivityActionDerivedBlockRshpRevision.
/// </summary>
[DomainElementInstanceProperty] 
public String Name
{
get 
    { 
		// Unlike Id and Version, this getter has no null check on Instance. The constructor
		// rejects a null instance, and the setter is private, so Instance cannot become null after
		// construction.
		return Instance.Name;
	}
}

/// <summary>
/// StereoType property for the ActivityActionDerivedBlockRshpRevision.
/// </summary>
[Subsets(typeof(IElementRevision), "StereoType")] 
public IStereoTypeRevision StereoType
{
get 
    { 
		return Instance.StereoType;
	}
}

/// <summary>
/// AllProperties property for the ActivityActionDerivedBlockRshpRevision.
/// </summary>
[Subsets(typeof(IElementRevision), "AllProperties")] 
public ReadOnlyCollection<IPropertyRevision> AllProperties
{
get 
    { 
		return Instance.AllProperties;
	}
}

        /// <summary>
        /// This is the default constructor for the <code>ActivityActionDerivedBlockRshpRevision</code> class.
        /// </summary>
        /// <param name="session">The session to use. Cannot be null</param>
        /// <param name="instance">The instance of the underlying Entity. Cannot be null.</param>
        public ActivityActionDerivedBlockRshpRevision(RiaSession session, IDomainDependencyRevision instance)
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

/// <summary>
/// ParentBlock property for the ActivityActionDerivedBlockRshpRevision.
/// </summary>
[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")] 
public virtual BlockRevision ParentBlock
{
get 
    { 
		// The null-conditional operator covers two cases: Instance being null, and Instance not
		// implementing IDependsRelationshipRevision. The `as`-free cast would throw on the second
		// case, so only a null Instance reaches the null check below.
		IElementRevision __parent = ((IDependsRelationshipRevision)Instance)?.Parent; 
		if (__parent == null) { 
			return null; 
		} 

		// The parent may already be a domain element revision. If so, it is used directly. If not,
		// it is looked up by Id at the same revision point, so the result comes from the same
		// point in history.
		IDomainElementRevision __domainElementCandidate = __parent as IDomainElementRevision; 
		if (__domainElementCandidate == null) { 
			__domainElementCandidate = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, __parent.Id, __parent.ContextRevisionPointId); 
		} 

		// Only parents whose SubtypeName is exactly the Block wrapper type are wrapped. Any other
		// owner gives null, so callers must handle null and not expect an exception.
		if (__domainElementCandidate != null && __domainElementCandidate.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block") { 
			return new BlockRevision(RiaSession, __domainElementCandidate); 
		}

		return null; 
	}
}

/// <summary>
/// Block property for the ActivityActionDerivedBlockRshpRevision.
/// </summary>
[Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.BlockRevision")] 
public virtual BlockRevision Block
{
get 
    { 
		IElementRevision __clientElement = ((IDependsRelationshipRevision)Instance)?.ClientElement; 
		if (__clientElement == null) { 
			return null; 
		} 

		// This uses the same resolve-then-check pattern as ParentBlock, applied to the client end
		// of the dependency and not to its owner.
		IDomainElementRevision __domainElementCandidate = __clientElement as IDomainElementRevision; 
		if (__domainElementCandidate == null) { 
			__domainElementCandidate = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, __clientElement.Id, __clientElement.ContextRevisionPointId); 
		} 

		if (__domainElementCandidate != null && __domainElementCandidate.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block") { 
			return new BlockRevision(RiaSession, __domainElementCandidate); 
		}

		return null; 
	}
}

/// <summary>
/// ModelActivityAction property for the ActivityActionDerivedBlockRshpRevision.
/// </summary>
[Subsets(typeof(IDependsRelationshipRevision), "ServerElement")] 
public virtual ModelActivityElementRevision ModelActivityAction
{
get 
    { 
		IElementRevision __serverElement = ((IDependsRelationshipRevision)Instance)?.ServerElement; 
		if (__serverElement == null) { 
			return null; 
		} 

		// The cast to object makes the null test a reference comparison, which bypasses any
		// overloaded equality operator on the wrapper type.
		ModelActivityElementRevision __candidate = __serverElement as ModelActivityElementRevision; 
		if ((object)__candidate != null) { 
			return __candidate; 
		} 

		// No subtype check is made here. The result is whatever the query returns for that Id and
		// revision point, and it may be null.
		return EntityService.QueryEntity<ModelActivityElementRevision>(RiaSession, __serverElement.Id, __serverElement.ContextRevisionPointId); 
	}
}
}
}
