/*
 * Models a package in a persisted element tree. It holds scalar settings such as names, RTF note
 * text, colour, paths and upload limits, and exposes typed read-only views that filter the
 * inherited OwnedElements, Clients and Servers collections by runtime type. Three lists of related
 * entities (use cases, component references and development templates) are kept in step with a
 * back-reference on each item through paired public and Internal add/remove methods. Static
 * multicast delegates for validation, save, update and delete are shared by every instance in the
 * process, and Validate, OnSave, OnDelete and InvokeUpdatedMethods run them. The parent,
 * SolutionDirectory and backing-list accessors unwrap NHibernate lazy proxies before handing
 * objects out.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using NHibernate;
    using NHibernate.Proxy;

    /// <summary>
    /// The copy/move attribute combines the Copy and Move flags with a bitwise OR, so both actions
    /// are carried in one attribute value.
    /// </summary>
    [SemanticEntityNameAttribute("Package")]
    [AllowedCopyMoveActionAttribute(CopyMoveAction.Copy | CopyMoveAction.Move)]
    public class IPackage : IElement
    {
        /// <summary>
        /// Fully qualified type name kept as a string constant; nothing ties it to the real type,
        /// so renaming the class or namespace means editing this by hand.
        /// </summary>
        public const string FullName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
        /// <summary>
        /// Holds the trimmed form of whatever was assigned through TechnicalName; null is kept as
        /// null.
        /// </summary>
        private string _technicalName;
        private string _assignedLanguage;
        private bool _public;
        /// <summary>
        /// RTF source of the note; every assignment through Note also recomputes _noteAsPlainText
        /// from it.
        /// </summary>
        private string _note;
        private string _parserConfiguration;
        private bool _nameSpace;
        private bool _project;
        private long _color;
        /// <summary>
        /// Static, so one validator chain serves all IPackage instances in the process. It may hold
        /// several delegates combined by AddValidationMethod and is null while none are registered.
        /// </summary>
        private static Func<IPackage, ISession, string> _validationMethod;

        private IList<Document> _documents = new List<Document>();
        private IList<DocumentTemplate> _documentTemplates = new List<DocumentTemplate>();
        private IList<Profile> _profiles = new List<Profile>();
        /// <summary>
        /// Backing list for Specifications, the collection end of the link whose other end is
        /// IUseCase.ArchitectureComponent; only the Internal add and remove methods change it.
        /// </summary>
        private IList<IUseCase> _specifications = new List<IUseCase>();
        /// <summary>
        /// Backing list for ComponentReferences, paired with ComponentReference.ComponentPackage on
        /// each item; changed only by the Internal methods.
        /// </summary>
        private IList<ComponentReference> _componentReferences = new List<ComponentReference>();
        /// <summary>
        /// Backing list for Features, paired with DevelopmentTemplate.ParentAsPackage on each item;
        /// changed only by the Internal methods.
        /// </summary>
        private IList<DevelopmentTemplate> _features = new List<DevelopmentTemplate>();
        private string _path;
        private bool _isRelativePath;
        /// <summary>
        /// Derived value: the Note setter fills it, and its own setter is protected, so outside
        /// code cannot set it independently of Note.
        /// </summary>
        private string _noteAsPlainText;
        private PackageSortKind _packageSortKind;
        /// <summary>
        /// Like _validationMethod, the deleted, updated and saved hook fields are static, start
        /// null, and change only through their Add and Remove methods.
        /// </summary>
        private static Action<ISession, IPackage> _deletedMethod;
        private static Action<ISession, IPackage, string> _updatedMethod;
        private static Action<ISession, IPackage> _savedMethod;
        /// <summary>
        /// May hold an NHibernate proxy rather than a loaded DirectoryProduct; the
        /// SolutionDirectory getter unwraps it, and its setter keeps the directory's
        /// ArchitectureComponents list in step.
        /// </summary>
        private DirectoryProduct _solutionDirectory;
        private UploadFileSizeLimit _uploadFileSizeLimit;
        /// <summary>
        /// Nullable, so an unset limit stays distinct from a limit of zero.
        /// </summary>
        private double? _maxFileSize;

        /// <summary>
        /// Leaves scalar fields at their defaults (null, false, 0) and the backing lists empty;
        /// NHibernate needs a parameterless constructor to create entities when loading them.
        /// </summary>
        public IPackage()
        {
        }        
        
        /// <summary>
        /// Get or set the Packages (of type IPackage)
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<IPackage> Packages
        {
            get
            {
                // A new list is built on every read, so the result is a snapshot: elements added
                // to OwnedElements afterwards do not show up in it, and nothing can be added
                // through it.
                IList<IPackage> result = new List<IPackage>();
                // A null OwnedElements gives an empty collection instead of an exception.
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        // The as-cast keeps only items whose runtime type is IPackage or derives
                        // from it. For OwnedElements holding a package, a class and a second
                        // package, the result holds the two packages in their original order.
                        IPackage candidate = item as IPackage;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                // The list is local to this call, so wrapping it in ReadOnlyCollection leaves no
                // other reference that could change it.
                return new ReadOnlyCollection<IPackage>(result);
            }
        }
        
        /// <summary>
        /// Get or set the Classes (of type IClass)
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<IClass> Classes
        {
            get
            {
                // Same filter-and-snapshot pattern as Packages, so each read walks the whole
                // OwnedElements collection; code that reads several typed views in a loop pays
                // that walk each time.
                IList<IClass> result = new List<IClass>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        IClass candidate = item as IClass;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<IClass>(result);
            }
        }
        
        /// <summary>
        /// Get the parent of this element (of type IPackage)
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"Owner")]
        public virtual IPackage ParentAsPackage
        {
            get
            {
                // InternalGetOwner returns the owner as stored, which may be a lazy proxy of the
                // base element type. Such a proxy is not an instance of IPackage, so a direct
                // as-cast could give null even when the owner really is a package.
                IElement owner = this.InternalGetOwner();
                // Only proxies are reloaded; an owner that is already a real object goes straight
                // to the cast at the end.
                if (owner is INHibernateProxy)
                {
                    // Without a session the proxy cannot be resolved, and the result is whatever
                    // the final cast gives on the proxy itself.
                    if (this._session != null)
                    {
                        // Loads by the owner's Id with the package type, or takes it from the
                        // session cache; when Get returns null, the property returns null.
                        owner = _session.Get<IPackage>(owner.Id);
                        if (owner != null)
                        {
                            // Get can still return a proxy that is already held in the session;
                            // Unproxy replaces it with the real implementation so the final cast
                            // matches.
                            owner = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                        }
                    }
                }
                return owner as IPackage;
            }
            set
            {
                // Assigns only when the owner changes, so setting the same parent twice runs
                // Owner's setter once. Null is accepted: with an owner present,
                // !Owner.Equals(null) is true and the owner is cleared. Every ParentAs property
                // writes the same Owner, so this replaces a parent of any other type.
                if (this.Owner == null ||
                    !this.Owner.Equals(value))
                {
                    this.Owner = value;
                }
            }
        }
        
        /// <summary>
        /// Name used when generating the source code for this class.
        /// </summary>
        public virtual string TechnicalName
        {
            get
            {
                return this._technicalName;
            }
            set
            {
                // Null stays null; any other value loses leading and trailing white space, e.g. "
                // Order " is stored as "Order". A string of only spaces becomes the empty string,
                // not null.
                var _value = value == null ? value : value.Trim();
                this._technicalName = _value;
            }
        }
        
        /// <summary>
        /// The name of the language to which this class has been assigned to by a code generator.
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string AssignedLanguage
        {
            get
            {
                return this._assignedLanguage;
            }
            set
            {
                this._assignedLanguage = value;
            }
        }
        
        /// <summary>
        /// Specifies whether this class or datatype will be visible outside the component or subsystem.
        /// </summary>
        public virtual bool Public
        {
            get
            {
                return this._public;
            }
            set
            {
                this._public = value;
            }
        }
        
        /// <summary>
        /// Get or set the Note
        /// </summary>
        [LargeTextFormatAttribute("RTF")]
        public virtual string Note
        {
            get
            {
                return this._note;
            }
            set
            {
                // The RTF is stored as given, then converted at once, so NoteAsPlainText always
                // matches the latest Note. The converter is called with false as its second
                // argument, and a null Note is passed to it as well.
                this._note = value;
                this.NoteAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }
        
        /// <summary>
        /// The configuration file name that shall be used by the parser (package import).
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string ParserConfiguration
        {
            get
            {
                return this._parserConfiguration;
            }
            set
            {
                this._parserConfiguration = value;
            }
        }
        
        /// <summary>
        /// A boolean flag that specifies whether this package shall be present in the model or not (flatted).
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual bool NameSpace
        {
            get
            {
                return this._nameSpace;
            }
            set
            {
                this._nameSpace = value;
            }
        }
        
        /// <summary>
        /// Defines whether the element is a project or not.
        /// </summary>
        public virtual bool Project
        {
            get
            {
                return this._project;
            }
            set
            {
                this._project = value;
            }
        }
        
        /// <summary>
        /// Color assigned to this package.
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual long Color
        {
            get
            {
                return this._color;
            }
            set
            {
                this._color = value;
            }
        }
        
        /// <summary>
        /// Called when the object is loaded from the database.
        /// </summary>
        protected override void OnLoad()
        {
            // Adds nothing to the base behaviour; unlike OnSave and OnDelete, no hook runs on
            // load.
            base.OnLoad();
        }
        
        /// <summary>
        /// Called when this object is saved.
        /// </summary>
        protected override void OnSave()
        {
            // Base save logic runs first, so saved handlers see the entity after the base class
            // has processed it.
            base.OnSave();
            // With several handlers combined, one call runs them in the order they were added; an
            // exception in one stops the rest and leaves OnSave through that exception.
            if (SavedMethod != null)
            {
                SavedMethod(this._session, this);
            }
        }
        
        /// <summary>
        /// Called when the object is updated in the database.
        /// </summary>
        protected override void OnUpdate()
        {
            // No per-entity update hook runs here; UpdatedMethod is raised per property through
            // InvokeUpdatedMethods instead.
            base.OnUpdate();
        }
        
        /// <summary>
        /// Called when the object is deleted from the database.
        /// </summary>
        protected override void OnDelete()
        {
            // Deleted handlers run first, while SolutionDirectory is still set and before the base
            // delete, so they can still inspect the package's links.
            if (DeletedMethod != null)
            {
                DeletedMethod(this._session, this);
            }
            // Clearing goes through the SolutionDirectory setter, which removes this package from
            // the old directory's ArchitectureComponents before the base deletion runs.
            SolutionDirectory = null;
            base.OnDelete();
        }
        
        /// <summary>
        /// Called when the business rules should be validated.<br />Throws a ValidationFailure if some rule is violated.
        /// </summary>
        public override void Validate()
        {
            // Base rules are checked first; if they throw, no registered validator runs.
            base.Validate();
            if (ValidationMethod != null)
            {
                // Results from all validators are joined with newlines. Example: validators
                // returning "Name missing" and "Bad path" give "Name missing", NewLine, "Bad
                // path". While the accumulated text is still empty no separator is added, so
                // leading validators that return null or an empty string add nothing.
                string errorMessages = string.Empty;
                // GetInvocationList is needed because calling a multicast Func directly returns
                // only the last delegate's value; walking the list collects the result of each
                // one.
                foreach (Func<IPackage, ISession, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<IPackage, ISession, string>>())
                {
                    errorMessages += (string.IsNullOrEmpty(errorMessages) ? "" : Environment.NewLine) + validationMethod(this, _session);
                }

                // The failure is raised only when the joined text is non-empty, so a package
                // passes when every validator returns null or an empty string.
                if (!string.IsNullOrEmpty(errorMessages))
                {
                    // The whole joined text becomes the single message of one ValidationFailure.
                    throw new NHibernate.Classic.ValidationFailure(errorMessages);
                }
            }
        }

        /// <summary>
        /// Gets the list of Actors (of type Actor).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<IActor> Actors
        {
            get
            {
                // Walks OwnedElements once and keeps IActor items; a null or empty owned list
                // gives an empty collection.
                IList<IActor> result = new List<IActor>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        IActor candidate = item as IActor;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<IActor>(result);
            }
        }

        /// <summary>
        /// Gets the list of Use cases (of type IUseCase).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<IUseCase> UseCases
        {
            get
            {
                // Use cases owned through OwnedElements. Specifications is a different collection:
                // it reads the _specifications list of use cases linked through their
                // ArchitectureComponent.
                IList<IUseCase> result = new List<IUseCase>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        IUseCase candidate = item as IUseCase;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<IUseCase>(result);
            }
        }

        /// <summary>
        /// Gets the list of Model activities (of type ModelActivity).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<ModelActivity> ModelActivities
        {
            get
            {
                // ModelActivity items among the owned elements, in owned order.
                IList<ModelActivity> result = new List<ModelActivity>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        ModelActivity candidate = item as ModelActivity;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<ModelActivity>(result);
            }
        }

        /// <summary>
        /// Current combined validator chain. The setter is private, so the chain changes only
        /// through AddValidationMethod and RemoveValidationMethod.
        /// </summary>
        public static Func<IPackage, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange stores the new delegate reference with a full memory
                // barrier, so other threads reading the static see the stored reference.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Get or set the Clients
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"Clients")]
        public virtual ReadOnlyCollection<Import> ExportedPackageImports
        {
            get
            {
                // Reads Clients rather than Servers and keeps every Import whatever its Kind,
                // unlike PackageImports and TypeImports below.
                IList<Import> result = new List<Import>();
                if (this.Clients != null)
                {
                    foreach (IDependsRelationship item in this.Clients)
                    {
                        Import candidate = item as Import;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<Import>(result);
            }
        }

        /// <summary>
        /// Get or set the Servers
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"Servers")]
        public virtual ReadOnlyCollection<Import> PackageImports
        {
            get
            {
                // Takes Imports from Servers and filters by Kind. For Servers holding a package
                // import, a type import and a relationship that is not an Import, this returns
                // just the package import, and TypeImports returns just the type import.
                IList<Import> result = new List<Import>();
                if (this.Servers != null)
                {
                    foreach (IDependsRelationship item in this.Servers)
                    {
                        Import candidate = item as Import;
                        // The && short-circuits, so Kind is never read on a null candidate.
                        if (candidate != null && candidate.Kind == ImportKind.PACKAGE_IMPORT)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<Import>(result);
            }
        }

        /// <summary>
        /// Get or set the Servers
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"Servers")]
        public virtual ReadOnlyCollection<Import> TypeImports
        {
            get
            {
                // Same walk as PackageImports, keeping only Imports of kind TYPE_IMPORT.
                IList<Import> result = new List<Import>();
                if (this.Servers != null)
                {
                    foreach (IDependsRelationship item in this.Servers)
                    {
                        Import candidate = item as Import;
                        if (candidate != null && candidate.Kind == ImportKind.TYPE_IMPORT)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<Import>(result);
            }
        }

        /// <summary>
        /// Get or set the Delegates (of type IDelegate)
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<IDelegate> Delegates
        {
            get
            {
                // IDelegate items among the owned elements; the list is rebuilt on every read.
                IList<IDelegate> result = new List<IDelegate>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        IDelegate candidate = item as IDelegate;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<IDelegate>(result);
            }
        }

        /// <summary>
        /// Get or set the Enumerations
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<IEnumeration> Enumerations
        {
            get
            {
                // IEnumeration items among the owned elements, as a fresh read-only snapshot.
                IList<IEnumeration> result = new List<IEnumeration>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        IEnumeration candidate = item as IEnumeration;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<IEnumeration>(result);
            }
        }

        /// <summary>
        /// Get or set the SourceFiles (files that represents the code for this element)
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<SourceFile> SourceFiles
        {
            get
            {
                // SourceFile items among the owned elements; nothing is loaded from disk here.
                IList<SourceFile> result = new List<SourceFile>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        SourceFile candidate = item as SourceFile;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<SourceFile>(result);
            }
        }
        
        /// <summary>
        /// Get or set the Path where the file represented by this element reside.
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.NoAccess)]
        public virtual string Path
        {
            get
            {
                return this._path;
            }
            // Stored as given; no trimming or checks, unlike TechnicalName.
            set
            {
                this._path = value;
            }
        }
        
        /// <summary>
        /// Set True if the path is presented relative to the Enterprise Architect file path
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual bool IsRelativePath
        {
            get
            {
                return this._isRelativePath;
            }
            set
            {
                this._isRelativePath = value;
            }
        }

        /// <summary>
        /// Gets the list of Documents (of type Document).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<Document> ContainedDocuments
        {
            get
            {
                // Filters OwnedElements for Document items at the moment of the call.
                IList<Document> result = new List<Document>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        Document candidate = item as Document;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<Document>(result);
            }
        }

        /// <summary>
        /// Gets the list of Document templates (of type DocumentTemplate).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<DocumentTemplate> DocumentTemplates
        {
            get
            {
                // DocumentTemplate items among the owned elements.
                IList<DocumentTemplate> result = new List<DocumentTemplate>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        DocumentTemplate candidate = item as DocumentTemplate;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<DocumentTemplate>(result);
            }
        }

        /// <summary>
        /// Gets the list of Binary files (of type BinaryFile).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<BinaryFile> BinaryFiles
        {
            get
            {
                // BinaryFile items among the owned elements.
                IList<BinaryFile> result = new List<BinaryFile>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        BinaryFile candidate = item as BinaryFile;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<BinaryFile>(result);
            }
        }

        /// <summary>
        /// Gets the list of Software products (of type SoftwareProduct).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<SoftwareProduct> SoftwareProducts
        {
            get
            {
                // SoftwareProduct items among the owned elements.
                IList<SoftwareProduct> result = new List<SoftwareProduct>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        SoftwareProduct candidate = item as SoftwareProduct;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<SoftwareProduct>(result);
            }
        }

        /// <summary>
        /// Gets the list of State machines (of type IStateMachine).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<IStateMachine> StateMachines
        {
            get
            {
                // IStateMachine items among the owned elements.
                IList<IStateMachine> result = new List<IStateMachine>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        IStateMachine candidate = item as IStateMachine;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<IStateMachine>(result);
            }
        }

        /// <summary>
        /// Gets the list of Query types (of type QueryType).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<QueryType> QueryTypes
        {
            get
            {
                // QueryType items among the owned elements.
                IList<QueryType> result = new List<QueryType>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        QueryType candidate = item as QueryType;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<QueryType>(result);
            }
        }

        /// <summary>
        /// Gets the list of Query instances (of type QueryInstance).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<QueryInstance> QueryInstances
        {
            get
            {
                // QueryInstance items among the owned elements.
                IList<QueryInstance> result = new List<QueryInstance>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        QueryInstance candidate = item as QueryInstance;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<QueryInstance>(result);
            }
        }

        /// <summary>
        /// Gets the list of Query instance references (of type QueryInstanceReference).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<QueryInstanceReference> ChildQueryInstanceReferences
        {
            get
            {
                // QueryInstanceReference items found in OwnedElements. QueryInstanceReferences
                // further down finds the same type in Servers instead, so the two can differ.
                IList<QueryInstanceReference> result = new List<QueryInstanceReference>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        QueryInstanceReference candidate = item as QueryInstanceReference;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<QueryInstanceReference>(result);
            }
        }

        /// <summary>
        /// Gets the list of Authorization profiles (of type Profile).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<Profile> Profiles
        {
            get
            {
                // Profile items among the owned elements, filtered at read time.
                IList<Profile> result = new List<Profile>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        Profile candidate = item as Profile;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<Profile>(result);
            }
        }

        /// <summary>
        /// Delegate.Combine appends to the chain; combining with a null chain returns the new
        /// delegate itself, and adding the same delegate twice makes it run twice. A registration
        /// is process-wide and stays until it is removed.
        /// </summary>
        public static void AddValidationMethod(Func<IPackage, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<IPackage, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// Delegate.Remove drops the last matching occurrence. Removing a delegate that was never
        /// added leaves the chain unchanged; removing the only one sets it to null, which Validate
        /// treats as having no validators.
        /// </summary>
        public static void RemoveValidationMethod(Func<IPackage, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<IPackage, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Gets the list of Customized view types (of type CustomizedViewType).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<CustomizedViewType> CustomizedViewTypes
        {
            get
            {
                // CustomizedViewType items among the owned elements.
                IList<CustomizedViewType> result = new List<CustomizedViewType>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        CustomizedViewType candidate = item as CustomizedViewType;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<CustomizedViewType>(result);
            }
        }

        /// <summary>
        /// Gets the list of Variation points (of type VariationPoint).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<VariationPoint> VariationPoints
        {
            get
            {
                // VariationPoint items among the owned elements.
                IList<VariationPoint> result = new List<VariationPoint>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        VariationPoint candidate = item as VariationPoint;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<VariationPoint>(result);
            }
        }

        /// <summary>
        /// Get the parent of this element (of type Organization)
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"Owner")]
        public virtual Organization ParentAsOrganization
        {
            get
            {
                // Same proxy-resolving lookup as ParentAsPackage, but loading by Id as
                // Organization; an owner that is not a proxy and not an Organization gives null.
                IElement owner = this.InternalGetOwner();
                if (owner is INHibernateProxy)
                {
                    if (this._session != null)
                    {
                        owner = _session.Get<Organization>(owner.Id);
                        if (owner != null)
                        {
                            owner = (Organization)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                        }
                    }
                }
                return owner as Organization;
            }
            set
            {
                // Writes the shared Owner, so assigning an organization replaces a parent that was
                // a package, project or pattern; null clears the owner.
                if (this.Owner == null ||
                    !this.Owner.Equals(value))
                {
                    this.Owner = value;
                }
            }
        }

        /// <summary>
        /// Gets the list of Directory products (of type DirectoryProduct).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<DirectoryProduct> DirectoryProducts
        {
            get
            {
                // DirectoryProduct items owned by this package. This differs from
                // SolutionDirectory, which is a single separate reference.
                IList<DirectoryProduct> result = new List<DirectoryProduct>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        DirectoryProduct candidate = item as DirectoryProduct;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<DirectoryProduct>(result);
            }
        }
        
        /// <summary>
        /// NoteAsPlainText is a plain text version or the Note-field of RTF format (only used for indexing purpose)
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string NoteAsPlainText
        {
            get
            {
                return this._noteAsPlainText;
            }
            // Protected so callers cannot set plain text that disagrees with Note.
            protected set
            {
                this._noteAsPlainText = value;
            }
        }

        /// <summary>
        /// Get the parent of this element (of type Project)
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"Owner")]
        public virtual Project ParentAsProject
        {
            get
            {
                // Same proxy-resolving lookup as ParentAsPackage, loading by Id as Project.
                IElement owner = this.InternalGetOwner();
                if (owner is INHibernateProxy)
                {
                    if (this._session != null)
                    {
                        owner = _session.Get<Project>(owner.Id);
                        if (owner != null)
                        {
                            owner = (Project)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                        }
                    }
                }
                return owner as Project;
            }
            set
            {
                // Writes the shared Owner only when it changes; null clears it.
                if (this.Owner == null ||
                    !this.Owner.Equals(value))
                {
                    this.Owner = value;
                }
            }
        }

        /// <summary>
        /// Gets the list of Element groups (of type ElementGroup).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<ElementGroup> ElementGroups
        {
            get
            {
                // ElementGroup items among the owned elements.
                IList<ElementGroup> result = new List<ElementGroup>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        ElementGroup candidate = item as ElementGroup;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<ElementGroup>(result);
            }
        }

        /// <summary>
        /// Represent the criterion used by the package to sort its elements (e.g. use-cases).
        /// </summary>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual PackageSortKind PackageSortKind
        {
            get
            {
                return this._packageSortKind;
            }
            set
            {
                // The value is stored before notifying, so handlers that read PackageSortKind see
                // the new value; the notification fires on every assignment, even when the value
                // is unchanged.
                this._packageSortKind = value;
                InvokeUpdatedMethods("PackageSortKind");
            }
        }

        /// <summary>
        /// Gets the list of UI Patterns (of type Pattern).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<Pattern> Patterns
        {
            get
            {
                // Pattern items owned by this package, as distinct from ParentAsPattern below,
                // which is the package's own parent.
                IList<Pattern> result = new List<Pattern>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        Pattern candidate = item as Pattern;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<Pattern>(result);
            }
        }
        

        /// <summary>
        /// Get the parent of this element (of type Pattern)
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"Owner")]
        public virtual Pattern ParentAsPattern
        {
            get
            {
                // Same proxy-resolving lookup as ParentAsPackage, loading by Id as Pattern.
                IElement owner = this.InternalGetOwner();
                if (owner is INHibernateProxy)
                {
                    if (this._session != null)
                    {
                        owner = _session.Get<Pattern>(owner.Id);
                        if (owner != null)
                        {
                            owner = (Pattern)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                        }
                    }
                }
                return owner as Pattern;
            }
            set
            {
                // Writes the shared Owner only when it changes; null clears it.
                if (this.Owner == null ||
                    !this.Owner.Equals(value))
                {
                    this.Owner = value;
                }
            }
        }
                
        /// <summary>
        /// Triggered when the Package is deleted.
        /// </summary>
        public static Action<ISession, IPackage> DeletedMethod
        {
            get
            {
                // Combined chain run from OnDelete, or null when no handler is registered.
                return _deletedMethod;
            }
            private set
            {
                // Exchanged the same way as the validator chain.
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// Get or set the Clients
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"Clients")]
        public virtual ReadOnlyCollection<ActivityRealizePackageRship> ActivityRealizePackageRships
        {
            get
            {
                // Reads Clients and keeps ActivityRealizePackageRship items; other relationship
                // types in Clients are skipped.
                IList<ActivityRealizePackageRship> result = new List<ActivityRealizePackageRship>();
                if (this.Clients != null)
                {
                    foreach (IDependsRelationship item in this.Clients)
                    {
                        ActivityRealizePackageRship candidate = item as ActivityRealizePackageRship;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<ActivityRealizePackageRship>(result);
            }
        }

        /// <summary>
        /// Handlers added here run from OnDelete before SolutionDirectory is cleared; adding one
        /// twice makes it run twice per deletion.
        /// </summary>
        public static void AddDeletedMethod(Action<ISession, IPackage> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IPackage>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes the last matching occurrence; when the last handler goes, the chain becomes null
        /// and OnDelete skips the call.
        /// </summary>
        public static void RemoveDeletedMethod(Action<ISession, IPackage> deletedMethod)
        {
            DeletedMethod = (Action<ISession, IPackage>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Gets the list of Forms (of type Form).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<Form> Forms
        {
            get
            {
                // Form items among the owned elements.
                IList<Form> result = new List<Form>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        Form candidate = item as Form;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<Form>(result);
            }
        }
        
        /// <summary>
        /// Triggered when the Element is updated.
        /// </summary>
        public static Action<ISession, IPackage, string> UpdatedMethod
        {
            // Combined chain run by InvokeUpdatedMethods with the changed property's name.
            get
            {
                return _updatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        /// Each handler added here receives the session, the package and a property name such as
        /// "MaxFileSize" on every notifying assignment.
        /// </summary>
        public static void AddUpdatedMethod(Action<ISession, IPackage, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IPackage, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Gets the list of Extensions (of type Extension).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<Extension> Extensions
        {
            get
            {
                // Extension items among the owned elements.
                IList<Extension> result = new List<Extension>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        Extension candidate = item as Extension;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<Extension>(result);
            }
        }

        /// <summary>
        /// Gets the list of Extension schemas (of type ExtensionSchema).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<ExtensionSchema> ExtensionSchemas
        {
            get
            {
                // ExtensionSchema items among the owned elements.
                IList<ExtensionSchema> result = new List<ExtensionSchema>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        ExtensionSchema candidate = item as ExtensionSchema;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<ExtensionSchema>(result);
            }
        }
        /// <summary>
        /// Removes the last matching occurrence; when none remain, UpdatedMethod becomes null and
        /// InvokeUpdatedMethods skips it.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<ISession, IPackage, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, IPackage, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        
        public virtual DirectoryProduct SolutionDirectory
        {
            get 
            {
                // When the field holds a lazy proxy, the getter loads it if needed and returns the
                // real DirectoryProduct, so callers never receive the proxy. Loading needs the
                // owning session to be open; NHibernate throws LazyInitializationException
                // otherwise.
                INHibernateProxy proxy = _solutionDirectory as INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                    // An already loaded proxy skips Initialize, and GetImplementation returns its
                    // target without another query.
                    if (initializer.IsUninitialized)
                        initializer.Initialize();
                    return (DirectoryProduct) initializer.GetImplementation();
                }

                // A value that is not a proxy, including null, is returned as stored.
                return _solutionDirectory; 
            }
            set 
            { 
                // Assigning the same reference again does nothing, so the directory's list gets no
                // duplicate entry.
                if(_solutionDirectory != value)
                {
                    if(_solutionDirectory != null)
                    {
                        // Detaches from the old directory first, so the package is listed under
                        // one directory's ArchitectureComponents at most.
                        _solutionDirectory.InternalRemoveItemFromArchitectureComponents(this);
                    }
                    // The field is updated before the add call, so the new directory sees this
                    // package already pointing at it.
                    _solutionDirectory = value;
                    if(_solutionDirectory != null)
                    {
                        _solutionDirectory.InternalAddItemToArchitectureComponents(this);
                    }
                }
            }
        }

        /// <summary>
        /// Triggered when the Element is saved.
        /// </summary>
        public static Action<ISession, IPackage> SavedMethod
        {
            // Combined chain run from OnSave after the base save logic.
            get
            {
                return _savedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// Combining with a null chain returns the new handler itself; adding one twice makes it
        /// run twice per save.
        /// </summary>
        public static void AddSavedMethod(Action<ISession, IPackage> savedMethod)
        {
            SavedMethod = (Action<ISession, IPackage>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes the last matching occurrence; removing an unknown handler leaves the chain
        /// unchanged.
        /// </summary>
        public static void RemoveSavedMethod(Action<ISession, IPackage> savedMethod)
        {
            SavedMethod = (Action<ISession, IPackage>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Get or set the Servers
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"Servers")]
        public virtual ReadOnlyCollection<QueryInstanceReference> QueryInstanceReferences
        {
            get
            {
                // QueryInstanceReference items found in Servers rather than in OwnedElements.
                IList<QueryInstanceReference> result = new List<QueryInstanceReference>();
                if (this.Servers != null)
                {
                    foreach (IDependsRelationship item in this.Servers)
                    {
                        QueryInstanceReference candidate = item as QueryInstanceReference;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<QueryInstanceReference>(result);
            }
        }

        public virtual ReadOnlyCollection<IUseCase> Specifications
        {
            get
            {
                // Walks this package's own _specifications list rather than OwnedElements. Each
                // proxy is loaded if needed and unwrapped, so every element is a concrete
                // IUseCase, and each unloaded proxy costs one load.
                IList<IUseCase> result = new List<IUseCase>();
                for (int i = 0; i < this._specifications.Count; i++)
                {
                    IUseCase element = this._specifications[i];
                    INHibernateProxy proxy = element as INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                            initializer.Initialize();
                        element = (IUseCase)initializer.GetImplementation();
                    }
                    result.Add(element);
                }
                return new ReadOnlyCollection<IUseCase>(result);
            }
        }

        public virtual void AddItemToSpecifications(IUseCase item)
        {
            // Leaves _specifications itself alone and sets the item's ArchitectureComponent, the
            // other end of the link; the check skips the assignment when the item already points
            // here, so a repeated call changes nothing. A null item throws NullReferenceException.
            if (item.ArchitectureComponent != this)
            {
                item.ArchitectureComponent = this;
            }
        }

        protected internal virtual void InternalAddItemToSpecifications(IUseCase item)
        {
            // Appends without a duplicate check, so calling it twice for one item lists that item
            // twice. Being protected internal, it is reachable only from subclasses and the same
            // assembly.
            this._specifications.Add(item);
        }
        
        public virtual void RemoveItemFromSpecifications(IUseCase item)
        {
            // A deleted package ignores removal requests entirely.
            if(IsEntityDeleted)
            {
                return;
            }

            // A deleted use case is dropped from the list directly, and its ArchitectureComponent
            // is left as it is.
            if(item.IsEntityDeleted)
            {
                InternalRemoveItemFromSpecifications(item);
            }
            else
            {
                // A live use case is detached only when it points at this package; one linked to
                // another package is left alone, and this method itself never removes it from the
                // list.
                if (item.ArchitectureComponent == this)
                {
                    item.ArchitectureComponent = null;
                }
            }
        }

        protected internal virtual void InternalRemoveItemFromSpecifications(IUseCase item)
        {
            // The list of a deleted package is left unchanged, even when the item is in it.
            if(!IsEntityDeleted)
            {
                this._specifications.Remove(item);
            }
        }
        
        /// <summary>
        /// Gets the list of Functional scopes (of type FunctionalScope).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<FunctionalScope> FunctionalScopes
        {
            get
            {
                // FunctionalScope items among the owned elements.
                IList<FunctionalScope> result = new List<FunctionalScope>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        FunctionalScope candidate = item as FunctionalScope;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<FunctionalScope>(result);
            }
        }
        
        /// <summary>
        /// Get or set the Hierarchical queries
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<HierarchicalQuery> HierarchicalQueries
        {
            get
            {
                // HierarchicalQuery items among the owned elements.
                IList<HierarchicalQuery> result = new List<HierarchicalQuery>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        HierarchicalQuery candidate = item as HierarchicalQuery;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<HierarchicalQuery>(result);
            }
        }

        /// <summary>
        /// Configures the maximum file size limit for uploading files.
        /// </summary>
        /// <remarks>
        /// Changing this will cause a notification with the updated value.
        /// </remarks>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual UploadFileSizeLimit UploadFileSizeLimit
        {
            get
            {
                return this._uploadFileSizeLimit;
            }
            set
            {
                // The new value is stored, then handlers are told "UploadFileSizeLimit";
                // MaxFileSize is not touched, so switching the limit kind leaves any earlier
                // custom size in place.
                this._uploadFileSizeLimit = value;
                InvokeUpdatedMethods("UploadFileSizeLimit");
            }
        }

        /// <summary>
        /// Int value setting the file size limit for uploading files.
        /// </summary>
        /// <remarks>
        /// Default to null, expected to be set when UploadFileSizeLimit = Custom
        /// </remarks>
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
        public virtual double? MaxFileSize
        {
            get
            {
                return this._maxFileSize;
            }
            set
            {
                // Stored, then handlers are told "MaxFileSize". Null is a valid value and notifies
                // like any other.
                this._maxFileSize = value;
                InvokeUpdatedMethods("MaxFileSize");
            }
        }

        /// <summary>
        /// Package-level handlers run before the base class's own update handling. The property
        /// name travels as plain text, so renaming a notifying property also means changing the
        /// string passed in its setter.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // The null-conditional call skips the hook when no handler is registered.
            UpdatedMethod?.Invoke(this._session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }

        /// <summary>
        /// Gets the list of MultiReviews (of type MultiReview).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<MultiReview> MultiReviews
        {
            get
            {
                // MultiReview items among the owned elements.
                IList<MultiReview> result = new List<MultiReview>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        MultiReview candidate = item as MultiReview;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<MultiReview>(result);
            }
        }
        
        public virtual ReadOnlyCollection<ComponentReference> ComponentReferences
        {
            get
            {
                // Same unwrapping walk as Specifications, over _componentReferences: each proxy is
                // loaded if needed, so all elements returned are concrete ComponentReference
                // objects.
                IList<ComponentReference> result = new List<ComponentReference>();
                for (int i = 0; i < this._componentReferences.Count; i++)
                {
                    ComponentReference element = this._componentReferences[i];
                    INHibernateProxy proxy = element as INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                            initializer.Initialize();
                        element = (ComponentReference)initializer.GetImplementation();
                    }
                    result.Add(element);
                }
                return new ReadOnlyCollection<ComponentReference>(result);
            }
        }

        public virtual void AddItemToComponentReferences(ComponentReference item)
        {
            // Sets the item's ComponentPackage, the other end of the link, instead of adding to
            // the list directly; nothing happens when the item already points here.
            if (item.ComponentPackage != this)
            {
                item.ComponentPackage = this;
            }
        }

        protected internal virtual void InternalAddItemToComponentReferences(ComponentReference item)
        {
            // Appends without a duplicate check; reachable only from subclasses and the same
            // assembly.
            this._componentReferences.Add(item);
        }

        public virtual ReadOnlyCollection<DevelopmentTemplate> Features
        {
            get
            {
                // Same unwrapping walk over _features; each unloaded proxy costs one load when
                // Features is read.
                IList<DevelopmentTemplate> result = new List<DevelopmentTemplate>();
                for (int i = 0; i < this._features.Count; i++)
                {
                    DevelopmentTemplate element = this._features[i];
                    INHibernateProxy proxy = element as INHibernateProxy;
                    if (proxy != null)
                    {
                        NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        if (initializer.IsUninitialized)
                            initializer.Initialize();
                        element = (DevelopmentTemplate)initializer.GetImplementation();
                    }
                    result.Add(element);
                }
                return new ReadOnlyCollection<DevelopmentTemplate>(result);
            }
        }

        public virtual void RemoveItemFromComponentReferences(ComponentReference item)
        {
            // A deleted package ignores removal requests.
            if(IsEntityDeleted)
            {
                return;
            }

            // A deleted reference is dropped from the list directly, and its ComponentPackage is
            // not touched.
            if(item.IsEntityDeleted)
            {
                InternalRemoveItemFromComponentReferences(item);
            }
            else
            {
                // A live reference is detached only when it points here; one linked to another
                // package is left alone.
                if (item.ComponentPackage == this)
                {
                    item.ComponentPackage = null;
                }
            }
        }

        protected internal virtual void InternalRemoveItemFromComponentReferences(ComponentReference item)
        {
            // A deleted package keeps its list as it is.
            if(!IsEntityDeleted)
            {
                this._componentReferences.Remove(item);
            }
        }

        public virtual void AddItemToFeatures(DevelopmentTemplate item)
        {
            // Goes through the template's ParentAsPackage, the other end of the link; a template
            // that already points here is left alone.
            if (item.ParentAsPackage != this)
            {
                item.ParentAsPackage = this;
            }
        }

        protected internal virtual void InternalAddItemToFeatures(DevelopmentTemplate item)
        {
            // Appends without a duplicate check.
            this._features.Add(item);
        }

        public virtual void RemoveItemFromFeatures(DevelopmentTemplate item)
        {
            // A deleted package ignores removal requests.
            if(IsEntityDeleted)
            {
                return;
            }

            // A deleted template is dropped from the list directly, and its ParentAsPackage is
            // left as it is.
            if(item.IsEntityDeleted)
            {
                InternalRemoveItemFromFeatures(item);
            }
            else
            {
                // A live template is detached only when its ParentAsPackage is this package.
                if (item.ParentAsPackage == this)
                {
                    item.ParentAsPackage = null;
                }
            }
        }

        protected internal virtual void InternalRemoveItemFromFeatures(DevelopmentTemplate item)
        {
            // A deleted package keeps its list as it is.
            if(!IsEntityDeleted)
            {
                this._features.Remove(item);
            }
        }
       
        /// <summary>
        /// Gets the list of configurable AI Assistants (of type ConfigurableAiAssistant).
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),"OwnedElements")]
        public virtual ReadOnlyCollection<ConfigurableAiAssistant> ConfigurableAiAssistants
        {
            get
            {
                // ConfigurableAiAssistant items among the owned elements, rebuilt as a fresh
                // read-only snapshot on each read.
                IList<ConfigurableAiAssistant> result = new List<ConfigurableAiAssistant>();
                if (this.OwnedElements != null)
                {
                    foreach (IElement item in this.OwnedElements)
                    {
                        ConfigurableAiAssistant candidate = item as ConfigurableAiAssistant;
                        if (candidate != null)
                        {
                            result.Add(candidate);
                        }
                    }
                }
                return new ReadOnlyCollection<ConfigurableAiAssistant>(result);
            }
        }
    }
}
