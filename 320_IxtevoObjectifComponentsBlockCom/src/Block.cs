/*
 * Wraps one IDomainElement as a Block and exposes it through typed properties. Collections such as
 * ports, relationships and diagrams are rebuilt on every read by filtering the element's generic
 * collections on an exact SubtypeName string and wrapping each match in a new wrapper that shares
 * this Block's session. Scalar values live as named IDomainElementProperty records; each setter
 * creates the record on first write, skips writes that change nothing, and otherwise calls
 * EntityUpdated and then Touch. Static multicast delegates let other code hook validation, update,
 * save, delete and lifecycle events; all Block instances share one set of hooks.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{

  /// <summary>
  /// Marks the class as the wrapper type for IDomainElement and allows two copy actions, combined
  /// with a bitwise OR. Every member reads or writes through the single Instance it wraps.
  /// </summary>
  [RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapper(typeof(IDomainElement))]
  [AllowedCopyMoveAction(CopyMoveAction.CopySameOwner|CopyMoveAction.Copy)]
  public class Block:RiaFramework.RiaServices.AbstractDomainEntityWrapper
  {
    /// <summary>
    /// Same text as the SubtypeName that the session-only constructor stamps on new elements. Keep
    /// the two in step, or new blocks will not match filters that look for this subtype.
    /// </summary>
    public const string FullName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block";

    #region Methods

    /// <summary>
    /// Set by both constructors, which reject null, so it is never null once construction succeeds.
    /// It is handed to every child wrapper and to every static hook.
    /// </summary>
    protected RiaFramework.RiaServices.RiaSession RiaSession {get; private set;}


    /// <summary>
    /// The wrapped element. Collection getters and the Id and Version getters guard against null
    /// here, but the state flags and named-property accessors read it directly and rely on a
    /// constructor having set it.
    /// </summary>
    public IDomainElement Instance {get; private set;}

    /// <summary>
    /// Hands the raw element to framework code that works on the underlying entity rather than on
    /// the wrapper.
    /// </summary>
    public override object GetInstance()
    {
      return Instance;
    }

    /// <summary>
    /// Passes straight through to the wrapped element with no null guard, unlike Id and Version.
    /// </summary>
    public override bool IsEntityTransient
    {
      get
      {
        return Instance.IsEntityTransient;
      }
    }

    public override bool IsEntityPersistent
    {
      get
      {
        return Instance.IsEntityPersistent;
      }
    }

    public override bool IsEntityDeleted
    {
      get
      {
        return Instance.IsEntityDeleted;
      }
    }

    /// <summary>
    /// Returns 0 when no element is wrapped, so callers see 0 instead of an exception in that case.
    /// </summary>
    [RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
    public long Id
    {
      get
      {
        return (Instance != null) ? 
          Instance.Id : 
          0L;
      }
    }

    /// <summary>
    /// Same fallback as Id: 0 when Instance is null, otherwise the element's own version number.
    /// </summary>
    [RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
    public long Version
    {
      get
      {
        return (Instance != null) ? 
          Instance.Version : 
          0L;
      }
    }

    #endregion

    #region Constructors

   
    /// <summary>
    /// Wraps an existing element. The session is checked first, so when both arguments are null the
    /// exception names "session".
    /// </summary>
    public Block(RiaFramework.RiaServices.RiaSession session, IDomainElement instance)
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
      // Stores whatever UnproxyEntity returns for this session, so Instance may not be the same
      // object reference the caller passed in.
      Instance = RiaFramework.RiaServices.EntityService.UnproxyEntity<IDomainElement>(session, instance);
    }
   
    /// <summary>
    /// Creates a fresh element instead of wrapping an existing one. It still needs a session,
    /// because child wrappers and hooks receive it.
    /// </summary>
    public Block(RiaFramework.RiaServices.RiaSession session)
    {

      if (session == null)
      {
        throw new ArgumentNullException("session");
      }
      RiaSession = session;
      Instance = new IDomainElement();
      // The subtype string is the only thing that marks this new element as a Block. Filters in
      // other wrappers compare this exact text.
      Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block";
    }
    #endregion

    #region Properties

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.DiagramElements">IElement.DiagramElements</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")]
    public virtual IList<BlockNode> BlockNodes 
    {
      get 
      {
        // Each read builds a new list. Adding to or removing from the returned list does not
        // change the element's DiagramElements.
        IList<BlockNode> list = new List<BlockNode>();
        if (Instance == null)
        {
          return list;
        }
        // OfType first drops diagram elements that are not IAbstractDiagramNode, and only then
        // compares the subtype text. A node with any other SubtypeName is left out even if it is a
        // node.
        foreach (IAbstractDiagramNode element in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode"))
        {
          list.Add(new BlockNode(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Owner">IElement.Owner</see>.<p />
    /// </summary>	

    [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
    public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage Package 
    {
      // Typed view of the element's parent through GetParentAs. ParentAsPattern reads the same
      // Parent slot.
      get 
      {
        if (Instance == null)
        {
          return null;
        }
        return Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage>();
      }
      // Null clears the parent outright. Otherwise the parent is assigned only when it differs by
      // Equals, so re-setting the current package leaves Parent untouched.
      set 
      {
        if (Instance == null)
        {
          return;
        }
        if (value == null)
        {
          Instance.Parent = null;
          return;
        }
        if (Instance.Parent == null || !Instance.Parent.Equals(value))
        {
          Instance.Parent = value;
        }
      }
    }

    /// <summary>
    /// Backed by a named property record rather than a field. A missing record or a stored null
    /// both read as false.
    /// </summary>
    [RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
    public bool IsEncapsulated 
    {
      get 
      {
        bool result = false;
        // Looks up by exact name with FirstOrDefault, so if two records share the name, only the
        // first is read.
        IDomainElementProperty property = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsEncapsulated");
        if (property != null) 
        {
          if (property.ValueAsBool.HasValue) 
          {
            result = property.ValueAsBool.Value;
          }
        }
        return result;
      }
      // Writes follow a fixed order: find or create the record, store the value, report the change
      // through EntityUpdated, then Touch the element.
      set 
      {
        IDomainElementProperty domainProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsEncapsulated");
        if (domainProperty == null) 
        {
          // The new record is tied to this element by setting its DomainElement to Instance.
          domainProperty = new IDomainElementProperty();
          domainProperty.PropertyName = "IsEncapsulated";
          domainProperty.DomainElement = Instance;
          domainProperty.ValueAsBool = value; 
          // On first write, the change is reported even when the value is false. For example,
          // setting false on an element with no record notifies listeners, although the getter
          // already returned false.
          EntityUpdated("IsEncapsulated");
          Instance.Touch();
          return;
        }
        // Compares a bool? with a bool. A stored null never equals true or false, so writing false
        // over a null still stores it and notifies.
        if (domainProperty.ValueAsBool == value)
        {
          return;
        }    
        domainProperty.ValueAsBool = value;   
        EntityUpdated("IsEncapsulated");
        Instance.Touch();
      }      
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.DomainElements">IElement.DomainElements</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort")]
    public virtual IList<StandardPort> StandardPorts 
    {
      // DomainElements is filtered on SubtypeName alone, with no type test first. Only elements
      // tagged exactly as StandardPort are wrapped.
      get 
      {
        IList<StandardPort> list = new List<StandardPort>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainElement element in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort"))
        {
          list.Add(new StandardPort(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.ChildDiagramElements">IElement.ChildDiagramElements</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
    public virtual IList<InternalBlockDiagram> InternalBlockDiagrams 
    {
      // Reads ChildDiagramElements and keeps only IAbstractDiagram entries whose subtype text
      // names InternalBlockDiagram.
      get 
      {
        IList<InternalBlockDiagram> list = new List<InternalBlockDiagram>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IAbstractDiagram element in Instance.ChildDiagramElements.OfType<IAbstractDiagram>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram"))
        {
          list.Add(new InternalBlockDiagram(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Dependencies">IElement.Dependencies</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")]
    public virtual IList<BlockAggregation> BlockAggregations 
    {
      // The same BlockAggregation subtype is read from three collections. Here it comes from
      // Dependencies; Containers reads Clients and Parts reads Servers, so each list shows a
      // different side of the same kind of relationship.
      get 
      {
        IList<BlockAggregation> list = new List<BlockAggregation>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency element in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation"))
        {
          list.Add(new BlockAggregation(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.DomainElements">IElement.DomainElements</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")]
    public virtual IList<FlowPort> FlowPorts 
    {
      get 
      {
        IList<FlowPort> list = new List<FlowPort>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainElement element in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort"))
        {
          list.Add(new FlowPort(RiaSession, element));
        }
        return list;
      }
    }

    #endregion

    #region Static methods


    /// <summary>
    /// One static slot shared by every Block instance in every session. It holds a multicast
    /// delegate built by AddValidationMethod and RemoveValidationMethod.
    /// </summary>
    private static Func<RiaFramework.RiaServices.RiaSession, Block, string> _validationMethod = null;
    /// <summary>
    /// Walks the invocation list instead of invoking the delegate directly. A direct call on a
    /// multicast Func returns only the last handler's string; walking the list collects every
    /// handler's result.
    /// </summary>
    public override string Validate() {
      if (ValidationMethod != null) {
        StringBuilder resultBuilder = new StringBuilder(String.Empty);
        // Handlers run in the order they were added. Each one gets this Block's session and the
        // Block itself.
        foreach (Func<RiaFramework.RiaServices.RiaSession, Block, string> method in ValidationMethod.GetInvocationList().Cast<Func<RiaFramework.RiaServices.RiaSession, Block, string>>()) {
          string validateResult = method(RiaSession, this);
          // Null or empty results mean no problem and are skipped. For example, handlers returning
          // "A", "" and "B" yield "A", a newline, then "B".
          if (!String.IsNullOrEmpty(validateResult)) {
            // A newline goes before every message except the first, so the result has no leading
            // or trailing separator.
            resultBuilder.Append((resultBuilder.Length == 0 ? "" : System.Environment.NewLine) + validateResult);
          }
        }
        return resultBuilder.ToString();
      } else {
        // With no handlers registered, validation reports an empty string, the same as when every
        // handler passes.
        return String.Empty;
      }
    }
    /// <summary>
    /// Specifies the function used for validation of entity wrapper instances.
    /// </summary>
    public static Func<RiaFramework.RiaServices.RiaSession, Block, string> ValidationMethod {
      // Read without locking. The private setter swaps the reference atomically, so a reader sees
      // either the old or the new delegate chain.
      get { return _validationMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Clients">IElement.Clients</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")]
    public virtual IList<BlockAggregation> Containers 
    {
      // Dependencies of the BlockAggregation subtype found among the element's Clients.
      get 
      {
        IList<BlockAggregation> list = new List<BlockAggregation>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency element in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation"))
        {
          list.Add(new BlockAggregation(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.DomainElements">IElement.DomainElements</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty")]
    public virtual IList<ValueProperty> ValueProperties 
    {
      // Domain elements tagged exactly as ValueProperty, each wrapped with this Block's session.
      get 
      {
        IList<ValueProperty> list = new List<ValueProperty>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainElement element in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ValueProperty"))
        {
          list.Add(new ValueProperty(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Servers">IElement.Servers</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation")]
    public virtual IList<BlockAggregation> Parts 
    {
      // Dependencies of the BlockAggregation subtype found among the element's Servers.
      get 
      {
        IList<BlockAggregation> list = new List<BlockAggregation>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency element in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregation"))
        {
          list.Add(new BlockAggregation(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// Stored as RTF text under the record name "Description". The plain-text view comes from
    /// DescriptionAsPlainText.
    /// </summary>
    [RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
    [LargeTextFormat("RTF")]
    public string Description 
    {
      get 
      {
        string result = "";
        IDomainElementProperty domainProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
        // Both a missing record and a null value read as the empty string, so callers cannot tell
        // them apart.
        if (domainProperty != null && domainProperty.ValueAsRtf != null)
        {
          result = domainProperty.ValueAsRtf;
        }
        return result;
      }
      // Same find-or-create, compare, notify, Touch order as IsEncapsulated. String == compares
      // text, so writing identical RTF does nothing.
      set 
      {
        IDomainElementProperty domainProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
        if (domainProperty == null) 
        {
          domainProperty = new IDomainElementProperty();
          domainProperty.PropertyName = "Description";
          domainProperty.DomainElement = Instance;
          domainProperty.ValueAsRtf = value; 
          // As with the other named properties, creating the record always notifies, even if the
          // new value is null.
          EntityUpdated("Description");
          Instance.Touch();
          return;
        }
        if (domainProperty.ValueAsRtf == value)
        {
          return;
        }    
        domainProperty.ValueAsRtf = value;   
        EntityUpdated("Description");
        Instance.Touch();
      }      
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Dependencies">IElement.Dependencies</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
    public virtual IList<GeneralisationRelationship> ChildGeneralisationRelationships 
    {
      // GeneralisationRelationship dependencies taken from Dependencies. SubBlocks reads the same
      // subtype from Clients and SuperBlocks from Servers.
      get 
      {
        IList<GeneralisationRelationship> list = new List<GeneralisationRelationship>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency element in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
        {
          list.Add(new GeneralisationRelationship(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Clients">IElement.Clients</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
    public virtual IList<GeneralisationRelationship> SubBlocks 
    {
      // GeneralisationRelationship entries among the element's Clients.
      get 
      {
        IList<GeneralisationRelationship> list = new List<GeneralisationRelationship>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency element in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
        {
          list.Add(new GeneralisationRelationship(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Servers">IElement.Servers</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship")]
    public virtual IList<GeneralisationRelationship> SuperBlocks 
    {
      // GeneralisationRelationship entries among the element's Servers.
      get 
      {
        IList<GeneralisationRelationship> list = new List<GeneralisationRelationship>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency element in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationship"))
        {
          list.Add(new GeneralisationRelationship(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.DomainElements">IElement.DomainElements</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet")]
    public virtual IList<GeneralisationSet> GeneralisationSets 
    {
      // Domain elements tagged exactly as GeneralisationSet.
      get 
      {
        IList<GeneralisationSet> list = new List<GeneralisationSet>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainElement element in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSet"))
        {
          list.Add(new GeneralisationSet(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.DomainElements">IElement.DomainElements</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty")]
    public virtual IList<FlowProperty> FlowProperties 
    {
      // Domain elements tagged exactly as FlowProperty.
      get 
      {
        IList<FlowProperty> list = new List<FlowProperty>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainElement element in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowProperty"))
        {
          list.Add(new FlowProperty(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Dependencies">IElement.Dependencies</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation")]
    public virtual IList<BlockAssociation> BlockAssociations 
    {
      // BlockAssociation dependencies from Dependencies. FirstBlocks and SecondBlocks read the
      // same subtype from Clients and from Servers.
      get 
      {
        IList<BlockAssociation> list = new List<BlockAssociation>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency element in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation"))
        {
          list.Add(new BlockAssociation(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Clients">IElement.Clients</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation")]
    public virtual IList<BlockAssociation> FirstBlocks 
    {
      // BlockAssociation entries among the element's Clients.
      get 
      {
        IList<BlockAssociation> list = new List<BlockAssociation>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency element in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation"))
        {
          list.Add(new BlockAssociation(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Servers">IElement.Servers</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation")]
    public virtual IList<BlockAssociation> SecondBlocks 
    {
      // BlockAssociation entries among the element's Servers.
      get 
      {
        IList<BlockAssociation> list = new List<BlockAssociation>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency element in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation"))
        {
          list.Add(new BlockAssociation(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.DomainElements">IElement.DomainElements</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")]
    public virtual IList<ReferenceProperty> ChildReferenceProperties 
    {
      // ReferenceProperty elements that this element contains directly in DomainElements.
      get 
      {
        IList<ReferenceProperty> list = new List<ReferenceProperty>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainElement element in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty"))
        {
          list.Add(new ReferenceProperty(RiaSession, element));
        }
        return list;
      }
    }

        /// <summary>
        /// Unlike ChildReferenceProperties, this has no Subsets attribute. It does not read a
        /// collection on Instance; it asks GetReferencingDomainElements, passing the subtype text
        /// and the session.
        /// </summary>
        public virtual IList<ReferenceProperty> ReferenceProperties
        {
            get
            {
                IList<ReferenceProperty> list = new List<ReferenceProperty>();
                if (Instance == null)
                {
                    return list;
                }
                // The session is passed in, so the lookup can reach beyond the element's own
                // collections.
                foreach (IDomainElement element in Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty", RiaSession))
                {
                    list.Add(new ReferenceProperty(RiaSession, element));
                }
                return list;
            }
        }

        /// <summary>
        /// Static update hook shared by all Block instances.
        /// </summary>
        private static Action<RiaFramework.RiaServices.RiaSession, Block, string> _updatedMethod = null;
    /// <summary>
    /// Called by every named-property setter before Touch. A multicast Action runs all registered
    /// handlers in order with the changed property's name.
    /// </summary>
    public override void EntityUpdated(string propertyName) {
      if (UpdatedMethod != null) {
        UpdatedMethod(RiaSession, this, propertyName);
      }
    }
    /// <summary>
    /// Specifies the function which is executed when the property of a entity changed.
    /// </summary>
    public static Action<RiaFramework.RiaServices.RiaSession, Block, string> UpdatedMethod {
      get { return _updatedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
    }

    /// <summary>
    /// Static delete hook shared by all Block instances.
    /// </summary>
    private static Action<RiaFramework.RiaServices.RiaSession, Block> _deletedMethod = null;
    /// <summary>
    /// Does nothing when no handler is registered. Otherwise every handler gets the session and
    /// this Block.
    /// </summary>
    public override void EntityDeleted() {
      if (DeletedMethod != null) {
        DeletedMethod(RiaSession, this);
      }
    }
    /// <summary>
    /// Specifies the function which is executed when the entity is deleted.
    /// </summary>
    public static Action<RiaFramework.RiaServices.RiaSession, Block> DeletedMethod {
      // Atomic swap on write. Additions and removals go through AddDeletedMethod and
      // RemoveDeletedMethod.
      get { return _deletedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Owner">IElement.Owner</see>.<p />
    /// </summary>	

    [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
    public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern ParentAsPattern 
    {
      // Typed view of the same Parent slot as Package. Assigning a pattern here replaces any
      // package parent, and the reverse.
      get 
      {
        if (Instance == null)
        {
          return null;
        }
        return Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern>();
      }
      // Same rules as the Package setter: null clears Parent, and an equal value is not
      // reassigned.
      set 
      {
        if (Instance == null)
        {
          return;
        }
        if (value == null)
        {
          Instance.Parent = null;
          return;
        }
        if (Instance.Parent == null || !Instance.Parent.Equals(value))
        {
          Instance.Parent = value;
        }
      }
    }

    /// <summary>
    /// Add a method to validate the wrapper instances of type <see cref="Block">Block</see>.
    /// </summary>
    /// <param name="validationMethod">
    /// The function to be called during validation.
    /// </param>
    public static void AddValidationMethod(Func<RiaFramework.RiaServices.RiaSession, Block, string> validationMethod) {
      // Delegate.Combine with a null chain returns the new handler alone. Adding the same handler
      // twice makes it run twice, so its message appears twice in Validate.
      ValidationMethod = (Func<RiaFramework.RiaServices.RiaSession, Block, string>) Delegate.Combine(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Remove a method to validate the wrapper instances of type <see cref="Block">Block</see>.
    /// </summary>
    /// <param name="validationMethod">
    /// The function to be called during validation.
    /// </param>
    public static void RemoveValidationMethod(Func<RiaFramework.RiaServices.RiaSession, Block, string> validationMethod) {
      // Delegate.Remove takes out the last matching occurrence. Removing the only handler leaves
      // null, and Validate then returns an empty string.
      ValidationMethod = (Func<RiaFramework.RiaServices.RiaSession, Block, string>) Delegate.Remove(ValidationMethod, validationMethod);
    }

    /// <summary>
    /// Add a method executed when the property of a wrapper instance of type <see cref="Block">Block</see> is changed.
    /// </summary>
    /// <param name="updatedMethod">
    /// The function to be called when any property changes.
    /// </param>
    public static void AddUpdatedMethod(Action<RiaFramework.RiaServices.RiaSession, Block, string> updatedMethod) {
      // Appends to the shared update chain. The handler then runs for every Block in every
      // session.
      UpdatedMethod = (Action<RiaFramework.RiaServices.RiaSession, Block, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Remove a method executed when the property of a wrapper instance of type <see cref="Block">Block</see> is changed.
    /// </summary>
    /// <param name="updatedMethod">
    /// The function to be called when any property changes.
    /// </param>
    public static void RemoveUpdatedMethod(Action<RiaFramework.RiaServices.RiaSession, Block, string> updatedMethod) {
      // Removing a handler that was never added leaves the chain unchanged.
      UpdatedMethod = (Action<RiaFramework.RiaServices.RiaSession, Block, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// Static save hook shared by all Block instances.
    /// </summary>
    private static Action<RiaFramework.RiaServices.RiaSession, Block> _savedMethod = null;
    /// <summary>
    /// Runs the registered save handlers with this Block's session; does nothing if none are
    /// registered.
    /// </summary>
    public override void EntitySaved() {
      if (SavedMethod != null) {
        SavedMethod(RiaSession, this);
      }
    }
    /// <summary>
    /// Specifies the function which is executed when the entity is saved.
    /// </summary>
    public static Action<RiaFramework.RiaServices.RiaSession, Block> SavedMethod {
      get { return _savedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
    }

    /// <summary>
    /// Add a method executed when a wrapper instance of type <see cref="Block">Block</see> is saved.
    /// </summary>
    /// <param name="savedMethod">
    /// The function to be called when the session is saved.
    /// </param>
    public static void AddSavedMethod(Action<RiaFramework.RiaServices.RiaSession, Block> savedMethod) {
      // Appends to the shared save chain.
      SavedMethod = (Action<RiaFramework.RiaServices.RiaSession, Block>) Delegate.Combine(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Remove a method executed when a wrapper instance of type <see cref="Block">Block</see> is saved.
    /// </summary>
    /// <param name="savedMethod">
    /// The function to be called when the session is saved.
    /// </param>
    public static void RemoveSavedMethod(Action<RiaFramework.RiaServices.RiaSession, Block> savedMethod) {
      // Removes the last matching occurrence from the save chain.
      SavedMethod = (Action<RiaFramework.RiaServices.RiaSession, Block>) Delegate.Remove(SavedMethod, savedMethod);
    }

    /// <summary>
    /// Add a method executed when a wrapper instance of type <see cref="Block">Block</see> is deleted.
    /// </summary>
    /// <param name="deletedMethod">
    /// The function to be called when the wrapper instance is deleted.
    /// </param>
    public static void AddDeletedMethod(Action<RiaFramework.RiaServices.RiaSession, Block> deletedMethod) {
      // Appends to the shared delete chain that EntityDeleted runs.
      DeletedMethod = (Action<RiaFramework.RiaServices.RiaSession, Block>) Delegate.Combine(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Remove a method executed when a wrapper instance of type <see cref="Block">Block</see> is deleted.
    /// </summary>
    /// <param name="deletedMethod">
    /// The function to be called when the wrapper instance is deleted.
    /// </param>
    public static void RemoveDeletedMethod(Action<RiaFramework.RiaServices.RiaSession, Block> deletedMethod) {
      // Removes the last matching occurrence from the delete chain.
      DeletedMethod = (Action<RiaFramework.RiaServices.RiaSession, Block>) Delegate.Remove(DeletedMethod, deletedMethod);
    }

    /// <summary>
    /// Static lifecycle hook shared by all Block instances, run by EntityLifecycleUpdated.
    /// </summary>
    private static Action<RiaFramework.RiaServices.RiaSession, Block> _entityLifecycleUpdatedMethod = null;
    /// <summary>
    /// Specifies the function which is executed when the lifecycle state of the entity changed.
    /// </summary>
    public static Action<RiaFramework.RiaServices.RiaSession, Block> EntityLifecycleUpdatedMethod {
      get { return _entityLifecycleUpdatedMethod; }
      private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
    }

    /// <summary>
    /// Add a method executed when the lifecycle state of a wrapper instance of type <see cref="Block">Block</see> changes.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">
    /// The function to be called when the lifecycle state of a wrapper instance of type <see cref="Block">Block</see> changes.
    /// </param>
    public static void AddEntityLifecycleUpdatedMethod(Action<RiaFramework.RiaServices.RiaSession, Block> entityLifecycleUpdatedMethod) {
      // Appends to the shared lifecycle chain.
      EntityLifecycleUpdatedMethod = (Action<RiaFramework.RiaServices.RiaSession, Block>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    /// <summary>
    /// Remove a method executed when the lifecycle state of a wrapper instance of type <see cref="Block">Block</see> changes.
    /// </summary>
    /// <param name="entityLifecycleUpdatedMethod">
    /// The function to be called when the lifecycle state of a wrapper instance of type <see cref="Block">Block</see> changes.
    /// </param>
    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaFramework.RiaServices.RiaSession, Block> entityLifecycleUpdatedMethod) {
      // Removes the last matching occurrence from the lifecycle chain.
      EntityLifecycleUpdatedMethod = (Action<RiaFramework.RiaServices.RiaSession, Block>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    /// <summary>
    /// Same null-check-then-invoke pattern as the other event methods.
    /// </summary>
    public override void EntityLifecycleUpdated() {
      if (EntityLifecycleUpdatedMethod != null) {
        EntityLifecycleUpdatedMethod(RiaSession, this);
      }
    }

    /// <summary>
    /// Stored as a plain string record named "Identifier". The attribute gives queries no access to
    /// it.
    /// </summary>
    [RiaFramework.RiaServices.EntityWrapper.DomainElementProperty]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    public string Identifier 
    {
      get 
      {
        string result = "";
        IDomainElementProperty domainProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
        // A missing record or a null value both read as the empty string.
        if (domainProperty != null && domainProperty.ValueAsString != null)
        {
          result = domainProperty.ValueAsString;
        }
        return result;
      }
      set 
      {
        IDomainElementProperty domainProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
        if (domainProperty == null) 
        {
          domainProperty = new IDomainElementProperty();
          domainProperty.PropertyName = "Identifier";
          domainProperty.DomainElement = Instance;
          domainProperty.ValueAsString = value; 
          EntityUpdated("Identifier");
          Instance.Touch();
          return;
        }
        // Value comparison on the text. An unchanged identifier causes no notification and no
        // Touch.
        if (domainProperty.ValueAsString == value)
        {
          return;
        }    
        domainProperty.ValueAsString = value;   
        EntityUpdated("Identifier");
        Instance.Touch();
      }      
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.DomainElements">IElement.DomainElements</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port")]
    public virtual IList<Port> Ports 
    {
      // Exact string match, so elements tagged as StandardPort or FlowPort are not returned here,
      // only those tagged exactly as Port.
      get 
      {
        IList<Port> list = new List<Port>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainElement element in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Port"))
        {
          list.Add(new Port(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Dependencies">IElement.Dependencies</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship")]
    public virtual IList<ItemFlowRelationship> ChildItemFlowRelationships 
    {
      // ItemFlowRelationship dependencies taken from Dependencies.
      get 
      {
        IList<ItemFlowRelationship> list = new List<ItemFlowRelationship>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency element in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship"))
        {
          list.Add(new ItemFlowRelationship(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Servers">IElement.Servers</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship")]
    public virtual IList<ItemFlowRelationship> OutgoingItemFlowRelationships 
    {
      // ItemFlowRelationship entries among the element's Servers, listed as outgoing.
      get 
      {
        IList<ItemFlowRelationship> list = new List<ItemFlowRelationship>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency element in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship"))
        {
          list.Add(new ItemFlowRelationship(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Clients">IElement.Clients</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship")]
    public virtual IList<ItemFlowRelationship> IncomingItemFlowRelationships 
    {
      // ItemFlowRelationship entries among the element's Clients, listed as incoming.
      get 
      {
        IList<ItemFlowRelationship> list = new List<ItemFlowRelationship>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency element in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship"))
        {
          list.Add(new ItemFlowRelationship(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.DomainElements">IElement.DomainElements</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation")]
    public virtual IList<BlockOperation> BlockOperations 
    {
      // Domain elements tagged exactly as BlockOperation.
      get 
      {
        IList<BlockOperation> list = new List<BlockOperation>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainElement element in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation"))
        {
          list.Add(new BlockOperation(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// A reference-valued named property. The element keeps a record whose ValueAsReference points
    /// at another element.
    /// </summary>
    [RiaFramework.RiaServices.EntityWrapper.DomainElementProperty(typeof(IDomainElementProperty))]
    public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct SourceCodeDirectory 
    {
      get 
      {
        if (Instance == null)
        {
          return null;
        }
        Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct result;
        // Yields null if the record is missing or if the referenced element is not a
        // DirectoryProduct, because the as cast gives null for other types.
        result = Instance.GetDomainProperty("SourceCodeDirectory")?.ValueAsReference as Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct;
        if (result == null) {
          return null;
        }
        return result;
      }
      set {
        // With no wrapped element, the write is dropped silently.
        if (Instance == null) {
          return;
        }

        IDomainElementProperty domainProperty = Instance.GetDomainProperty("SourceCodeDirectory");

        // Upcast so the value can be stored in the IElement-typed reference slot and compared with
        // it.
        IElement newValue = value;

        // Unlike the string setters, clearing removes the record entirely instead of storing null.
        // Listeners are notified only when a record existed to remove.
        if (newValue == null) {
          if (domainProperty != null) {
            domainProperty.Remove();
            EntityUpdated("SourceCodeDirectory");
            Instance.Touch();
          }
          return;
        }
        // The record is created only once a non-null value is known, so clearing never creates an
        // empty record.
        if (domainProperty == null) {
            domainProperty = new IDomainElementProperty { PropertyName = "SourceCodeDirectory",
                                                          DomainElement = Instance };
        }

        // A freshly created record has a null reference and always proceeds to store. An existing
        // record pointing at an equal element returns with no notification.
        if (domainProperty.ValueAsReference != null && domainProperty.ValueAsReference.Equals(newValue)) {
          return;
        }


        domainProperty.ValueAsReference = newValue;
        EntityUpdated("SourceCodeDirectory");
        Instance.Touch();
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Dependencies">IElement.Dependencies</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ActivityActionDerivedBlockRshp")]
    public virtual IList<ActivityActionDerivedBlockRshp> ChildActivityActionDerivedBlockRshps 
    {
      // ActivityActionDerivedBlockRshp dependencies taken from Dependencies.
      get 
      {
        IList<ActivityActionDerivedBlockRshp> list = new List<ActivityActionDerivedBlockRshp>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency element in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ActivityActionDerivedBlockRshp"))
        {
          list.Add(new ActivityActionDerivedBlockRshp(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.DomainElements">IElement.DomainElements</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "DomainElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement")]
    public virtual IList<CustomElement> CustomElements 
    {
      // Domain elements tagged exactly as CustomElement.
      get 
      {
        IList<CustomElement> list = new List<CustomElement>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainElement element in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.CustomElement"))
        {
          list.Add(new CustomElement(RiaSession, element));
        }
        return list;
      }
    }

    /// <summary>
    /// <p />
    /// Property mapping for subset <p />
    /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Servers">IElement.Servers</see>.<p />
    /// </summary>	

    [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ActivityActionDerivedBlockRshp")]
    public virtual IList<ActivityActionDerivedBlockRshp> ActivityActionDerivedBlockRshps 
    {
      // ActivityActionDerivedBlockRshp entries among the element's Servers.
      get 
      {
        IList<ActivityActionDerivedBlockRshp> list = new List<ActivityActionDerivedBlockRshp>();
        if (Instance == null)
        {
          return list;
        }
        foreach (IDomainDependency element in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ActivityActionDerivedBlockRshp"))
        {
          list.Add(new ActivityActionDerivedBlockRshp(RiaSession, element));
        }
        return list;
      }
    }

    #endregion

    #region Custom methods

    /// <summary>
    /// Passes the item straight to the wrapped element. No EntityUpdated or Touch call happens
    /// here.
    /// </summary>
    public void AddItemToAllProperties(IProperty item)
    {
      Instance.AddItemToAllProperties(item);
    }

    /// <summary>
    /// Passes the removal straight to the wrapped element, also without notifying update handlers.
    /// </summary>
    public void RemoveItemFromAllProperties(IProperty item)
    {
      Instance.RemoveItemFromAllProperties(item);
    }

        /// <summary>
        /// Runs the same update chain as EntityUpdated, using the null-conditional form.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        #endregion

        #region Subsets

        /// <summary>
        /// <p />
        /// Property mapping for subset <p />
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.AllProperties">IElement.AllProperties</see>.<p />
        /// </summary>	

        [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties 
        {
          // Returned as Instance exposes it, not rebuilt into a new list like the subtype
          // collections.
          get 
          {
            return Instance.AllProperties;
          }
        }

        /// <summary>
        /// <p />
        /// Property mapping for subset <p />
        /// <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.StereoType">IElement.StereoType</see>.<p />
        /// </summary>	

        [Subsets(typeof(Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public IStereoType StereoType 
        {
          // Unlike the named-property setters, assignment goes straight to Instance with no change
          // check, no EntityUpdated and no Touch here.
          get 
          {
            return Instance.StereoType;
          }
          set 
          {
            Instance.StereoType = value;
          }
        }

        #endregion Subsets
        #region ComputedValue

        /// <summary>
        /// Read-only for queries. Returns null when no element is wrapped, because of the
        /// null-conditional call, rather than the empty string that Description gives.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public string DescriptionAsPlainText 
        {
          get 
          {
            return Instance?.GetDomainPropertyValueAsPlainText("Description");
          }
        }

        /// <summary>
        /// Passes straight through to the element's own Name, with no named-property record and no
        /// update notification in this wrapper.
        /// </summary>
        [RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty]
        public string Name 
        {
          get 
          {
            return Instance.Name;
          }
          set 
          {
            Instance.Name = value;
          }
        }

        #endregion ComputedValue
  }
}
