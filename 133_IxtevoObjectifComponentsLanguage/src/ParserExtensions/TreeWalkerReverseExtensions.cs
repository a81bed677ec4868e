/*
 * Copies parsed syntax trees back into persistent model entities: each Reverse extension takes one
 * tree walker and writes its names, modifiers, types, code blocks and comments onto a matching
 * class, member, parameter or source-file entity. Container walkers for compilation units,
 * namespaces, classes, structs, interfaces and enumerations loop over their child walkers. For
 * each child they look up the persisted counterpart with Find and the context's syntax-tree map,
 * create and parent a new entity when none exists, and recurse. TreeWalkerReverseContext carries
 * the shared state: ChildPosition hands each child its index, a stack of found IDs drives
 * DeleteEntities, and the using lists feed ReverseUsings.
 */
namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageServer.ParserExtensions;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Antlr.Runtime.Tree;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;

/// <summary>
/// Each public Reverse overload is an extension on one walker type, so the compiler picks the
/// handler from the walker's static type. Where a loop only has a MemberTreeWalker and several
/// walker kinds share one entity type, the call goes through LCServer.InvokeExtensionMethod with
/// the method name and the walker's runtime type instead. Persistence is routed through the private
/// SaveOrUpdateEntity overloads, which do nothing without a session or when the context's
/// SaveOrUpdateEntity flag is off.
/// </summary>
public static class TreeWalkerReverseExtensions
{
    /// <summary>
    /// Reverses a class header and all its members into entity. The steps run in this order: the
    /// pending child position, the MDD id, the header via ClassDecl, the class-level standard
    /// properties, each member in source order, and finally removal of persisted members that no
    /// longer appear. PushFoundIds and PopFoundIds bracket the member loop, so the IDs gathered
    /// here are the set DeleteEntities compares against. A nested class walker pushes and pops its
    /// own set before returning, so its members do not leak into this level.
    /// </summary>
    public static void Reverse(this ClassTreeWalker walker, IClass entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        // Runs before the header walker saves anything, because ReverseMddId only copies the id
        // found in the source while the entity is still transient. A freshly created class
        // therefore takes the source's id; an already persisted one keeps its stored id.
        ReverseMddId(walker, entity);
        // The declaration walker sets the names and a fallback position and performs the first
        // save. The next line then applies the standard properties of the class walker itself,
        // whose capability interfaces can differ from those of its declaration walker.
        Reverse(walker.ClassDecl, entity, context);
        ReverseStandardProperties(walker, entity, context);

        // Push found IDs
        context.PushFoundIds();

        // ChildPosition is set to the member's index just before each dispatch, and the member's
        // own Reverse consumes it through SetChildPosition, so persisted order follows source
        // order. Example: a class whose source lists a field and then a method stores the field at
        // position 0 and the method at position 1.
        for (int i = 0; i < walker.ClassMembers.Count; i++)
        {
            context.ChildPosition = i;
            MemberTreeWalker memberTreeWalker = walker.ClassMembers[i];

            // Each branch follows the same pattern. It finds the persisted counterpart under this
            // class through the context's syntax-tree map and reverses into it when found.
            // Otherwise it builds a new entity with a stereotype, a parent, a provisional position
            // and an empty ICode, and reverses into that. In both cases the entity's Id is then
            // recorded, so the deletion pass after the loop does not remove it.
            if (memberTreeWalker is ClassTreeWalker)
            {
                ClassTreeWalker classTreeWalker = (ClassTreeWalker)memberTreeWalker;
                IClass persistentObject = classTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject != null)
                {
                    classTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    // A new nested class gets the global IClass stereotype and ClassKey "class".
                    // The provisional position is the parent's last owned-element index, and it is
                    // replaced inside the nested Reverse: ChildPosition holds i, which is never
                    // negative here, so SetChildPosition writes i over it.
                    IClass newPersistentObject = new IClass();
                    newPersistentObject.StereoType = GetGlobalStereoType<IClass>(context);
                    newPersistentObject.ParentAsClass = entity;
                    newPersistentObject.ClassKey = "class";
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    classTreeWalker.Reverse(newPersistentObject, context);
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is InterfaceTreeWalker)
            {
                InterfaceTreeWalker interfaceTreeWalker = (InterfaceTreeWalker)memberTreeWalker;
                IClass persistentObject = interfaceTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject != null)
                {
                    interfaceTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IClass newPersistentObject = new IClass();
                    // Interfaces are stored as IClass with ClassKey "class", the same as classes.
                    // Only the stereotype tells them apart: it is the "Interface" sub-stereotype
                    // of the global IClass stereotype, looked up for this entity's project.
                    newPersistentObject.StereoType = GetInterfaceStereoType(entity, context);
                    newPersistentObject.ParentAsClass = entity;
                    newPersistentObject.ClassKey = "class";
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    interfaceTreeWalker.Reverse(newPersistentObject, context);
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is StructTreeWalker)
            {
                StructTreeWalker structTreeWalker = (StructTreeWalker)memberTreeWalker;
                IClass persistentObject = structTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject != null)
                {
                    structTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IClass newPersistentObject = new IClass();
                    newPersistentObject.StereoType = GetGlobalStereoType<IClass>(context);
                    newPersistentObject.ParentAsClass = entity;
                    // Structs share the IClass entity type and the global class stereotype;
                    // ClassKey "struct" is the only thing that records the kind.
                    newPersistentObject.ClassKey = "struct";
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    structTreeWalker.Reverse(newPersistentObject, context);
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is DelegateTreeWalker)
            {
                DelegateTreeWalker delegateTreeWalker = (DelegateTreeWalker)memberTreeWalker;
                IDelegate persistentObject = delegateTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject != null)
                {
                    delegateTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    // Delegates, enumerations, events, attributes, properties and methods created
                    // in this loop get a fresh MddId from Guid.NewGuid. The new object is still
                    // transient when its Reverse runs, so ReverseMddId can replace that Guid with
                    // the id carried in the source, if the walker exposes one.
                    IDelegate newPersistentObject = new IDelegate();
                    newPersistentObject.StereoType = GetGlobalStereoType<IDelegate>(context);
                    newPersistentObject.ParentAsClass = entity;
                    newPersistentObject.MddId = Guid.NewGuid();
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    delegateTreeWalker.Reverse(newPersistentObject, context);
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is EnumerationTreeWalker)
            {
                EnumerationTreeWalker enumerationTreeWalker = (EnumerationTreeWalker)memberTreeWalker;
                IEnumeration persistentObject = enumerationTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject != null)
                {
                    enumerationTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IEnumeration newPersistentObject = new IEnumeration();
                    newPersistentObject.StereoType = GetGlobalStereoType<IEnumeration>(context);
                    newPersistentObject.ParentAsClass = entity;
                    newPersistentObject.MddId = Guid.NewGuid();
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    enumerationTreeWalker.Reverse(newPersistentObject, context);
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is EventTreeWalker)
            {
                EventTreeWalker eventTreeWalker = (EventTreeWalker)memberTreeWalker;
                IClassEvent persistentObject = eventTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject != null)
                {
                    eventTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    // Events are attached through Parent rather than ParentAsClass. Their
                    // stereotype is the "Event" sub-stereotype of the global "Member" stereotype
                    // in this project's context, and GetEventStereoType throws when "Member" does
                    // not exist.
                    IClassEvent newPersistentObject = new IClassEvent();
                    newPersistentObject.StereoType = GetEventStereoType(entity, context);
                    newPersistentObject.Parent = entity;
                    newPersistentObject.MddId = Guid.NewGuid();
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    eventTreeWalker.Reverse(newPersistentObject, context);
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is ConstantTreeWalker || memberTreeWalker is FieldTreeWalker)
            {
                // Constants and fields share this branch because both reverse into IAttribute.
                // Their Find and Reverse overloads are chosen at run time from the walker's
                // concrete type. In the argument array the walker comes first, matching the
                // extension method's this parameter, and the Find result is cast to IAttribute.
                IAttribute persistentObject = (IAttribute)LCServer.InvokeExtensionMethod("Find", memberTreeWalker.GetType(), new object[] { memberTreeWalker, entity, context.SyntaxTreeToDatabaseObject });
                if (persistentObject != null)
                {
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, persistentObject, context });
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IAttribute newPersistentObject = new IAttribute();
                    newPersistentObject.StereoType = GetGlobalStereoType<IAttribute>(context);
                    newPersistentObject.Parent = entity;
                    newPersistentObject.MddId = Guid.NewGuid();
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, newPersistentObject, context });
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is IndexerTreeWalker || memberTreeWalker is PropertyTreeWalker)
            {
                // Indexers and properties both map to IClassProperty and are dispatched by runtime
                // type in the same way. New ones take their stereotype from
                // GetClassPropertyStereoType, which returns the global IClassProperty stereotype.
                IClassProperty persistentObject = (IClassProperty)LCServer.InvokeExtensionMethod("Find", memberTreeWalker.GetType(), new object[] { memberTreeWalker, entity, context.SyntaxTreeToDatabaseObject });
                if (persistentObject != null)
                {
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, persistentObject, context });
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IClassProperty newPersistentObject = new IClassProperty();
                    newPersistentObject.StereoType = GetClassPropertyStereoType(entity, context);
                    newPersistentObject.Parent = entity;
                    newPersistentObject.MddId = Guid.NewGuid();
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, newPersistentObject, context });
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is ConstructorTreeWalker || memberTreeWalker is DestructorTreeWalker ||
                     memberTreeWalker is MethodTreeWalker || memberTreeWalker is OperatorTreeWalker)
            {
                // Constructors, destructors, methods and operators all become IMethod. The
                // distinguishing Kind is written later by the matching declaration walker:
                // constructor, destructor, method or operator kind.
                IMethod persistentObject =
                   (IMethod)LCServer.InvokeExtensionMethod("Find", memberTreeWalker.GetType(), new object[] { memberTreeWalker, entity, context.SyntaxTreeToDatabaseObject });
                if (persistentObject != null)
                {
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, persistentObject, context });
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IMethod newPersistentObject = new IMethod();
                    newPersistentObject.StereoType = GetGlobalStereoType<IMethod>(context);
                    newPersistentObject.Parent = entity;
                    newPersistentObject.MddId = Guid.NewGuid();
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, newPersistentObject, context });
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is PreProcessorDirectiveTreeWalker)
            {
                // Not supported at the moment...
            }
            else if (memberTreeWalker is UtfTreeWalker)
            {
                // Uninterpreted text fields found among the members are attached through
                // ParentAsClass. They get the global "TextField" stereotype and an empty ICode,
                // but no MddId.
                UtfTreeWalker utfTreeWalker = (UtfTreeWalker)memberTreeWalker;
                IUninterpretedTextField persistentObject = utfTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject != null)
                {
                    utfTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IUninterpretedTextField newPersistentObject = new IUninterpretedTextField();
                    newPersistentObject.StereoType = GetTextFieldStereoType(context);
                    newPersistentObject.ParentAsClass = entity;
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    utfTreeWalker.Reverse(newPersistentObject, context);
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else
            {
                // Any other walker kind aborts the whole reverse with an exception naming the
                // container. A new member walker type therefore needs a branch here and in the
                // matching struct and interface loops.
                throw new Exception("Class: Unknown member tree walker type.");
            }
        }

        // This deletion pass walks each child collection and removes persisted entities whose Id
        // was not recorded during the loop. Example: a method stored with Id 42 that was deleted
        // from the source is matched by no walker, so 42 is missing from the found IDs and the
        // method is removed. Members matched above keep their place.
        DeleteEntities(entity.EmbeddedClasses, context);
        DeleteEntities(entity.Delegates, context);
        DeleteEntities(entity.EmbeddedEnumerations, context);
        DeleteEntities(entity.ClassEvents, context);
        DeleteEntities(entity.Attributes, context);
        DeleteEntities(entity.ClassProperties, context);
        DeleteEntities(entity.Methods, context);
        DeleteEntities(entity.UninterpretedTextFields, context);

        // Pop found IDs
        context.PopFoundIds();

        // Clears the pending index so that a later Reverse call outside any member loop does not
        // pick up this class's last member position.
        context.ChildPosition = -1;
    }

    /// <summary>
    /// Name is overwritten only when SetSemanticName is among the options, while TechnicalName
    /// always follows the source name. A fallback position is computed only when none was assigned
    /// yet: a nested type takes the last index among the parent class's owned elements, and a
    /// package-level type takes the last index across the package's classes, enumerations and
    /// delegates.
    /// </summary>
    public static void Reverse(this ClassDeclTreeWalker walker, IClass entity, TreeWalkerReverseContext context)
    {
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            if (entity.ParentAsClass != null)
            {
                entity.SetPosition(entity.ParentAsClass.OwnedElements.Count - 1);
            }
            else
            {
                // Example: a package holding 3 classes, 1 enumeration and 0 delegates gives (3 + 1
                // + 0) - 1 = 3.
                entity.SetPosition((entity.ParentAsPackage.Classes.Count + entity.ParentAsPackage.Enumerations.Count + entity.ParentAsPackage.Delegates.Count) - 1);
            }
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    /// <summary>
    /// Reverses one code block into a named code. A named block keeps its source name; an unnamed
    /// block gets a generated Anonymous_N name. The optional prefix is prepended, and the text of
    /// the block becomes the stored string.
    /// </summary>
    public static void Reverse(this CodeblockTreeWalker walker, INamedCode entity, string prefix, TreeWalkerReverseContext context)
    {
        string name = walker.Name;
        if (string.IsNullOrEmpty(name))
        {
            // Searches for the first free N, starting at 1, in the named codes of the same ICode
            // container, with the prefix included in the comparison. Example: with prefix "Getter"
            // and GetterAnonymous_1 already present, N = 1 is taken and N = 2 is free, so name
            // becomes Anonymous_2 and the stored name becomes GetterAnonymous_2.
            int counter = 1;
            while (string.IsNullOrEmpty(name))
            {
                // Search for anonymous named code
                if (entity.Code.NamedCodes.FirstOrDefault(nc => nc.Name == (prefix ?? string.Empty) + "Anonymous_" + counter) == null)
                {
                    name = "Anonymous_" + counter;
                }

                // The counter advances after every check, including the successful one; the loop
                // ends because name is now non-empty.
                ++counter;
            }
        }

        // A null prefix counts as empty. The prefix keeps the blocks of different accessors of one
        // element apart by name, for example Getter..., Setter..., Add... and Remove....
        entity.Name = (prefix ?? string.Empty) + name;
        entity.String = walker.Code;

        SaveOrUpdateEntity(entity, context);
    }

    /// <summary>
    /// Matches each code block to a named code in the element's ICode, using Find with the same
    /// prefix, and reverses into it. Unmatched blocks become new INamedCode entries attached to the
    /// same ICode. The ICode container is created first when the element has none, because both
    /// Find and the new entries depend on it.
    /// </summary>
    public static void Reverse(this CodeblocksTreeWalker walker, IElement entity, string prefix, TreeWalkerReverseContext context)
    {
        if (entity.Code == null)
        {
            entity.Code = new ICode();
        }

        for (int i = 0; i < walker.Codeblocks.Count; i++)
        {
            CodeblockTreeWalker child = walker.Codeblocks[i];
            INamedCode persistentObject = child.Find(entity.Code, prefix, context.SyntaxTreeToDatabaseObject);
            if (persistentObject != null)
            {
                // Index is rewritten from source order on every run, so reordered blocks are
                // renumbered. For example, three blocks get 0, 1 and 2 whatever their stored
                // indexes were before.
                persistentObject.Index = i;
                child.Reverse(persistentObject, prefix, context);
            }
            else
            {
                INamedCode newPersistentObject = new INamedCode();
                newPersistentObject.Code = entity.Code;
                newPersistentObject.Index = i;
                child.Reverse(newPersistentObject, prefix, context);
            }
        }
    }

    /// <summary>
    /// Reverses a whole source file. The steps run in this order: the file name, removal of the
    /// "Body" code item, the project's imported namespaces, the file description, the file-level
    /// standard properties, the file-level text fields, the namespace with its types, and finally
    /// the merged usings. The order matters because ReverseUsings reads both context lists that the
    /// earlier steps fill.
    /// </summary>
    public static void Reverse(this CompilationUnitTreeWalker walker, SourceFile entity, TreeWalkerReverseContext context)
    {
        entity.Name = walker.Name;

        // Remove old code item body
        INamedCode bodyCodeItem = entity.GetNamedCode("Body");
        // The "Body" named code is removed on every run before the file is rebuilt from its
        // individual parts.
        if (bodyCodeItem != null)
        {
            bodyCodeItem.Remove();
        }

        // Get enclosing project
        IPackage enclosingProject = entity.ParentAsPackage;
        // Climbs the package chain to the nearest package whose stereotype is the MSBuild project
        // stereotype or one of its sub-stereotypes. The result is null when no such package
        // exists, and the imported-namespace list then stays empty.
        while (enclosingProject != null && !enclosingProject.StereoType.IsStereotypeOrSubStereotypeOf(Ixtevo.Objectif.Components.UtilsComponent.Constants.MSBuild.STEREOTYPE.PROJECT))
        {
            enclosingProject = enclosingProject.ParentAsPackage;
        }
        // ImportedPackageNamespaces is cleared and refilled for each file. It holds, each once,
        // the namespace names of the packages that the enclosing project imports. ReverseUsings
        // uses this list to keep those namespaces out of the file's LibraryImports.
        context.ImportedPackageNamespaces.Clear();
        if (enclosingProject != null)
        {
            foreach (Import packageImport in enclosingProject.PackageImports)
            {
                string namespaceName = packageImport.ExportedPackage.GetNamespaceName();
                if (!context.ImportedPackageNamespaces.Contains(namespaceName))
                {
                    context.ImportedPackageNamespaces.Add(namespaceName);
                }
            }
        }

        // FileDescription
        string fileDescription = walker.FileDescription;
        INamedCode fileDescriptionItem = entity.GetNamedCode("FileDescription");
        // The "FileDescription" item is removed when the source has no description and created
        // when it is missing. Its text is stored trimmed. An item flagged IsEntityDeleted is left
        // as it is: it is neither written nor saved.
        if (string.IsNullOrEmpty(fileDescription) && fileDescriptionItem != null)
        {
            fileDescriptionItem.Remove();
        }
        if (!string.IsNullOrEmpty(fileDescription))
        {
            if (fileDescriptionItem == null)
            {
                fileDescriptionItem = entity.CreateNamedCode("FileDescription");
            }

            if (!fileDescriptionItem.IsEntityDeleted)
            {
                fileDescriptionItem.String = fileDescription.Trim();
                SaveOrUpdateEntity(fileDescriptionItem, context);
            }
        }

        ReverseStandardProperties(walker, entity, context);

        // Push found IDs
        context.PushFoundIds();

        // Reverse utft
        foreach (UtfTreeWalker utftTreeWalker in walker.Utfs)
        {
            // File-level text fields are matched against the source file itself. New ones are
            // attached through ParentAsSourceFile and placed at the last owned-element index;
            // unlike text fields inside classes, they get no ICode here.
            IUninterpretedTextField uninterpretedTextField = utftTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
            if (uninterpretedTextField != null)
            {
                utftTreeWalker.Reverse(uninterpretedTextField, context);
                context.AddFoundId(uninterpretedTextField.Id);
            }
            else
            {
                IUninterpretedTextField newPersistentObject = new IUninterpretedTextField();
                newPersistentObject.StereoType = GetTextFieldStereoType(context);
                newPersistentObject.ParentAsSourceFile = entity;
                newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                utftTreeWalker.Reverse(newPersistentObject, context);
                context.AddFoundId(newPersistentObject.Id);
            }
        }

        // Only text fields are cleaned up at file level; the types declared in the file are
        // matched and linked by the namespace walker below.
        DeleteEntities(entity.UninterpretedTextFields, context);

        // Pop found IDs
        context.PopFoundIds();

        // NamespaceUsings lives in the shared context, so it must be emptied before the namespace
        // walker adds to it and ReverseUsings reads it. Otherwise entries left over from an
        // earlier call would be merged into this file's LibraryImports.
        context.NamespaceUsings.Clear();
        walker.Namespace.Reverse(entity, context);

        ReverseUsings(entity, walker.Usings, context);
    }

    /// <summary>
    /// Constants follow the common member sequence: the pending position, the MDD id, the
    /// declaration, then the member walker's own standard properties.
    /// </summary>
    public static void Reverse(this ConstantTreeWalker walker, IAttribute entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.ConstantDecl, entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this ConstantDeclTreeWalker walker, IAttribute entity, TreeWalkerReverseContext context)
    {
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            entity.SetPosition(entity.Parent.OwnedElements.Count - 1);
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
        // Stores true under the "const" language property after the standard properties have run;
        // FieldDecl writes "no" under the same key.
        entity.SetLanguageProperty("const", true);
    }

    /// <summary>
    /// The constructor body's code blocks are stored with an empty prefix, so an unnamed block
    /// becomes Anonymous_1.
    /// </summary>
    public static void Reverse(this ConstructorTreeWalker walker, IMethod entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.ConstructorDecl, entity, context);
        ReverseStandardProperties(walker, entity, context);
        Reverse(walker.Codeblocks, entity, string.Empty, context);
    }

    public static void Reverse(this ConstructorDeclTreeWalker walker, IMethod entity, TreeWalkerReverseContext context)
    {
        entity.Kind = MethodKind.METHODKIND_CONSTRUCTOR;
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            entity.SetPosition(entity.Parent.OwnedElements.Count - 1);
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
        // The return type is set to the declaring element after ReverseStandardProperties, so this
        // value wins over any type written there. A second save is needed because the first save
        // happened before this assignment.
        entity.ReturnType = entity.Parent;
        SaveOrUpdateEntity(entity, context);
    }

    public static void Reverse(this DelegateTreeWalker walker, IDelegate entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.DelegateDecl, entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this DelegateDeclTreeWalker walker, IDelegate entity, TreeWalkerReverseContext context)
    {
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            if (entity.ParentAsClass != null)
            {
                entity.SetPosition(entity.ParentAsClass.OwnedElements.Count - 1);
            }
            else
            {
                entity.SetPosition((entity.ParentAsPackage.Classes.Count + entity.ParentAsPackage.Enumerations.Count + entity.ParentAsPackage.Delegates.Count) - 1);
            }
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this DestructorTreeWalker walker, IMethod entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.DestructorDecl, entity, context);
        ReverseStandardProperties(walker, entity, context);
        Reverse(walker.Codeblocks, entity, string.Empty, context);
    }

    public static void Reverse(this DestructorDeclTreeWalker walker, IMethod entity, TreeWalkerReverseContext context)
    {
        entity.Kind = MethodKind.METHODKIND_DESTRUCTOR;
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            entity.SetPosition(entity.Parent.OwnedElements.Count - 1);
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
        // A destructor's return type is cleared after the standard properties, and the entity is
        // saved again for the same reason as in the constructor case.
        entity.ReturnType = null;
        SaveOrUpdateEntity(entity, context);
    }

    /// <summary>
    /// Reverses an enumeration and its values. It uses the same found-ID bracketing as classes, so
    /// values that were removed from the source are deleted once the loop ends.
    /// </summary>
    public static void Reverse(this EnumerationTreeWalker walker, IEnumeration entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.EnumerationDecl, entity, context);
        ReverseStandardProperties(walker, entity, context);

        // Push found IDs
        context.PushFoundIds();

        for (int i = 0; i < walker.EnumerationValues.Count; i++)
        {
            context.ChildPosition = i;
            EnumerationValueTreeWalker child = walker.EnumerationValues[i];
            IEnumerationValue persistentObject = child.Find(entity, context.SyntaxTreeToDatabaseObject);
            if (persistentObject != null)
            {
                child.Reverse(persistentObject, context);
                context.AddFoundId(persistentObject.Id);
            }
            else
            {
                // New values get the global IEnumerationValue stereotype and a fresh MddId, but no
                // ICode and no provisional position. SetChildPosition assigns their position from
                // ChildPosition, which holds i at this point.
                IEnumerationValue newPersistentObject = new IEnumerationValue();
                newPersistentObject.StereoType = GetGlobalStereoType<IEnumerationValue>(context);
                newPersistentObject.Parent = entity;
                newPersistentObject.MddId = Guid.NewGuid();
                child.Reverse(newPersistentObject, context);
                context.AddFoundId(newPersistentObject.Id);
            }
        }

        DeleteEntities(entity.EnumerationValues, context);

        // Pop found IDs
        context.PopFoundIds();
    }

    public static void Reverse(this EnumerationDeclTreeWalker walker, IEnumeration entity, TreeWalkerReverseContext context)
    {
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            if (entity.ParentAsClass != null)
            {
                entity.SetPosition(entity.ParentAsClass.OwnedElements.Count - 1);
            }
            else
            {
                entity.SetPosition((entity.ParentAsPackage.Classes.Count + entity.ParentAsPackage.Enumerations.Count + entity.ParentAsPackage.Delegates.Count) - 1);
            }
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this EnumerationValueTreeWalker walker, IEnumerationValue entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.EnumerationValueDecl, entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this EnumerationValueDeclTreeWalker walker, IEnumerationValue entity, TreeWalkerReverseContext context)
    {
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        // The initializer text from the source is stored as it is; a value without an initializer
        // gets whatever Init returns for it.
        entity.Value = walker.Init;
        if (entity.ElementPosition == null)
        {
            entity.SetPosition(entity.Parent.OwnedElements.Count - 1);
        }

        SaveOrUpdateEntity(entity, context);
    }

    public static void Reverse(this EventTreeWalker walker, IClassEvent entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.EventDecl, entity, context);
        // With explicit add and remove accessors, their code blocks are stored under the "Add" and
        // "Remove" prefixes in the event's ICode; for example, an unnamed add block becomes
        // AddAnonymous_1. Without accessors only the HasAddRemoveCode flag is cleared.
        if (walker.HasAddRemove)
        {
            entity.HasAddRemoveCode = true;
            Reverse(walker.EventAdd, entity, context);
            Reverse(walker.EventRemove, entity, context);
        }
        else
        {
            entity.HasAddRemoveCode = false;
        }

        // Saved after the accessor flag and code blocks are in place; the standard properties of
        // the event walker follow.
        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this EventDeclTreeWalker walker, IClassEvent entity, TreeWalkerReverseContext context)
    {
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            entity.SetPosition(entity.Parent.OwnedElements.Count - 1);
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this EventAddTreeWalker walker, IClassEvent entity, TreeWalkerReverseContext context)
    {
        ReverseStandardProperties(walker, entity, context);
        Reverse(walker.Codeblocks, entity, "Add", context);
    }

    public static void Reverse(this EventRemoveTreeWalker walker, IClassEvent entity, TreeWalkerReverseContext context)
    {
        ReverseStandardProperties(walker, entity, context);
        Reverse(walker.Codeblocks, entity, "Remove", context);
    }

    public static void Reverse(this FieldTreeWalker walker, IAttribute entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.FieldDecl, entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this FieldDeclTreeWalker walker, IAttribute entity, TreeWalkerReverseContext context)
    {
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            entity.SetPosition(entity.Parent.OwnedElements.Count - 1);
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
        // Fields store "no" under the "const" language property, the same key on which
        // ConstantDecl stores true.
        entity.SetLanguageProperty("const", "no");
    }

    public static void Reverse(this IndexerTreeWalker walker, IClassProperty entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        // Indexers are never auto-implemented. The flag is set before the accessors run, because
        // property accessors read it to decide whether to reverse their code blocks.
        entity.IsAutoImplemented = false;

        Reverse(walker.IndexerDecl, entity, context);
        // Each declared accessor is reversed into the indexer, and its code blocks are stored
        // under the "Getter" or "Setter" prefix. When an accessor is absent, its Has...Code flag
        // is cleared.
        if (walker.HasGetter)
        {
            entity.HasGetterCode = TreeWalker.GetSubTree(walker.IndexerGet.Tree, walker.Language, "TN_CODEBLOCKS") != null;
            walker.IndexerGet.Reverse(entity, context);
        }
        else
        {
            entity.HasGetterCode = false;
        }

        if (walker.HasSetter)
        {
            entity.HasSetterCode = TreeWalker.GetSubTree(walker.IndexerSet.Tree, walker.Language, "TN_CODEBLOCKS") != null;
            walker.IndexerSet.Reverse(entity, context);
        }
        else
        {
            entity.HasSetterCode = false;
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this IndexerDeclTreeWalker walker, IClassProperty entity, TreeWalkerReverseContext context)
    {
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        // This declaration walker saves before it applies the fallback position; the position
        // reaches the store with the indexer walker's later save.
        SaveOrUpdateEntity(entity, context);

        if (entity.ElementPosition == null)
        {
            entity.SetPosition(entity.Parent.OwnedElements.Count - 1);
        }

        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this IndexerGetTreeWalker walker, IClassProperty entity, TreeWalkerReverseContext context)
    {
        entity.HasGetterCode = true;
        // Getter code blocks go into the indexer's ICode under the "Getter" prefix, followed by a
        // save and the accessor's own standard properties.
        walker.Codeblocks.Reverse(entity, "Getter", context);
        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this IndexerSetTreeWalker walker, IClassProperty entity, TreeWalkerReverseContext context)
    {
        entity.HasSetterCode = true;
        // Setter code blocks go into the indexer's ICode under the "Setter" prefix, followed by a
        // save and the accessor's own standard properties.
        walker.Codeblocks.Reverse(entity, "Setter", context);
        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    /// <summary>
    /// Reverses an interface and its members with the same find, create, record and delete cycle as
    /// classes. Only events, indexers, properties and methods are accepted as members; any other
    /// walker kind throws an exception that names the interface.
    /// </summary>
    public static void Reverse(this InterfaceTreeWalker walker, IClass entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.InterfaceDecl, entity, context);
        ReverseStandardProperties(walker, entity, context);

        // Push found IDs
        context.PushFoundIds();

        for (int i = 0; i < walker.InterfaceMembers.Count; i++)
        {
            context.ChildPosition = i;
            MemberTreeWalker memberTreeWalker = walker.InterfaceMembers[i];

            if (memberTreeWalker is InterfaceEventTreeWalker)
            {
                InterfaceEventTreeWalker interfaceEventTreeWalker = (InterfaceEventTreeWalker)memberTreeWalker;
                IClassEvent persistentObject = interfaceEventTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject != null)
                {
                    interfaceEventTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IClassEvent newPersistentObject = new IClassEvent();
                    // Interface events get the same "Event" sub-stereotype that class events get.
                    newPersistentObject.StereoType = GetEventStereoType(entity, context);
                    newPersistentObject.Parent = entity;
                    newPersistentObject.MddId = Guid.NewGuid();
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    interfaceEventTreeWalker.Reverse(newPersistentObject, context);
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is InterfaceIndexerTreeWalker || memberTreeWalker is InterfacePropertyTreeWalker)
            {
                // Interface indexers and properties are dispatched by runtime type to their Find
                // and Reverse overloads and stored as IClassProperty.
                IClassProperty persistentObject =
                    (IClassProperty)LCServer.InvokeExtensionMethod("Find", memberTreeWalker.GetType(), new object[] { memberTreeWalker, entity, context.SyntaxTreeToDatabaseObject });
                if (persistentObject != null)
                {
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, persistentObject, context });
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IClassProperty newPersistentObject = new IClassProperty();
                    newPersistentObject.StereoType = GetClassPropertyStereoType(entity, context);
                    newPersistentObject.Parent = entity;
                    newPersistentObject.MddId = Guid.NewGuid();
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, newPersistentObject, context });
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is InterfaceMethodTreeWalker)
            {
                IMethod persistentObject =
                    (IMethod)LCServer.InvokeExtensionMethod("Find", memberTreeWalker.GetType(), new object[] { memberTreeWalker, entity, context.SyntaxTreeToDatabaseObject });
                if (persistentObject != null)
                {
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, persistentObject, context });
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    // Interface methods are created with the global IMethod stereotype; their
                    // declaration walker sets the method kind.
                    IMethod newPersistentObject = new IMethod();
                    newPersistentObject.StereoType = GetGlobalStereoType<IMethod>(context);
                    newPersistentObject.Parent = entity;
                    newPersistentObject.MddId = Guid.NewGuid();
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, newPersistentObject, context });
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else
            {
                throw new Exception("Interface: Unknown member tree walker type.");
            }
        }

        // Only the three member collections that this loop fills are scanned for entities the
        // source no longer contains.
        DeleteEntities(entity.ClassEvents, context);
        DeleteEntities(entity.ClassProperties, context);
        DeleteEntities(entity.Methods, context);

        // Pop found IDs
        context.PopFoundIds();
    }

    public static void Reverse(this InterfaceDeclTreeWalker walker, IClass entity, TreeWalkerReverseContext context)
    {
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            if (entity.ParentAsClass != null)
            {
                entity.SetPosition(entity.ParentAsClass.OwnedElements.Count - 1);
            }
            else
            {
                entity.SetPosition((entity.ParentAsPackage.Classes.Count + entity.ParentAsPackage.Enumerations.Count + entity.ParentAsPackage.Delegates.Count) - 1);
            }
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    /// <summary>
    /// Interface events have no accessor bodies, so only the declaration and standard properties
    /// are reversed.
    /// </summary>
    public static void Reverse(this InterfaceEventTreeWalker walker, IClassEvent entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.InterfaceEventDecl, entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this InterfaceEventDeclTreeWalker walker, IClassEvent entity, TreeWalkerReverseContext context)
    {
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            entity.SetPosition(entity.Parent.OwnedElements.Count - 1);
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this InterfaceGetTreeWalker walker, IClassProperty entity, TreeWalkerReverseContext context)
    {
        // Interface accessors carry no code blocks; only their standard properties are applied.
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this InterfaceIndexerTreeWalker walker, IClassProperty entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.InterfaceIndexerDecl, entity, context);
        // HasGetterCode and HasSetterCode here simply reflect whether the accessor is declared,
        // with no look at a code-block subtree.
        if (walker.HasGetter)
        {
            entity.HasGetterCode = true;
            walker.InterfaceGet.Reverse(entity, context);
        }
        else
        {
            entity.HasGetterCode = false;
        }

        if (walker.HasSetter)
        {
            entity.HasSetterCode = true;
            walker.InterfaceSet.Reverse(entity, context);
        }
        else
        {
            entity.HasSetterCode = false;
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this InterfaceIndexerDeclTreeWalker walker, IClassProperty entity, TreeWalkerReverseContext context)
    {
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            entity.SetPosition(entity.Parent.OwnedElements.Count - 1);
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this InterfaceMethodTreeWalker walker, IMethod entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.InterfaceMethodDecl, entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this InterfaceMethodDeclTreeWalker walker, IMethod entity, TreeWalkerReverseContext context)
    {
        entity.Kind = MethodKind.METHODKIND_METHOD;
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            entity.SetPosition(entity.Parent.OwnedElements.Count - 1);
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this InterfacePropertyTreeWalker walker, IClassProperty entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.InterfacePropertyDecl, entity, context);
        // Interface properties are marked as not auto-implemented after the declaration has been
        // reversed.
        entity.IsAutoImplemented = false;
        if (walker.HasGetter)
        {
            entity.HasGetterCode = true;
            walker.InterfaceGet.Reverse(entity, context);
        }
        else
        {
            entity.HasGetterCode = false;
        }

        if (walker.HasSetter)
        {
            entity.HasSetterCode = true;
            walker.InterfaceSet.Reverse(entity, context);
        }
        else
        {
            entity.HasSetterCode = false;
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this InterfacePropertyDeclTreeWalker walker, IClassProperty entity, TreeWalkerReverseContext context)
    {
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            entity.SetPosition(entity.Parent.OwnedElements.Count - 1);
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this InterfaceSetTreeWalker walker, IClassProperty entity, TreeWalkerReverseContext context)
    {
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this MethodTreeWalker walker, IMethod entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.MethodDecl, entity, context);
        // A partial method without a body is a partial definition. For example, partial void
        // OnLoad(); gives true, and the implementing declaration that has a body gives false. When
        // there is no body, entity.Code is left unchanged.
        entity.IsPartialDefinition = walker.MethodDecl.IsPartial && walker.Codeblocks == null;
        if (walker.Codeblocks != null)
        {
            walker.Codeblocks.Reverse(entity, string.Empty, context);
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this MethodDeclTreeWalker walker, IMethod entity, TreeWalkerReverseContext context)
    {
        // Kind is set to the plain method kind on every run, overwriting whatever kind was stored
        // before.
        entity.Kind = MethodKind.METHODKIND_METHOD;
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            entity.SetPosition(entity.Parent.OwnedElements.Count - 1);
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this NamespaceTreeWalker walker, SourceFile entity, TreeWalkerReverseContext context)
    {
        // Namespace-level usings are added to the context without duplicates. The compilation unit
        // reads them afterwards in ReverseUsings.
        foreach (string @using in walker.Usings)
        {
            if (!context.NamespaceUsings.Contains(@using))
            {
                context.NamespaceUsings.Add(@using);
            }
        }

        // Push found IDs
        context.PushFoundIds();

        // Only classes, delegates, enumerations, interfaces and structs are handled in this loop;
        // other member walker kinds are passed over without any action.
        for (int i = 0; i < walker.NamespaceMembers.Count; i++)
        {
            context.ChildPosition = i;
            MemberTreeWalker memberTreeWalker = walker.NamespaceMembers[i];
            // newPersistentObject marks the members that need a new FileItem linking them to this
            // source file. These are members found only in the enclosing package and members
            // created here. Members already found under the source file get no new FileItem.
            IElement newPersistentObject = null;

            if (memberTreeWalker is ClassTreeWalker)
            {
                ClassTreeWalker classTreeWalker = (ClassTreeWalker)memberTreeWalker;
                IClass persistentObject = classTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject == null)
                {
                    // Falls back to the package that owns the source file. A type that is already
                    // modelled there but not yet linked to this file is reused, not created a
                    // second time.
                    persistentObject = classTreeWalker.Find(entity.ParentAsPackage, context.SyntaxTreeToDatabaseObject);
                    newPersistentObject = persistentObject;
                }
                if (persistentObject != null)
                {
                    classTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    // A new top-level type is parented to the package, not to the source file; the
                    // file refers to it only through the FileItem saved below. No provisional
                    // position is set here because ChildPosition already holds the index for
                    // SetChildPosition.
                    IClass childPersistentObject = new IClass();
                    childPersistentObject.StereoType = GetGlobalStereoType<IClass>(context);
                    childPersistentObject.ParentAsPackage = entity.ParentAsPackage;
                    childPersistentObject.ClassKey = "class";
                    childPersistentObject.Code = new ICode();
                    classTreeWalker.Reverse(childPersistentObject, context);
                    context.AddFoundId(childPersistentObject.Id);
                    newPersistentObject = childPersistentObject;
                }
            }
            else if (memberTreeWalker is DelegateTreeWalker)
            {
                DelegateTreeWalker delegateTreeWalker = (DelegateTreeWalker)memberTreeWalker;
                IDelegate persistentObject = delegateTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject == null)
                {
                    persistentObject = delegateTreeWalker.Find(entity.ParentAsPackage, context.SyntaxTreeToDatabaseObject);
                    newPersistentObject = persistentObject;
                }
                if (persistentObject != null)
                {
                    delegateTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IDelegate childPersistentObject = new IDelegate();
                    childPersistentObject.StereoType = GetGlobalStereoType<IDelegate>(context);
                    childPersistentObject.ParentAsPackage = entity.ParentAsPackage;
                    childPersistentObject.MddId = Guid.NewGuid();
                    childPersistentObject.Code = new ICode();
                    delegateTreeWalker.Reverse(childPersistentObject, context);
                    context.AddFoundId(childPersistentObject.Id);
                    newPersistentObject = childPersistentObject;
                }
            }
            else if (memberTreeWalker is EnumerationTreeWalker)
            {
                EnumerationTreeWalker enumerationTreeWalker = (EnumerationTreeWalker)memberTreeWalker;
                IEnumeration persistentObject = enumerationTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject == null)
                {
                    persistentObject = enumerationTreeWalker.Find(entity.ParentAsPackage, context.SyntaxTreeToDatabaseObject);
                    newPersistentObject = persistentObject;
                }
                if (persistentObject != null)
                {
                    enumerationTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IEnumeration childPersistentObject = new IEnumeration();
                    childPersistentObject.StereoType = GetGlobalStereoType<IEnumeration>(context);
                    childPersistentObject.ParentAsPackage = entity.ParentAsPackage;
                    childPersistentObject.MddId = Guid.NewGuid();
                    childPersistentObject.Code = new ICode();
                    enumerationTreeWalker.Reverse(childPersistentObject, context);
                    context.AddFoundId(childPersistentObject.Id);
                    newPersistentObject = childPersistentObject;
                }
            }
            else if (memberTreeWalker is InterfaceTreeWalker)
            {
                InterfaceTreeWalker interfaceTreeWalker = (InterfaceTreeWalker)memberTreeWalker;
                IClass persistentObject = interfaceTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject == null)
                {
                    persistentObject = interfaceTreeWalker.Find(entity.ParentAsPackage, context.SyntaxTreeToDatabaseObject);
                    newPersistentObject = persistentObject;
                }
                if (persistentObject != null)
                {
                    interfaceTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IClass childPersistentObject = new IClass();
                    childPersistentObject.StereoType = GetInterfaceStereoType(entity, context);
                    childPersistentObject.ParentAsPackage = entity.ParentAsPackage;
                    childPersistentObject.ClassKey = "class";
                    childPersistentObject.Code = new ICode();
                    interfaceTreeWalker.Reverse(childPersistentObject, context);
                    context.AddFoundId(childPersistentObject.Id);
                    newPersistentObject = childPersistentObject;
                }
            }
            else if (memberTreeWalker is StructTreeWalker)
            {
                StructTreeWalker structTreeWalker = (StructTreeWalker)memberTreeWalker;
                IClass persistentObject = structTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject == null)
                {
                    persistentObject = structTreeWalker.Find(entity.ParentAsPackage, context.SyntaxTreeToDatabaseObject);
                    newPersistentObject = persistentObject;
                }
                if (persistentObject != null)
                {
                    structTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IClass childPersistentObject = new IClass();
                    childPersistentObject.StereoType = GetGlobalStereoType<IClass>(context);
                    childPersistentObject.ParentAsPackage = entity.ParentAsPackage;
                    childPersistentObject.ClassKey = "struct";
                    childPersistentObject.Code = new ICode();
                    structTreeWalker.Reverse(childPersistentObject, context);
                    context.AddFoundId(childPersistentObject.Id);
                    newPersistentObject = childPersistentObject;
                }
            }

            // The FileItem is appended at the current end of the file's item list. Example: with 2
            // items already listed, the next linked type gets Position 2.
            if (newPersistentObject != null)
            {
                int sourceFileItemPosition = entity.SourceFileItems.Count;
                SaveOrUpdateEntity(new FileItem() { Element = newPersistentObject, Position = sourceFileItemPosition, SourceFile = entity }, context);
            }
        }

        // Pop found IDs
        context.PopFoundIds();
    }

    public static void Reverse(this OperatorTreeWalker walker, IMethod entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.OperatorDecl, entity, context);
        ReverseStandardProperties(walker, entity, context);
        // Operator bodies are stored with an empty prefix, as constructor bodies are.
        walker.Codeblocks.Reverse(entity, string.Empty, context);
    }

    public static void Reverse(this OperatorDeclTreeWalker walker, IMethod entity, TreeWalkerReverseContext context)
    {
        // Besides setting the operator kind, this walker has its Type stored under "ReturnType",
        // because ReverseStandardProperties handles OperatorDeclTreeWalker separately.
        entity.Kind = MethodKind.METHODKIND_OPERATOR;
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            entity.SetPosition(entity.Parent.OwnedElements.Count - 1);
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this PropertyTreeWalker walker, IClassProperty entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.PropertyDecl, entity, context);

        // Special case: abstract properties can also be auto implemented.
        // At this point we don't know yet whether property auto implemented or not. It should
        // only be set when property is declared abstract. If not, it MUST be determined on
        // whether property has a setter or a getter.
