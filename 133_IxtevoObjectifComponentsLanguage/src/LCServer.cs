using System;
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Parser;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Antlr.Runtime.Tree;
using log4net;
using NHibernate.Util;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Collections.Concurrent;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.LanguageComponent.LanguageServer
{
    public static class LCServer
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(LCServer));

        #region Public Methods

        /// <summary>
        /// Gets the <see cref="LanguageElementType"/> of an <see cref="object"/>.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>The <see cref="LanguageElementType"/>. If the <see cref="LanguageElementType"/> the type of <paramref name="entity"/>.</returns>
        public static LanguageElementType GetBasicLanguageElementType(object entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            // An attribute whose language property "const" is exactly "yes" counts as a constant;
            // any other value, or a missing one, counts as an attribute.
            if (entity is IAttribute)
            {
                if ((entity as IAttribute).GetLanguagePropertyAsString("const") == "yes")
                {
                    return LanguageElementType.CONSTANT;
                }

                return LanguageElementType.FIELD;
            }

            if (entity is IMethod)
            {
                switch ((entity as IMethod).Kind)
                {
                    case MethodKind.METHODKIND_PROCEDURE:
                        return LanguageElementType.PROCEDURE;

                    case MethodKind.METHODKIND_METHOD:
                        return LanguageElementType.METHOD;

                    case MethodKind.METHODKIND_CONSTRUCTOR:
                        return LanguageElementType.CONSTRUCTOR;

                    case MethodKind.METHODKIND_DESTRUCTOR:
                        return LanguageElementType.DESTRUCTOR;

                    // Any method kind outside these four is rejected rather than mapped to a
                    // default.
                    default:
                        throw new NotSupportedException();
                }
            }

            if (entity is IClassProperty)
            {
                IClassProperty classProperty = (IClassProperty)entity;
                // An indexer is identified by the name "this", or by a qualified name ending in
                // ".this".
                if ((classProperty.TechnicalName == "this" || classProperty.TechnicalName.EndsWith(".this")))
                {
                    return LanguageElementType.INDEXER;
                }

                return LanguageElementType.PROPERTY;
            }

            if (entity is IClassEvent)
            {
                return LanguageElementType.EVENT;
            }

            if (entity is IEnumeration)
            {
                return LanguageElementType.ENUMERATION;
            }

            if (entity is IDelegate)
            {
                return LanguageElementType.DELEGATE;
            }

            if (entity is IParameter)
            {
                return LanguageElementType.PARAMETER_DECLARATION;
            }

            // The checks run in a fixed order, so an entity that implements several of these
            // interfaces gets the type of the first match.
            throw new NotSupportedException(string.Format("Cannot determine '{0}' for entity of type '{1}'.", typeof(LanguageElementType).Name, entity.GetType().FullName));
        }

        /// <summary>
        /// Sets the compilation unit name.
        /// </summary>
        /// <param name="tree">The tree.</param>
        /// <param name="language">The language.</param>
        /// <param name="compilationUnitName">Name of the compilation unit.</param>
        /// <returns>The new tree.</returns>
        public static IList<object> SetCompilationUnitName(IList<object> tree, ILanguage language, string compilationUnitName)
        {
            // The tree is converted from the list form, renamed, and then converted back.
            CompilationUnitTreeWalker cuw = new CompilationUnitTreeWalker(SyntaxTreeConverter.ListToSyntaxTree(tree), language);
            cuw.Name = compilationUnitName;
            return SyntaxTreeConverter.SyntaxTreeToList(cuw.Tree);
        }

        /// <summary>
        /// Constructs a tree from the repository entity.
        /// </summary>
        /// <param name="languageElementType">
        /// Specifies how to interpret <paramref name="entity"/>.
        /// </param>
        /// <param name="entity">
        /// The repository entity to construct a tree for.
        /// </param>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <param name="returnNullIfWalkerRepresentsTransientElement">
        /// Is set to true when a transient element is constructed. This indicates that no further operations are needed to
        /// obtain the tree.
        /// </param>
        /// <param name="options">
        /// Specifies options to be used with the construction.
        /// </param>
        /// <param name="syntaxTreeToDatabaseObject">
        /// Element mapping from syntax tree to database will be put into this dictionary. 
        /// If null, collecting the map is skipped.
        /// </param>
        /// <param name="lastTimeStamp">
        /// This variable will contain the LastTimestamp attribute of the entity.
        /// </param>
        /// <returns>
        /// A generated tree, or null in some cases if <paramref name="returnNullIfWalkerRepresentsTransientElement"/> is set to true.
        /// </returns>
        internal static ITree ConstructTree(LanguageElementType languageElementType, object entity, ILanguage language, ParserExtensions.TreeWalkerConstructOptions options, bool returnNullIfWalkerRepresentsTransientElement, IDictionary<ITree, object> syntaxTreeToDatabaseObject, out DateTime lastTimeStamp)
        {
            return ConstructTree(null, languageElementType, entity, language, options, returnNullIfWalkerRepresentsTransientElement, syntaxTreeToDatabaseObject, out lastTimeStamp);
        }
        /// <summary>
        /// Constructs a tree from the repository entity.
        /// </summary>
        /// <param name="session">Session instance that is needed if the service is requested for modeling elements.</param>
        /// <param name="languageElementType">
        /// Specifies how to interpret <paramref name="entity"/>.
        /// </param>
        /// <param name="entity">
        /// The repository entity to construct a tree for.
        /// </param>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <param name="returnNullIfWalkerRepresentsTransientElement">
        /// Is set to true when a transient element is constructed. This indicates that no further operations are needed to
        /// obtain the tree.
        /// </param>
        /// <param name="options">
        /// Specifies options to be used with the construction.
        /// </param>
        /// <param name="syntaxTreeToDatabaseObject">
        /// Element mapping from syntax tree to database will be put into this dictionary. 
        /// If null, collecting the map is skipped.
        /// </param>
        /// <param name="lastTimeStamp">
        /// This variable will contain the LastTimestamp attribute of the entity.
        /// </param>
        /// <returns>
        /// A generated tree, or null in some cases if <paramref name="returnNullIfWalkerRepresentsTransientElement"/> is set to true.
        /// </returns>
        internal static ITree ConstructTree(RiaSession session, LanguageElementType languageElementType, object entity, ILanguage language, ParserExtensions.TreeWalkerConstructOptions options, bool returnNullIfWalkerRepresentsTransientElement, IDictionary<ITree, object> syntaxTreeToDatabaseObject, out DateTime lastTimeStamp)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }

            var context = new ParserExtensions.TreeWalkerConstructContext
            {
                Session = session,
                Options = options,
                SyntaxTreeToDatabaseObject = syntaxTreeToDatabaseObject
            };

            TreeWalker treeWalker = TreeWalker.CreateTreeWalkerByLanguageElementType(languageElementType, (ITree)null, language);
            // The Construct overload is chosen at run time from the concrete walker type, so every
            // walker type needs an extension method Construct(walker, entity, context) in this
            // assembly. The returned walker replaces the original one.
            treeWalker = (TreeWalker)LCServer.InvokeExtensionMethod("Construct", treeWalker.GetType(), new object[] { treeWalker, entity, context });

            // The time stamp is taken from the context, which Construct fills in while it walks
            // the entity.
            lastTimeStamp = context.LatestSourceFileTimeStamp;

            // With the flag set, a transient element yields null instead of a tree, so callers
            // that pass true must be prepared for a null result.
            if (returnNullIfWalkerRepresentsTransientElement && treeWalker.RepresentsTransientElement)
            {
                return null;
            }

            return treeWalker.Tree;
        }

        public static ITree ConstructTree(LanguageElementType languageElementType, object entity, ILanguage language, ParserExtensions.TreeWalkerConstructOptions options, bool returnNullIfWalkerRepresentsTransientElement, out DateTime lastTimeStamp)
        {
            return ConstructTree(languageElementType, entity, language, options, returnNullIfWalkerRepresentsTransientElement, null, out lastTimeStamp);
        }

        public static IList<object> ConstructTreeAsList(LanguageElementType languageElementType, object entity, ILanguage language, ParserExtensions.TreeWalkerConstructOptions options, bool returnNullIfWalkerRepresentsTransientElement, out DateTime lastTimeStamp)
        {
            ITree tree = null;
            tree = ConstructTree(languageElementType, entity, language, options, returnNullIfWalkerRepresentsTransientElement, null, out lastTimeStamp);

            if (tree == null)
            {
                return null;
            }

            return SyntaxTreeConverter.SyntaxTreeToList(tree);
        }

        /// <summary>
        /// Generates a code according to the specified parameters.
        /// </summary>
        /// <param name="session">Session instance needed in some cases.</param>
        /// <param name="languageElementType">
        /// Specifies how to interpret <paramref name="entity"/>.
        /// </param>
        /// <param name="entity">
        /// The repository entity to construct a tree for.
        /// </param>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <param name="options">
        /// The tree walker construction options.
        /// </param>
        /// <param name="returnNullIfWalkerRepresentsTransientElement">
        /// Is set to true when a transient element is constructed. This indicates that no further operations are needed to
        /// obtain the tree.
        /// </param>
        /// <param name="lastTimeStamp">
        /// This parameter will contain the LastTimestamp attribute.
        /// </param>
        public static string ConstructCode(RiaSession session, LanguageElementType languageElementType, object entity, ILanguage language, ParserExtensions.TreeWalkerConstructOptions options, bool returnNullIfWalkerRepresentsTransientElement, out DateTime lastTimeStamp)
        {
            string resultStr;
            var tree = ConstructTree(session, languageElementType, entity, language, options, returnNullIfWalkerRepresentsTransientElement, null, out lastTimeStamp);
            // Bodies are scanned before generation. The tree may be null when
            // returnNullIfWalkerRepresentsTransientElement is true, and it is passed on as it is.
            LC.ScanTreeFromRepositoryForBodies(tree, language);
            // Generation always uses the CompilationUnit type, whatever languageElementType was.
            if (!language.Generate(LanguageElementType.COMPILATION_UNIT, tree, out resultStr))
            {
                throw new Exception("Code could not be generated!");
            }

            return resultStr;
        }

        /// <summary>
        /// Reverse engineering. Merges the declaration given as text with the specified entity.
        /// </summary>
        /// <param name="session">Session instance needed by PartioOf properties.</param>
        /// <param name="languageElementType">
        /// Specifies how to interpret <paramref name="entity"/>.
        /// </param>
        /// <param name="entity">
        /// The repository entity.
        /// </param>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <param name="syntaxTreeAsList">
        /// The declaration as serialised syntax tree.
        /// </param>
        /// <remarks>
        /// The entities name must not be changed, as it may be owned by many collection and
        /// is the keyword for accessing -- a method or an attribute with a new name would not be accessible in the container.
        /// </remarks>
        public static void ReverseEngineering(RiaSession session, LanguageElementType languageElementType, object entity, ILanguage language, IList<object> syntaxTreeAsList)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }

            if (syntaxTreeAsList == null)
            {
                throw new ArgumentNullException("syntaxTreeAsList");
            }

            // The logging is best effort: a failure here, such as a null session or identity, is
            // swallowed so that it can never stop the merge that follows.
            try
            {
                IElement elem = entity as IElement;
                if ((elem != null) && (elem is SourceFile))
                {
                    _logger.InfoFormat("Reversed sourceFile by {0}: {1}", session.Identity.UserName, elem.GetQualifiedTechnicalName("."));
                }
            }
            catch { }

            ITree syntaxTree = SyntaxTreeConverter.ListToSyntaxTree(syntaxTreeAsList);
            ReverseEngineering(session, languageElementType, entity, language, syntaxTree);
        }

        /// <summary>
        /// Reverse engineering. Merges the declaration given as text with the specified entity.
        /// </summary>
        /// <param name="session">Session instance needed by PartioOf properties.</param>
        /// <param name="languageElementType">
        /// Specifies how to interpret <paramref name="entity"/>.
        /// </param>
        /// <param name="entity">
        /// The repository entity.
        /// </param>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <param name="syntaxTreeFromClient">
        /// The declaration as serialised syntax tree.
        /// </param>
        /// <remarks>
        /// The entities name must not be changed, as it may be owned by many collection and
        /// is the keyword for accessing -- a method or an attribute with a new name would not be accessible in the container.
        /// </remarks>
        private static void ReverseEngineering(RiaSession session, LanguageElementType languageElementType, object entity, ILanguage language, ITree syntaxTreeFromClient)
        {
            ReverseEngineering(session, languageElementType, entity, language, syntaxTreeFromClient, true);
        }

        /// <summary>
        /// Reverse engineering. Merges the declaration given as text with the specified entity.
        /// </summary>
        /// <param name="session">Session instance needed by PartioOf properties.</param>
        /// <param name="languageElementType">
        /// Specifies how to interpret <paramref name="entity"/>.
        /// </param>
        /// <param name="entity">
        /// The repository entity.
        /// </param>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <param name="syntaxTreeFromClient">
        /// The declaration as serialised syntax tree.
        /// </param>
        /// <param name="saveOrUpdateEntity">
        /// If true, all saveOrUpdate operations will be applied.
        /// True by default.
        /// </param>
        /// <remarks>
        /// The entities name must not be changed, as it may be owned by many collection and
        /// is the keyword for accessing -- a method or an attribute with a new name would not be accessible in the container.
        /// </remarks>
        private static void ReverseEngineering(RiaSession session, LanguageElementType languageElementType, object entity, ILanguage language, ITree syntaxTreeFromClient, bool saveOrUpdateEntity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }
            if (syntaxTreeFromClient == null)
            {
                throw new ArgumentNullException("syntaxTreeFromClient");
            }

            Dictionary<ITree, object> syntaxTreeToDatabaseObjectMap = new Dictionary<ITree, object>();

            DateTime lastTimestamp;
            // The repository tree is built skipping transient elements, and the map from nodes to
            // database objects is filled in so that the merge and the reverse step can match nodes
            // to existing entities.
            ITree syntaxTreeFromRepository = ConstructTree(languageElementType, entity, language, ParserExtensions.TreeWalkerConstructOptions.SkipTransientElements, true, syntaxTreeToDatabaseObjectMap, out lastTimestamp);

            SyntaxTreeFurtherOptions furtherOptions = SyntaxTreeFurtherOptions.None;

            if ((languageElementType.Includes(LanguageElementType.IGNORE_ERRORS)))
            {
                furtherOptions |= SyntaxTreeFurtherOptions.IgnoreErrorNodes;
            }

            // For the merge, the client's order and its MDD parts win, the repository wins for
            // non-MDD parts, and nodes that exist only in the repository are dropped. Anything the
            // client omitted is therefore removed from the entity.
            ITree mergedTree = SyntaxTreeMerger.MergeSyntaxTrees(languageElementType, language, syntaxTreeFromClient, syntaxTreeFromRepository, SyntaxTreeSortOrder.FirstTreeOrder, SyntaxTreeMddWinner.FirstTree, SyntaxTreeNonMddWinner.SecondTree, SyntaxTreeDropOptions.FromSecond, furtherOptions, syntaxTreeToDatabaseObjectMap);

            ParserExtensions.TreeWalkerReverseOptions options = ParserExtensions.TreeWalkerReverseOptions.None;
            // SetSemanticName is applied only when errors are not ignored. Each IgnoreErrors
            // caller, which includes every UpdateTechnicalPart overload, skips it.
            if (!languageElementType.Includes(LanguageElementType.IGNORE_ERRORS))
            {
                options |= ParserExtensions.TreeWalkerReverseOptions.SetSemanticName;
            }

            TreeWalker treeWalker = TreeWalker.CreateTreeWalkerByLanguageElementType(languageElementType, mergedTree, language);
            // Reverse is resolved by reflection on the walker type, just as Construct is in
            // ConstructTree.
            InvokeExtensionMethod("Reverse", treeWalker.GetType(), new object[] { treeWalker, entity, new ParserExtensions.TreeWalkerReverseContext
            {
                Session =  session,
                SaveOrUpdateEntity = saveOrUpdateEntity,
                Options = options,
                SyntaxTreeToDatabaseObject = syntaxTreeToDatabaseObjectMap
            } });
        }

        /// <summary>
        /// Synchronizes the a specified entity.
        /// </summary>
        /// <param name="session">Session instance needed by PartOf properties.</param>
        /// <param name="languageElementType">
        /// The language element type of <paramref name="entity"/> or synchronization strategy.
        /// </param>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="language">
        /// The language.
        /// </param>
        /// <param name="syntaxTreeAsList">
        /// The declaration as serialised syntax tree.
        /// </param>
        /// <returns>
        /// The serialized syntax tree with named code.
        /// </returns>
        public static IList<object> Synchronize(RiaSession session, LanguageElementType languageElementType, object entity, ILanguage language, IList<object> syntaxTreeAsList)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }

            if (syntaxTreeAsList == null)
            {
                throw new ArgumentNullException("syntaxTreeAsList");
            }

            ITree syntaxTreeFromClient = SyntaxTreeConverter.ListToSyntaxTree(syntaxTreeAsList);
            ITree resultTree = null;

            Dictionary<ITree, object> syntaxTreeToDatabaseObjectMap = new Dictionary<ITree, object>();


            // Only a Class paired with an IClass, or a CompilationUnit paired with a SourceFile,
            // can be synchronized; any other combination throws.
            if (languageElementType == LanguageElementType.CLASS && entity is IClass)
            {
                DateTime lastTimeStamp;
                ITree syntaxTreeFromRepository = ConstructTree(languageElementType, entity, language, ParserExtensions.TreeWalkerConstructOptions.SkipTransientElements, true, syntaxTreeToDatabaseObjectMap, out lastTimeStamp);

                // Unlike ReverseEngineering, the repository wins here for order and for both MDD
                // and non-MDD content, nothing is dropped, and error nodes are removed. The client
                // tree mainly supplies the code bodies.
                resultTree = SyntaxTreeMerger.MergeSyntaxTrees(languageElementType, language, syntaxTreeFromClient, syntaxTreeFromRepository, SyntaxTreeSortOrder.SecondTreeOrder, SyntaxTreeMddWinner.SecondTree, SyntaxTreeNonMddWinner.SecondTree, SyntaxTreeDropOptions.None, SyntaxTreeFurtherOptions.DropErrorNodes, syntaxTreeToDatabaseObjectMap);

                //reverse type nodes
                ParserExtensions.TreeWalkerReverseExtensions.Reverse(new ClassTreeWalker(resultTree, language), (IClass)entity, new ParserExtensions.TreeWalkerReverseContext
                {
                    Session =  session,
                    Options = ParserExtensions.TreeWalkerReverseOptions.SetSemanticName,
                    SyntaxTreeToDatabaseObject = syntaxTreeToDatabaseObjectMap
                }
                    );
            }
            else if (languageElementType == LanguageElementType.COMPILATION_UNIT && entity is SourceFile)
            {
                DateTime lastTimeStamp;
                ITree syntaxTreeFromRepository = ConstructTree(languageElementType, entity, language, ParserExtensions.TreeWalkerConstructOptions.SkipTransientElements, true, syntaxTreeToDatabaseObjectMap, out lastTimeStamp);

                resultTree = SyntaxTreeMerger.MergeSyntaxTrees(languageElementType, language, syntaxTreeFromClient, syntaxTreeFromRepository, SyntaxTreeSortOrder.SecondTreeOrder, SyntaxTreeMddWinner.SecondTree, SyntaxTreeNonMddWinner.SecondTree, SyntaxTreeDropOptions.None, SyntaxTreeFurtherOptions.DropErrorNodes, syntaxTreeToDatabaseObjectMap);

                //reverse type nodes
                ParserExtensions.TreeWalkerReverseExtensions.Reverse(new CompilationUnitTreeWalker(resultTree, language), (SourceFile)entity, new ParserExtensions.TreeWalkerReverseContext
                {
                    Session =  session,
                    Options = ParserExtensions.TreeWalkerReverseOptions.SetSemanticName,
                    SyntaxTreeToDatabaseObject = syntaxTreeToDatabaseObjectMap
                }
                    );
            }
            else
            {
                throw new ArgumentException("entity does not contain a valid type");
            }

            return SyntaxTreeConverter.SyntaxTreeToList(resultTree);
        }

        /// <summary>
        /// Gets MDD information
        /// </summary>
        /// <param name="languageElementType">The language element type.</param>
        /// <param name="entity">The entity.</param>
        /// <param name="language">The language.</param>
        /// <param name="syntaxTreeAsList">The syntax tree as list.</param>
        /// <returns>The MDD informations.</returns>
        public static IList<object> GetMddInfo(LanguageElementType languageElementType, object entity, ILanguage language, IList<object> syntaxTreeAsList)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }

            if (syntaxTreeAsList == null)
            {
                throw new ArgumentNullException("syntaxTreeAsList");
            }

            ITree syntaxTreeFromClient = SyntaxTreeConverter.ListToSyntaxTree(syntaxTreeAsList);

            DateTime lastTimeStamp;
            // The tree is built with transient elements included and the null return disabled, so
            // the merge always receives a repository tree. No node map is collected.
            ITree syntaxTreeFromRepository = ConstructTree(languageElementType, entity, language, ParserExtensions.TreeWalkerConstructOptions.None, false, out lastTimeStamp);

            return SyntaxTreeConverter.SyntaxTreeToList(SyntaxTreeMerger.MergeSyntaxTrees(languageElementType, language, syntaxTreeFromClient, syntaxTreeFromRepository, SyntaxTreeSortOrder.SecondTreeOrder, SyntaxTreeMddWinner.SecondTree, SyntaxTreeNonMddWinner.SecondTree, SyntaxTreeDropOptions.None, SyntaxTreeFurtherOptions.DropErrorNodes, null));
        }

        /// <summary>
        /// For a given object updates its technical part with a new language declaration.
        /// The language declaration is parsed using a specified assigned language.
        /// Read reference in the Object Repository Module description.
        /// </summary>
        /// <param name="session">Session instance needed by PartOf properties.</param>
        /// <param name="languageElementType">
        /// The language element type of <paramref name="entity"/> or synchronization strategy.
        /// </param>
        /// <param name="entity">
        /// The entity.
        /// </param>
        /// <param name="objectName">
        /// The name of the object which is used in error messages (that's why it also describes the type of the object).
        /// </param>
        /// <param name="objectDeclaration">
        /// The new language declaration from which the technical representation is to be updated.
        /// </param>
        /// <param name="assignedLanguage">
        /// The assigned language which will be used to parse <paramref name="objectDeclaration"/>.
        /// </param>
        public static void UpdateTechnicalPartOf(RiaSession session, LanguageElementType languageElementType, object entity, string objectName, string objectDeclaration, string assignedLanguage, bool saveOrUpdateEntity)
        {
            ILanguage language = LC.GetLanguage(assignedLanguage);
            ITree syntaxTreeFromClient = null;
            // Parsing goes through ILanguageInternal, which throws InvalidCastException if the
            // language does not implement it.
            if (!((ILanguageInternal)language).Parse(languageElementType, objectDeclaration, out syntaxTreeFromClient))
            {
                throw new Exception(string.Format("Cannot parse declaration for object '{0}'.", objectName));
            }
            // The merge runs before the references are refreshed, because UpdateFromCodeReferences
            // reads the named codes the merge has just written.
            ReverseEngineering(session, languageElementType, entity, language, syntaxTreeFromClient, saveOrUpdateEntity);

            var element = entity as IElement;
            if (element != null)
            {
                UpdateFromCodeReferences(element.Code, assignedLanguage);
            }
        }

        /// <summary>
        /// For a given object updates its technical part with a new language declaration.
        /// The language declaration is parsed using a specified assigned language.
        /// Read reference in the Object Repository Module description.
        /// </summary>
        /// <param name="classEvent">
        /// The event to update.
        /// </param>
        /// <param name="session">Session instance needed by PartOf properties.</param>
        /// <param name="classEventName">
        /// The name of the object which is used in error messages (that's why it also describes the type of the object).
        /// </param>
        /// <param name="declaration">
        /// The new language declaration from which the technical representation is to be updated.
        /// </param>
        /// <param name="assignedLanguage">
        /// The assigned language which will be used to parse <paramref name="declaration"/>.
        /// </param>
        public static void UpdateTechnicalPart(this IClassEvent classEvent, RiaSession session, string classEventName, string declaration, string assignedLanguage)
        {
            UpdateTechnicalPart(classEvent, session, classEventName, declaration, assignedLanguage, true);
        }

        /// <summary>
        /// For a given object updates its technical part with a new language declaration.
        /// The language declaration is parsed using a specified assigned language.
        /// Read reference in the Object Repository Module description.
        /// </summary>
        /// <param name="classEvent">
        /// The event to update.
        /// </param>
        /// <param name="session">Session instance needed by PartOf properties.</param>
        /// <param name="classEventName">
        /// The name of the object which is used in error messages (that's why it also describes the type of the object).
        /// </param>
        /// <param name="declaration">
        /// The new language declaration from which the technical representation is to be updated.
        /// </param>
        /// <param name="assignedLanguage">
        /// The assigned language which will be used to parse <paramref name="declaration"/>.
        /// </param>
        /// <param name="saveOrUpdateEntity">
        /// If true, all saveOrUpdate operations will be applied.
        /// True by default.
        /// </param>
        public static void UpdateTechnicalPart(this IClassEvent classEvent, RiaSession session, string classEventName, string declaration, string assignedLanguage, bool saveOrUpdateEntity)
        {
            LCServer.UpdateTechnicalPartOf(session, LanguageElementType.EVENT | LanguageElementType.IGNORE_ERRORS, classEvent, classEventName, declaration, assignedLanguage, saveOrUpdateEntity);
        }

        /// <summary>
        /// For a given object updates its technical part with a new language declaration.
        /// The language declaration is parsed using a specified assigned language.
        /// Read reference in the Object Repository Module description.
        /// </summary>
        /// <param name="attribute">
        /// The attribute to update.
        /// </param>
        /// <param name="session">Session instance needed by PartOf properties.</param>
        /// <param name="attributeName">
        /// The name of the object which is used in error messages (that's why it also describes the type of the object).
        /// </param>
        /// <param name="declaration">
        /// The new language declaration from which the technical representation is to be updated.
        /// </param>
        /// <param name="assignedLanguage">
        /// The assigned language which will be used to parse <paramref name="declaration"/>.
        /// </param>
        public static void UpdateTechnicalPart(this IAttribute attribute, RiaSession session, string attributeName, string declaration, string assignedLanguage)
        {
            UpdateTechnicalPart(attribute, session, attributeName, declaration, assignedLanguage, true);
        }

        /// <summary>
        /// For a given object updates its technical part with a new language declaration.
        /// The language declaration is parsed using a specified assigned language.
        /// In case the declaration cannot be parsed as an attribute, it is treated as a constant.
        /// Read reference in the Object Repository Module description.
        /// </summary>
        /// <param name="attribute">
        /// The attribute to update.
        /// </param>
        /// <param name="session">Session instance needed by PartOf properties.</param>
        /// <param name="attributeName">
        /// The name of the object which is used in error messages (that's why it also describes the type of the object).
        /// </param>
        /// <param name="declaration">
        /// The new language declaration from which the technical representation is to be updated.
        /// </param>
        /// <param name="assignedLanguage">
        /// The assigned language which will be used to parse <paramref name="declaration"/>.
        /// </param>
        /// <param name="saveOrUpdateEntity">
        /// If true, all saveOrUpdate operations will be applied.
        /// True by default.
        /// </param>
        public static void UpdateTechnicalPart(this IAttribute attribute, RiaSession session, string attributeName, string declaration, string assignedLanguage, bool saveOrUpdateEntity)
        {
            // This first parse is only a probe. A declaration that does not parse as an attribute
            // falls back to Constant, so a genuinely malformed declaration then fails inside
            // UpdateTechnicalPartOf with the constant parse error.
            if (LC.GetLanguage(assignedLanguage).Parse(LanguageElementType.FIELD | LanguageElementType.IGNORE_ERRORS, declaration))
            {
                LCServer.UpdateTechnicalPartOf(session, LanguageElementType.FIELD | LanguageElementType.IGNORE_ERRORS, attribute, attributeName, declaration, assignedLanguage, saveOrUpdateEntity);
            }
            else
            {
                LCServer.UpdateTechnicalPartOf(session, LanguageElementType.CONSTANT | LanguageElementType.IGNORE_ERRORS, attribute, attributeName, declaration, assignedLanguage, saveOrUpdateEntity);
            }
        }

        /// <summary>
        /// For a given object updates its technical part with a new language declaration.
        /// The language declaration is parsed using a specified assigned language.
        /// Read reference in the Object Repository Module description.
        /// </summary>
        /// <param name="method">
        /// The method to update.
        /// </param>
        /// <param name="session">Session instance needed by PartOf properties.</param>
        /// <param name="methodName">
        /// The name of the object which is used in error messages (that's why it also describes the type of the object).
        /// </param>
        /// <param name="declaration">
        /// The new language declaration from which the technical representation is to be updated.
        /// </param>
        /// <param name="assignedLanguage">
        /// The assigned language which will be used to parse <paramref name="declaration"/>.
        /// </param>
        public static void UpdateTechnicalPart(this IMethod method, RiaSession session, string methodName, string declaration, string assignedLanguage)
        {
            UpdateTechnicalPart(method, session, methodName, declaration, assignedLanguage, true);
        }

        /// <summary>
        /// For a given object updates its technical part with a new language declaration.
        /// The language declaration is parsed using a specified assigned language.
        /// Read reference in the Object Repository Module description.
        /// </summary>
        /// <param name="method">
        /// The method to update.
        /// </param>
        /// <param name="session">Session instance needed by PartOf properties.</param>
        /// <param name="methodName">
        /// The name of the object which is used in error messages (that's why it also describes the type of the object).
        /// </param>
        /// <param name="declaration">
        /// The new language declaration from which the technical representation is to be updated.
        /// </param>
        /// <param name="assignedLanguage">
        /// The assigned language which will be used to parse <paramref name="declaration"/>.
        /// </param>
        /// <param name="saveOrUpdateEntity">
        /// If true, all saveOrUpdate operations will be applied.
        /// True by default.
        /// </param>
        public static void UpdateTechnicalPart(this IMethod method, RiaSession session, string methodName, string declaration, string assignedLanguage, bool saveOrUpdateEntity)
        {
            // A method kind outside these four does nothing at all; it is neither updated nor
            // rejected.
            switch (method.Kind)
            {
                case MethodKind.METHODKIND_PROCEDURE:
                    LCServer.UpdateTechnicalPartOf(session, LanguageElementType.PROCEDURE | LanguageElementType.IGNORE_ERRORS, method, methodName, declaration, assignedLanguage, saveOrUpdateEntity);
                    break;
                case MethodKind.METHODKIND_METHOD:
                    LCServer.UpdateTechnicalPartOf(session, LanguageElementType.METHOD | LanguageElementType.IGNORE_ERRORS, method, methodName, declaration, assignedLanguage, saveOrUpdateEntity);
                    break;
                case MethodKind.METHODKIND_CONSTRUCTOR:
                    LCServer.UpdateTechnicalPartOf(session, LanguageElementType.CONSTRUCTOR | LanguageElementType.IGNORE_ERRORS, method, methodName, declaration, assignedLanguage, saveOrUpdateEntity);
                    break;
                case MethodKind.METHODKIND_DESTRUCTOR:
                    LCServer.UpdateTechnicalPartOf(session, LanguageElementType.DESTRUCTOR | LanguageElementType.IGNORE_ERRORS, method, methodName, declaration, assignedLanguage, saveOrUpdateEntity);
                    break;
            }
        }

        /// <summary>
        /// For a given object updates its technical part with a new language declaration.
        /// The language declaration is parsed using a specified assigned language.
        /// Read reference in the Object Repository Module description.
        /// </summary>
        /// <param name="property">
        /// The property to update.
        /// </param>
        /// <param name="session">Session instance needed by PartOf properties.</param>
        /// <param name="propertyName">
        /// The name of the object which is used in error messages (that's why it also describes the type of the object).
        /// </param>
        /// <param name="declaration">
        /// The new language declaration from which the technical representation is to be updated.
        /// </param>
        /// <param name="assignedLanguage">
        /// The assigned language which will be used to parse <paramref name="declaration"/>.
        /// </param>
        public static void UpdateTechnicalPart(this IClassProperty property, RiaSession session, string propertyName, string declaration, string assignedLanguage)
        {
            UpdateTechnicalPart(property, session, propertyName, declaration, assignedLanguage, true);
        }

        /// <summary>
        /// For a given object updates its technical part with a new language declaration.
        /// The language declaration is parsed using a specified assigned language.
        /// Read reference in the Object Repository Module description.
        /// </summary>
        /// <param name="property">
        /// The property to update.
        /// </param>
        /// <param name="session">Session instance needed by PartOf properties.</param>
        /// <param name="propertyName">
        /// The name of the object which is used in error messages (that's why it also describes the type of the object).
        /// </param>
        /// <param name="declaration">
        /// The new language declaration from which the technical representation is to be updated.
        /// </param>
        /// <param name="assignedLanguage">
        /// The assigned language which will be used to parse <paramref name="declaration"/>.
        /// </param>
        /// <param name="saveOrUpdateEntity">
        /// If true, all saveOrUpdate operations will be applied.
        /// True by default.
        /// </param>
        public static void UpdateTechnicalPart(this IClassProperty property, RiaSession session, string propertyName, string declaration, string assignedLanguage, bool saveOrUpdateEntity)
        {
            // Indexer is tried first and Property is the fallback, which mirrors
            // GetBasicLanguageElementType, where only names like "this" map to Indexer.
            if (LC.GetLanguage(assignedLanguage).Parse(LanguageElementType.INDEXER | LanguageElementType.IGNORE_ERRORS, declaration))
            {
                LCServer.UpdateTechnicalPartOf(session, LanguageElementType.INDEXER | LanguageElementType.IGNORE_ERRORS, property, propertyName, declaration, assignedLanguage, saveOrUpdateEntity);
            }
            else
            {
                LCServer.UpdateTechnicalPartOf(session, LanguageElementType.PROPERTY | LanguageElementType.IGNORE_ERRORS, property, propertyName, declaration, assignedLanguage, saveOrUpdateEntity);
            }
        }

        /// <summary>
        /// For a given object updates its technical part with a new language declaration.
        /// The language declaration is parsed using a specified assigned language.
        /// Read reference in the Object Repository Module description.
        /// </summary>
        /// <param name="delegate">
        /// The delegate to update.
        /// </param>
        /// <param name="session">Session instance needed by PartOf properties.</param>
        /// <param name="delegateName">
        /// The name of the object which is used in error messages (that's why it also describes the type of the object).
        /// </param>
        /// <param name="declaration">
        /// The new language declaration from which the technical representation is to be updated.
        /// </param>
        /// <param name="assignedLanguage">
        /// The assigned language which will be used to parse <paramref name="declaration"/>.
        /// </param>
        public static void UpdateTechnicalPart(this IDelegate _delegate, RiaSession session, string delegateName, string declaration, string assignedLanguage)
        {
            UpdateTechnicalPart(_delegate, session, delegateName, declaration, assignedLanguage, true);
        }

        /// <summary>
        /// For a given object updates its technical part with a new language declaration.
        /// The language declaration is parsed using a specified assigned language.
        /// Read reference in the Object Repository Module description.
        /// </summary>
        /// <param name="delegate">
        /// The delegate to update.
        /// </param>
        /// <param name="session">Session instance needed by PartOf properties.</param>
        /// <param name="delegateName">
        /// The name of the object which is used in error messages (that's why it also describes the type of the object).
        /// </param>
        /// <param name="declaration">
        /// The new language declaration from which the technical representation is to be updated.
        /// </param>
        /// <param name="assignedLanguage">
        /// The assigned language which will be used to parse <paramref name="declaration"/>.
        /// </param>
        /// <param name="saveOrUpdateEntity">
        /// If true, all saveOrUpdate operations will be applied.
        /// True by default.
        /// </param>
        public static void UpdateTechnicalPart(this IDelegate _delegate, RiaSession session, string delegateName, string declaration, string assignedLanguage, bool saveOrUpdateEntity)
        {
            LCServer.UpdateTechnicalPartOf(session, LanguageElementType.DELEGATE | LanguageElementType.IGNORE_ERRORS, _delegate, delegateName, declaration, assignedLanguage, saveOrUpdateEntity);
        }

        /// <summary>
        /// For a given object updates its technical part with a new language declaration.
        /// The language declaration is parsed using a specified assigned language.
        /// Read reference in the Object Repository Module description.
        /// </summary>
        /// <param name="enumeration">
        /// The enumeration to update.
        /// </param>
        /// <param name="session">Session instance needed by PartOf properties.</param>
        /// <param name="enumerationName">
        /// The name of the object which is used in error messages (that's why it also describes the type of the object).
        /// </param>
        /// <param name="declaration">
        /// The new language declaration from which the technical representation is to be updated.
        /// </param>
        /// <param name="assignedLanguage">
        /// The assigned language which will be used to parse <paramref name="declaration"/>.
        /// </param>
        public static void UpdateTechnicalPart(this IEnumeration enumeration, RiaSession session, string enumerationName, string declaration, string assignedLanguage)
        {
            UpdateTechnicalPart(enumeration, session, enumerationName, declaration, assignedLanguage, true);
        }

        /// <summary>
        /// For a given object updates its technical part with a new language declaration.
        /// The language declaration is parsed using a specified assigned language.
        /// Read reference in the Object Repository Module description.
        /// </summary>
        /// <param name="enumeration">
        /// The enumeration to update.
        /// </param>
        /// <param name="session">Session instance needed by PartOf properties.</param>
        /// <param name="enumerationName">
        /// The name of the object which is used in error messages (that's why it also describes the type of the object).
        /// </param>
        /// <param name="declaration">
        /// The new language declaration from which the technical representation is to be updated.
        /// </param>
        /// <param name="assignedLanguage">
        /// The assigned language which will be used to parse <paramref name="declaration"/>.
        /// </param>
        /// <param name="saveOrUpdateEntity">
        /// If true, all saveOrUpdate operations will be applied.
        /// True by default.
        /// </param>
        public static void UpdateTechnicalPart(this IEnumeration enumeration, RiaSession session, string enumerationName, string declaration, string assignedLanguage, bool saveOrUpdateEntity)
        {
            LCServer.UpdateTechnicalPartOf(session, LanguageElementType.ENUMERATION | LanguageElementType.IGNORE_ERRORS, enumeration, enumerationName, declaration, assignedLanguage, saveOrUpdateEntity);
        }

        /// <summary>
        /// Update the code references of a given code.
        /// </summary>
        /// <param name="code">
        /// The code.
        /// </param>
        /// <param name="assignedLanguage">
        /// The assigned language.
        /// </param>
        public static void UpdateFromCodeReferences(ICode code, string assignedLanguage)
        {
            UpdateFromCodeReferences(code, LC.GetLanguage(assignedLanguage));
        }

        /// <summary>
        /// Update the code references of a given code.
        /// </summary>
        /// <param name="code">
        /// The code.
        /// </param>
        /// <param name="language">
        /// The language.
        /// </param>
        public static void UpdateFromCodeReferences(ICode code, ILanguage language)
        {
            // A null code is treated as having nothing to update, while a null language is still
            // rejected.
            if (code == null)
            {
                return;
            }
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }

            IList<string> referencedTypeNames = new List<string>();

            // create named code dictionary:
            foreach (INamedCode namedCode in code.NamedCodes.Where(nc => nc.IsHidden))
            {
                // Only Type and ReturnType named codes have referenced types.
                if (namedCode.Name == "Type" || namedCode.Name == "ReturnType")
                {
                    ITree typeOrReturnType = null;
                    if (namedCode.Name == "Type")
                    {
                        if (!((ILanguageInternal)language).ParseType(namedCode.String, out typeOrReturnType))
                        {
                            throw new Exception(string.Format("Cannot parse type in string '{0}'.", namedCode.String));
                        }
                    }
                    else if (namedCode.Name == "ReturnType")
                    {
                        if (!((ILanguageInternal)language).ParseReturnType(namedCode.String, out typeOrReturnType))
                        {
                            throw new Exception(string.Format("Cannot parse return type in string '{0}'.", namedCode.String));
                        }
                    }

                    // The FindTypes results are de-duplicated by name, so a type used several
                    // times yields a single reference.
                    foreach (TypeReference typeReference in ((ILanguageInternal)language).FindTypes(namedCode.String, typeOrReturnType))
                    {
                        if (!referencedTypeNames.Contains(typeReference.TypeName))
                        {
                            referencedTypeNames.Add(typeReference.TypeName);
                        }
                    }
                }

            }
            // Make a list of all types that may be in the code's FromCodeReferences.
            IPackage enclosingPackage = code.Element.GetEnclosingPackage();
            IList<IType> linkedTypes = new List<IType>();
            foreach (string typeName in referencedTypeNames)
            {
                IType type = enclosingPackage.FindTypeByName(typeName);
                if (type != null && !linkedTypes.Contains(type))
                {
                    linkedTypes.Add(type);
                }
            }

            // Iterate through the FromCodeReferences and see which ones still exist:
            IList<IType> types = new List<IType>();
            IList<FromCodeReference> removedFromCodeReferences = new List<FromCodeReference>();
            foreach (FromCodeReference fromCodeReference in code.FromCodeReferences)
            {
                // Only references to types are reconciled; references to other element kinds are
                // left untouched.
                if (fromCodeReference.Element is IType)
                {
                    if (!linkedTypes.Contains((IType)fromCodeReference.Element))
                    {
                        removedFromCodeReferences.Add(fromCodeReference);
                    }
                    else
                    {
                        types.Add((IType)fromCodeReference.Element);
                    }
                }


            }
            // Remove the removed FromCodeReferences
            foreach (FromCodeReference removedFromCodeReference in removedFromCodeReferences)
            {
                removedFromCodeReference.Remove();
            }
            // Add missing FromCodeReferences
            foreach (IType linkedType in linkedTypes)
            {
                if (!types.Contains(linkedType))
                {
                    // Setting Element and Code is what links the new reference; nothing is saved
                    // explicitly here.
                    FromCodeReference fromCodeReference = new FromCodeReference();
                    fromCodeReference.Element = linkedType;
                    fromCodeReference.Code = code;
                }
            }
        }

        /// <summary>
        /// Updates the References in NameCodes after a type has been renamed.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="type">
        /// The type that belongs to the code reference.
        /// </param>
        /// <param name="newTypeName">
        /// The new type name.
        /// </param>
        /// <param name="assignedLanguage">
        /// The assigned language.
        /// </param>
        public static void UpdateNamedCodes(RiaSession session, IType type, string newTypeName, string assignedLanguage)
        {
            ILanguage language = LC.GetLanguage(assignedLanguage);
            // Visits every code that holds a reference to the renamed type, and within it only the
            // hidden "Type" and "ReturnType" named codes, the same set that
            // UpdateFromCodeReferences collects references from.
            foreach (FromCodeReference fromCodeReference in type.ToCodeReferences(session))
            {
                foreach (INamedCode namedCode in fromCodeReference.Code.NamedCodes.Where(nc => nc.IsHidden))
                {
                    if (namedCode.Name == "Type" || namedCode.Name == "ReturnType")
                    {
                        string result = namedCode.String;
                        ITree typeOrReturnType = null;

                        // parse type or return type
                        if (namedCode.Name == "Type")
                        {
                            if (!((ILanguageInternal)language).ParseType(namedCode.String, out typeOrReturnType))
                            {
                                throw new Exception(string.Format("Cannot parse type in string '{0}'.", result));
                            }
                        }
                        else if (namedCode.Name == "ReturnType")
                        {
                            if (!((ILanguageInternal)language).ParseReturnType(namedCode.String, out typeOrReturnType))
                            {
                                throw new Exception(string.Format("Cannot parse return type in string '{0}'.", result));
                            }
                        }

                        // check for occurrances of type name
                        IList<TypeReference> typeReferences = ((ILanguageInternal)language).FindTypes(result, typeOrReturnType);
                        // Iterates backwards on purpose: every splice changes the length of result
                        // after the match, so only the indices of earlier matches stay valid.
                        for (int i = typeReferences.Count - 1; i >= 0; --i)
                        {
                            TypeReference typeReference = typeReferences[i];
                            // The comparison is ordinal and case-sensitive against the type's
                            // current TechnicalName, which means this must run before the type
                            // itself is renamed.
                            if (string.Equals(typeReference.TypeName, type.TechnicalName))
                            {
                                // Splices newTypeName over the span [StartIndex, StopIndex) of
                                // each match. For example, "List<Foo>" with Foo at 5..8 renamed to
                                // "Bar" becomes "List<" + "Bar" + ">". References are walked from
                                // last to first so that a replacement of a different length does
                                // not shift the indices of the matches still to be processed.
                                result = result.Substring(0, typeReference.StartIndex) + newTypeName + result.Substring(typeReference.StopIndex, result.Length - typeReference.StopIndex);
                            }
                        }

                        // if string value has changed - update type or return type
                        if (namedCode.String != result)
                        {
                            // The rewritten string is parsed again before it is stored, so a
                            // rename that yields an unparsable type throws and leaves
                            // namedCode.String unchanged.
                            ITree resultTree = null;

                            // parse type or return type
                            if (namedCode.Name == "Type" && !((ILanguageInternal)language).ParseType(result, out resultTree))
                            {
                                throw new Exception("Type cannot be parsed after code reference update.");
                            }
                            if (namedCode.Name == "ReturnType" && !((ILanguageInternal)language).ParseReturnType(result, out resultTree))
                            {
                                throw new Exception("Return type cannot be parsed after code reference update.");
                            }
                            namedCode.String = result;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Invokes an extension method.
        /// </summary>
        /// <param name="methodName">The method name.</param>
        /// <param name="extendedType">The extended type.</param>
        /// <param name="parameters">The parameters.</param>
        /// <returns>The result of the invokation.</returns>
        public static object InvokeExtensionMethod(string methodName, Type extendedType, object[] parameters)
        {
            // The cache key combines the extended type, the method name and the argument count,
            // for example "X#Construct#3". Overloads that differ only in parameter types beyond
            // the first therefore share one cache entry.
            string key = string.Format("{0}#{1}#{2}", extendedType.ToString(), methodName, parameters != null ? parameters.Count().ToString() : "0");

            MethodInfo method = null;
            if (!InvokedExtensionMethods.TryGetValue(key, out method))
            {
                // The lookup scans only this assembly, and when several methods match it takes the
                // first one found. parameters is dereferenced here even though the key above
                // tolerates null, so a null array fails on a cache miss.
                method = GetExtensionMethods(typeof(LCServer).Assembly, extendedType, methodName, parameters.Length).FirstOrDefault();
                if (method != null)
                {
                    // Only successful lookups are cached, so a missing method is searched for
                    // again on every call before the exception below is thrown.
                    InvokedExtensionMethods[key] = method;
                }
            }

            if (method == null)
            {
                throw new Exception(
                    string.Format(
                        "Could not find method '{0}' in type '{1}'.",
                        methodName,
                        extendedType));
            }

            // The invokation is always wrapped in a TargetInvokationException... so we get the inner exception
            try
            {
                return method.Invoke(null, parameters);
            }
            catch (TargetInvocationException e)
            {
                if (e.InnerException != null)
                {
                    throw e.InnerException;
                }
                throw;
            }
        }

        /// <summary>
        /// Returns the extension methods in the given assembly.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <param name="extendedType">Type of the extended.</param>
        /// <param name="methodName">Name of the method.</param>
        /// <param name="paramCount">The param count.</param>
        /// <returns>All extension methods in the assembly.</returns>
        private static IEnumerable<MethodInfo> GetExtensionMethods(Assembly assembly, Type extendedType, string methodName, int paramCount)
        {
            return
                from type in assembly.GetTypes()
                where type.IsSealed && !type.IsGenericType && !type.IsNested
                from method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                where method.IsDefined(typeof(ExtensionAttribute), false)
                where method.Name == methodName
                where method.GetParameters().Length == paramCount
                where method.GetParameters()[0].ParameterType == extendedType
                select method;
        }

        #region Tree walker

        /// <summary>
        /// This cache is shared by all threads. A race can only cause two threads to resolve the
        /// same key twice; both store the same MethodInfo.
        /// </summary>
        private static readonly ConcurrentDictionary<string, MethodInfo> InvokedExtensionMethods = new ConcurrentDictionary<string, MethodInfo>();

        #endregion

        #endregion

        /// <summary>
        /// Returns the treewalker instance via reflection.
        /// </summary>
        /// <param name="languageElementType">type of treewalker</param>
        /// <param name="declaration">optional source to parse</param>
        /// <param name="language">language</param>
        /// <returns>treewalker instance</returns>
        public static object CreateTreeWalkerAsObject(LanguageElementType languageElementType, string declaration, ILanguage language)
        {
            return TreeWalker.CreateTreeWalkerByLanguageElementType(languageElementType, declaration, language);
        }

        /// <summary>
        /// Unproxies an element using its session in the repository.
        /// </summary>
        /// <param name="loadedElement">An element loaded from within the repository that contains the _session field.</param>
        /// <param name="proxiedElement">The element proxy that will be unproxied.</param>
        public static IElement UnproxyElement(IElement loadedElement, IElement proxiedElement)
        {
            IElement unproxiedElement = proxiedElement;
            // The NHibernate session is read through reflection from the private "_session" field
            // declared on IElement. GetValue throws if that field does not exist.
            NHibernate.ISession session = (NHibernate.ISession)typeof(IElement).GetField("_session", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(loadedElement);
            if (proxiedElement is NHibernate.Proxy.INHibernateProxy && session != null)
            {
                // The element is reloaded by its Id in the loaded element's session, and the
                // result is then unwrapped, because Get can itself return a proxy.
                unproxiedElement = session.Get<IElement>(unproxiedElement.Id);
                unproxiedElement = (IElement)session.GetSessionImplementation().PersistenceContext.Unproxy(unproxiedElement);
            }

            return unproxiedElement;
        }

        /// <summary>
        /// Generates the type of an IElement.
        /// </summary>
        /// <param name="language">Language used for generation.</param>
        /// <param name="entity">IElement to generate type for.</param>
        /// <returns>A type declaration used in attribute, method and parameter declarations.</returns>
        public static string GenerateType(ILanguage language, object entity)
        {
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (!(entity is IElement))
            {
                throw new ArgumentException("entity must be an instance of IElement.");
            }

            string result = null;

            #region use type name if type has one
            // An element that has a named type is answered from its TechnicalName without building
            // a tree. Only when no name is found is the type generated from the element's syntax
            // tree.
            if (entity is IType)
            {
                result = ((IType)entity).TechnicalName;
            }
            else if (entity is IAttribute)
            {
                IAttribute attribute = (IAttribute)entity;
                if (attribute.Type != null)
                {
                    result = attribute.Type.TechnicalName;
                }
            }
            else if (entity is IParameter)
            {
                IParameter parameter = (IParameter)entity;
                if (parameter.Type != null)
                {
                    result = parameter.Type.TechnicalName;
                }
            }
            #endregion

            IElement element = (IElement)entity;
            if (result == null)
            {
                LanguageElementType languageElementType;
                DateTime lastTimestamp;

                languageElementType = GetBasicLanguageElementType(entity);

                // A null tree here means a transient element, which is handled by falling back to
                // the hidden "Type" named code below.
                ITree entityTree = ConstructTree(languageElementType | LanguageElementType.IGNORE_ERRORS, entity, language, ParserExtensions.TreeWalkerConstructOptions.SkipTransientElements, true, null, out lastTimestamp);

                if (entityTree != null)
                {
                    TreeWalker treeWalker = TreeWalker.CreateTreeWalkerByLanguageElementType(languageElementType | LanguageElementType.IGNORE_ERRORS, entityTree, language);

                    // Only walkers that expose a Type property can yield a type string; any other
                    // element kind throws.
                    if (!(treeWalker is ITreeWalkerTypeProperty))
                    {
                        throw new Exception(string.Format("Unable to get type for element '{0}'.", element.Name));
                    }
                    if (!((ILanguageInternal)language).GenerateType(((ITreeWalkerTypeProperty)treeWalker).Type.Tree, out result))
                    {
                        throw new Exception(string.Format("Unable to generate type string for entity '{0}'.", element.Name));
                    }
                }
                else
                {
                    // automation elements
                    INamedCode namedCode = element.GetNamedCode("Type");
                    if (namedCode == null)
                    {
                        throw new Exception(string.Format("Unable to get type for element '{0}' from named code.", element.Name));
                    }
                    else
                    {
                        return namedCode.String;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the type name of an IElement.
        /// </summary>
        /// <param name="language">Language used for generation.</param>
        /// <param name="entity">IElement to get type name for.</param>
        public static string GetTypeName(ILanguage language, object entity)
        {
            if (language == null)
            {
                throw new ArgumentNullException("language");
            }
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            if (!(entity is IElement))
            {
                throw new ArgumentException("entity must be an instance of IElement.");
            }

            string typeString = GenerateType(language, entity);
            IElement element = (IElement)entity;

            if (typeString == null)
            {
                throw new Exception(string.Format("Type could not be generated for element {0}.", element.Name));
            }

            ITree typeTree = null;
            // The generated string is parsed back so that the name is taken from the type tree
            // rather than from the raw text.
            if (!((ILanguageInternal)language).ParseType(typeString, out typeTree))
            {
                throw new Exception(string.Format("Type could not be parsed for element '{0}'.", element.Name));
            }

            return new TypeTreeWalker(typeTree, language).Name;
        }
    }
}
