/*
 * Presents one revision-side domain element as a read-only signal property, and keeps the
 * RiaSession so that linked elements can be fetched later. The constructor stores a non-null
 * session and instance, and every getter then reads that instance. Identity, name, stereotype and
 * properties pass straight through, while Type and Signal walk out to the referenced element and
 * the parent. A linked element that arrives only as a plain reference is reloaded through
 * EntityService by its Id and ContextRevisionPointId.
 */
using System;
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
    [RevisionOfDomainEntityWrapper(typeof(SignalProperty))]
    public class SignalPropertyRevision : AbstractDomainEntityWrapperRevision
    {
    	/// <summary>
    	/// The session is passed to EntityService lookups and to the SignalRevision that Signal
    	/// builds.
    	/// </summary>
    	protected RiaSession RiaSession { get; private set; }
    	
    	public IDomainElementRevision Instance { get; private set; }
    	
    	[DomainElementInstanceProperty]
    	public Int64 Id
    	{
    		// The constructor rejects a null instance, so once it has run this returns
    		// Instance.Id.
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
    	/// Both arguments are required, and both setters are private, so Instance stays non-null.
    	/// Name, StereoType and AllProperties rely on that.
    	/// </summary>
    	public SignalPropertyRevision(RiaSession session, IDomainElementRevision instance)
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
    			// If several properties are named exactly "Description", the first one is used. If
    			// there is none, or its RTF value is null, the getter returns "" and never null.
    			IDomainElementPropertyRevision descriptionProperty = this.Instance.DomainElementProperties.FirstOrDefault(p => ((p.PropertyName == "Description")));
    			if (descriptionProperty != null && descriptionProperty.ValueAsRtf != null)
    			{
    				result = descriptionProperty.ValueAsRtf;
    			}
    			return result;
    		}
    	}
    	
    	[Subsets(typeof(IElementRevision), "ReferencedElement")]
    	public virtual IDomainElementRevision Type
    	{
    		get
    		{
    			var owner = ((IElementRevision)Instance)?.ReferencedElement;
    			if (owner == null)
    			{
    				return null;
    			}
    			var eTyped = owner as IDomainElementRevision;
    			if (eTyped != null)
    			{
    				return eTyped;
    			}
    			else
    			{
    				// A reference that is not already a domain element revision is looked up by Id
    				// at the same ContextRevisionPointId, so it comes from the same revision
    				// point.
    				return EntityService.QueryEntity<IDomainElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
    			}
    		}
    	}
    	
    	[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions.SignalRevision")]
    	public virtual SignalRevision Signal
    	{
    		get
    		{
    			var owner = Instance?.Parent;
    			if (owner == null)
    			{
    				return null;
    			}
    			var eTyped = owner as IDomainElementRevision;
    			if (eTyped == null)
    			{
    				eTyped = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, owner.Id, owner.ContextRevisionPointId);
    			}
    			// A parent is wrapped only when its SubtypeName matches the Signal full name
    			// exactly. Any other parent, or a lookup that returns null, gives null. Each read
    			// builds a new SignalRevision.
    			if (eTyped != null && eTyped.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal")
    			{
    				return new SignalRevision(this.RiaSession, eTyped);
    			}
    			return null;
    		}
    	}
    }

}
