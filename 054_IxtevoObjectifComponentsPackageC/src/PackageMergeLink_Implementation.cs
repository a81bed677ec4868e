/*
 * Wraps an IAbstractDiagramEdge entity as a typed package-merge link. Its relation properties hand
 * back typed wrappers (PackageMerge, PackageMergeSharedPart, PackageDiagram, PackageNode) only
 * when the related entity's SubtypeName equals the expected full type name; otherwise they return
 * null. Setters write straight through to the wrapped entity. Static multicast delegates hold
 * validation, update, delete and save callbacks that are shared by every instance. The Add/Remove
 * methods combine these delegates, and the override hooks (Validate, EntityUpdated, EntityDeleted,
 * EntitySaved) call them with the session and this wrapper.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers
{
    [DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
    public partial class PackageMergeLink : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static, so one handler chain serves every PackageMergeLink. Null means nothing is
        /// registered, and Validate then returns an empty string.
        /// </summary>
        static private  Func<RiaSession, PackageMergeLink, String>        _validationMethod           = null;
        static private  Action<RiaSession, PackageMergeLink, String>      _updatedMethod              = null;
        static private  Action<RiaSession, PackageMergeLink>              _deletedMethod              = null;

        /// <summary>
        /// The session given at construction. It is passed to every callback and used to build
        /// child wrappers and to query nodes by Id.
        /// </summary>
        protected RiaSession RiaSession { get; private set;}
        public IAbstractDiagramEdge Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// This property and the two below read Instance without a null check. Both constructors
        /// always assign Instance.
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

        //Properties
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Returns 0 instead of throwing when no entity is wrapped. Version below does the
                // same.
                if (Instance == null)
                    return 0;

                return Instance.Id;
            }
        }
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (Instance == null)
                    return 0;

                return Instance.Version;
            }
        }
        
        /// <summary>
        /// Both arguments are required, and null throws ArgumentNullException. Instance keeps the
        /// result of EntityService.UnproxyEntity, not the object that was passed in.
        /// </summary>
        public PackageMergeLink(RiaSession session, IAbstractDiagramEdge instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");


            this.RiaSession = session;
            this.Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);

        }

        /// <summary>
        /// Creates a fresh edge entity and stamps its SubtypeName with this class's full name. This
        /// is the same convention the getters below use to recognise related entities by type.
        /// </summary>
        public PackageMergeLink(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            this.RiaSession = session;
            Instance = new IAbstractDiagramEdge();
            Instance.SubtypeName = typeof(PackageMergeLink).FullName;
        }
    }

    public partial class PackageMergeLink
    {
        #region SemanticElement
        /// <summary>
        /// The getter yields a wrapper only if the semantic element is an IDomainDependency whose
        /// SubtypeName is the PackageMerge full name. A semantic element of any other kind reads as
        /// null.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge")]
        public virtual PackageMerge PackageMerge
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                var p = Instance.GetSemanticElementAs<IDomainDependency>();
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMerge")
                {
                    return new PackageMerge(RiaSession, p);
                }
                return null;
            }
            // Null clears the semantic element. A non-null value is assigned only when a different
            // entity is set, so re-setting the same merge writes nothing.
            set
            {
                if (Instance == null)
                {
                    return;
                }
                else if (value == null)
                {
                    Instance.SemanticElement = null;

                }
                else if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
                    Instance.SemanticElement = value.Instance;
            }
        }

        #endregion


        #region TopmostSharedPart
        /// <summary>
        /// The relation is read from TopmostSharedPart but written from the shared part's side,
        /// through its MultiEdge.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IAbstractDiagramEdge), "TopmostSharedPart", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeSharedPart")] 
        public virtual PackageMergeSharedPart TopmostMergeSharedPart
        {
            get 
            { 
				var p = this.Instance?.TopmostSharedPart; 
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageMergeSharedPart")
                {
                    return new PackageMergeSharedPart(RiaSession, p);
                }
                return null;
			}
            // Assigning a part sets value.Instance.MultiEdge to this edge. Assigning null detaches
            // the current part by nulling its MultiEdge, and does nothing if there is no part.
            set
            {
                if (Instance == null)
                {
                    return;
                }
                else if (value == null)
                {
                    if (Instance.TopmostSharedPart != null)
                        Instance.TopmostSharedPart.MultiEdge = null;

                }
                else if (Instance.TopmostSharedPart == null || !Instance.TopmostSharedPart.Equals(value.Instance))
                    value.Instance.MultiEdge = Instance;
            }
        }

        #endregion


        #region Owner
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")] 
        public virtual PackageDiagram PackageDiagram
        {
            get
            { 
				
				if (Instance == null)
				{
					return null;
				}
				 
				// The parent must be an IAbstractDiagram whose SubtypeName names PackageDiagram.
				// Any other owner reads as null.
				var p = Instance.GetParentAs<IAbstractDiagram>(); 
                if (p != null && p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
                {
                    return new PackageDiagram(RiaSession, p);
                }
                return null;
            }
            // The setter writes Parent directly. A null value detaches the edge from its owner.
            set
            {
                if (Instance == null)
                {
                    return;
                }
                else if (value == null)
                {
                    Instance.Parent = null;

                }
                else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    Instance.Parent = value.Instance;
            }
        }

        #endregion


        #region Source
        /// <summary>
        /// If Source is not already an IAbstractDiagramNode, it is reloaded by Id from the session
        /// and then checked for the PackageNode subtype. For example, a base-typed Source with Id
        /// 42 is queried as node 42 and wrapped only if its SubtypeName matches.
        /// </summary>
        public virtual PackageNode SourceNode
        {
            get 
            { 
				var p = this.Instance?.Source; 
                if (p == null)
                    return null;

                var node = p as IAbstractDiagramNode;
                if (node == null)
                    node = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p.Id);

                if (node != null && node.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")
                    return new PackageNode(RiaSession, node);
                return null;
            }
            // Null clears the source. Otherwise the value is assigned only when it differs from
            // the current one.
            set
            {
                if (Instance == null)
                {
                    return;
                }
                else if (value == null)
                {
                    Instance.Source = null;

                }
                else if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
                    Instance.Source = value.Instance;
            }
        }

        #endregion


        #region Target
        /// <summary>
        /// Resolves the target with the same cast, query-by-Id and subtype check as SourceNode.
        /// </summary>
        public virtual PackageNode TargetNode
        {
            get 
            { 
				var p = this.Instance?.Target; 
                if (p == null)
                    return null;

                var node = p as IAbstractDiagramNode;
                if (node == null)
                    node = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p.Id);

                if (node != null && node.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")
                    return new PackageNode(RiaSession, node);
                return null;
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }
                else if (value == null)
                {
                    Instance.Target = null;

                }
                else if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
                    Instance.Target = value.Instance;
            }
        }

        #endregion


        #region CommonElement
        /// <summary>
        /// Resolves CommonElement with the same cast, query-by-Id and subtype check as SourceNode
        /// and TargetNode.
        /// </summary>
        public virtual PackageNode CommonPackageNode
        {
            get 
            { 
				var p = this.Instance?.CommonElement; 
                if (p == null)
                    return null;

                var node = p as IAbstractDiagramNode;
                if (node == null)
                    node = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, p.Id);

                if (node != null && node.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")
                    return new PackageNode(RiaSession, node);
                return null;
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }
                else if (value == null)
                {
                    Instance.CommonElement = null;

                }
                else if (Instance.CommonElement == null || !Instance.CommonElement.Equals(value.Instance))
                    Instance.CommonElement = value.Instance;
            }
        }

        #endregion


        #region Name:
        [DomainElementInstanceProperty]
        public String Name
        {
            // Name, StereoType and AllProperties pass straight through to the entity with no null
            // check on Instance.
            get { return Instance.Name; }
            set
            {
                Instance.Name = value;
            }
        }
        #endregion

        #region StereoType: 
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set
            {
                Instance.StereoType = value;
            }
        }
        #endregion

        #region AllProperties
        /// <summary>
        /// The returned collection is read-only. Changes go through AddItemToAllProperties and
        /// RemoveItemFromAllProperties, which forward to the entity.
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
        }
        public void AddItemToAllProperties (IProperty item)
        {
            Instance.AddItemToAllProperties( item);
        }
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties( item);
        }
        #endregion
    }

    // Validation
    public partial class PackageMergeLink
    {
        /// <summary>
        /// Calls each registered validator in registration order and joins their messages. Empty
        /// messages are dropped and non-empty ones are separated by Environment.NewLine. For
        /// example, validators returning "A", "" and "B" yield "A", then still "A", then "A" +
        /// NewLine + "B". The result is empty when no validator is registered or every one returns
        /// an empty string.
        /// </summary>
        override public String Validate()
        {
            if (ValidationMethod != null)
            {
                String p = String.Empty;

                // invoke singlecast delegates
                foreach(var singleDelegate in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PackageMergeLink, String>> ())
                {   
                   String message = singleDelegate(RiaSession, this);
                   // The separator is added only when both the text so far and the new message are
                   // non-empty. This prevents a leading newline or doubled newlines around empty
                   // messages.
                   p += (String.IsNullOrEmpty(p) || String.IsNullOrEmpty(message) ? "" : Environment.NewLine) + message;// next line, if message is not empty
                }
                return p;
            }
            return String.Empty;
        }

        /// <summary>
        /// Add/Remove read this value, combine or remove a delegate, and store the result through
        /// Interlocked.Exchange.
        /// </summary>
        public static  Func<RiaSession, PackageMergeLink, String> ValidationMethod
        {
            get { return _validationMethod; }
            private set {Interlocked.Exchange( ref _validationMethod, value); }
        }
    }

    // Updated
    public partial class PackageMergeLink
    {
        /// <summary>
        /// Runs the whole UpdatedMethod chain with the name of the changed property. It does
        /// nothing when no handler is registered.
        /// </summary>
        override public void EntityUpdated(String propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod( RiaSession, this, propertyName);
        }

        public static Action<RiaSession, PackageMergeLink, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }
    }

    // Deleted
    public partial class PackageMergeLink
    {
        /// <summary>
        /// Runs every registered delete handler with the session and this wrapper.
        /// </summary>
        override public void EntityDeleted()
        {
            if (DeletedMethod != null)
                DeletedMethod( RiaSession, this);
        }

        public static Action<RiaSession, PackageMergeLink> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Standard delegate combination applies. Adding the same method twice makes it run twice
        /// per Validate call. Removing the last handler sets ValidationMethod back to null.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, PackageMergeLink, String> validationMethod)
        {
            ValidationMethod += validationMethod;
        }
         
        /// <summary>
        /// Removes the last matching registration. A method that was never added leaves the chain
        /// unchanged.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, PackageMergeLink, String> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Registered handlers also run from InvokeUpdatedMethods.
        /// </summary>
        public static  void AddUpdatedMethod(Action<RiaSession, PackageMergeLink, String> updatedMethod)
        {
            UpdatedMethod  += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, PackageMergeLink, String> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }
    }

    // Saved
    public partial class PackageMergeLink
    {
        /// <summary>
        /// Static save-handler chain, shared by every instance like the other callback fields.
        /// </summary>
        static private Action<RiaSession, PackageMergeLink> _savedMethod = null;

        /// <summary>
        /// Runs every registered save handler with the session and this wrapper. It does nothing
        /// when none is registered.
        /// </summary>
        override public void EntitySaved()
        {
            if (SavedMethod != null)
                SavedMethod(RiaSession, this);
        }

        public static Action<RiaSession, PackageMergeLink> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, PackageMergeLink> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<RiaSession, PackageMergeLink> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Delete handlers are added and removed with the same delegate semantics as the validation
        /// handlers.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, PackageMergeLink> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<RiaSession, PackageMergeLink> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }

    }
}
