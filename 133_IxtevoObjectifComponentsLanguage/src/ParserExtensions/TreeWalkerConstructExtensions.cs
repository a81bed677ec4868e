/*
 * Turns persisted model entities (source files, types, members, parameters and their named code
 * snippets) into a tree of language tree-walker objects. Construction starts at a compilation unit
 * or a class; when the context carries a session, the entity graph is first reloaded through
 * batched read-only NHibernate futures. It then descends through namespace, types, members,
 * declaration walkers, accessors and code blocks. At every level the shared context receives the
 * entity as the database object of the walker's tree and has its latest source-file timestamp
 * adjusted, while ConstructStandardProperties fills whatever optional property interfaces the
 * walker implements. Children are ordered by their stored positions. The compilation unit
 * publishes the imported packages and types in the context before the namespace walker is built.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.ParserExtensions
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Linq;
    using NHibernate;
    using NHibernate.Criterion;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild;
    using EntityComponent.EntityExtensions;
    using EntityComponent.EntityEnums;
    using LanguageCommon;
    using LanguageCommon.Const;
    using LanguageCommon.Parser;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using System.Reflection;
    using Antlr.Runtime.Tree;

    /// <summary>
    /// Every Construct overload fills the walker it is called on and returns that same instance, so
    /// a parent can create a child walker and assign the result in one statement.
    /// </summary>
    public static class TreeWalkerConstructExtensions
    {
        /// <summary>
        /// Builds a class walker in four steps. It optionally reloads the class with its owned
        /// members, code and referencing properties, then fills the class's own properties and its
        /// declaration walker. Finally it creates one member walker per owned element in position
        /// order, choosing the walker by the element's runtime type and, for attributes, properties
        /// and methods, by language element type or method kind.
        /// </summary>
        public static ClassTreeWalker Construct(this ClassTreeWalker walker, IClass entity, TreeWalkerConstructContext context)
        {
            // The preload only runs when the context has a session; without one the entity passed
            // in is used unchanged.
            if (context.Session != null)
            {
                // All four queries filter on the same id and are read-only with flushing disabled,
                // so loading writes no pending changes. They are registered as NHibernate futures,
                // which are sent together once a future result is first enumerated.
                ISession session = context.Session.GetNHibernateSession();
                // Each query eagerly fetches a different path. Keeping owned elements with their
                // code, owned elements with referencing properties, and the class's own
                // referencing properties in separate queries keeps each SQL join to one chain
                // instead of multiplying rows across all of them. The results of the first three
                // futures are not kept; they only load those collections into the session.
                session.CreateCriteria(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IClass)).
                    Add(Restrictions.IdEq(entity.Id)).SetFlushMode(FlushMode.Never).SetReadOnly(true).
                    SetFetchMode("OwnedElements", FetchMode.Eager).
                    SetFetchMode("OwnedElements.Code", FetchMode.Eager).
                    SetFetchMode("OwnedElements.Code.NameCodes", FetchMode.Eager).
                    Future<Ixtevo.Objectif.Components.EntityComponent.Entities.IClass>();
                session.CreateCriteria(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IClass)).
                    Add(Restrictions.IdEq(entity.Id)).SetFlushMode(FlushMode.Never).SetReadOnly(true).
                    SetFetchMode("OwnedElements", FetchMode.Eager).
                    SetFetchMode("OwnedElements.ReferencingProperties", FetchMode.Eager).
                    Future<Ixtevo.Objectif.Components.EntityComponent.Entities.IClass>();
                session.CreateCriteria(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IClass)).
                    Add(Restrictions.IdEq(entity.Id)).SetFlushMode(FlushMode.Never).SetReadOnly(true).
                    SetFetchMode("ReferencingProperties", FetchMode.Eager).
                    Future<Ixtevo.Objectif.Components.EntityComponent.Entities.IClass>();
                // SingleOrDefault enumerates this last future, which sends the whole batch; entity
                // is then replaced by the session's instance with the same id, whose fetched paths
                // are already loaded.
                entity = session.CreateCriteria(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IClass)).
                    Add(Restrictions.IdEq(entity.Id)).SetFlushMode(FlushMode.Never).SetReadOnly(true).
                    // Makes the entity available in the NHibernate session cache under the key IElement.
                    SetFetchMode("Code", FetchMode.Eager).
                    SetFetchMode("Code.NamedCodes", FetchMode.Eager).
                    Future<Ixtevo.Objectif.Components.EntityComponent.Entities.IClass>().SingleOrDefault();
            }

            // Records in the context that this walker's tree stands for the entity, before any
            // child walker is built.
            context.SetDatabaseObject(walker.Tree, entity);

            // Fills the optional properties ClassTreeWalker itself implements; declaration details
            // are built separately into ClassDecl just below.
            ConstructStandardProperties(walker, entity, context);

            // Child walkers are created without a parse tree and share the parent's language.
            var classDeclTreeWalker = new ClassDeclTreeWalker(null, walker.Language);
            // The declaration overload for classes only fills standard properties; it does not
            // call SetDatabaseObject itself.
            walker.ClassDecl = Construct(classDeclTreeWalker, entity, context);

            // Folds the class's own change time into the context's latest source-file timestamp;
            // the loop below does the same for each member's position record.
            context.AdjustLatestSourceFileTimeStamp(entity);

            // Owned elements are copied into a new list so sorting does not reorder the entity's
            // collection. ArrayList.Adapter lets the non-generic PositionComparer sort that copy
            // in place. The sort is not stable, so members with equal positions may come out in
            // either order.
            IList<IElement> ownedElements = new List<IElement>(entity.OwnedElements);
            ArrayList.Adapter((IList)ownedElements).Sort(new PositionComparer());

            // All position timestamps are folded in before any member walker is built.
            foreach (IElement element in ownedElements)
            {
                context.AdjustLatestSourceFileTimeStamp(element.ElementPosition);
            }

            var memberTreeWalkers = new List<MemberTreeWalker>();
            // The first matching type test decides the walker; an element kind with no branch here
            // produces no member walker and is silently left out of ClassMembers.
            foreach (var element in ownedElements)
            {
                // Nested types are split by IsStruct, then IsInterface, then class. A type
                // reporting both struct and interface is treated as a struct.
                if (element is IClass)
                {
                    if ((element as IClass).IsStruct())
                    {
                        var structureTreeWalker = new StructTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(structureTreeWalker, element as IClass, context));
                    }
                    else if ((element as IClass).IsInterface())
                    {
                        var interfaceTreeWalker = new InterfaceTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(interfaceTreeWalker, element as IClass, context));
                    }
                    else
                    {
                        // A nested class goes through this same overload, so with a session it
                        // issues its own batch of preload queries for the nested class.
                        var classTreeWalker = new ClassTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(classTreeWalker, element as IClass, context));
                    }
                }
                else if (element is IEnumeration)
                {
                    var enumerationTreeWalker = new EnumerationTreeWalker(null, walker.Language);
                    memberTreeWalkers.Add(Construct(enumerationTreeWalker, element as IEnumeration, context));
                }
                else if (element is IDelegate)
                {
                    var delegateTreeWalker = new DelegateTreeWalker(null, walker.Language);
                    memberTreeWalkers.Add(Construct(delegateTreeWalker, element as IDelegate, context));
                }
                else if (element is IAttribute)
                {
                    // Attributes become constants or fields depending on the basic language
                    // element type LCServer reports for them.
                    if (LCServer.GetBasicLanguageElementType(element) == LanguageElementType.CONSTANT)
                    {
                        var constantTreeWalker = new ConstantTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(constantTreeWalker, element as IAttribute, context));
                    }
                    else
                    {
                        var fieldTreeWalker = new FieldTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(fieldTreeWalker, element as IAttribute, context));
                    }
                }
                else if (element is IClassProperty)
                {
                    // Class properties are indexers when LCServer reports INDEXER, otherwise
                    // ordinary properties.
                    if (LCServer.GetBasicLanguageElementType(element) == LanguageElementType.INDEXER)
                    {
                        var indexerTreeWalker = new IndexerTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(indexerTreeWalker, element as IClassProperty, context));
                    }
                    else
                    {
                        var propertyTreeWalker = new PropertyTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(propertyTreeWalker, element as IClassProperty, context));
                    }
                }
                else if (element is IMethod)
                {
                    // Methods are routed by Kind; a kind outside the four cases reaches default
                    // and adds nothing to the member list.
                    switch ((element as IMethod).Kind)
                    {
                    case MethodKind.METHODKIND_CONSTRUCTOR:
                    {
                        var constructorTreeWalker = new ConstructorTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(constructorTreeWalker, element as IMethod, context));
                        break;
                    }
                    case MethodKind.METHODKIND_DESTRUCTOR:
                    {
                        var destructorTreeWalker = new DestructorTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(destructorTreeWalker, element as IMethod, context));
                        break;
                    }
                    case MethodKind.METHODKIND_METHOD:
                    {
                        var methodTreeWalker = new MethodTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(methodTreeWalker, element as IMethod, context));
                        break;
                    }
                    case MethodKind.METHODKIND_OPERATOR:
                    {
                        var operatorTreeWalker = new OperatorTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(operatorTreeWalker, element as IMethod, context));
                        break;
                    }
                    default:
                        break;
                    }
                }
                else if (element is IClassEvent)
                {
                    var eventTreeWalker = new EventTreeWalker(null, walker.Language);
                    memberTreeWalkers.Add(Construct(eventTreeWalker, element as IClassEvent, context));
                }
                else if (element is IUninterpretedTextField)
                {
                    // Uninterpreted text fields are accepted as class members here; the struct
                    // overload has no branch for them.
                    var uninterpretedTextTreeWalker = new UtfTreeWalker(null, walker.Language);
                    memberTreeWalkers.Add(Construct(uninterpretedTextTreeWalker, element as IUninterpretedTextField, context));
                }
            }
            // Assigned after the loop, so a class without owned elements gets an empty list rather
            // than null.
            walker.ClassMembers = memberTreeWalkers;
            return walker;
        }

        /// <summary>
        /// Gives the class declaration only the standard properties, which the declaration walker
        /// exposes through its property interfaces.
        /// </summary>
        public static ClassDeclTreeWalker Construct(this ClassDeclTreeWalker walker, IClass entity, TreeWalkerConstructContext context)
        {
            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Builds a single code block from a named code: the walker's name is the named code's name
        /// with the prefix removed, and its code is the stored text.
        /// </summary>
        public static CodeblockTreeWalker Construct(this CodeblockTreeWalker walker, INamedCode entity, string prefix, TreeWalkerConstructContext context)
        {
            // A non-empty prefix must begin the name, otherwise an ArgumentException naming the
            // entity parameter is thrown. For example, prefix "Getter" and name "GetterBody" pass
            // and give Name "Body". A null or empty prefix skips both the check and the stripping.
            if (!string.IsNullOrEmpty(prefix) && !entity.Name.StartsWith(prefix))
            {
                throw new ArgumentException(string.Format("NamedCode must start with prefix '{0}'.", prefix), "entity");
            }
            if (!string.IsNullOrEmpty(prefix))
            {
                walker.Name = entity.Name.Substring(prefix.Length);
            }
            else
            {
                walker.Name = entity.Name;
            }
            // Code receives the named code's String content without trimming.
            walker.Code = entity.String;
            // Each block's named code contributes its own timestamp to the context.
            context.AdjustLatestSourceFileTimeStamp(entity);
            return walker;
        }

        /// <summary>
        /// Collects as code blocks all named codes of an element whose names start with the prefix.
        /// </summary>
        public static CodeblocksTreeWalker Construct(this CodeblocksTreeWalker walker, IElement entity, string prefix, TreeWalkerConstructContext context)
        {
            IList<CodeblockTreeWalker> codeblockTreeWalkers = new List<CodeblockTreeWalker>();
            // Starts as an empty list, so an element whose Code is null ends with an empty
            // Codeblocks list instead of null.
            IEnumerable<INamedCode> namedCodes = new List<INamedCode>();
            if (entity.Code != null)
            {
                // Hidden named codes are dropped and the rest are ordered by Index, not by name.
                // An empty prefix matches every name, because StartsWith with an empty string is
                // true, so callers passing string.Empty receive every non-hidden named code.
                namedCodes = entity.Code.NamedCodes.Where(nc => !nc.IsHidden && nc.Name.StartsWith(prefix)).OrderBy(nc => nc.Index);
            }
            // Each block goes through the single-block overload with the same prefix; the filter
            // above already required that prefix, so its ArgumentException does not arise from
            // this path.
            foreach (var codeblock in namedCodes)
            {
                var codeblockTreeWalker = new CodeblockTreeWalker(null, walker.Language);
                codeblockTreeWalkers.Add(Construct(codeblockTreeWalker, codeblock, prefix, context));
            }
            walker.Codeblocks = codeblockTreeWalkers;
            return walker;
        }

        /// <summary>
        /// Builds the walker for a whole source file. It reloads the file graph when there is a
        /// session, then sets the name, description and standard properties. It derives the using
        /// list from the file or its enclosing project package, and builds walkers for the file's
        /// uninterpreted text fields. It also publishes the project's imported packages and types
        /// in the context. Last comes the namespace walker holding the file's types.
        /// </summary>
        public static CompilationUnitTreeWalker Construct(this CompilationUnitTreeWalker walker, SourceFile entity, TreeWalkerConstructContext context)
        {
            if (context.Session != null)
            {
                ISession session = context.Session.GetNHibernateSession();
                // Same batched, read-only future pattern as for classes, here fetching owned
                // elements, file items with their elements, and referencing properties; only the
                // last query's result is kept.
                session.CreateCriteria(typeof(SourceFile)).
                    Add(Restrictions.IdEq(entity.Id)).SetFlushMode(FlushMode.Never).SetReadOnly(true).
                    SetFetchMode("OwnedElements", FetchMode.Eager).
                    Future<SourceFile>();
                session.CreateCriteria(typeof(SourceFile)).
                    Add(Restrictions.IdEq(entity.Id)).SetFlushMode(FlushMode.Never).SetReadOnly(true).
                    SetFetchMode("SourceFileItems", FetchMode.Eager).
                    SetFetchMode("SourceFileItems.Element", FetchMode.Eager).
                    Future<SourceFile>();
                session.CreateCriteria(typeof(SourceFile)).
                    Add(Restrictions.IdEq(entity.Id)).SetFlushMode(FlushMode.Never).SetReadOnly(true).
                    SetFetchMode("ReferencingProperties", FetchMode.Eager).
                    Future<SourceFile>();
                entity = session.CreateCriteria(typeof(SourceFile)).
                    Add(Restrictions.IdEq(entity.Id)).SetFlushMode(FlushMode.Never).SetReadOnly(true).
                    // Makes the entity available in the NHibernate session cache under the key IElement.
                    SetFetchMode("Code", FetchMode.Eager).
                    SetFetchMode("Code.NamedCodes", FetchMode.Eager).
                    Future<SourceFile>().SingleOrDefault();
            }

            // The file is registered as the database object before its children so the context
            // holds it first.
            context.SetDatabaseObject(walker.Tree, entity);
            // The walker's Name is the source file's Name, not a technical name.
            walker.Name = entity.Name;

            context.AdjustLatestSourceFileTimeStamp(entity);
            // Both the file entity and its Code record are folded into the latest timestamp.
            context.AdjustLatestSourceFileTimeStamp(entity.Code);

            // FileDescription is set only when the named code is found; the timestamp call after
            // the block is made whether or not it was found.
            INamedCode fileDescriptionCode = entity.GetNamedCode("FileDescription");
            if (fileDescriptionCode != null)
            {
                walker.FileDescription = fileDescriptionCode.String;
            }
            context.AdjustLatestSourceFileTimeStamp(fileDescriptionCode);

            // Fills whichever optional properties the compilation unit walker implements, such as
            // doc comments; for a source file, doc comments come from the enclosing package.
            ConstructStandardProperties(walker, entity, context);

            // Climbs from the file's parent package to the first package whose stereotype is
            // project or project folder, or a sub-stereotype of either. If the climb runs out of
            // parents, codeGeneratorPackage is null and all project-level steps below are skipped.
            IPackage codeGeneratorPackage = entity.ParentAsPackage;
            while (codeGeneratorPackage != null &&
                !codeGeneratorPackage.StereoType.IsStereotypeOrSubStereotypeOf(STEREOTYPE.PROJECT) && !codeGeneratorPackage.StereoType.IsStereotypeOrSubStereotypeOf(STEREOTYPE.PROJECT_FOLDER))
            {
                codeGeneratorPackage = codeGeneratorPackage.ParentAsPackage;
            }
            // The file's own namespace, compared below so a file never gets a using for itself.
            string namespaceCurrentFile = entity.GetEnclosingPackage().GetNamespaceName();
            // LibraryImports holds '|'-separated namespaces. The file's own value wins, and the
            // project package's value is read only when the file's is null or empty. For example
            // "System|System.Linq" gives two usings, and "System||Linq" also gives two because
            // empty entries are removed.
            string libraryImports = entity.GetPropertyValueAsString("LibraryImports") ?? string.Empty;
            // usings stays null when the file has no LibraryImports and no project package was
            // found; Usings is then left at its default.
            List<string> usings = null;
            if (!string.IsNullOrEmpty(libraryImports))
            {
                usings = libraryImports.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            else if (codeGeneratorPackage != null)
            {
                usings = (codeGeneratorPackage.GetPropertyValueAsString("LibraryImports") ?? string.Empty).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            }
            // Imports of kind PACKAGE_IMPORT add the exported package's namespace unless it is the
            // file's own or already listed by exact string; other import kinds add nothing here.
            // This branch needs a project package, and in that case usings was created just above,
            // so it is not null.
            if (codeGeneratorPackage != null)
            {
                foreach (Import import in codeGeneratorPackage.PackageImports)
                {
                    if (import.Kind == ImportKind.PACKAGE_IMPORT)
                    {
                        string namespaceImportedPackage = import.ExportedPackage.GetNamespaceName();
                        if (namespaceImportedPackage != namespaceCurrentFile && !usings.Contains(namespaceImportedPackage))
                        {
                            usings.Add(namespaceImportedPackage);
                        }
                    }
                }
            }
            if (usings != null)
            {
                walker.Usings = usings;
            }

            // One walker per uninterpreted text field of the file, in the collection's order.
            var utfTreeWalkers = new List<UtfTreeWalker>();
            foreach (IUninterpretedTextField utf in entity.UninterpretedTextFields)
            {
                var utfTreeWalker = new UtfTreeWalker(null, walker.Language);
                // Each field walker is built with a fresh context that skips transient elements
                // instead of the caller's context, so its database object and timestamp are
                // recorded in that separate context and do not reach the caller.
                Construct(utfTreeWalker, utf, new TreeWalkerConstructContext { Options = TreeWalkerConstructOptions.SkipTransientElements });
                utfTreeWalkers.Add(utfTreeWalker);
            }
            // Utfs is assigned only when at least one field exists.
            if (utfTreeWalkers.Count > 0)
            {
                walker.Utfs = utfTreeWalkers;
            }

            // ImportedPackages is cleared and refilled for every file before the namespace walker
            // is built, so member construction sees this file's project imports. ImportedTypes is
            // cleared and refilled only inside the project branch.
            context.ImportedPackages.Clear();
            if (codeGeneratorPackage != null)
            {
                foreach (Import import in codeGeneratorPackage.PackageImports)
                {
                    context.ImportedPackages.Add(import.ExportedPackage);
                }
                context.ImportedTypes.Clear();
                foreach (Import import in codeGeneratorPackage.TypeImports)
                {
                    context.ImportedTypes.Add(import.ExportedType);
                }
            }

            // The namespace walker is built only when the file contains a type; a file without
            // types has no Namespace.
            if (entity.ContainsType())
            {
                walker.Namespace = new NamespaceTreeWalker(null, walker.Language).Construct(entity, context);
            }

            return walker;
        }

        /// <summary>
        /// Builds a constant member. A transient attribute marks the walker as representing a
        /// transient element. With SkipTransientElements set, the overload then returns at once
        /// with nothing else filled, not even the database object.
        /// </summary>
        public static ConstantTreeWalker Construct(this ConstantTreeWalker walker, IAttribute entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            // The declaration walker repeats the transient check itself, so when skipping is off
            // both the constant and its declaration carry the flag.
            var constantDeclTreeWalker = new ConstantDeclTreeWalker(null, walker.Language);
            walker.ConstantDecl = Construct(constantDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            return walker;
        }

        /// <summary>
        /// Declaration walkers share one pattern: flag and optionally stop on a transient entity,
        /// record the database object, then fill standard properties.
        /// </summary>
        public static ConstantDeclTreeWalker Construct(this ConstantDeclTreeWalker walker, IAttribute entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Builds a constructor member: standard properties, declaration walker, timestamp, then
        /// code blocks. The empty prefix means every non-hidden named code of the constructor
        /// becomes a block. The overload has no transient check of its own; only its declaration
        /// walker has one.
        /// </summary>
        public static ConstructorTreeWalker Construct(this ConstructorTreeWalker walker, IMethod entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var constructorDeclTreeWalker = new ConstructorDeclTreeWalker(null, walker.Language);
            walker.ConstructorDecl = Construct(constructorDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            var codeblocksTreeWalker = new CodeblocksTreeWalker(null, walker.Language);
            walker.Codeblocks = Construct(codeblocksTreeWalker, entity, string.Empty, context);

            return walker;
        }

        /// <summary>
        /// Constructor declaration: transient handling, database object and standard properties
        /// such as modifiers, name and parameters where the walker implements them.
        /// </summary>
        public static ConstructorDeclTreeWalker Construct(this ConstructorDeclTreeWalker walker, IMethod entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Delegates have no body, so after the standard properties only the declaration walker is
        /// built.
        /// </summary>
        public static DelegateTreeWalker Construct(this DelegateTreeWalker walker, IDelegate entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var delegateDeclTreeWalker = new DelegateDeclTreeWalker(null, walker.Language);
            walker.DelegateDecl = Construct(delegateDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);
            return walker;
        }

        /// <summary>
        /// Delegate declaration: transient handling, then standard properties such as return type,
        /// parameters and type parameters where implemented.
        /// </summary>
        public static DelegateDeclTreeWalker Construct(this DelegateDeclTreeWalker walker, IDelegate entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Same shape as the constructor overload: declaration, timestamp, then code blocks for
        /// every non-hidden named code.
        /// </summary>
        public static DestructorTreeWalker Construct(this DestructorTreeWalker walker, IMethod entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var destructorDeclTreeWalker = new DestructorDeclTreeWalker(null, walker.Language);
            walker.DestructorDecl = Construct(destructorDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            var codeblocksTreeWalker = new CodeblocksTreeWalker(null, walker.Language);
            walker.Codeblocks = Construct(codeblocksTreeWalker, entity, string.Empty, context);

            return walker;
        }

        /// <summary>
        /// Destructor declaration with the common transient pattern.
        /// </summary>
        public static DestructorDeclTreeWalker Construct(this DestructorDeclTreeWalker walker, IMethod entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Builds an enumeration with its declaration walker and one value walker per enumeration
        /// value. The values are ordered by position with the same copy-and-sort approach used for
        /// class members.
        /// </summary>
        public static EnumerationTreeWalker Construct(this EnumerationTreeWalker walker, IEnumeration entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var enumerationDeclTreeWalker = new EnumerationDeclTreeWalker(null, walker.Language);
            walker.EnumerationDecl = Construct(enumerationDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            // Copying keeps the entity's EnumerationValues collection in its own order while the
            // copy is sorted.
            IList<IEnumerationValue> ownedElements = new List<IEnumerationValue>(entity.EnumerationValues);
            ArrayList.Adapter((IList)ownedElements).Sort(new PositionComparer());

            foreach (var element in ownedElements)
            {
                context.AdjustLatestSourceFileTimeStamp(element.ElementPosition);
            }

            // EnumerationValues is always assigned, empty when the enumeration has no values.
            var enumerationValueTreeWalkers = new List<EnumerationValueTreeWalker>();

            foreach (var element in ownedElements)
            {
                var enumerationValueTreeWalker = new EnumerationValueTreeWalker(null, walker.Language);
                enumerationValueTreeWalkers.Add(Construct(enumerationValueTreeWalker, element, context));
            }
            walker.EnumerationValues = enumerationValueTreeWalkers;

            return walker;
        }

        /// <summary>
        /// Enumeration declarations have no transient check and always record the database object.
        /// </summary>
        public static EnumerationDeclTreeWalker Construct(this EnumerationDeclTreeWalker walker, IEnumeration entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Builds one enumeration value with the transient pattern, standard properties and a
        /// declaration walker.
        /// </summary>
        public static EnumerationValueTreeWalker Construct(this EnumerationValueTreeWalker walker, IEnumerationValue entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var enumerationValueDeclTreeWalker = new EnumerationValueDeclTreeWalker(null, walker.Language);
            walker.EnumerationValueDecl = Construct(enumerationValueDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            return walker;
        }

        /// <summary>
        /// The value declaration skips the standard properties: Name comes from TechnicalName and
        /// Init from the stored Value, not from an "Init" named code.
        /// </summary>
        public static EnumerationValueDeclTreeWalker Construct(this EnumerationValueDeclTreeWalker walker, IEnumerationValue entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            walker.Name = entity.TechnicalName;
            walker.Init = entity.Value;
            return walker;
        }

        /// <summary>
        /// Builds an event with its declaration walker. Add and remove walkers are built only when
        /// HasAddRemoveCode is set; otherwise EventAdd and EventRemove stay unset.
        /// </summary>
        public static EventTreeWalker Construct(this EventTreeWalker walker, IClassEvent entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var eventDeclTreeWalker = new EventDeclTreeWalker(null, walker.Language);
            walker.EventDecl = Construct(eventDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            if (entity.HasAddRemoveCode)
            {
                // The two accessors take their bodies from named codes prefixed "Add" and
                // "Remove", with the prefix stripped from each block name.
                var eventAddTreeWalker = new EventAddTreeWalker(null, walker.Language);
                walker.EventAdd = Construct(eventAddTreeWalker, entity, context);

                var eventRemoveTreeWalker = new EventRemoveTreeWalker(null, walker.Language);
                walker.EventRemove = Construct(eventRemoveTreeWalker, entity, context);
            }

            return walker;
        }

        /// <summary>
        /// Event declaration with the common transient pattern.
        /// </summary>
        public static EventDeclTreeWalker Construct(this EventDeclTreeWalker walker, IClassEvent entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Add accessor: database object, standard properties and the "Add"-prefixed code blocks.
        /// </summary>
        public static EventAddTreeWalker Construct(this EventAddTreeWalker walker, IClassEvent entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var codeblocksTreeWalker = new CodeblocksTreeWalker(null, walker.Language);
            walker.Codeblocks = Construct(codeblocksTreeWalker, entity, "Add", context);

            return walker;
        }

        /// <summary>
        /// Remove accessor: database object, standard properties and the "Remove"-prefixed code
        /// blocks.
        /// </summary>
        public static EventRemoveTreeWalker Construct(this EventRemoveTreeWalker walker, IClassEvent entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var codeblocksTreeWalker = new CodeblocksTreeWalker(null, walker.Language);
            walker.Codeblocks = Construct(codeblocksTreeWalker, entity, "Remove", context);

            return walker;
        }

        /// <summary>
        /// Builds a field member with the transient pattern, standard properties and a declaration
        /// walker, in the same order as constants.
        /// </summary>
        public static FieldTreeWalker Construct(this FieldTreeWalker walker, IAttribute entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var fieldDeclTreeWalker = new FieldDeclTreeWalker(null, walker.Language);
            walker.FieldDecl = Construct(fieldDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            return walker;
        }

        /// <summary>
        /// Field declaration with the common transient pattern; its type, if the walker has a Type
        /// property, comes from the "Type" named code.
        /// </summary>
        public static FieldDeclTreeWalker Construct(this FieldDeclTreeWalker walker, IAttribute entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Builds an indexer. Getter and setter walkers follow HasGetterCode and HasSetterCode
        /// independently, so an indexer may get either, both or neither.
        /// </summary>
        public static IndexerTreeWalker Construct(this IndexerTreeWalker walker, IClassProperty entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var indexerDeclTreeWalker = new IndexerDeclTreeWalker(null, walker.Language);
            walker.IndexerDecl = Construct(indexerDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            if (entity.HasGetterCode)
            {
                var indexerGetTreeWalker = new IndexerGetTreeWalker(null, walker.Language);
                walker.IndexerGet = Construct(indexerGetTreeWalker, entity, context);
            }
            if (entity.HasSetterCode)
            {
                var indexerSetTreeWalker = new IndexerSetTreeWalker(null, walker.Language);
                walker.IndexerSet = Construct(indexerSetTreeWalker, entity, context);
            }
            return walker;
        }

        public static IndexerDeclTreeWalker Construct(this IndexerDeclTreeWalker walker, IClassProperty entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// An abstract indexer accessor gets its standard properties but no Codeblocks; otherwise
        /// its blocks are the named codes prefixed "Getter". Unlike the property accessors,
        /// indexers have no auto-implemented check.
        /// </summary>
        public static IndexerGetTreeWalker Construct(this IndexerGetTreeWalker walker, IClassProperty entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            if (!entity.GetLanguageProperty("abstract"))
            {
                var codeblocksTreeWalker = new CodeblocksTreeWalker(null, walker.Language);
                walker.Codeblocks = Construct(codeblocksTreeWalker, entity, "Getter", context);
            }

            return walker;
        }

        /// <summary>
        /// Setter counterpart of the indexer getter, using the "Setter" prefix and the same
        /// abstract check.
        /// </summary>
        public static IndexerSetTreeWalker Construct(this IndexerSetTreeWalker walker, IClassProperty entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            if (!entity.GetLanguageProperty("abstract"))
            {
                var codeblocksTreeWalker = new CodeblocksTreeWalker(null, walker.Language);
                walker.Codeblocks = Construct(codeblocksTreeWalker, entity, "Setter", context);
            }

            return walker;
        }

        /// <summary>
        /// Builds an interface with the same ordering and timestamp steps as a class but fewer
        /// member kinds: nested types, properties, indexers, ordinary methods and events.
        /// Attributes, enumerations, delegates and uninterpreted text fields owned by an interface
        /// produce nothing.
        /// </summary>
        public static InterfaceTreeWalker Construct(this InterfaceTreeWalker walker, IClass entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var interfaceDeclTreeWalker = new InterfaceDeclTreeWalker(null, walker.Language);
            walker.InterfaceDecl = Construct(interfaceDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            IList<IElement> ownedElements = new List<IElement>(entity.OwnedElements);
            ArrayList.Adapter((IList)ownedElements).Sort(new PositionComparer());

            foreach (IElement element in ownedElements)
            {
                context.AdjustLatestSourceFileTimeStamp(element.ElementPosition);
            }

            var memberTreeWalkers = new List<MemberTreeWalker>();
            foreach (var element in ownedElements)
            {
                if (element is IClass)
                {
                    if ((element as IClass).IsStruct())
                    {
                        var structureTreeWalker = new StructTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(structureTreeWalker, element as IClass, context));
                    }
                    else if ((element as IClass).IsInterface())
                    {
                        var interfaceTreeWalker = new InterfaceTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(interfaceTreeWalker, element as IClass, context));
                    }
                    else
                    {
                        var classTreeWalker = new ClassTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(classTreeWalker, element as IClass, context));
                    }
                }
                else if (element is IClassProperty)
                {
                    // Properties and indexers get interface-specific walkers, whose accessor
                    // walkers never receive code blocks.
                    if (LCServer.GetBasicLanguageElementType(element) == LanguageElementType.INDEXER)
                    {
                        var interfaceIndexerTreeWalker = new InterfaceIndexerTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(interfaceIndexerTreeWalker, element as IClassProperty, context));
                    }
                    else
                    {
                        var interfacePropertyTreeWalker = new InterfacePropertyTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(interfacePropertyTreeWalker, element as IClassProperty, context));
                    }
                }
                else if (element is IMethod)
                {
                    // Only METHODKIND_METHOD produces a member; constructors, destructors and
                    // operators owned by an interface are skipped.
                    if ((element as IMethod).Kind == MethodKind.METHODKIND_METHOD)
                    {
                        var interfaceMethodTreeWalker = new InterfaceMethodTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(interfaceMethodTreeWalker, element as IMethod, context));
                    }
                }
                else if (element is IClassEvent)
                {
                    var interfaceEventTreeWalker = new InterfaceEventTreeWalker(null, walker.Language);
                    memberTreeWalkers.Add(Construct(interfaceEventTreeWalker, element as IClassEvent, context));
                }
            }
            // Assigned even when empty, like ClassMembers.
            walker.InterfaceMembers = memberTreeWalkers;
            return walker;
        }

        /// <summary>
        /// Interface declaration: database object and standard properties, with no transient check.
        /// </summary>
        public static InterfaceDeclTreeWalker Construct(this InterfaceDeclTreeWalker walker, IClass entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Interface events only get a declaration walker, never add or remove walkers.
        /// </summary>
        public static InterfaceEventTreeWalker Construct(this InterfaceEventTreeWalker walker, IClassEvent entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var interfaceEventDeclTreeWalker = new InterfaceEventDeclTreeWalker(null, walker.Language);
            walker.InterfaceEventDecl = Construct(interfaceEventDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            return walker;
        }

        public static InterfaceEventDeclTreeWalker Construct(this InterfaceEventDeclTreeWalker walker, IClassEvent entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Interface accessors only carry standard properties; ConstructModifiers never gives them
        /// a visibility.
        /// </summary>
        public static InterfaceGetTreeWalker Construct(this InterfaceGetTreeWalker walker, IClassProperty entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Builds an interface indexer with a declaration walker and optional get and set walkers
        /// driven by HasGetterCode and HasSetterCode.
        /// </summary>
        public static InterfaceIndexerTreeWalker Construct(this InterfaceIndexerTreeWalker walker, IClassProperty entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var interfaceIndexerDeclTreeWalker = new InterfaceIndexerDeclTreeWalker(null, walker.Language);
            walker.InterfaceIndexerDecl = Construct(interfaceIndexerDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            if (entity.HasGetterCode)
            {
                var interfaceGetTreeWalker = new InterfaceGetTreeWalker(null, walker.Language);
                walker.InterfaceGet = Construct(interfaceGetTreeWalker, entity, context);
            }
            if (entity.HasSetterCode)
            {
                var interfaceSetTreeWalker = new InterfaceSetTreeWalker(null, walker.Language);
                walker.InterfaceSet = Construct(interfaceSetTreeWalker, entity, context);
            }
            return walker;
        }

        public static InterfaceIndexerDeclTreeWalker Construct(this InterfaceIndexerDeclTreeWalker walker, IClassProperty entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Interface methods get a declaration walker but no code blocks.
        /// </summary>
        public static InterfaceMethodTreeWalker Construct(this InterfaceMethodTreeWalker walker, IMethod entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var interfaceMethodDeclTreeWalker = new InterfaceMethodDeclTreeWalker(null, walker.Language);
            walker.InterfaceMethodDecl = Construct(interfaceMethodDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            return walker;
        }

        public static InterfaceMethodDeclTreeWalker Construct(this InterfaceMethodDeclTreeWalker walker, IMethod entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Unlike the interface indexer, the interface property checks transience itself and can
        /// stop before any child walker is built.
        /// </summary>
        public static InterfacePropertyTreeWalker Construct(this InterfacePropertyTreeWalker walker, IClassProperty entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var interfacePropertyDeclTreeWalker = new InterfacePropertyDeclTreeWalker(null, walker.Language);
            walker.InterfacePropertyDecl = Construct(interfacePropertyDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            if (entity.HasGetterCode)
            {
                var interfaceGetTreeWalker = new InterfaceGetTreeWalker(null, walker.Language);
                walker.InterfaceGet = Construct(interfaceGetTreeWalker, entity, context);
            }
            if (entity.HasSetterCode)
            {
                var interfaceSetTreeWalker = new InterfaceSetTreeWalker(null, walker.Language);
                walker.InterfaceSet = Construct(interfaceSetTreeWalker, entity, context);
            }

            return walker;
        }

        public static InterfacePropertyDeclTreeWalker Construct(this InterfacePropertyDeclTreeWalker walker, IClassProperty entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Interface setter: database object and standard properties only.
        /// </summary>
        public static InterfaceSetTreeWalker Construct(this InterfaceSetTreeWalker walker, IClassProperty entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Builds a method with its declaration and, when a body applies, its code blocks from
        /// every non-hidden named code.
        /// </summary>
        public static MethodTreeWalker Construct(this MethodTreeWalker walker, IMethod entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var methodDeclTreeWalker = new MethodDeclTreeWalker(null, walker.Language);
            walker.MethodDecl = Construct(methodDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            // A body is built only when the method is neither abstract nor extern and is not a
            // partial definition. A partial method with IsPartialDefinition true gets none, one
            // with it false gets a body, and a non-partial method always passes the inner test.
            if (!entity.GetLanguageProperty("abstract") && !entity.GetLanguageProperty("extern"))
            {
                if (!entity.IsPartial || !entity.IsPartialDefinition)
                {
                    var codeblocksTreeWalker = new CodeblocksTreeWalker(null, walker.Language);
                    walker.Codeblocks = Construct(codeblocksTreeWalker, entity, string.Empty, context);
                }
            }

            return walker;
        }

        /// <summary>
        /// Method declaration with the common transient pattern.
        /// </summary>
        public static MethodDeclTreeWalker Construct(this MethodDeclTreeWalker walker, IMethod entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Builds the namespace of a source file. Its name is the namespace of the file's parent
        /// package. Each file item, in file-item position order, is resolved to its element and
        /// turned into a type walker.
        /// </summary>
        public static NamespaceTreeWalker Construct(this NamespaceTreeWalker walker, SourceFile entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);
            walker.Name = entity.ParentAsPackage.GetNamespaceName();

            // Sorted with FileItemPositionComparer, which uses the FileItem's own Position rather
            // than the element's ElementPosition.
            var orderedFileItems = new List<FileItem>(entity.SourceFileItems);
            ArrayList.Adapter(orderedFileItems).Sort(new FileItemPositionComparer());

            var memberTreeWalkers = new List<MemberTreeWalker>();
            foreach (FileItem fileItem in orderedFileItems)
            {
                // Each file item's timestamp is folded in while it is visited, instead of in a
                // separate earlier loop as for members.
                context.AdjustLatestSourceFileTimeStamp(fileItem);
                // The type tests below look at the element UnproxyElement returns for this file
                // and item, not at the raw item element.
                IElement element = LCServer.UnproxyElement(entity, fileItem.Element);
                if (element is IClass)
                {
                    if ((element as IClass).IsStruct())
                    {
                        var structureTreeWalker = new StructTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(structureTreeWalker, element as IClass, context));
                    }
                    else if ((element as IClass).IsInterface())
                    {
                        var interfaceTreeWalker = new InterfaceTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(interfaceTreeWalker, element as IClass, context));
                    }
                    else
                    {
                        var classTreeWalker = new ClassTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(classTreeWalker, element as IClass, context));
                    }
                }
                else if (element is IDelegate)
                {
                    var delegateTreeWalker = new DelegateTreeWalker(null, walker.Language);
                    memberTreeWalkers.Add(Construct(delegateTreeWalker, element as IDelegate, context));
                }
                else if (element is IEnumeration)
                {
                    var enumerationTreeWalker = new EnumerationTreeWalker(null, walker.Language);
                    memberTreeWalkers.Add(Construct(enumerationTreeWalker, element as IEnumeration, context));
                }
                else if (!(element is IUninterpretedTextField))
                {
                    throw new Exception("Unknown file item element type.");
                }
            }
            // NamespaceMembers is assigned even when the file holds only text fields.
            walker.NamespaceMembers = memberTreeWalkers;
            return walker;
        }

        /// <summary>
        /// Operators are built like methods but always get code blocks, with no abstract or extern
        /// check.
        /// </summary>
        public static OperatorTreeWalker Construct(this OperatorTreeWalker walker, IMethod entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var operatorDeclTreeWalker = new OperatorDeclTreeWalker(null, walker.Language);
            walker.OperatorDecl = Construct(operatorDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            var codeblocksTreeWalker = new CodeblocksTreeWalker(null, walker.Language);
            walker.Codeblocks = Construct(codeblocksTreeWalker, entity, string.Empty, context);

            return walker;
        }

        /// <summary>
        /// Operator declaration with the common transient pattern; its Type is filled from the
        /// "ReturnType" named code in ConstructStandardProperties.
        /// </summary>
        public static OperatorDeclTreeWalker Construct(this OperatorDeclTreeWalker walker, IMethod entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Parameter walkers are built from ConstructParameters and carry standard properties only.
        /// </summary>
        public static ParameterTreeWalker Construct(this ParameterTreeWalker walker, IParameter entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            return walker;
        }

        /// <summary>
        /// Builds a property with the transient pattern, declaration walker, auto-implemented flag
        /// and optional accessor walkers.
        /// </summary>
        public static PropertyTreeWalker Construct(this PropertyTreeWalker walker, IClassProperty entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var propertyDeclTreeWalker = new PropertyDeclTreeWalker(null, walker.Language);
            walker.PropertyDecl = Construct(propertyDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            // A property counts as auto-implemented when the entity says so or when it is
            // abstract; in both cases the accessor overloads below build no bodies.
            walker.IsAutoImplemented = entity.IsAutoImplemented || entity.GetLanguageProperty("abstract");

            // Getter and setter walkers are created independently from HasGetterCode and
            // HasSetterCode.
            if (entity.HasGetterCode)
            {
                var propertyGetTreeWalker = new PropertyGetTreeWalker(null, walker.Language);
                walker.PropertyGet = Construct(propertyGetTreeWalker, entity, context);
            }
            if (entity.HasSetterCode)
            {
                var propertySetTreeWalker = new PropertySetTreeWalker(null, walker.Language);
                walker.PropertySet = Construct(propertySetTreeWalker, entity, context);
            }

            return walker;
        }

        /// <summary>
        /// Property declaration with the common transient pattern.
        /// </summary>
        public static PropertyDeclTreeWalker Construct(this PropertyDeclTreeWalker walker, IClassProperty entity, TreeWalkerConstructContext context)
        {
            if (entity.IsEntityTransient)
            {
                walker.RepresentsTransientElement = true;
                if (context.Options.Includes(TreeWalkerConstructOptions.SkipTransientElements))
                {
                    return walker;
                }
            }

            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Property getter: blocks come from "Getter"-prefixed named codes unless the property is
        /// auto-implemented or abstract, the same two conditions used for IsAutoImplemented.
        /// </summary>
        public static PropertyGetTreeWalker Construct(this PropertyGetTreeWalker walker, IClassProperty entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            if (!entity.IsAutoImplemented && !entity.GetLanguageProperty("abstract"))
            {
                var codeblocksTreeWalker = new CodeblocksTreeWalker(null, walker.Language);
                walker.Codeblocks = Construct(codeblocksTreeWalker, entity, "Getter", context);
            }

            return walker;
        }

        /// <summary>
        /// Property setter: same conditions as the getter with the "Setter" prefix.
        /// </summary>
        public static PropertySetTreeWalker Construct(this PropertySetTreeWalker walker, IClassProperty entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            if (!entity.IsAutoImplemented && !entity.GetLanguageProperty("abstract"))
            {
                var codeblocksTreeWalker = new CodeblocksTreeWalker(null, walker.Language);
                walker.Codeblocks = Construct(codeblocksTreeWalker, entity, "Setter", context);
            }

            return walker;
        }

        /// <summary>
        /// Builds a struct in the same way as a class, with these differences: there is no session
        /// preload, members go to StructMembers, and there is no branch for uninterpreted text
        /// fields.
        /// </summary>
        public static StructTreeWalker Construct(this StructTreeWalker walker, IClass entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            var structDeclTreeWalker = new StructDeclTreeWalker(null, walker.Language);
            walker.StructDecl = Construct(structDeclTreeWalker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            // Copy and sort so members follow stored position order without touching the entity's
            // collection.
            IList<IElement> ownedElements = new List<IElement>(entity.OwnedElements);
            ArrayList.Adapter((IList)ownedElements).Sort(new PositionComparer());

            foreach (IElement element in ownedElements)
            {
                context.AdjustLatestSourceFileTimeStamp(element.ElementPosition);
            }

            var memberTreeWalkers = new List<MemberTreeWalker>();
            foreach (var element in ownedElements)
            {
                if (element is IClass)
                {
                    if ((element as IClass).IsStruct())
                    {
                        var structureTreeWalker = new StructTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(structureTreeWalker, element as IClass, context));
                    }
                    else if ((element as IClass).IsInterface())
                    {
                        var interfaceTreeWalker = new InterfaceTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(interfaceTreeWalker, element as IClass, context));
                    }
                    else
                    {
                        var classTreeWalker = new ClassTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(classTreeWalker, element as IClass, context));
                    }
                }
                else if (element is IEnumeration)
                {
                    var enumerationTreeWalker = new EnumerationTreeWalker(null, walker.Language);
                    memberTreeWalkers.Add(Construct(enumerationTreeWalker, element as IEnumeration, context));
                }
                else if (element is IDelegate)
                {
                    var delegateTreeWalker = new DelegateTreeWalker(null, walker.Language);
                    memberTreeWalkers.Add(Construct(delegateTreeWalker, element as IDelegate, context));
                }
                else if (element is IAttribute)
                {
                    if (LCServer.GetBasicLanguageElementType(element) == LanguageElementType.CONSTANT)
                    {
                        var constantTreeWalker = new ConstantTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(constantTreeWalker, element as IAttribute, context));
                    }
                    else
                    {
                        var fieldTreeWalker = new FieldTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(fieldTreeWalker, element as IAttribute, context));
                    }
                }
                else if (element is IClassProperty)
                {
                    if (LCServer.GetBasicLanguageElementType(element) == LanguageElementType.INDEXER)
                    {
                        var indexerTreeWalker = new IndexerTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(indexerTreeWalker, element as IClassProperty, context));
                    }
                    else
                    {
                        var propertyTreeWalker = new PropertyTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(propertyTreeWalker, element as IClassProperty, context));
                    }
                }
                else if (element is IMethod)
                {
                    switch ((element as IMethod).Kind)
                    {
                    case MethodKind.METHODKIND_CONSTRUCTOR:
                    {
                        var constructorTreeWalker = new ConstructorTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(constructorTreeWalker, element as IMethod, context));
                        break;
                    }
                    case MethodKind.METHODKIND_DESTRUCTOR:
                    {
                        var destructorTreeWalker = new DestructorTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(destructorTreeWalker, element as IMethod, context));
                        break;
                    }
                    case MethodKind.METHODKIND_METHOD:
                    {
                        var methodTreeWalker = new MethodTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(methodTreeWalker, element as IMethod, context));
                        break;
                    }
                    case MethodKind.METHODKIND_OPERATOR:
                    {
                        var operatorTreeWalker = new OperatorTreeWalker(null, walker.Language);
                        memberTreeWalkers.Add(Construct(operatorTreeWalker, element as IMethod, context));
                        break;
                    }
                    default:
                        break;
                    }
                }
                else if (element is IClassEvent)
                {
                    var eventTreeWalker = new EventTreeWalker(null, walker.Language);
                    memberTreeWalkers.Add(Construct(eventTreeWalker, element as IClassEvent, context));
                }
            }
            walker.StructMembers = memberTreeWalkers;
            return walker;
        }

        /// <summary>
        /// Struct declaration; Name is set from TechnicalName before the standard properties, which
        /// assign it again through ConstructName if the walker implements ITreeWalkerNameProperty.
        /// </summary>
        public static StructDeclTreeWalker Construct(this StructDeclTreeWalker walker, IClass entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            walker.Name = entity.TechnicalName;

            ConstructStandardProperties(walker, entity, context);
            return walker;
        }

        /// <summary>
        /// Type parameter walkers are built by ConstructTypeParameters and carry standard
        /// properties plus their own timestamp.
        /// </summary>
        public static TypeParameterTreeWalker Construct(this TypeParameterTreeWalker walker, TypeParameter entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            context.AdjustLatestSourceFileTimeStamp(entity);

            return walker;
        }

        /// <summary>
        /// Code for an uninterpreted text field comes from its GetText result rather than from a
        /// named code.
        /// </summary>
        public static UtfTreeWalker Construct(this UtfTreeWalker walker, IUninterpretedTextField entity, TreeWalkerConstructContext context)
        {
            context.SetDatabaseObject(walker.Tree, entity);

            ConstructStandardProperties(walker, entity, context);

            walker.Code = entity.GetText();

            context.AdjustLatestSourceFileTimeStamp(entity);

            return walker;
        }

        /// <summary>
        /// Fills each optional property a walker exposes by testing it against every
        /// ITreeWalker*Property interface in a fixed order. A walker implementing several gets all
        /// of them; one implementing none only contributes its Code timestamp. Several helpers
        /// throw on entity kinds they do not support, so a walker's interfaces must match the
        /// entity it is built from.
        /// </summary>
        private static void ConstructStandardProperties(TreeWalker walker, IElement entity, TreeWalkerConstructContext context)
        {
            // The element's Code record is folded into the timestamp first, independent of which
            // properties follow.
            context.AdjustLatestSourceFileTimeStamp(entity.Code);
            if (walker is ITreeWalkerAttributesProperty)
            {
                ConstructAttributes(entity, walker as ITreeWalkerAttributesProperty, context);
            }
            if (walker is ITreeWalkerCommentsProperty)
            {
                ConstructComments(entity, walker as ITreeWalkerCommentsProperty, context);
            }
            if (walker is ITreeWalkerConstraintsProperty)
            {
                ConstructConstraints(entity, walker as ITreeWalkerConstraintsProperty, context);
            }
            if (walker is ITreeWalkerDocCommentsProperty)
            {
                ConstructDocComments(entity, walker as ITreeWalkerDocCommentsProperty, context);
            }
            if (walker is ITreeWalkerIdProperty)
            {
                ConstructId(entity, walker as ITreeWalkerIdProperty);
            }
            if (walker is ITreeWalkerInitProperty)
            {
                ConstructInit(entity, walker as ITreeWalkerInitProperty, context);
            }
            if (walker is ITreeWalkerIsPartialProperty)
            {
                ConstructIsPartial(entity, walker as ITreeWalkerIsPartialProperty);
            }
            if (walker is ITreeWalkerModifiersProperty)
            {
                ConstructModifiers(entity, walker as ITreeWalkerModifiersProperty, walker.Language, walker.LanguageElementType);
            }
            if (walker is ITreeWalkerNameProperty)
            {
                ConstructName(entity, walker as ITreeWalkerNameProperty);
            }
            if (walker is ITreeWalkerParametersProperty)
            {
                ConstructParameters(entity, walker as ITreeWalkerParametersProperty, walker.Language, context);
            }
            if (walker is ITreeWalkerReturnTypeProperty)
            {
                ConstructType(entity, "ReturnType", walker, context);
            }
            if (walker is ITreeWalkerSupertypesProperty)
            {
                ConstructSupertypes(entity, walker as ITreeWalkerSupertypesProperty, walker.Language, context);
            }
            // Walkers with a Type property read the "Type" named code. Operator declarations are
            // the exception: their Type comes from the "ReturnType" named code, parsed as a return
            // type.
            if (walker is ITreeWalkerTypeProperty)
            {
                if (walker is OperatorDeclTreeWalker)
                {
                    ConstructType(entity, "ReturnType", walker, context);
                }
                else
                {
                    ConstructType(entity, "Type", walker, context);
                }
            }
            if (walker is ITreeWalkerTypeParametersProperty)
            {
                ConstructTypeParameters(entity, walker as ITreeWalkerTypeParametersProperty, walker.Language, context);
            }
        }

        /// <summary>
        /// The named code name is the walker's AttributesPrefix followed by "CustomAttributes", and
        /// its text is trimmed. If no such named code exists, Attributes is left untouched.
        /// </summary>
        private static void ConstructAttributes(IElement entity, ITreeWalkerAttributesProperty walker, TreeWalkerConstructContext context)
        {
            INamedCode namedCodeAttributes = entity.GetNamedCode(walker.AttributesPrefix + "CustomAttributes");
            if (namedCodeAttributes != null)
            {
                walker.Attributes = namedCodeAttributes.String.Trim();
            }
            context.AdjustLatestSourceFileTimeStamp(namedCodeAttributes);
        }

        /// <summary>
        /// Comments are looked up with the walker's CommentsPrefix and copied untrimmed, unlike
        /// attributes.
        /// </summary>
        private static void ConstructComments(IElement entity, ITreeWalkerCommentsProperty walker, TreeWalkerConstructContext context)
        {
            INamedCode namedCodeComments = entity.GetNamedCode(walker.CommentsPrefix + "Comments");
            if (namedCodeComments != null)
            {
                walker.Comments = namedCodeComments.String;
            }
            context.AdjustLatestSourceFileTimeStamp(namedCodeComments);
        }

        /// <summary>
        /// Constraints use a fixed named code name with no prefix.
        /// </summary>
        private static void ConstructConstraints(IElement entity, ITreeWalkerConstraintsProperty walker, TreeWalkerConstructContext context)
        {
            INamedCode namedCodeConstraints = entity.GetNamedCode("Constraints");
            if (namedCodeConstraints != null)
            {
                walker.Constraints = namedCodeConstraints.String;
            }
            context.AdjustLatestSourceFileTimeStamp(namedCodeConstraints);
        }

        /// <summary>
        /// A source file takes its doc comments from its enclosing package, not from itself. A null
        /// or empty string leaves DocComments unset.
        /// </summary>
        private static void ConstructDocComments(IElement entity, ITreeWalkerDocCommentsProperty walker, TreeWalkerConstructContext context)
        {
            IElement elementForDocComments = entity;
            if (entity is SourceFile)
            {
                elementForDocComments = entity.GetEnclosingPackage();
            }
            INamedCode namedCodeDocComments = elementForDocComments.GetNamedCode(walker.DocCommentsPrefix + "DocComments");
            if (namedCodeDocComments != null && !string.IsNullOrEmpty(namedCodeDocComments.String))
            {
                walker.DocComments = namedCodeDocComments.String;
            }
            context.AdjustLatestSourceFileTimeStamp(namedCodeDocComments);
        }

        /// <summary>
        /// The Guid is rendered with ToString(), the default hyphenated 36-character form.
        /// </summary>
        private static void ConstructId(IElement entity, ITreeWalkerIdProperty walker)
        {
            Guid id = ConstructIdGetId(entity);
            walker.Id = id.ToString();
        }

        /// <summary>
        /// Reads MddId by reflection on the entity's runtime type. An entity type without that
        /// property throws, and the unboxing cast fails if the value is not a Guid.
        /// </summary>
        private static Guid ConstructIdGetId(IElement entity)
        {
            PropertyInfo memberProperty = entity.GetType().GetProperty("MddId");
            if (memberProperty == null)
            {
                throw new Exception("Cannot find property 'MddId'.");
            }
            return (Guid)memberProperty.GetValue(entity, null);
        }

        /// <summary>
        /// Init comes from the "Init" named code when present; the enumeration value declaration
        /// sets Init itself instead.
        /// </summary>
        private static void ConstructInit(IElement entity, ITreeWalkerInitProperty walker, TreeWalkerConstructContext context)
        {
            INamedCode namedCodeInit = entity.GetNamedCode("Init");
            if (namedCodeInit != null)
            {
                walker.Init = namedCodeInit.String;
            }
            context.AdjustLatestSourceFileTimeStamp(namedCodeInit);
        }

        /// <summary>
        /// Only classes and methods carry IsPartial; any other entity behind a walker with this
        /// property throws.
        /// </summary>
        private static void ConstructIsPartial(IElement entity, ITreeWalkerIsPartialProperty walker)
        {
            if (entity is IClass)
            {
                walker.IsPartial = (entity as IClass).IsPartial;
            }
            else if (entity is IMethod)
            {
                walker.IsPartial = (entity as IMethod).IsPartial;
            }
            else
            {
                throw new Exception("Invalid entity.");
            }
        }

        /// <summary>
        /// Builds a space-joined modifier string, visibilities first and then specifiers, and
        /// splits it into the Modifiers array.
        /// </summary>
        private static void ConstructModifiers(IElement entity, ITreeWalkerModifiersProperty walker, ILanguage language, LanguageElementType languageElementType)
        {
            string modifiersString = string.Empty;
            if (walker.HasVisibilities)
            {
                bool goOn = true;
                // Accessor walkers show a visibility only when it differs from the property's own
                // AccessType. For example, a getter whose GetterAccessType equals AccessType gets
                // none, while a setter whose SetterAccessType differs gets one. Interface
                // accessors never show one, and every other walker keeps goOn true.
                if (walker is PropertyGetTreeWalker || walker is IndexerGetTreeWalker)
                {
                    IClassProperty classProperty = entity as IClassProperty;
                    goOn = (classProperty != null && classProperty.AccessType != classProperty.GetterAccessType);
                }
                else if (walker is PropertySetTreeWalker || walker is IndexerSetTreeWalker)
                {
                    IClassProperty classProperty = entity as IClassProperty;
                    goOn = (classProperty != null && classProperty.AccessType != classProperty.SetterAccessType);
                }
                else if (walker is InterfaceGetTreeWalker || walker is InterfaceSetTreeWalker)
                {
                    goOn = false;
                }

                if (goOn)
                {
                    // GetVisibilities yields the combination for this element type. The adapter is
                    // constructed with it and with the access value read under the walker's
                    // prefix, and its instance is not kept. The combination's string form is then
                    // appended.
                    ModifierCombination visibilities = language.GetVisibilities(languageElementType);
                    new ModifierToPersistenceAdapterForBitmask(visibilities, (long)ConstructModifiersGetAccessType(entity, walker.ModifiersPrefix), null);
                    modifiersString += visibilities;
                }
            }
            if (walker.HasSpecifiers)
            {
                // Specifiers follow the same adapter construction with the stored bitmask. Only a
                // non-zero SelectedBitmask on the combination adds text, with a space separator
                // when visibilities already produced some.
                ModifierCombination specifiers = language.GetSpecifiers(languageElementType);
                new ModifierToPersistenceAdapterForBitmask(specifiers, ConstructModifiersGetSpecifiers(entity, walker.ModifiersPrefix), null);
                if (specifiers.SelectedBitmask != 0)
                {
                    if (modifiersString != string.Empty)
                    {
                        modifiersString += " ";
                    }
                    modifiersString += specifiers;
                }
            }
            // Splitting on single spaces turns the joined text into one entry per space-separated
            // word; an empty string leaves Modifiers unset.
            if (!string.IsNullOrEmpty(modifiersString))
            {
                walker.Modifiers = modifiersString.Split(' ');
            }
        }

        /// <summary>
        /// Reads prefix + "AccessType" by reflection: an empty prefix reads AccessType, a prefix
        /// "Setter" would read SetterAccessType. If no such property exists, the exception names it
        /// in full.
        /// </summary>
        private static AccessRight ConstructModifiersGetAccessType(IElement entity, string prefix)
        {
            PropertyInfo memberProperty = entity.GetType().GetProperty(prefix + "AccessType");
            if (memberProperty == null)
            {
                throw new Exception(string.Format("Cannot find property '{0}'.", (prefix + "AccessType")));
            }
            return (AccessRight)memberProperty.GetValue(entity, null);
        }

        /// <summary>
        /// Reads prefix + "Specifiers" by reflection and unboxes it as a nullable long, so a null
        /// property value yields 0.
        /// </summary>
        private static long ConstructModifiersGetSpecifiers(IElement entity, string prefix)
        {
            PropertyInfo memberProperty = entity.GetType().GetProperty(prefix + "Specifiers");
            if (memberProperty == null)
            {
                throw new Exception(string.Format("Cannot find property '{0}'.", (prefix + "Specifiers")));
            }
            return ((long?)memberProperty.GetValue(entity, null)).GetValueOrDefault();
        }

        /// <summary>
        /// Types, methods, parameters, attributes, properties and events use TechnicalName;
        /// uninterpreted text fields and source files use Name. The first matching test wins, and
        /// any other entity type throws with its runtime type name.
        /// </summary>
        private static void ConstructName(IElement entity, ITreeWalkerNameProperty walker)
        {
            if (entity is IType)
            {
                walker.Name = (entity as IType).TechnicalName;
            }
            else if (entity is IMethod)
            {
                walker.Name = (entity as IMethod).TechnicalName;
            }
            else if (entity is IParameter)
            {
                walker.Name = (entity as IParameter).TechnicalName;
            }
            else if (entity is IAttribute)
            {
                walker.Name = (entity as IAttribute).TechnicalName;
            }
            else if (entity is IClassProperty)
            {
                walker.Name = (entity as IClassProperty).TechnicalName;
            }
            else if (entity is IClassEvent)
            {
                walker.Name = (entity as IClassEvent).TechnicalName;
            }
            else if (entity is IUninterpretedTextField)
            {
                walker.Name = (entity as IUninterpretedTextField).Name;
            }
            else if (entity is SourceFile)
            {
                walker.Name = (entity as SourceFile).Name;
            }
            else
            {
                throw new Exception(string.Format("Entity of type '{0}' not supported here.", entity.GetType().Name));
            }
        }

        /// <summary>
        /// Gathers the parameters of a property, method or delegate, sorts them by position, folds
        /// their position timestamps in and builds one walker each. Parameters is assigned even
        /// when the list is empty, unlike TypeParameters.
        /// </summary>
        private static void ConstructParameters(IElement entity, ITreeWalkerParametersProperty walker, ILanguage language, TreeWalkerConstructContext context)
        {
            List<IParameter> parameters = null;

            if (entity is IClassProperty)
            {
                parameters = new List<IParameter>((entity as IClassProperty).Parameters);
            }
            else if (entity is IMethod)
            {
                parameters = new List<IParameter>((entity as IMethod).Parameters);
            }
            else if (entity is IDelegate)
            {
                parameters = new List<IParameter>((entity as IDelegate).Parameters);
            }
            else
            {
                throw new Exception("Element of type other than 'IClassProperty', 'IDelegate' or 'IMethod' is not allowed here.");
            }

            // The parameter list is a List, which ArrayList.Adapter wraps directly for sorting in
            // place.
            ArrayList.Adapter(parameters).Sort(new PositionComparer());

            foreach (IParameter parameter in parameters)
            {
                context.AdjustLatestSourceFileTimeStamp(parameter.ElementPosition);
            }

            IList<ParameterTreeWalker> parameterTreeWalkers = new List<ParameterTreeWalker>();
            foreach (IParameter parameter in parameters)
            {
                var tree = new ParameterTreeWalker(null, language);
                parameterTreeWalkers.Add(Construct(tree, parameter, context));
            }

            walker.Parameters = parameterTreeWalkers;
        }

        /// <summary>
        /// Builds the supertype list from the class's generalisations and then from the "Base"
        /// named code. A base class is placed first, interfaces follow, and strings already used
        /// are not repeated.
        /// </summary>
        private static void ConstructSupertypes(IElement entity, ITreeWalkerSupertypesProperty walker, ILanguage language, TreeWalkerConstructContext context)
        {
            IList<TypeTreeWalker> typeTreeWalkers = new List<TypeTreeWalker>();
            IList<string> usedSupertypes = new List<string>();
            List<IGeneralisation> supertypes = null;
            // insertedClass records whether a non-interface supertype came from the
            // generalisations; it decides where the extra "Base" entries go.
            bool insertedClass = false;

            // Only classes have generalisations. Enumerations are accepted with none, so only
            // their "Base" named code applies, and any other entity throws.
            if (entity is IClass)
            {
                supertypes = new List<IGeneralisation>((entity as IClass).SuperTypes);
                ArrayList.Adapter(supertypes).Sort(new PositionComparer());

                foreach (IGeneralisation generalisation in supertypes)
                {
                    context.AdjustLatestSourceFileTimeStamp(generalisation.ElementPosition);
                }
            }
            else if (entity is IEnumeration)
            {
                supertypes = null;
            }
            else
            {
                throw new Exception(string.Format("Entities of type '{0}' not supported here.", entity.GetType().Name));
            }

            if (supertypes != null)
            {
                foreach (IGeneralisation generalisation in supertypes)
                {
                    context.AdjustLatestSourceFileTimeStamp(generalisation);

                    // For each generalisation a type string is built. It starts with the
                    // supertype's namespace name when sub- and supertype sit in different
                    // packages, otherwise with its TechnicalName. Type arguments are joined with
                    // ", " inside angle brackets; for example ["int", "string"] gives "<int,
                    // string>", and a null array adds nothing.
                    bool isInterface = generalisation.SuperClass.IsInterface();
                    bool differentPackages = (generalisation.SubClass.GetEnclosingPackage() != generalisation.SuperClass.GetEnclosingPackage());
                    string[] typeArguments = generalisation.GetTypeArguments();

                    string typeString =
                        (differentPackages ? generalisation.SuperClass.GetNamespaceName() : generalisation.SuperClass.TechnicalName) +
                        (typeArguments != null ? ("<" + typeArguments.Aggregate(string.Empty, (acc, ta) => { if (acc != string.Empty) { return acc += ", " + ta; } return ta; }) + ">") : string.Empty);
                    ITree typeParseTree = null;
                    // The type string is parsed by the language into a parse tree; failure throws
                    // with the string.
                    if (!(language as ILanguageInternal).ParseType(typeString, out typeParseTree))
                    {
                        throw new Exception(string.Format("Cannot parse type string '{0}'.", typeString));
                    }
                    // Interfaces are appended while a class is inserted at index 0, so the class
                    // leads. For example, position order I1, Base, I2 gives [I1], then [Base, I1],
                    // then [Base, I1, I2].
                    if (isInterface)
                    {
                        typeTreeWalkers.Add(new TypeTreeWalker(typeParseTree, language));
                    }
                    else
                    {
                        typeTreeWalkers.Insert(0, new TypeTreeWalker(typeParseTree, language));
                        insertedClass = true;
                    }
                    // Remembered by exact string so the "Base" named code cannot add the same type
                    // twice.
                    usedSupertypes.Add(typeString);
                }
            }

            // The "Base" named code holds extra '|'-separated type strings, and any equal to one
            // already used is skipped. If a class came from the generalisations, they are
            // appended. Otherwise they are inserted at 0, 1, 2… ahead of the generalisation
            // interfaces; for example existing [I1] with Base "B|I3" gives [B, I1] then [B, I3,
            // I1].
            INamedCode namedCodeBase = entity.GetNamedCode("Base");
            if (namedCodeBase != null && !string.IsNullOrEmpty(namedCodeBase.String))
            {
                int i = 0;
                foreach (string typeString in namedCodeBase.String.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (!usedSupertypes.Contains(typeString))
                    {
                        ITree typeParseTree = null;
                        if (!(language as ILanguageInternal).ParseType(typeString, out typeParseTree))
                        {
                            throw new Exception(string.Format("Cannot parse type string '{0}'.", typeString));
                        }

                        if (insertedClass)
                        {
                            typeTreeWalkers.Add(new TypeTreeWalker(typeParseTree, language));
                        }
                        else
                        {
                            typeTreeWalkers.Insert(i++, new TypeTreeWalker(typeParseTree, language));
                        }
                        usedSupertypes.Add(typeString);
                    }
                }
            }
            // The "Base" named code's timestamp call is made whether or not it was found.
            context.AdjustLatestSourceFileTimeStamp(namedCodeBase);

            // Supertypes is assigned only when at least one type was collected.
            if (typeTreeWalkers.Count > 0)
            {
                walker.Supertypes = typeTreeWalkers;
            }
        }

        /// <summary>
        /// Throws when the named code is not found. "Type" is parsed with ParseType into a
        /// TypeTreeWalker, and "ReturnType" with ParseReturnType. A walker with a ReturnType
        /// property stores a ReturnTypeTreeWalker; one with only a Type property gets the
        /// return-type walker's inner Type tree wrapped in a TypeTreeWalker. Any other name does
        /// nothing after the timestamp.
        /// </summary>
        private static void ConstructType(IElement entity, string namedCodeName, TreeWalker walker, TreeWalkerConstructContext context)
        {
            INamedCode namedCode = entity.GetNamedCode(namedCodeName);
            if (namedCode == null)
            {
                throw new Exception(string.Format("Named code '{0}' not found.", namedCodeName));
            }

            context.AdjustLatestSourceFileTimeStamp(namedCode);

            ITree returnTypeParseTree = null;

            if (namedCodeName == "Type")
            {
                if (!(walker.Language as ILanguageInternal).ParseType(namedCode.String, out returnTypeParseTree))
                {
                    throw new Exception(string.Format("Cannot parse type for entity '{0}'.", entity.Name));
                }
                (walker as ITreeWalkerTypeProperty).Type = new TypeTreeWalker(returnTypeParseTree, walker.Language);
            }
            else if (namedCodeName == "ReturnType")
            {
                if (!(walker.Language as ILanguageInternal).ParseReturnType(namedCode.String, out returnTypeParseTree))
                {
                    throw new Exception(string.Format("Cannot parse return type for entity '{0}'.", entity.Name));
                }
                // The ReturnType property is checked first, so a walker exposing both only has
                // ReturnType set here.
                if (walker is ITreeWalkerReturnTypeProperty)
                {
                    (walker as ITreeWalkerReturnTypeProperty).ReturnType = new ReturnTypeTreeWalker(returnTypeParseTree, walker.Language);
                }
                else if (walker is ITreeWalkerTypeProperty)
                {
                    (walker as ITreeWalkerTypeProperty).Type = new TypeTreeWalker((new ReturnTypeTreeWalker(returnTypeParseTree, walker.Language)).Type.Tree, walker.Language);
                }
            }
        }

        /// <summary>
        /// Reads a type-valued property by name through reflection; a property that does not exist
        /// throws, and a value that is not an IType makes the cast fail.
        /// </summary>
        private static IType ConstructTypeGetType(IElement entity, string typePropertyName)
        {
            PropertyInfo memberProperty = entity.GetType().GetProperty(typePropertyName);
            if (memberProperty == null)
            {
                throw new Exception(string.Format("Cannot find property '{0}'.", typePropertyName));
            }
            return (IType)memberProperty.GetValue(entity, null);
        }

        /// <summary>
        /// Classes and delegates read TypeParameters through IType, methods through IMethod, and
        /// any other entity throws. The list is sorted by position, and TypeParameters is assigned
        /// only when the list is not empty.
        /// </summary>
        private static void ConstructTypeParameters(IElement entity, ITreeWalkerTypeParametersProperty walker, ILanguage language, TreeWalkerConstructContext context)
        {
            List<TypeParameter> typeParameters = null;

            if (entity is IClass)
            {
                typeParameters = new List<TypeParameter>((entity as IType).TypeParameters);
            }
            else if (entity is IMethod)
            {
                typeParameters = new List<TypeParameter>((entity as IMethod).TypeParameters);
            }
            else if (entity is IDelegate)
            {
                typeParameters = new List<TypeParameter>((entity as IType).TypeParameters);
            }
            else
            {
                throw new Exception(string.Format("Entities of type '{0}' not supported here.", entity.GetType().Name));
            }

            ArrayList.Adapter(typeParameters).Sort(new PositionComparer());

            foreach (TypeParameter typeParameter in typeParameters)
            {
                context.AdjustLatestSourceFileTimeStamp(typeParameter.ElementPosition);
            }

            if (typeParameters.Count != 0)
            {
                var typeParameterTreeWalkers = new List<TypeParameterTreeWalker>();

                foreach (TypeParameter typeParameter in typeParameters)
                {
                    // Each type parameter walker is built through its Construct overload, which
                    // folds in its own timestamp after the position timestamp above.
                    typeParameterTreeWalkers.Add(new TypeParameterTreeWalker(null, language).Construct(typeParameter, context));
                }

                walker.TypeParameters = typeParameterTreeWalkers;
            }
        }

        /// <summary>
        /// Adds a namespace to PackageImportUsings for a type. A directly imported type contributes
        /// its enclosing package's namespace. Otherwise the owner chain is climbed to the first
        /// owner found among the imported packages, and that package's namespace is added. A null
        /// type adds nothing, as does a type with no imported ancestor, and duplicates are skipped.
        /// </summary>
        private static void ConstructUsingByTypeOrReturnType(IType type, TreeWalkerConstructContext context)
        {
            if (type == null)
            {
                return;
            }
            if (context.ImportedTypes.Contains(type))
            {
                string usingString = type.GetEnclosingPackage().GetNamespaceName();
                if (!context.PackageImportUsings.Contains(usingString))
                {
                    context.PackageImportUsings.Add(usingString);
                }
            }
            else
            {
                IElement owner = type.Owner;
                while (owner != null && !context.ImportedPackages.Contains(owner as IPackage))
                {
                    owner = owner.Owner;
                }

                if (owner != null)
                {
                    string usingString = (owner as IPackage).GetNamespaceName();
                    if (!context.PackageImportUsings.Contains(usingString))
                    {
                        context.PackageImportUsings.Add(usingString);
                    }
                }
            }
        }

        /// <summary>
        /// Orders elements by ElementPosition.Position ascending. A null element, or one with no
        /// position, counts as -1 and sorts before positioned ones; for example positions 5, none,
        /// 2 sort as none, 2, 5. An item that is not an IElement makes the cast throw.
        /// </summary>
        private class PositionComparer : IComparer
        {
            public int Compare(object item1, object item2)
            {
                IElement element1 = (IElement)item1;
                IElement element2 = (IElement)item2;

                long position1 = -1;
                long position2 = -1;

                if (element1 != null && element1.ElementPosition != null)
                {
                    position1 = element1.ElementPosition.Position;
                }

                if (element2 != null && element2.ElementPosition != null)
                {
                    position2 = element2.ElementPosition.Position;
                }

                // Explicit comparison yields -1, 0 or 1 without narrowing the long difference to
                // an int.
                if (position1 < position2)
                {
                    return -1;
                }
                else if (position1 > position2)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Same ordering on FileItem.Position; only a null item falls back to -1, as FileItem has
        /// no separate position record.
        /// </summary>
        private class FileItemPositionComparer : IComparer
        {
            public int Compare(object item1, object item2)
            {
                FileItem fileItem1 = (FileItem)item1;
                FileItem fileItem2 = (FileItem)item2;

                long position1 = -1;
                long position2 = -1;

                if (fileItem1 != null)
                {
                    position1 = fileItem1.Position;
                }

                if (fileItem2 != null)
                {
                    position2 = fileItem2.Position;
                }

                if (position1 < position2)
                {
                    return -1;
                }
                else if (position1 > position2)
                {
                    return 1;
                }
                return 0;
            }
        }
    }
}
