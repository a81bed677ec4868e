/*
 * Presents one revision-side domain element as a read-only signal, and holds the RiaSession used
 * for lookups and for every wrapper it creates. The constructor requires a non-null session and
 * instance, and every getter then reads that instance. The child collections are built by
 * filtering the instance's lists on an exact SubtypeName string and wrapping each match with the
 * same session. These are signal nodes, signal properties, and generalisation relationships taken
 * from dependencies, servers and clients. The owner getters return the parent directly when it
 * already has the wanted type. Otherwise they reload it through EntityService by Id and
 * ContextRevisionPointId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using System.Collections.ObjectModel;





namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions
{
    #pragma warning disable 1591

    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Signal))]
    public class SignalRevision : AbstractDomainEntityWrapperRevision
    {
    	/// <summary>
    	/// This session is shared with every child wrapper created below and passed to each
    	/// EntityService lookup.
    	/// </summary>
    	protected RiaSession RiaSession { get; private set; }
    	
    	public IDomainElementRevision Instance { get; private set; }
    	
    	[DomainElementInstanceProperty]
    	public Int64 Id
    	{
    		// Instance is set only by the constructor, which rejects null, so this normally
    		// returns Instance.Id. The 0 branch is reached only if there is no instance.
    		get { return Instance != null ? Instance.Id : 0;}
    	}
    
    	[DomainElementInstanceProperty]
    	public Int64 Version
    	{
    		get { return Instance != null ? Instance.Version : 0;}
    	}
     
        public override Object GetInstance()
        {
        	return this.Instance;
        }

    	[DomainElementInstanceProperty]
    	public String Name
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
    	/// Both arguments are required, and the setters are private, so Name, StereoType and
    	/// AllProperties can read Instance without a null check.
    	/// </summary>
    	public SignalRevision(RiaSession session, IDomainElementRevision instance)
    	{
    		if(session == null){ throw new ArgumentNullException("session"); }
    		if(instance == null){ throw new ArgumentNullException("instance"); }

    		this.RiaSession = session;
    		this.Instance = instance;
    	}
    	[DomainElementProperty]
    	[LargeTextFormat("RTF")]
    	public String Description
    	{
    		get
    		{
                String result = "";
                // The first property named exactly "Description" is used. If it is missing, or its
                // RTF value is null, the result is "" rather than null.
                IDomainElementPropertyRevision descriptionProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => ((p.PropertyName == "Description")));
                if (descriptionProperty != null && descriptionProperty.ValueAsRtf != null) 
                {
                    result = descriptionProperty.ValueAsRtf; 
                }
                return result;
    		}
    	}
    	
    	[Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.SignalNodeRevision")]
    	public virtual IList<SignalNodeRevision> SignalNodes
    	{
    		get
    		{
    			// Each read builds a fresh list and new wrappers, so changing the returned list
    			// has no effect on the element. With no matches the list is empty, not null.
    			IList<SignalNodeRevision> result = new List<SignalNodeRevision>();
    			if(Instance == null)
    			{
    				return result;
    			}
    			// Only node revisions whose SubtypeName equals the full SignalNode name are kept.
    			// Other diagram elements, and nodes of any other subtype, are skipped.
    			foreach(var item in Instance.DiagramElements.OfType<IAbstractDiagramNodeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode"))
    			{
    				result.Add(new SignalNodeRevision(RiaSession, item));
    			}
    			return result;
    		}
    	}
    	
    	[Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.SignalPropertyRevision")]
    	public virtual IList<SignalPropertyRevision> SignalProperties
    	{
    		get
    		{
    			IList<SignalPropertyRevision> result = new List<SignalPropertyRevision>();
    			if(Instance == null)
    			{
    				return result;
    			}
    			// Only domain elements tagged with the SignalProperty subtype are wrapped. Each
    			// wrapper gets this session, so its Signal getter can resolve its parent through
    			// the same session.
    			foreach(IDomainElementRevision item in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalProperty"))
    			{
    				result.Add(new SignalPropertyRevision(RiaSession, item));
    			}
    			return result;
    		}
    	}
    	
    	[Subsets(typeof(IElementRevision), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
    	public virtual IList<GeneralisationRelationshipRevision> ChildGeneralisationRelationships
    	{
    		get
    		{
    			IList<GeneralisationRelationshipRevision> result = new List<GeneralisationRelationshipRevision>();
    			if(Instance == null)
    			{
    				return result;
    			}
    			// ChildGeneralisationRelationships, SuperSignals and SubSignals apply the same
    			// GeneralisationRelationship filter. They differ only in the list they read:
    			// Dependencies here, Servers and Clients below.
    			foreach(var item in Instance.Dependencies.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
    			{
    				result.Add(new GeneralisationRelationshipRevision(RiaSession, item));
    			}
    			return result;
    		}
    	}
    	
    	[Subsets(typeof(IElementRevision), "Owner")]
    	public virtual IPackageRevision Package
    	{
    		get
    		{
    			var owner = Instance?.Parent;
    			if (owner == null)
    			{
    				return null;
    			}
    			// A parent that already implements IPackageRevision is returned as is. Otherwise
    			// it is queried by Id at the parent's ContextRevisionPointId, and whatever
    			// EntityService returns, including null, is passed through.
    			var eTyped = owner as IPackageRevision;
    			if (eTyped != null)
    			{
    				return eTyped;
    			}
    			else
    			{
    				return EntityService.QueryEntity<IPackageRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
    			}
    		}
    	}
    	
    	[Subsets(typeof(IElementRevision), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
    	public virtual IList<GeneralisationRelationshipRevision> SuperSignals
    	{
    		get
    		{
    			IList<GeneralisationRelationshipRevision> result = new List<GeneralisationRelationshipRevision>();
    			if(Instance == null)
    			{
    				return result;
    			}
    			// Servers is read here, so each relationship is wrapped as a generalisation toward
    			// a super signal.
    			foreach(var item in Instance.Servers.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
    			{
    				result.Add(new GeneralisationRelationshipRevision(RiaSession, item));
    			}
    			return result;
    		}
    	}
    	
    	[Subsets(typeof(IElementRevision), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.GeneralisationRelationshipRevision")]
    	public virtual IList<GeneralisationRelationshipRevision> SubSignals
    	{
    		get
    		{
    			IList<GeneralisationRelationshipRevision> result = new List<GeneralisationRelationshipRevision>();
    			if(Instance == null)
    			{
    				return result;
    			}
    			// Clients is read here, the opposite direction to SuperSignals, so each
    			// relationship is wrapped as one toward a sub signal.
    			foreach(var item in Instance.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
    			{
    				result.Add(new GeneralisationRelationshipRevision(RiaSession, item));
    			}
    			return result;
    		}
    	}
    	
    	[Subsets(typeof(IElementRevision), "Owner")]
    	public virtual PatternRevision ParentAsPattern
    	{
    		get
    		{
    			var owner = Instance?.Parent;
    			if (owner == null)
    			{
    				return null;
    			}
    			// Unlike Package, the parent is tested against the PatternRevision wrapper type.
    			// If that fails, it is queried from EntityService as that same type.
    			var eTyped = owner as PatternRevision;
    			if (eTyped != null)
    			{
    				return eTyped;
    			}
    			else
    			{
    				return EntityService.QueryEntity<PatternRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
    			}
    		}
    	}
    }

}
