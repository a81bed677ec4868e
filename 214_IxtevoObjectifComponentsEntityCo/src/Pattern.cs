/*
 * Defines a persisted pattern entity that holds a rationale, apply-command settings, references to
 * elements to edit after applying, and a list of pattern element configurations. Most collection
 * properties are type-filtered snapshots of the owned elements or of the Servers and Clients
 * relationships, rebuilt on every read. References that NHibernate may load lazily are unwrapped
 * from their proxies before they are returned, so callers get the concrete object. Static delegate
 * hooks shared by all instances let outside code take part in the lifecycle. Validate runs the
 * validation hooks, OnSave and OnDelete raise the saved and deleted hooks, and most scalar setters
 * raise the updated hook with the property name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using NHibernate.Classic;
using NHibernate.Properties;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using NHibernate.Type;
using NHibernate;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using System.Windows;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Represents a design pattern used to select instances (associations to model elements) to be used for a specific scenario. Patterns can contain packages, such as groups, to be instantiated.
    /// </summary>
    [SemanticEntityNameAttribute("Pattern")]
    [AllowedCopyMoveAction(CopyMoveAction.CopyAndMove, false)]
    [GuaranteedAcceessKind((AccessKind.Read | AccessKind.Write))]
    public class Pattern : IElement
    {
        /// <summary>
        /// Fully qualified type name kept as a constant, so code can refer to this entity type by
        /// string without reflection.
        /// </summary>
        public const string FullName = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern";
        /// <summary>
        /// Specification of the pattern concept.
        /// </summary>
        [LargeTextFormat("RTF")]
        public virtual string Rationale {
            get { return _rationale; }
            set
            {
                // The raw RTF is stored first and the plain-text copy is then rebuilt from it.
                // RationaleAsPlainText therefore always reflects the value most recently assigned
                // here.
                _rationale = value;
                
                // Recomputed on every assignment, including null or empty values. What the
                // converter returns for those inputs depends on RtfConverter.
                RationaleAsPlainText = Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);

            }
        }

        /// <summary>
        /// Reference to a stereotype that may arrive from NHibernate as a lazy proxy. The getter
        /// hands out the real implementation, so type checks and casts on the result see the
        /// concrete class rather than the proxy.
        /// </summary>
        public virtual IStereoType ContextStereoType
        {
            get
            {
                // Only proxies need unwrapping. An ordinary object or null falls through and is
                // returned unchanged.
                if (_contextStereoType is NHibernate.Proxy.INHibernateProxy)
                {
                    var hibernateLazyInitializer = ((NHibernate.Proxy.INHibernateProxy)_contextStereoType).HibernateLazyInitializer;
                    if (hibernateLazyInitializer.IsUninitialized)
                    {
                        // Forces the lazy load before the implementation is requested. This needs
                        // a usable session behind the proxy when it is still uninitialized.
                        hibernateLazyInitializer.Initialize();
                    }
                    return (IStereoType)hibernateLazyInitializer.GetImplementation();
                }
                return _contextStereoType;
            }
            set
            {
                // Assigns only when the new value differs from the stored one, so writing the same
                // reference again does nothing.
                if (_contextStereoType != value)
                {
                    _contextStereoType = value;
                }
            }
        }


        /// <summary>
        /// Static hook shared by every Pattern instance. Each registered handler gets the pattern
        /// and its session and returns an error message, or null or empty when it has no objection.
        /// </summary>
        public static Func<Pattern, ISession, string> ValidationMethod
        {
            get => _validationMethod;
            // Private so handlers can only be combined or removed through AddValidationMethod and
            // RemoveValidationMethod.
            private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }

        /// <summary>
        /// Delegate combination appends the handler to the invocation list. Adding the same handler
        /// twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<Pattern, ISession, string> validationMethod) =>
           ValidationMethod += validationMethod;
        /// <summary>
        /// Removes the last occurrence of the handler. An unregistered handler leaves the list
        /// unchanged, and removing the only handler sets the hook back to null.
        /// </summary>
        public static void RemoveValidationMethod(Func<Pattern, ISession, string> validationMethod) =>
            ValidationMethod -= validationMethod;

        protected override void OnLoad()
        {
            base.OnLoad();

        }

        /// <summary>
        /// The saved hook runs after the base save logic, so handlers see the entity after the base
        /// class has done its part.
        /// </summary>
        protected override void OnSave()
        {
            base.OnSave();
            // The null-conditional call skips the hook when no handler is registered.
            SavedMethod?.Invoke(_session, this);

        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

        }

        /// <summary>
        /// Cleans up references while the entity is being deleted, then defers to the base class.
        /// </summary>
        protected override void OnDelete()
        {
            // The deleted hook is raised before any reference is cleared, so handlers can still
            // read ContextStereoType and the edit targets.
            DeletedMethod?.Invoke(_session, this);

            ContextStereoType = null;
            
            // Written to the field rather than the property because the property setter ignores
            // changes once IsEntityDeleted is true. Writing the field clears the reference
            // whatever that flag is.
            _elementToEditAfterApplyPattern = null;
            FormToEditAfterApplyPattern = null;
            base.OnDelete();
        }

        /// <summary>
        /// Runs the base validation first, then every registered validation hook. It throws
        /// ValidationFailure with the collected text when any hook reports a problem.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            
            // With no handlers registered, only the base validation applies.
            if (ValidationMethod != null)
            {
                var combinedErrorMessage = string.Empty;
                // Each delegate is called on its own through GetInvocationList. Invoking a
                // multicast Func directly would return only the last handler's result and drop the
                // others.
                foreach (var @delegate in ValidationMethod.GetInvocationList().Cast<Func<Pattern, ISession, string>>())
                {
                    // Results are appended in registration order. Once any handler returns
                    // non-empty text, the combined message stays non-empty. If every handler
                    // returns null or empty, the message stays empty and nothing is thrown.
                    combinedErrorMessage += @delegate.Invoke(this, _session) + (
                                                (string.IsNullOrEmpty(combinedErrorMessage))
                                                    ? ""
                                                    : Environment.NewLine);
                }
                // For example, hooks returning "", then "Missing kind", then null produce a
                // non-empty message, so validation fails.
                if (!string.IsNullOrEmpty(combinedErrorMessage))
                {
                    throw new ValidationFailure(combinedErrorMessage);
                }

            }


        }

        /// <summary>
        /// Contains the packages which will be part of the pattern and used as the base for instantiation of the pattern. 
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IPackage> PatternPackages
        {
            // Builds a new list on each read, so later changes to OwnedElements are not reflected
            // in an already returned collection.
            get
            {
                IList<IPackage> result = new List<IPackage>();
                // A null OwnedElements gives an empty collection rather than an exception.
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        IPackage data = element as IPackage;
                        // This flag is always true, so the type test on the line below is the only
                        // filter.
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                // Wrapped read-only, so callers cannot add packages through this property and must
                // change OwnedElements instead.
                return new ReadOnlyCollection<IPackage>(result);
            }
        }

        /// <summary>
        /// Defines the activities to be performed according to this pattern. 
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<Activity> PatternActivities
        {
            get
            {
                // Same snapshot pattern as PatternPackages, keeping only owned elements whose
                // runtime type is Activity or derives from it.
                IList<Activity> result = new List<Activity>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        Activity data = element as Activity;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<Activity>(result);
            }
        }

        /// <summary>
        /// Directory product used to identify the products to be constructed according to this pattern. 
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<DirectoryProduct> PatternDirectoryProducts
        {
            get
            {
                // Keeps owned DirectoryProduct instances. An element matching several of these
                // type filters appears in each matching collection.
                IList<DirectoryProduct> result = new List<DirectoryProduct>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        DirectoryProduct data = element as DirectoryProduct;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<DirectoryProduct>(result);
            }
        }

        /// <summary>
        /// Products formally defined as results from other activities. 
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<FileProduct> PatternFileProducts
        {
            get
            {
                // Keeps owned FileProduct instances in the same order as OwnedElements.
                IList<FileProduct> result = new List<FileProduct>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        FileProduct data = element as FileProduct;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<FileProduct>(result);
            }
        }

        /// <summary>
        /// Non-product documents. Typically input documents from outside the project. E.g. customer requirements specification, which are considered completed &amp; approved.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<Document> PatternDocuments
        {
            get
            {
                // Keeps owned Document instances. The result is empty when nothing owned is a
                // Document.
                IList<Document> result = new List<Document>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        Document data = element as Document;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<Document>(result);
            }
        }
        
        /// <summary>
        /// Draws on OwnedElements, unlike ChildPatternCompositions and ParentPatternCompositions,
        /// which read the Servers and Clients relationships.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<PatternComposition> ChildrenPatternCompositions
        {
            get
            {
                IList<PatternComposition> result = new List<PatternComposition>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        PatternComposition data = element as PatternComposition;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<PatternComposition>(result);
            }
        }

        /// <summary>
        /// Classes and packages contained in a Pattern.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IClass> PatternClasses
        {
            get
            {
                // Keeps owned elements implementing IClass. A type implementing both IClass and
                // IPackage is listed here and in PatternPackages.
                IList<IClass> result = new List<IClass>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        IClass data = element as IClass;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<IClass>(result);
            }
        }


        /// <summary>
        /// Exposes the owner as a package. The getter returns null when the owner is missing or is
        /// not an IPackage.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage ParentAsPackage
        {
            get
            {
                IElement element = this.InternalGetOwner();
                // A proxied owner is reloaded only when a session is present. Without a session
                // the proxy itself goes through the type test below.
                if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
                {
                    // Reloads the owner by its Id as an IPackage. ISession.Get returns null when
                    // no such package exists, which makes the property return null.
                    element = _session.Get<IPackage>(element.Id);
                    if (element != null)
                    {
                        // Unproxy strips the proxy wrapper so the returned object is the real
                        // package instance.
                        element = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(element);
                    }
                }
                return element as IPackage;
            }
            set
            {
                // Assigns only when the value differs by Equals. Setting null while an owner
                // exists detaches the pattern from it.
                if (this.Owner == null || !this.Owner.Equals(value))
                {
                    this.Owner = value;
                }
            }
        }

        /// <summary>
        /// Dependent PatternCompositions. 
        /// </summary>
        [Subsets(typeof(IElement), "Servers")]
        public virtual ReadOnlyCollection<PatternComposition> ChildPatternCompositions
        {
            get
            {
                IList<PatternComposition> result = new List<PatternComposition>();
                if (this.Servers != null)
                {
                    // Walks the Servers relationships and keeps those that are PatternComposition.
                    // A null Servers yields an empty collection.
                    foreach (IDependsRelationship relationship in this.Servers)
                    {
                        PatternComposition data = relationship as PatternComposition;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<PatternComposition>(result);
            }
        }

        /// <summary>
        /// Parents. 
        /// </summary>
        [Subsets(typeof(IElement), "Clients")]
        public virtual ReadOnlyCollection<PatternComposition> ParentPatternCompositions
        {
            get
            {
                IList<PatternComposition> result = new List<PatternComposition>();
                if (this.Clients != null)
                {
                    // Mirror of ChildPatternCompositions, reading Clients instead of Servers.
                    foreach (IDependsRelationship relationship in this.Clients)
                    {
                        PatternComposition data = relationship as PatternComposition;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<PatternComposition>(result);
            }
        }

        /// <summary>
        /// Static deleted hook shared by all instances. OnDelete raises it with the session and the
        /// pattern being deleted.
        /// </summary>
        public static Action<ISession, Pattern> DeletedMethod
        {
            get => _deletedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
        }

        public static void AddDeletedMethod(Action<ISession, Pattern> deletedMethod) =>
           DeletedMethod += deletedMethod;
        public static void RemoveDeletedMethod(Action<ISession, Pattern> deletedMethod) =>
            DeletedMethod -= deletedMethod;
        /// <summary>
        /// Static updated hook. InvokeUpdatedMethods raises it with the session, the pattern and
        /// the changed property's name.
        /// </summary>
        public static Action<ISession, Pattern, string> UpdatedMethod
        {
            get => _updatedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
        }

        /// <summary>
        /// Use cases that are possible in a product.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IUseCase> PatternUseCases
        {
            get
            {
                // Keeps owned IUseCase elements, giving a new read-only snapshot on each call.
                IList<IUseCase> result = new List<IUseCase>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        IUseCase data = element as IUseCase;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<IUseCase>(result);
            }
        }

        /// <summary>
        /// Same combine-and-remove behavior as the validation hook. Registering twice causes two
        /// calls per update.
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, Pattern, string> updatedMethod) =>
           UpdatedMethod += updatedMethod;
        public static void RemoveUpdatedMethod(Action<ISession, Pattern, string> updatedMethod) =>
            UpdatedMethod -= updatedMethod;
        /// <summary>
        /// Static saved hook raised from OnSave after the base save logic.
        /// </summary>
        public static Action<ISession, Pattern> SavedMethod
        {
            get => _savedMethod;
            private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value);
        }

        public static void AddSavedMethod(Action<ISession, Pattern> savedMethod) =>
           SavedMethod += savedMethod;
        public static void RemoveSavedMethod(Action<ISession, Pattern> savedMethod) =>
            SavedMethod -= savedMethod;

        /// <summary>
        /// Models specific for a query view.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<CustomizedViewType> PatternCustomizedViewTypes
        {
            get
            {
                // Keeps owned CustomizedViewType instances, giving an empty result when
                // OwnedElements is null.
                IList<CustomizedViewType> result = new List<CustomizedViewType>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        CustomizedViewType data = element as CustomizedViewType;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<CustomizedViewType>(result);
            }
        }

        /// <summary>
        /// A collection of model elements
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<ElementGroup> PatternElementGroups
        {
            get
            {
                // Keeps owned ElementGroup instances.
                IList<ElementGroup> result = new List<ElementGroup>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        ElementGroup data = element as ElementGroup;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<ElementGroup>(result);
            }
        }

        /// <summary>
        /// Provides a query for the model.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<QueryInstance> PatternQueryInstances
        {
            get
            {
                // Keeps owned QueryInstance instances.
                IList<QueryInstance> result = new List<QueryInstance>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        QueryInstance data = element as QueryInstance;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<QueryInstance>(result);
            }
        }

        /// <summary>
        /// Actor types used in the pattern.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IActor> PatternActors
        {
            get
            {
                // Keeps owned IActor elements.
                IList<IActor> result = new List<IActor>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        IActor data = element as IActor;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<IActor>(result);
            }
        }

        /// <summary>
        /// Text of Rationale converted to plain text.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public virtual string RationaleAsPlainText
        {
            get
            {
                // Holds the text derived by the Rationale setter. Within this class it is only
                // assigned from there.
                return _rationaleAsPlainText;
            }
            protected set
            {
                _rationaleAsPlainText = value;
            }
        }

        /// <summary>
        /// Modeling of which elements that belong to a project or belong to a specific solution. Is used to control changes.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<ProjectGroup> ProjectGroups
        {
            get
            {
                // Keeps owned ProjectGroup instances.
                IList<ProjectGroup> result = new List<ProjectGroup>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        ProjectGroup data = element as ProjectGroup;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<ProjectGroup>(result);
            }
        }
        /// <summary>
        /// Defines the kind of pattern. 
        /// </summary>
        public virtual PatternKind PatternKind
        {
            get
            {
                return _patternKind;
            }
            set
            {
                // The field is written before the hook runs, so update handlers reading
                // PatternKind see the new value. The hook fires even when the value is unchanged.
                _patternKind = value;
                InvokeUpdatedMethods("PatternKind");
            }
        }

        /// <summary>
        /// Diagram created for this pattern.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<ViewGroup> PatternViewGroups
        {
            get
            {
                // Keeps owned ViewGroup instances.
                IList<ViewGroup> result = new List<ViewGroup>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        ViewGroup data = element as ViewGroup;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<ViewGroup>(result);
            }
        }

        /// <summary>
        /// Configuration for the placeholders created by applying this pattern, in XML form.
        /// </summary>
        [LargeTextFormat("XML")]
        public virtual string PlaceholderConfiguration
        {
            get
            {
                return _placeholderConfiguration;
            }
            set
            {
                // Stored as raw XML text with no parsing or checking here. The update hook then
                // reports "PlaceholderConfiguration".
                _placeholderConfiguration = value;
                InvokeUpdatedMethods("PlaceholderConfiguration");
            }
        }

        /// <summary>
        /// Element to edit after the pattern is applied. The getter unwraps a lazy proxy the same
        /// way ContextStereoType does.
        /// </summary>
        public virtual IElement ElementToEditAfterApplyPattern
        {
            get
            {

                if (_elementToEditAfterApplyPattern is NHibernate.Proxy.INHibernateProxy)
                {
                    var hibernateLazyInitializer = ((NHibernate.Proxy.INHibernateProxy)_elementToEditAfterApplyPattern).HibernateLazyInitializer;
                    if (hibernateLazyInitializer.IsUninitialized)
                    {
                        hibernateLazyInitializer.Initialize();
                    }
                    return (IElement)hibernateLazyInitializer.GetImplementation();
                }
                return _elementToEditAfterApplyPattern;
            }
            set
            {
                // Changes are ignored once the pattern is marked deleted. That is why OnDelete
                // clears the field directly.
                if (!IsEntityDeleted && _elementToEditAfterApplyPattern != value)
                {
                    _elementToEditAfterApplyPattern = value;
                }
            }
        }

        /// <summary>
        /// Form to edit after the pattern is applied. A proxied value is initialized and unwrapped
        /// before it is returned.
        /// </summary>
        public virtual Form FormToEditAfterApplyPattern
        {
            get
            {

                if (_formToEditAfterApplyPattern is NHibernate.Proxy.INHibernateProxy)
                {
                    var hibernateLazyInitializer = ((NHibernate.Proxy.INHibernateProxy)_formToEditAfterApplyPattern).HibernateLazyInitializer;
                    if (hibernateLazyInitializer.IsUninitialized)
                    {
                        hibernateLazyInitializer.Initialize();
                    }
                    return (Form)hibernateLazyInitializer.GetImplementation();
                }
                return _formToEditAfterApplyPattern;
            }
            set
            {
                // Unlike ElementToEditAfterApplyPattern, this setter does not check
                // IsEntityDeleted, so OnDelete can clear it through the property.
                if (_formToEditAfterApplyPattern != value)
                {
                    _formToEditAfterApplyPattern = value;
                }
            }
        }

        /// <summary>
        /// Returns the edit target as T, or default(T) when it is not a T. For example, asking for
        /// Form when the target is some other element type gives null.
        /// </summary>
        public virtual T GetElementToEditAfterApplyPatternAs<T>()
        {
            // Reads the field rather than the property, so a proxy is not initialized here but
            // reloaded through the session below.
            var element = _elementToEditAfterApplyPattern;
            object result = element;
            // Without a session a proxy is passed on unchanged and only counts as a T if the proxy
            // type itself is one.
            if (element is NHibernate.Proxy.INHibernateProxy && _session != null)
            {
                // Loads the entity by Id as T. A missing row gives null, and the method then
                // returns default.
                result = _session.Get<T>(element.Id);
                if (result != null)
                {
                    result = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
                }
            }
            // The pattern match avoids an InvalidCastException. For value types, a null result
            // becomes the type's default value.
            return result is T type ? type : default;
        }

        /// <summary>
        /// Returns a copy of the configuration list with every proxied entry initialized and
        /// unwrapped. Changes to the copy do not affect the pattern.
        /// </summary>
        public virtual ReadOnlyCollection<PatternElementConfiguration> PatternElementConfigurations
        {
            get
            {
                IList<PatternElementConfiguration> copy = new List<PatternElementConfiguration>();
                // Keeps the stored order. Each uninitialized proxy is loaded during the read, so a
                // long list can cause several loads.
                for (int i = 0; i < _patternElementConfigurations.Count; i++)
                {
                    var entity = _patternElementConfigurations[i];
                    if (entity is NHibernate.Proxy.INHibernateProxy)
                    {
                        var hibernateLazyInitializer = ((NHibernate.Proxy.INHibernateProxy)entity).HibernateLazyInitializer;
                        if (hibernateLazyInitializer.IsUninitialized)
                        {
                            hibernateLazyInitializer.Initialize();
                        }
                        entity = (PatternElementConfiguration)hibernateLazyInitializer.GetImplementation();
                    }
                    copy.Add(entity);
                }
                return new ReadOnlyCollection<PatternElementConfiguration>(copy);
            }
        }

        /// <summary>
        /// Only points the item's Pattern at this pattern when it is not already set. Insertion
        /// into the internal list happens through InternalAddItemToPatternElementConfigurations,
        /// which this method does not call.
        /// </summary>
        public virtual void AddItemToPatternElementConfigurations(PatternElementConfiguration item)
        {
            if (item.Pattern != this)
            {
                item.Pattern = this;
            }
        }
        
        /// <summary>
        /// Appends directly with no duplicate check. Adding the same item twice stores it twice.
        /// </summary>
        internal protected virtual void InternalAddItemToPatternElementConfigurations(PatternElementConfiguration item)
        {
            _patternElementConfigurations.Add(item);
        }

        /// <summary>
        /// Detaches a configuration. It does nothing at all while this pattern is marked deleted.
        /// </summary>
        public virtual void RemoveItemFromPatternElementConfigurations(PatternElementConfiguration item)
        {
            if (IsEntityDeleted)
            {
                return;
            }
            // An already deleted item is dropped from the list directly instead of going through
            // its Pattern property.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromPatternElementConfigurations(item);
                return;
            }
            // Clears the item's Pattern only when it points at this pattern. An item owned by
            // another pattern is left alone.
            if (item.Pattern == this)
            {
                item.Pattern = null;
            }
        }
        
        internal protected virtual void InternalRemoveItemFromPatternElementConfigurations(PatternElementConfiguration item)
        {
            // Leaves the list untouched while the pattern is marked deleted. List.Remove ignores
            // items that are not present.
            if (!IsEntityDeleted)
            {
                _patternElementConfigurations.Remove(item);
            }
        }

        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<HierarchicalQuery> HierarchicalQueries
        {
            get
            {
                // Keeps owned HierarchicalQuery instances.
                IList<HierarchicalQuery> result = new List<HierarchicalQuery>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        HierarchicalQuery data = element as HierarchicalQuery;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<HierarchicalQuery>(result);
            }
        }

        /// <summary>
        /// Every scalar setter here that reports changes goes through this method with the property
        /// name as a string literal.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // The static Pattern hook runs before the base notification. If a handler throws, the
            // base call is skipped.
            UpdatedMethod?.Invoke(_session, this, propertyName);

            base.InvokeUpdatedMethods(propertyName);
        }

        /// <summary>
        /// Selects all containing model activities, within the pattern
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<ModelActivity> PatternModelActivities
        {
            get
            {
                // Keeps owned ModelActivity instances. A ModelActivity that is also an Activity
                // appears in PatternActivities as well.
                IList<ModelActivity> result = new List<ModelActivity>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        ModelActivity data = element as ModelActivity;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<ModelActivity>(result);
            }
        }

        /// <summary>
        /// Contains state machine models that are to be defined for the selected classifiers.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<IStateMachine> PatternStateMachines
        {
            get
            {
                // Keeps owned IStateMachine elements.
                IList<IStateMachine> result = new List<IStateMachine>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        IStateMachine data = element as IStateMachine;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<IStateMachine>(result);
            }
        }

        /// <summary>
        /// Selects all containing multi reviews which shall be instantiated in their entirety.
        /// </summary>
        [Subsets(typeof(IElement), "OwnedElements")]
        public virtual ReadOnlyCollection<MultiReview> MultiReviews
        {
            get
            {
                // Keeps owned MultiReview instances.
                IList<MultiReview> result = new List<MultiReview>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement element in OwnedElements)
                    {
                        MultiReview data = element as MultiReview;
                        bool satisfy = true;
                        if (data != null && satisfy)
                        {
                            result.Add(data);
                        }
                    }
                }
                return new ReadOnlyCollection<MultiReview>(result);
            }
        }

        /// <summary>
        /// This flag controls if the apply pattern command should be a shortcut command based on the contained commands or a separate command.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool ApplyCommandIsTopLevelCommandInContextMenu
        {
            get
            {
                return _applyCommandIsTopLevelCommandInContextMenu;
            }
            set
            {
                // Like the other apply-command settings, it assigns and then reports the property
                // name to the update hooks, whether or not the value changed.
                _applyCommandIsTopLevelCommandInContextMenu = value;
                InvokeUpdatedMethods("ApplyCommandIsTopLevelCommandInContextMenu");
            }
        }

        /// <summary>
        /// This name controls the groupname of the shortcut command. Has no effect if the flag "ApplyCommandIsTopLevelCommandInContextMenu" is set to false. 
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string ApplyCommandContextMenuGroupName
        {
            get
            {
                return _applyCommandContextMenuGroupName;
            }
            set
            {
                _applyCommandContextMenuGroupName = value;
                InvokeUpdatedMethods("ApplyCommandContextMenuGroupName");
            }
        }

        /// <summary>
        /// This weight indicates the ordering of the command compared to other commands. Has no effect if the flag "ApplyCommandIsTopLevelCommandInContextMenu" is set to false.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long ApplyCommandContextMenuWeight
        {
            // The weight is returned as stored. This class does not impose any range on it.
            get
            {
                return _applyCommandContextMenuWeight;
            }
            set
            {
                _applyCommandContextMenuWeight = value;
                InvokeUpdatedMethods("ApplyCommandContextMenuWeight");
            }
        }

        /// <summary>
        /// The localizations of the apply pattern commands, in their relevant languages. The command localizations contain the language, the name of the command and an associated description. The command name is used when displaying the command in a context menu, while the description is used for the tooltip when hovering over the command. 
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        [LargeTextFormat("XML")]
        public virtual string ApplyCommandLocalizations
        {
            get
            {
                return _applyCommandLocalizations;
            }
            set
            {
                // Stored as raw XML text. Nothing here checks or parses the localizations.
                _applyCommandLocalizations = value;
                InvokeUpdatedMethods("ApplyCommandLocalizations");
            }
        }

        /// <summary>
        /// The icon to be displayed in the apply pattern context menu command.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        [ByteArrayFormat("Icon")]
        public virtual byte[] ApplyCommandIcon
        {
            get
            {
                return _applyCommandIcon;
            }
            set
            {
                // The array reference is stored as given, so later changes to that array by the
                // caller also change the stored icon.
                _applyCommandIcon = value;
                InvokeUpdatedMethods("ApplyCommandIcon");
            }
        }

        /// <summary>
        /// If enabled this pattern will apply its model the same way without using the Apply pattern dialog
        /// </summary>
        public virtual bool ApplyWithoutDialog
        {
            get
            {
                return _applyWithoutDialog;
            }
            set
            {
                // Assigns and then raises the update hook with "ApplyWithoutDialog".
                _applyWithoutDialog = value;
                InvokeUpdatedMethods("ApplyWithoutDialog");
            }
        }


        /// <summary>
        /// Backing fields. The static delegate fields below are shared by every Pattern instance,
        /// while the rest belong to each entity.
        /// </summary>
        private string _rationale;
        private IStereoType _contextStereoType;
        /// <summary>
        /// Null until a handler is registered. Every use of these hooks checks for null first.
        /// </summary>
        private static Func<Pattern, ISession, string> _validationMethod;
        private static Action<ISession, Pattern> _deletedMethod;
        private static Action<ISession, Pattern, string> _updatedMethod;
        private static Action<ISession, Pattern> _savedMethod;


        /// <summary>
        /// Starts as an empty list, so the PatternElementConfigurations getter and the internal add
        /// and remove methods do not meet null on a new pattern.
        /// </summary>
        private IList<PatternElementConfiguration> _patternElementConfigurations = new List<PatternElementConfiguration>();
        private string _rationaleAsPlainText;
        private PatternKind _patternKind;
        private string _placeholderConfiguration;
        private IElement _elementToEditAfterApplyPattern;
        private Form _formToEditAfterApplyPattern;
        private bool _applyCommandIsTopLevelCommandInContextMenu;
        private string _applyCommandContextMenuGroupName;
        private long _applyCommandContextMenuWeight;
        private string _applyCommandLocalizations;
        private byte[] _applyCommandIcon;
        private bool _applyWithoutDialog;
    }
}