#pragma warning disable CS0612
        if (entity.GetLanguageProperty("abstract"))
#pragma warning restore CS0612
        {
            entity.IsAutoImplemented = false;
        }
        else
        {
            entity.IsAutoImplemented = walker.IsAutoImplemented;
        }
        // IsAutoImplemented must be decided before the accessors run, because PropertyGet and
        // PropertySet skip their code blocks for auto-implemented properties. Example: a
        // non-abstract { get; set; } property that the walker reports as auto-implemented reverses
        // no Getter or Setter blocks.
        if (walker.HasGetter)
        {
            entity.HasGetterCode = TreeWalker.GetSubTree(walker.PropertyGet.Tree, walker.Language, "TN_CODEBLOCKS") != null;
            walker.PropertyGet.Reverse(entity, context);
        }
        else
        {
            entity.HasGetterCode = false;
        }

        if (walker.HasSetter)
        {
            entity.HasSetterCode = TreeWalker.GetSubTree(walker.PropertySet.Tree, walker.Language, "TN_CODEBLOCKS") != null;
            walker.PropertySet.Reverse(entity, context);
        }
        else
        {
            entity.HasSetterCode = false;
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this PropertyDeclTreeWalker walker, IClassProperty entity, TreeWalkerReverseContext context)
    {
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            entity.SetPosition(entity.Parent.OwnedElements.Count - 1);
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this PropertyGetTreeWalker walker, IClassProperty entity, TreeWalkerReverseContext context)
    {
        entity.HasGetterCode = true;
        // For an auto-implemented property the accessor has no body to store, so only the flag,
        // the save and the standard properties are applied.
        if (!entity.IsAutoImplemented)
        {
            walker.Codeblocks.Reverse(entity, "Getter", context);
        }
        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    public static void Reverse(this PropertySetTreeWalker walker, IClassProperty entity, TreeWalkerReverseContext context)
    {
        entity.HasSetterCode = true;
        if (!entity.IsAutoImplemented)
        {
            walker.Codeblocks.Reverse(entity, "Setter", context);
        }
        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    /// <summary>
    /// Reverses a struct with the same member cycle as classes. The branches handle classes,
    /// interfaces, structs, delegates, enumerations, events, constants, fields, indexers,
    /// properties, constructors, methods and operators; any other walker kind throws an exception
    /// that names the struct.
    /// </summary>
    public static void Reverse(this StructTreeWalker walker, IClass entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);
        ReverseMddId(walker, entity);
        Reverse(walker.StructDecl, entity, context);
        ReverseStandardProperties(walker, entity, context);

        // Push found IDs
        context.PushFoundIds();

        for (int i = 0; i < walker.StructMembers.Count; i++)
        {
            context.ChildPosition = i;
            MemberTreeWalker memberTreeWalker = walker.StructMembers[i];

            if (memberTreeWalker is ClassTreeWalker)
            {
                ClassTreeWalker classTreeWalker = (ClassTreeWalker)memberTreeWalker;
                IClass persistentObject = classTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject != null)
                {
                    classTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IClass newPersistentObject = new IClass();
                    newPersistentObject.StereoType = GetGlobalStereoType<IClass>(context);
                    newPersistentObject.ParentAsClass = entity;
                    newPersistentObject.ClassKey = "class";
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    classTreeWalker.Reverse(newPersistentObject, context);
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is InterfaceTreeWalker)
            {
                InterfaceTreeWalker interfaceTreeWalker = (InterfaceTreeWalker)memberTreeWalker;
                IClass persistentObject = interfaceTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject != null)
                {
                    interfaceTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IClass newPersistentObject = new IClass();
                    newPersistentObject.StereoType = GetInterfaceStereoType(entity, context);
                    newPersistentObject.ParentAsClass = entity;
                    newPersistentObject.ClassKey = "class";
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    interfaceTreeWalker.Reverse(newPersistentObject, context);
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is StructTreeWalker)
            {
                StructTreeWalker structTreeWalker = (StructTreeWalker)memberTreeWalker;
                IClass persistentObject = structTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject != null)
                {
                    structTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IClass newPersistentObject = new IClass();
                    newPersistentObject.StereoType = GetGlobalStereoType<IClass>(context);
                    newPersistentObject.ParentAsClass = entity;
                    newPersistentObject.ClassKey = "struct";
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    structTreeWalker.Reverse(newPersistentObject, context);
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is DelegateTreeWalker)
            {
                DelegateTreeWalker delegateTreeWalker = (DelegateTreeWalker)memberTreeWalker;
                IDelegate persistentObject = delegateTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject != null)
                {
                    delegateTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IDelegate newPersistentObject = new IDelegate();
                    newPersistentObject.StereoType = GetGlobalStereoType<IDelegate>(context);
                    newPersistentObject.ParentAsClass = entity;
                    newPersistentObject.MddId = Guid.NewGuid();
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    delegateTreeWalker.Reverse(newPersistentObject, context);
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is EnumerationTreeWalker)
            {
                EnumerationTreeWalker enumerationTreeWalker = (EnumerationTreeWalker)memberTreeWalker;
                IEnumeration persistentObject = enumerationTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject != null)
                {
                    enumerationTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IEnumeration newPersistentObject = new IEnumeration();
                    newPersistentObject.StereoType = GetGlobalStereoType<IEnumeration>(context);
                    newPersistentObject.ParentAsClass = entity;
                    newPersistentObject.MddId = Guid.NewGuid();
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    enumerationTreeWalker.Reverse(newPersistentObject, context);
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is EventTreeWalker)
            {
                EventTreeWalker eventTreeWalker = (EventTreeWalker)memberTreeWalker;
                IClassEvent persistentObject = eventTreeWalker.Find(entity, context.SyntaxTreeToDatabaseObject);
                if (persistentObject != null)
                {
                    eventTreeWalker.Reverse(persistentObject, context);
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IClassEvent newPersistentObject = new IClassEvent();
                    newPersistentObject.StereoType = GetEventStereoType(entity, context);
                    newPersistentObject.Parent = entity;
                    newPersistentObject.MddId = Guid.NewGuid();
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    eventTreeWalker.Reverse(newPersistentObject, context);
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is ConstantTreeWalker || memberTreeWalker is FieldTreeWalker)
            {
                IAttribute persistentObject = (IAttribute)LCServer.InvokeExtensionMethod("Find", memberTreeWalker.GetType(), new object[] { memberTreeWalker, entity, context.SyntaxTreeToDatabaseObject });
                if (persistentObject != null)
                {
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, persistentObject, context });
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IAttribute newPersistentObject = new IAttribute();
                    newPersistentObject.StereoType = GetGlobalStereoType<IAttribute>(context);
                    newPersistentObject.Parent = entity;
                    newPersistentObject.MddId = Guid.NewGuid();
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, newPersistentObject, context });
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is IndexerTreeWalker || memberTreeWalker is PropertyTreeWalker)
            {
                IClassProperty persistentObject = (IClassProperty)LCServer.InvokeExtensionMethod("Find", memberTreeWalker.GetType(), new object[] { memberTreeWalker, entity, context.SyntaxTreeToDatabaseObject });
                if (persistentObject != null)
                {
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, persistentObject, context });
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IClassProperty newPersistentObject = new IClassProperty();
                    newPersistentObject.StereoType = GetClassPropertyStereoType(entity, context);
                    newPersistentObject.Parent = entity;
                    newPersistentObject.MddId = Guid.NewGuid();
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, newPersistentObject, context });
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else if (memberTreeWalker is ConstructorTreeWalker || memberTreeWalker is MethodTreeWalker || memberTreeWalker is OperatorTreeWalker)
            {
                IMethod persistentObject =
                    (IMethod)LCServer.InvokeExtensionMethod("Find", memberTreeWalker.GetType(), new object[] { memberTreeWalker, entity, context.SyntaxTreeToDatabaseObject });
                if (persistentObject != null)
                {
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, persistentObject, context });
                    context.AddFoundId(persistentObject.Id);
                }
                else
                {
                    IMethod newPersistentObject = new IMethod();
                    newPersistentObject.StereoType = GetGlobalStereoType<IMethod>(context);
                    newPersistentObject.Parent = entity;
                    newPersistentObject.MddId = Guid.NewGuid();
                    newPersistentObject.SetPosition(entity.OwnedElements.Count - 1);
                    newPersistentObject.Code = new ICode();
                    LCServer.InvokeExtensionMethod("Reverse", memberTreeWalker.GetType(), new object[] { memberTreeWalker, newPersistentObject, context });
                    context.AddFoundId(newPersistentObject.Id);
                }
            }
            else
            {
                throw new Exception("Struct: Unknown member tree walker type.");
            }
        }

        // Removes persisted children of the struct that were not matched during the loop,
        // collection by collection.
        DeleteEntities(entity.EmbeddedClasses, context);
        DeleteEntities(entity.Delegates, context);
        DeleteEntities(entity.EmbeddedEnumerations, context);
        DeleteEntities(entity.ClassEvents, context);
        DeleteEntities(entity.Attributes, context);
        DeleteEntities(entity.ClassProperties, context);
        DeleteEntities(entity.Methods, context);

        // Pop found IDs
        context.PopFoundIds();
    }

    public static void Reverse(this StructDeclTreeWalker walker, IClass entity, TreeWalkerReverseContext context)
    {
        if (context.Options.Includes(TreeWalkerReverseOptions.SetSemanticName))
        {
            entity.Name = walker.Name;
        }
        entity.TechnicalName = walker.Name;
        if (entity.ElementPosition == null)
        {
            if (entity.ParentAsClass != null)
            {
                entity.SetPosition(entity.ParentAsClass.OwnedElements.Count - 1);
            }
            else
            {
                entity.SetPosition((entity.ParentAsPackage.Classes.Count + entity.ParentAsPackage.Enumerations.Count + entity.ParentAsPackage.Delegates.Count) - 1);
            }
        }

        SaveOrUpdateEntity(entity, context);
        ReverseStandardProperties(walker, entity, context);
    }

    /// <summary>
    /// Copies the text field's name and trimmed text. A fallback position is set only when the
    /// field has no position yet and has an owner; a field without an owner stays unpositioned.
    /// </summary>
    public static void Reverse(this UtfTreeWalker walker, IUninterpretedTextField entity, TreeWalkerReverseContext context)
    {
        // Set child position
        SetChildPosition(entity, context);

        entity.Name = walker.Name;
        entity.SetText(walker.Code.Trim());
        if (entity.ElementPosition == null && entity.Owner != null)
        {
            entity.SetPosition(entity.Owner.OwnedElements.Count - 1);
        }

        SaveOrUpdateEntity(entity, context);
    }

    /// <summary>
    /// Applies every optional capability that the walker implements, each checked independently in
    /// this fixed order. The same entity can pass through here several times, once for each walker
    /// that touches it, for example once for the member walker and once for its declaration walker.
    /// </summary>
    private static void ReverseStandardProperties(TreeWalker walker, IElement entity, TreeWalkerReverseContext context)
    {
        if (walker is ITreeWalkerAttributesProperty)
        {
            ReverseAttributes(entity, ((ITreeWalkerAttributesProperty)walker).Attributes, ((ITreeWalkerAttributesProperty)walker).AttributesPrefix, context);
        }
        if (walker is ITreeWalkerCommentsProperty)
        {
            ReverseComments(entity, ((ITreeWalkerCommentsProperty)walker).Comments, ((ITreeWalkerCommentsProperty)walker).CommentsPrefix, context);
        }
        if (walker is ITreeWalkerConstraintsProperty)
        {
            ReverseConstraints(entity, ((ITreeWalkerConstraintsProperty)walker).Constraints, context);
        }
        if (walker is ITreeWalkerDocCommentsProperty)
        {
            ReverseDocComments(entity, walker as ITreeWalkerDocCommentsProperty, context);
        }
        if (walker is ITreeWalkerInitProperty)
        {
            ReverseInit(entity, (ITreeWalkerInitProperty)walker, context);
        }
        if (walker is ITreeWalkerIsPartialProperty)
        {
            ReverseIsPartial(entity, ((ITreeWalkerIsPartialProperty)walker).IsPartial);
        }
        if (walker is ITreeWalkerModifiersProperty)
        {
            ITreeWalkerModifiersProperty modifierProperty = (ITreeWalkerModifiersProperty)walker;
            ReverseModifiers(walker, entity, modifierProperty.Modifiers, modifierProperty.HasVisibilities, modifierProperty.HasSpecifiers, modifierProperty.ModifiersPrefix);
        }
        if (walker is ITreeWalkerParametersProperty)
        {
            ReverseParameters(entity, ((ITreeWalkerParametersProperty)walker).Parameters, walker.Language, context);
        }
        if (walker is ITreeWalkerReturnTypeProperty)
        {
            // The return-type walker's inner Type walker is what gets resolved and stored under
            // "ReturnType".
            ReverseType(entity, "ReturnType", ((ITreeWalkerReturnTypeProperty)walker).ReturnType.Type, context);
        }
        if (walker is ITreeWalkerSupertypesProperty)
        {
            ReverseSupertypes(entity, (ITreeWalkerSupertypesProperty)walker, walker.Language, context);
        }
        if (walker is ITreeWalkerTypeProperty)
        {
            // Operator declarations expose a plain Type, but an operator stores it as its return
            // type.
            if (walker is OperatorDeclTreeWalker)
            {
                ReverseType(entity, "ReturnType", ((ITreeWalkerTypeProperty)walker).Type, context);
            }
            else
            {
                ReverseType(entity, "Type", ((ITreeWalkerTypeProperty)walker).Type, context);
            }
        }
        if (walker is ITreeWalkerTypeParametersProperty)
        {
            ReverseTypeParameters(entity, ((ITreeWalkerTypeParametersProperty)walker).TypeParameters, context);
        }
        // Code references are refreshed only after the type named codes above have been written,
        // and only for walkers that carry a type or a return type.
        if (walker is ITreeWalkerTypeProperty || (walker is ITreeWalkerReturnTypeProperty))
        {
            LCServer.UpdateFromCodeReferences(entity.Code, walker.Language);
        }
    }

    /// <summary>
    /// Stores the attribute text under prefix + "CustomAttributes"; for example, the prefix
    /// "Getter" gives "GetterCustomAttributes". Empty or null text removes an existing item and
    /// returns. Otherwise the item is created if missing and filled with the trimmed text.
    /// </summary>
    private static void ReverseAttributes(IElement entity, string walkerAttributes, string prefix, TreeWalkerReverseContext context)
    {
        INamedCode attributesCodeItem = entity.GetNamedCode(prefix + "CustomAttributes");
        if (string.IsNullOrEmpty(walkerAttributes))
        {
            if (attributesCodeItem != null)
            {
                attributesCodeItem.Remove();
            }
            return;
        }
        else if (attributesCodeItem == null)
        {
            attributesCodeItem = entity.CreateNamedCode(prefix + "CustomAttributes");
        }
        attributesCodeItem.String = walkerAttributes.Trim();
        SaveOrUpdateEntity(attributesCodeItem, context);
    }

    /// <summary>
    /// Stores the comment text under prefix + "Comments" with the same rule: empty text removes the
    /// item, any other text creates or updates it with the trimmed value.
    /// </summary>
    private static void ReverseComments(IElement entity, string walkerComments, string prefix, TreeWalkerReverseContext context)
    {
        INamedCode commentsCodeItem = entity.GetNamedCode(prefix + "Comments");
        if (string.IsNullOrEmpty(walkerComments))
        {
            if (commentsCodeItem != null)
            {
                commentsCodeItem.Remove();
            }
            return;
        }
        else if (commentsCodeItem == null)
        {
            commentsCodeItem = entity.CreateNamedCode(prefix + "Comments");
        }
        commentsCodeItem.String = walkerComments.Trim();
        SaveOrUpdateEntity(commentsCodeItem, context);
    }

    /// <summary>
    /// Stores constraint text under the fixed name "Constraints"; empty text removes the item, and
    /// any other text is stored trimmed.
    /// </summary>
    private static void ReverseConstraints(IElement entity, string walkerConstraints, TreeWalkerReverseContext context)
    {
        INamedCode constraintsCodeItem = entity.GetNamedCode("Constraints");
        if (string.IsNullOrEmpty(walkerConstraints))
        {
            if (constraintsCodeItem != null)
            {
                constraintsCodeItem.Remove();
            }
            return;
        }
        else if (constraintsCodeItem == null)
        {
            constraintsCodeItem = entity.CreateNamedCode("Constraints");
        }
        constraintsCodeItem.String = walkerConstraints.Trim();
        SaveOrUpdateEntity(constraintsCodeItem, context);
    }

    private static void ReverseDocComments(IElement entity, ITreeWalkerDocCommentsProperty walker, TreeWalkerReverseContext context)
    {
        IElement enclosingElement = entity;
        // Documentation comments of a source file are stored on its enclosing package instead of
        // on the file entity.
        if (entity is SourceFile)
        {
            enclosingElement = entity.GetEnclosingPackage();
        }
        string docComments = walker.DocComments;
        string docCommentsPrefix = walker.DocCommentsPrefix;

        // The item name is the walker's prefix plus "DocComments". Empty text removes the item,
        // and any other text is stored trimmed.
        INamedCode docCommentsCodeItem = enclosingElement.GetNamedCode(docCommentsPrefix + "DocComments");
        if (string.IsNullOrEmpty(docComments))
        {
            if (docCommentsCodeItem != null)
            {
                docCommentsCodeItem.Remove();
            }
            return;
        }
        else if (docCommentsCodeItem == null)
        {
            docCommentsCodeItem = enclosingElement.CreateNamedCode(docCommentsPrefix + "DocComments");
        }
        docCommentsCodeItem.String = docComments.Trim();
        SaveOrUpdateEntity(docCommentsCodeItem, context);
    }

    private static void ReverseMddId(TreeWalker walker, IElement entity)
    {
        // Walkers that carry no id leave the entity's MddId as it is.
        if (!(walker is ITreeWalkerIdProperty))
        {
            return;
        }

        string mddId = ((walker as ITreeWalkerIdProperty).Id);
        // The source id is applied only to a transient entity and only when it is non-empty, so an
        // entity that is already persisted keeps its stored id. new Guid(string) throws
        // FormatException for text that is not in a GUID format, and the exception ends the
        // reverse.
        if (entity.IsEntityTransient && !string.IsNullOrEmpty(mddId))
        {
            ReverseMddIdSetMddId(entity, new Guid(mddId));
        }
    }

    private static void ReverseMddIdSetMddId(IElement entity, Guid mddId)
    {
        // MddId is looked up by name at run time on the entity's concrete type, and the method
        // throws when that type has no such property.
        PropertyInfo propertyInfo = entity.GetType().GetProperty("MddId");
        if (propertyInfo == null)
        {
            throw new Exception("Cannot find property 'MddId'.");
        }
        propertyInfo.SetValue(entity, mddId, null);
    }

    private static void ReverseInit(IElement entity, ITreeWalkerInitProperty walker, TreeWalkerReverseContext context)
    {
        // Stores the initializer under "Init", following the empty-removes,
        // otherwise-create-or-update rule. Unlike the other named codes here, the text is stored
        // without trimming.
        INamedCode initCodeItem = entity.GetNamedCode("Init");
        if (string.IsNullOrEmpty(walker.Init))
        {
            if (initCodeItem != null)
            {
                initCodeItem.Remove();
            }
            return;
        }
        else if (initCodeItem == null)
        {
            initCodeItem = entity.CreateNamedCode("Init");
        }
        initCodeItem.String = walker.Init;
        SaveOrUpdateEntity(initCodeItem, context);
    }

    private static void ReverseIsPartial(IElement entity, bool isPartial)
    {
        // Only classes and methods accept the partial flag; any other entity type throws.
        if (entity is IClass)
        {
            ((IClass)entity).IsPartial = isPartial;
        }
        else if (entity is IMethod)
        {
            ((IMethod)entity).IsPartial = isPartial;
        }
        else
        {
            throw new Exception("Invalid entity.");
        }
    }

    /// <summary>
    /// Turns the modifier words into an access right and a specifier bitmask, using the modifier
    /// combinations that the language defines for this element type. Each part is written only when
    /// its flag asks for it, and the prefix selects which AccessType or Specifiers property
    /// receives the value.
    /// </summary>
    private static void ReverseModifiers(TreeWalker walker, IElement entity, IList<string> modifiers, bool reverseVisibilities, bool reverseSpecifiers, string prefix)
    {
        // The adapters are created only for their callbacks: each wraps one modifier combination
        // and receives a lambda, and these lambdas are the only code that changes tempAccessType
        // and tempSpecifiers. The defaults are ACCESS_PUBLIC and 0.
        AccessRight tempAccessType = AccessRight.ACCESS_PUBLIC;
        ModifierCombination visibilities = walker.Language.GetVisibilities(walker.LanguageElementType);
        new ModifierToPersistenceAdapterForBitmask(visibilities, (long)tempAccessType, bitmask =>
        {
            tempAccessType = (AccessRight)bitmask;
        });

        long tempSpecifiers = 0;
        ModifierCombination specifiers = walker.Language.GetSpecifiers(walker.LanguageElementType);
        new ModifierToPersistenceAdapterForBitmask(specifiers, tempSpecifiers, bitmask =>
        {
            tempSpecifiers = bitmask;
        });

        if (reverseVisibilities)
        {
            // Sums the bits of the modifiers that the visibility combination contains, and ignores
            // other words. Example: if "protected" mapped to 4 and "internal" to 8, the modifiers
            // {"protected", "internal", "static"} would give 12, with "static" left out.
            long bitmask = 0;
            foreach (string modifier in modifiers)
            {
                if (visibilities.ContainsModifier(modifier))
                {
                    bitmask += visibilities.BitmaskOfModifier(modifier);
                }
            }
            // The access right written next is whatever tempAccessType holds after this
            // assignment. If the adapter's callback has not changed it, the default ACCESS_PUBLIC
            // is written.
            visibilities.SelectedBitmask = bitmask;
            ReverseModifiersSetAccessRight(entity, tempAccessType, prefix);
        }

        if (reverseSpecifiers)
        {
            long bitmask = 0;
            foreach (string modifier in modifiers)
            {
                if (specifiers.ContainsModifier(modifier))
                {
                    bitmask += specifiers.BitmaskOfModifier(modifier);
                }
            }
            // As with visibilities, the specifiers written next are whatever tempSpecifiers holds
            // after this assignment, or 0 if the callback has not changed it.
            specifiers.SelectedBitmask = bitmask;
            ReverseModifiersSetSpecifiers(entity, tempSpecifiers, prefix);
        }
    }

    private static void ReverseModifiersSetAccessRight(IElement entity, AccessRight accessRight, string prefix)
    {
        // With an empty prefix this targets the property AccessType. The name is resolved on the
        // concrete entity type, and the method throws when the property does not exist.
        PropertyInfo propertyInfo = entity.GetType().GetProperty(prefix + "AccessType");
        if (propertyInfo == null)
        {
            throw new Exception(String.Format("Cannot find property '{0}'.", prefix + "AccessType"));
        }
        propertyInfo.SetValue(entity, accessRight, null);
    }

    private static void ReverseModifiersSetSpecifiers(IElement entity, long specifiers, string prefix)
    {
        // With an empty prefix this targets the property Specifiers, resolved by name on the
        // concrete entity type; a missing property throws.
        PropertyInfo propertyInfo = entity.GetType().GetProperty(prefix + "Specifiers");
        if (propertyInfo == null)
        {
            throw new Exception(String.Format("Cannot find property '{0}'.", prefix + "Specifiers"));
        }
        propertyInfo.SetValue(entity, specifiers, null);
    }

    /// <summary>
    /// Brings the parameters of a property, method or delegate in line with the source. Each
    /// parameter walker is matched or created, then renamed, repositioned, given modifiers, an
    /// initializer, a type and attributes, and saved. Any other entity type throws.
    /// </summary>
    private static void ReverseParameters(IElement entity, IList<ParameterTreeWalker> parameters, ILanguage language, TreeWalkerReverseContext context)
    {
        // Get existing parameters
        ReadOnlyCollection<IParameter> persistentObjects = null;
        if (entity is IClassProperty)
        {
            persistentObjects = ((IClassProperty)entity).Parameters;
        }
        else if (entity is IMethod)
        {
            persistentObjects = ((IMethod)entity).Parameters;
        }
        else if (entity is IDelegate)
        {
            persistentObjects = ((IDelegate)entity).Parameters;
        }
        else
        {
            throw new Exception("Element of type other than 'IClassProperty', 'IDelegate' or 'IMethod' is not allowed here.");
        }

        // Reverse parameters
        IStereoType stereoType = GetGlobalStereoType<IParameter>(context);
        List<IParameter> foundPersistentObjects = new List<IParameter>();
        for (int i = 0; i < parameters.Count; i++)
        {
            IParameter persistentObject;
            if (entity is IClassProperty)
            {
                // The Find overload is chosen by the owner's type, so each lookup searches the
                // matching parameter collection.
                persistentObject = parameters[i].Find((IClassProperty)entity, context.SyntaxTreeToDatabaseObject);
            }
            else if (entity is IDelegate)
            {
                persistentObject = parameters[i].Find((IDelegate)entity, context.SyntaxTreeToDatabaseObject);
            }
            else
            {
                persistentObject = parameters[i].Find((IMethod)entity, context.SyntaxTreeToDatabaseObject);
            }

            if (persistentObject == null)
            {
                persistentObject = new IParameter();
                persistentObject.StereoType = stereoType;
                // A new parameter gets the global IParameter stereotype and is added to the
                // owner's owned elements; it is not added to the found list.
                entity.AddItemToOwnedElements(persistentObject);
            }
            else
            {
                foundPersistentObjects.Add(persistentObject);
            }

            persistentObject.Name = parameters[i].Name.Trim();
            persistentObject.TechnicalName = parameters[i].Name.Trim();
            // The position is rewritten from source order on every run. For example, the second
            // parameter always lands at 1.
            persistentObject.SetPosition(i);
            ReverseModifiers(parameters[i], persistentObject, parameters[i].Modifiers, parameters[i].HasVisibilities, parameters[i].HasSpecifiers, parameters[i].ModifiersPrefix);
            // The parameter is saved before its initializer, type and attribute named codes are
            // written; those calls then store their items on the saved parameter.
            SaveOrUpdateEntity(persistentObject, context);
            ReverseInit(persistentObject, parameters[i], context);
            ReverseType(persistentObject, "Type", parameters[i].Type, context);
            ReverseAttributes(persistentObject, parameters[i].Attributes, parameters[i].AttributesPrefix, context);
            LCServer.UpdateFromCodeReferences(persistentObject.Code, parameters[i].Language);
        }

        // Remove obsolete parameters
        foreach (IParameter persistentObject in persistentObjects)
        {
            // Every entry of persistentObjects that no walker parameter matched is removed.
            if (!foundPersistentObjects.Contains(persistentObject))
            {
                persistentObject.Remove();
            }
        }
    }

    private static void ReverseSupertypes(IElement entity, ITreeWalkerSupertypesProperty walker, ILanguage language, TreeWalkerReverseContext context)
    {
        // For enumerations only the first supertype is used, as the underlying type stored in
        // "Base". If its type string cannot be generated, an exception is thrown. When there is no
        // supertype, an existing "Base" item is removed.
        if (entity is IEnumeration)
        {
            string base_type = null;
            if (walker.Supertypes.Count > 0 && !((ILanguageInternal)language).GenerateType(walker.Supertypes[0].Tree, out base_type))
            {
                throw new Exception("Cannot generate type string.");
            }
            // Get existing code items
            INamedCode baseCodeItem = entity.GetNamedCode("Base");
            // Remove existing code items if type name is empty
            if ((baseCodeItem != null) && (String.IsNullOrEmpty(base_type)))
            {
                baseCodeItem.Remove();
                return;
            }
            // If type name is not empty create/update named code
            else if (!String.IsNullOrEmpty(base_type))
            {
                if (baseCodeItem == null)
                {
                    baseCodeItem = entity.CreateNamedCode("Base");
                }
                baseCodeItem.String = base_type;
                SaveOrUpdateEntity(baseCodeItem, context);
            }
            return;
        }
        else if (!(entity is IClass))
        {
            // Any entity other than a class or an enumeration is rejected.
            throw new ArgumentException(String.Format("Parameter 'entity' must be of type '{0}' or '{1}'.", typeof(IClass).Name, typeof(IEnumeration).Name), "entity");
        }

        // Cast entity to IClass
        IClass persistentObject = (IClass)entity;

        // Initialize true supertypes
        List<string> trueSupertypes = new List<string>();
        // Initialize supertypes
        IList<TypeTreeWalker> components = walker.Supertypes;

        // Initialize supertype names
        List<string> supertypeNames = new List<string>();
        // Fill names
        foreach (TypeTreeWalker supertypeTreeWalker in components)
        {
            // The supertype names gathered here are not read by the rest of this method.
            supertypeNames.Add(supertypeTreeWalker.Name);
        }

        // Initialize persistent supertypes
        List<IGeneralisation> persistentSupertypes = new List<IGeneralisation>();
        // Iterate all supertypes
        for (int i = 0; i < components.Count; i++)
        {
            TypeTreeWalker supertypeTreeWalker = components[i];

            // Generate string that represents the fully namespace name of the supertype (if possible)
            string supertypeAsString = supertypeTreeWalker.AsStringWithoutTypeArguments;

            // Find supertype as IType within session
            IClass supertypeAsClass = (IClass)persistentObject.FindTypeByName(supertypeTreeWalker.Name);

            // Find the persistent supertype by its name or/and type
            IGeneralisation persistentSupertype = persistentObject.SuperTypes.FirstOrDefault(st => st.SuperClass == supertypeAsClass);
            if (persistentSupertype == null)
            {
                // If there is no persistent supertype by its type, try to find by its name or fully namespace name
                persistentSupertype = persistentObject.SuperTypes.FirstOrDefault(st =>
                {
                    // Example: a stored "Lib.Core.Node" matches the source name "Core.Node",
                    // because the remaining "Lib." ends with "." (a "::" ending counts too). A
                    // stored "Lib.XNode" does not match "Node", because the remaining "Lib.X" ends
                    // with neither separator.
                    string persistentSupertypeAsString = st.SuperClass.GetNamespaceName();
                    // Persistent supertype fully namespace name and supertype namespace name
                    if (persistentSupertypeAsString == supertypeAsString)
                    {
                        return true;
                    }
                    // Persistent supertype fully namespace name ends with supertype namespace name
                    else if (persistentSupertypeAsString.EndsWith(supertypeAsString) &&
                            ((persistentSupertypeAsString.Substring(0, persistentSupertypeAsString.Length - supertypeAsString.Length).EndsWith(".")) ||
                             (persistentSupertypeAsString.Substring(0, persistentSupertypeAsString.Length - supertypeAsString.Length).EndsWith("::"))))
                    {
                        return true;
                    }
                    return false;
                });
            }

            if (persistentSupertype != null)
            {
                // A generalisation that is still referenced in the source is repositioned to its
                // source index, its type arguments are refreshed, and it is kept.
                persistentSupertype.SetPosition(i);
                ReverseTypeArguments(supertypeTreeWalker.Language, persistentSupertype, supertypeTreeWalker.TypeArguments, context);
                persistentSupertypes.Add(persistentSupertype);
                continue;
            }
            else if (supertypeAsClass != null)
            {
                IStereoType stereoType = GetGlobalStereoType<IGeneralisation>(context);
                // A supertype that resolves to a model class but has no generalisation yet gets a
                // new one with an empty name, the global IGeneralisation stereotype and an empty
                // ICode. It is positioned, added to the owned elements and saved before its type
                // arguments are written.
                IGeneralisation persistentSupertypeX = new IGeneralisation
                {
                    Name = String.Empty,
                    SuperClass = supertypeAsClass,
                    SubClass = persistentObject,
                    StereoType = stereoType,
                    Code = new ICode()
                };
                persistentSupertypeX.SetPosition(i);
                entity.AddItemToOwnedElements(persistentSupertypeX);
                SaveOrUpdateEntity(persistentSupertypeX, context);
                ReverseTypeArguments(supertypeTreeWalker.Language, persistentSupertypeX, supertypeTreeWalker.TypeArguments, context);
                persistentSupertypes.Add(persistentSupertypeX);
                continue;
            }
            // If supertype of the persistent class is a true supertype, it needs to be collected in a list.
            else
            {
                // A supertype that matches nothing in the model is stored as generated type text,
                // each distinct text once, in the "Base" named code.
                string base_type = null;
                if (!((ILanguageInternal)language).GenerateType(supertypeTreeWalker.Tree, out base_type))
                {
                    throw new Exception("Cannot generate type string.");
                }
                if (!trueSupertypes.Contains(base_type))
                {
                    trueSupertypes.Add(base_type);
                }
            }
        }

        // Remove obsolete generalisations
        foreach (IGeneralisation persistentSupertype in persistentObject.SuperTypes)
        {
            // Generalisations that were not kept by the loop above are removed.
            if (!persistentSupertypes.Contains(persistentSupertype))
            {
                persistentSupertype.Remove();
            }
        }

        // Get existing code items
        INamedCode persistentCodeItem = entity.GetNamedCode("Base");
        // Remove existing code items if type name is empty
        if ((persistentCodeItem != null) && (trueSupertypes.Count == 0))
        {
            persistentCodeItem.Remove();
            return;
        }
        // If type name is not empty create/update named code
        else if (trueSupertypes.Count > 0)
        {
            if (persistentCodeItem == null)
            {
                persistentCodeItem = entity.CreateNamedCode("Base");
            }
            // The collected texts are joined with "|". For example, "IDisposable" and
            // "IComparable" become "IDisposable|IComparable".
            persistentCodeItem.String = trueSupertypes.Aggregate(String.Empty, (acc, st) => acc = acc == String.Empty ? acc = st : acc = acc + "|" + st);
            SaveOrUpdateEntity(persistentCodeItem, context);
        }
    }

    /// <summary>
    /// Stores a generalisation's type arguments in the "TypeArguments" named code as their
    /// generated type strings joined with "|". For example, two arguments that generate A and B
    /// give "A|B". With no arguments an existing item is removed, and if a string cannot be
    /// generated an exception is thrown.
    /// </summary>
    private static void ReverseTypeArguments(
        ILanguage language,
        IGeneralisation generalization,
        IList<TypeTreeWalker> typeArguments,
        TreeWalkerReverseContext context)
    {
        // Initialize type argument string
        string stringOfTypeArguments = String.Empty;

        // Iterate all type arguments
        foreach (TypeTreeWalker typeArgument in typeArguments)
        {
            string typeArgumentString = null;
            if (!((ILanguageInternal)language).GenerateType(typeArgument.Tree, out typeArgumentString))
            {
                throw new Exception("Cannot generate type string.");
            }
            stringOfTypeArguments += String.IsNullOrEmpty(stringOfTypeArguments) ? typeArgumentString : "|" + typeArgumentString;
        }

        // Find code item TypeArguments from generalization
        INamedCode typeArgumentsCodeItem = generalization.GetNamedCode("TypeArguments");

        // Remove named code if type arguments string is empty
        if ((typeArgumentsCodeItem != null) && (String.IsNullOrEmpty(stringOfTypeArguments)))
        {
            typeArgumentsCodeItem.Remove();
            return;
        }
        // Update/Create named code
        else if (!String.IsNullOrEmpty(stringOfTypeArguments))
        {
            if (typeArgumentsCodeItem == null)
            {
                typeArgumentsCodeItem = generalization.CreateNamedCode("TypeArguments");
            }
            // The string is assigned only when it differs from the stored one, although the item
            // is saved in both cases.
            if (typeArgumentsCodeItem.String != stringOfTypeArguments)
            {
                typeArgumentsCodeItem.String = stringOfTypeArguments;
            }
            SaveOrUpdateEntity(typeArgumentsCodeItem, context);
        }
    }

    /// <summary>
    /// Resolves the walker's type name starting from the innermost enclosing type, or from the
    /// enclosing package when there is no enclosing type. It writes the result into the entity
    /// property named namedCodeName and stores the generated type text in the named code of the
    /// same name, which is created if missing.
    /// </summary>
    private static void ReverseType(IElement entity, string namedCodeName, TreeWalker treeWalker, TreeWalkerReverseContext context)
    {
        IType enclosingType = entity.GetEnclosingType();
        IPackage enclosingPackage = entity.GetEnclosingPackage();
        IType type = null;
        if (enclosingType != null)
        {
            type = enclosingType.FindTypeByName(treeWalker.Name);
        }
        else
        {
            type = enclosingPackage.FindTypeByName(treeWalker.Name);
        }
        // In a package for which IsPimPackage is true, an unresolved type name throws, with three
        // exceptions: a method typed "nothing" or "object", and an attribute or parameter typed
        // "object". The message ends with the unresolved name as its last "|" segment.
        if (enclosingPackage.IsPimPackage() && type == null)
        {
            bool nothingOrObjectMethod = ((entity is IMethod) && ((treeWalker.Name == "nothing") || (treeWalker.Name == "object")));
            bool objectAttribute = ((entity is IAttribute) && (treeWalker.Name == "object"));
            bool objectParameter = ((entity is IParameter) && (treeWalker.Name == "object"));
            if (!nothingOrObjectMethod && !objectAttribute && !objectParameter)
            {
                throw new Exception(string.Format("_MESSAGE_|TreeWalkerReverseExtensions_Exception_TypeNotFound|{0}", treeWalker.Name));
            }
        }
        // The resolved type may be null here, for exempted names or outside such packages; it is
        // written by reflection in either case.
        ReverseTypeSetType(entity, namedCodeName, type);

        INamedCode namedCode = entity.GetNamedCode(namedCodeName);
        if (namedCode == null)
        {
            namedCode = entity.CreateNamedCode(namedCodeName);
        }

        ITree tree = null;
        // The tree to generate from is the walker's own tree for a type walker, or the inner
        // type's tree for a return-type walker. Any other walker type throws.
        if (treeWalker is TypeTreeWalker)
        {
            tree = treeWalker.Tree;
        }
        else if (treeWalker is ReturnTypeTreeWalker)
        {
            tree = ((ReturnTypeTreeWalker)treeWalker).Type.Tree;
        }
        else
        {
            throw new ArgumentException(String.Format("Invalid tree walker type '{0}'.", treeWalker.GetType().FullName));
        }
        string generateType = null;
        if (!((ILanguageInternal)treeWalker.Language).GenerateType(tree, out generateType))
        {
            throw new Exception(String.Format("{0} cannot be generated.", namedCodeName));
        }
        namedCode.String = generateType;
        SaveOrUpdateEntity(namedCode, context);
    }

    private static void ReverseTypeSetType(IElement entity, string typePropertyName, IType type)
    {
        // The property is found by name on the concrete entity type, either "Type" or "ReturnType"
        // from the callers above; a missing property throws.
        PropertyInfo propertyInfo = entity.GetType().GetProperty(typePropertyName);
        if (propertyInfo == null)
        {
            throw new Exception(String.Format("Cannot find property '{0}'.", typePropertyName));
        }
        propertyInfo.SetValue(entity, type, null);
    }

    /// <summary>
    /// Brings the type parameters of a type or method in line with the source, matching, creating,
    /// positioning and saving each one. Every entry of persistentObjects that no walker matched is
    /// removed afterwards. Any other entity type throws.
    /// </summary>
    private static void ReverseTypeParameters(IElement entity, IList<TypeParameterTreeWalker> typeParameters, TreeWalkerReverseContext context)
    {
        // Get existing type parameters
        ReadOnlyCollection<TypeParameter> persistentObjects = null;
        if (entity is IType)
        {
            persistentObjects = ((IType)entity).TypeParameters;
        }
        else if (entity is IMethod)
        {
            persistentObjects = ((IMethod)entity).TypeParameters;
        }
        else
        {
            throw new Exception("Element of type other than 'IType' or 'IMethod' is not allowed here.");
        }

        // Reverse type parameters
        IStereoType stereoType = GetGlobalStereoType<TypeParameter>(context);
        List<TypeParameter> foundPersistentObjects = new List<TypeParameter>();
        for (int i = 0; i < typeParameters.Count; i++)
        {
            TypeParameter persistentObject;
            if (entity is IType)
            {
                persistentObject = typeParameters[i].Find((IType)entity, context.SyntaxTreeToDatabaseObject);
            }
            else
            {
                persistentObject = typeParameters[i].Find((IMethod)entity, context.SyntaxTreeToDatabaseObject);
            }

            if (persistentObject == null)
            {
                persistentObject = new TypeParameter();
                persistentObject.StereoType = stereoType;
                // A new type parameter gets the global TypeParameter stereotype and is added to
                // the owner's owned elements; it is not added to the found list.
                entity.AddItemToOwnedElements(persistentObject);
            }
            else
            {
                foundPersistentObjects.Add(persistentObject);
            }

            persistentObject.Name = typeParameters[i].Name.Trim();
            persistentObject.TechnicalName = typeParameters[i].Name.Trim();
            // The position follows source order; modifiers are applied and the item is saved on
            // every run.
            persistentObject.SetPosition(i);
            ReverseModifiers(typeParameters[i], persistentObject, typeParameters[i].Modifiers, typeParameters[i].HasVisibilities, typeParameters[i].HasSpecifiers, typeParameters[i].ModifiersPrefix);
            SaveOrUpdateEntity(persistentObject, context);
        }

        // Remove obsolete type parameters
        foreach (TypeParameter persistentObject in persistentObjects)
        {
            if (!foundPersistentObjects.Contains(persistentObject))
            {
                persistentObject.Remove();
            }
        }
    }

    /// <summary>
    /// Merges the file's usings into its "LibraryImports" property, which holds the names separated
    /// by "|". The source usings are the compilation-unit usings followed by the namespace usings
    /// gathered in the context. Namespaces of packages that the project imports are excluded, and
    /// the property is written back only when something changed.
    /// </summary>
    private static void ReverseUsings(SourceFile entity, IList<string> compilationUnitUsings, TreeWalkerReverseContext context)
    {
        List<string> walkerUsings = new List<string>();

        if (compilationUnitUsings != null && compilationUnitUsings.Count > 0)
        {
            walkerUsings.AddRange(compilationUnitUsings);
        }

        if (context.NamespaceUsings.Count > 0)
        {
            walkerUsings.AddRange(context.NamespaceUsings);
        }

        // A missing property counts as empty, and empty segments are dropped, so "System||Linq"
        // reads as two entries.
        List<string> persistentUsings = ((entity.GetPropertyValueAsString("LibraryImports") ?? string.Empty).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries)).ToList();

        bool pushToPersistentObject = false;

        IList<string> removeExistingElements = new List<string>();
        // A stored entry is marked for removal when it is a project-imported namespace or when the
        // source no longer contains it. An entry can be marked twice; the second Remove finds
        // nothing and returns false, which is discarded.
        foreach (string persistentUsing in persistentUsings)
        {
            if (context.ImportedPackageNamespaces.Contains(persistentUsing))
            {
                removeExistingElements.Add(persistentUsing);
            }

            if (!walkerUsings.Contains(persistentUsing))
            {
                removeExistingElements.Add(persistentUsing);
            }
        }

        foreach (string removeElement in removeExistingElements)
        {
            _ = persistentUsings.Remove(removeElement);
            pushToPersistentObject = true;
        }

        // Source usings that are neither project-imported nor already stored are appended, each
        // once. Example: stored "System|Old" with source usings System and Linq drops Old and adds
        // Linq, giving "System|Linq".
        foreach (string walkerUsing in walkerUsings)
        {
            if (!context.ImportedPackageNamespaces.Contains(walkerUsing))
            {
                if (!persistentUsings.Contains(walkerUsing))
                {
                    persistentUsings.Add(walkerUsing);
                    pushToPersistentObject = true;
                }
            }
        }

        if (pushToPersistentObject)
        {
            // Joins the list with "|" and no leading separator. For example, ["A", "B"] becomes
            // "A|B", and an empty list becomes an empty string.
            string joinPersistentUsingsToString = persistentUsings.Aggregate(string.Empty, (acc, s) => acc = acc == string.Empty ? acc + s : acc + "|" + s);

            entity.SetPropertyValueAsString(context.Session, "LibraryImports", joinPersistentUsingsToString);
        }
    }

    /// <summary>
    /// Saves the element and then its ICode, when it has one. This happens only when a session
    /// exists and the context allows saving.
    /// </summary>
    private static void SaveOrUpdateEntity(IElement entity, TreeWalkerReverseContext context)
    {
        if (context.Session != null && context.SaveOrUpdateEntity)
        {
            context.Session.SaveOrUpdate(entity);
            if (entity.Code != null)
            {
                context.Session.SaveOrUpdate(entity.Code);
            }
        }
    }

    private static void SaveOrUpdateEntity(INamedCode entity, TreeWalkerReverseContext context)
    {
        if (context.Session != null && context.SaveOrUpdateEntity)
        {
            // Persists in parent-to-child order, from the owning element to the ICode to the named
            // code. Each step runs only when that object is still transient, so an object that is
            // already persisted is not saved again here.
            if (entity.Code != null && entity.Code.Element != null && entity.Code.Element.IsEntityTransient)
            {
                context.Session.SaveOrUpdate(entity.Code.Element);
            }
            if (entity.Code != null && entity.Code.IsEntityTransient)
            {
                context.Session.SaveOrUpdate(entity.Code);
            }
            if (entity.IsEntityTransient)
            {
                context.Session.SaveOrUpdate(entity);
            }
        }
    }

    private static void SaveOrUpdateEntity(FileItem entity, TreeWalkerReverseContext context)
    {
        if (context.Session != null && context.SaveOrUpdateEntity)
        {
            // Saves the source file, then the linked element, then the FileItem itself, each only
            // while transient, so the item's two ends are persisted before the link.
            if (entity.SourceFile != null && entity.SourceFile.IsEntityTransient)
            {
                context.Session.SaveOrUpdate(entity.SourceFile);
            }
            if (entity.Element != null && entity.Element.IsEntityTransient)
            {
                context.Session.SaveOrUpdate(entity.Element);
            }
            if (entity.IsEntityTransient)
            {
                context.Session.SaveOrUpdate(entity);
            }
        }
    }

    /// <summary>
    /// Removes the persisted children that this level did not match. It works on any entity type by
    /// reading IsEntityPersistent, Id and Remove through reflection, so the type must expose
    /// members with those names. Only entities that are persistent, have an Id above 0 and are
    /// absent from FoundIds are removed.
    /// </summary>
    private static void DeleteEntities<EntityType>(ReadOnlyCollection<EntityType> entities, TreeWalkerReverseContext context)
    {
        PropertyInfo isEntityPersistentInfo = typeof(EntityType).GetProperty("IsEntityPersistent");
        PropertyInfo idInfo = typeof(EntityType).GetProperty("Id");
        MethodInfo removeInfo = typeof(EntityType).GetMethod("Remove");
        IEnumerable<long> foundIds = context.FoundIds;
        // Walks from the end, so the indexes still to be visited stay valid if Remove drops the
        // entity from the collection being scanned.
        for (int i = entities.Count - 1; i >= 0; i--)
        {
            EntityType entity = entities[i];
            bool isEntityPersistent = (bool)isEntityPersistentInfo.GetValue(entity, null);
            long id = (long)idInfo.GetValue(entity, null);
            if (isEntityPersistent && (id > 0)
                && !foundIds.Contains(id))
            {
                removeInfo.Invoke(entity, null);
            }
        }
    }

    /// <summary>
    /// Consumes the index that a container loop left in the context. A value of -1 or below leaves
    /// the position untouched, and the reset afterwards means only the first Reverse called for a
    /// child, not the nested declaration or accessor walkers, takes the index.
    /// </summary>
    private static void SetChildPosition(IElement entity, TreeWalkerReverseContext context)
    {
        if (context.ChildPosition > -1)
        {
            entity.SetPosition(context.ChildPosition);
        }
        context.ChildPosition = -1;
    }

    private static IStereoType GetGlobalStereoType<TType>(TreeWalkerReverseContext context)
    {
        // Looks up the session-wide stereotype registered for the given entity type.
        return IStereoTypeExtension.GetGlobalStereoTypeByType(context.Session, typeof(TType));
    }

    private static IStereoType GetInterfaceStereoType(IElement entity, TreeWalkerReverseContext context)
    {
        // The global IClass stereotype must exist, otherwise this throws. If the project context
        // has no sub-stereotype named exactly "Interface", the result is null.
        IStereoType stereoType = GetGlobalStereoType<IClass>(context);
        if (stereoType == null)
        {
            throw new Exception(String.Format("Global StereoType '{0}' does not exist.", typeof(IClass).Name));
        }
        return stereoType.GetSubStereoTypesForContext(
            context.Session,
            entity.GetProject(context.Session)).FirstOrDefault(st => st.Name.Equals("Interface"));
    }

    private static IStereoType GetEventStereoType(IElement entity, TreeWalkerReverseContext context)
    {
        const string MEMBER_STEREO_TYPE = "Member";
        // The global "Member" stereotype must exist, otherwise this throws. If the project context
        // has no sub-stereotype named exactly "Event", the result is null.
        IStereoType stereoType = IStereoTypeExtension.GetGlobalStereoTypeByName(context.Session, MEMBER_STEREO_TYPE);
        if (stereoType == null)
        {
            throw new Exception(String.Format("Global StereoType '{0}' does not exist.", MEMBER_STEREO_TYPE));
        }
        return stereoType.GetSubStereoTypesForContext(
            context.Session,
            entity.GetProject(context.Session)).FirstOrDefault(st => st.Name.Equals("Event"));
    }

    private static IStereoType GetClassPropertyStereoType(IElement entity, TreeWalkerReverseContext context)
    {
        // The entity argument is not used; every property gets the global IClassProperty
        // stereotype.
        return GetGlobalStereoType<IClassProperty>(context);
    }

    private static IStereoType GetTextFieldStereoType(TreeWalkerReverseContext context)
    {
        // Text fields use the global stereotype named "TextField", looked up by name instead of by
        // entity type.
        return IStereoTypeExtension.GetGlobalStereoTypeByName(context.Session, "TextField");
    }
}
