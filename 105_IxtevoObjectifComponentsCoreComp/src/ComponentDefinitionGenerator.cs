/*
 * Synchronizes the component metadata stored through NHibernate with the component definition XML
 * documents supplied by reader classes in the scanned assemblies. The constructor instantiates
 * each exported ComponentDefinitionReaderBase subclass it can create. It keeps each returned
 * document together with its assembly version and relative path. GenerateComponentDefinitions then
 * runs two transactions. The first upserts components, view types, view type paths, attributes and
 * command types, deletes stored children that were not matched, and records cross-references in
 * the private lists and dictionaries. The second resolves those references into compositions,
 * extensions and command extension view types once all view types are stored, while variation data
 * read along the way is gathered into ComponentVariationInfos.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using NHibernate;
    using RiaFramework.RiaAssemblyService;
    using RiaFramework.RiaServices;
    using RiaFramework.RiaServicesNHibernate;
    using System.Xml.Linq;
    using log4net;
    using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator.ComponentDefinitionInfos;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// The private collections are filled by the first transaction and read by the second, so the
    /// two passes must run in that order on the same instance.
    /// </summary>
    internal class ComponentDefinitionGenerator
    {
        /// <summary>
        /// Loaded at the start of the first transaction. Entries are matched by ComponentUuid in
        /// GenerateComponent and by ComponentPath in MergeRemainingComponents, and whatever is left
        /// at the end of MergeRemainingComponents is deleted.
        /// </summary>
        private List<Component> _componentsInDatabase;
        /// <summary>
        /// Components found on disk. GenerateComponent removes each one that has a definition
        /// document, leaving only components without a reader for MergeRemainingComponents.
        /// </summary>
        private readonly List<ComponentInfo> _componentsOnDisc;
        /// <summary>
        /// Composition, extension and command-extension references read from the XML in the first
        /// pass. They hold UUIDs of target view types, which are only resolved in the second pass.
        /// </summary>
        private readonly List<ViewCompositionInfo> _viewCompositionInfos = new List<ViewCompositionInfo>();
        private readonly List<ViewExtensionInfo> _viewExtensionInfos = new List<ViewExtensionInfo>();
        private readonly List<CommandViewTypeInfo> _commandViewTypeInfos = new List<CommandViewTypeInfo>();
        /// <summary>
        /// Snapshots of relations already stored, keyed by ComponentUuid or ViewUuid and taken
        /// before the owning entity is updated. The second pass matches new data against them and
        /// deletes what is left. Dictionary.Add throws if a key repeats, e.g. two definitions with
        /// the same ComponentUuid.
        /// </summary>
        private readonly Dictionary<Guid, List<CommandExtensionViewType>> _extensionViewTypesPerComponent = new Dictionary<Guid, List<CommandExtensionViewType>>();
        private readonly Dictionary<Guid, List<ViewTypeComposition>> _viewTypeCompositionsPerViewType = new Dictionary<Guid, List<ViewTypeComposition>>();
        private readonly Dictionary<Guid, List<ViewTypeExtension>> _viewTypeExtensionsPerViewType = new Dictionary<Guid, List<ViewTypeExtension>>();
        private readonly ILog _logger = LogManager.GetLogger(typeof(ComponentDefinitionGenerator));
        /// <summary>
        /// Filled by the constructor, with one entry per reader that could be instantiated and
        /// returned its document. Null entries are skipped when generating.
        /// </summary>
        internal readonly List<ComponentDefinitionInfo> ComponentDefinitionInfos = new List<ComponentDefinitionInfo>();
        /// <summary>
        /// One entry per processed definition, keyed by ComponentUuid and filled as the first pass
        /// walks the XML. Nothing in this class clears it.
        /// </summary>
        internal readonly List<ComponentVariationInfo> ComponentVariationInfos = new List<ComponentVariationInfo>();

        internal ComponentDefinitionGenerator()
        {
            _logger.Info($"Initializing ComponentDefinitionGenerator ...");
            
            try
            {
                // Materialized into a list because GenerateComponent removes matched entries from
                // it.
                _componentsOnDisc = AssemblyReader.AvailableComponentInfos.ToList();
                // Readers are searched in the components, application and application
                // subdirectories and ordered by relative path, which fixes the order in which
                // definitions are later generated.
                var topLevelParserTypeInfos = AssemblyReader.GetExportedNonAbstractClasses(new[] { typeof(ComponentDefinitionReaderBase) }, AssemblySearchOption.ComponentsDirectories, AssemblySearchOption.ApplicationDirectory, AssemblySearchOption.ApplicationSubDirectories).OrderBy(ti => ti.ComponentRelativePath);
                foreach (var topLevelParserTypeInfo in topLevelParserTypeInfos)
                {
                    // GetConstructor with Type.EmptyTypes only finds a public parameterless
                    // constructor; reader types without one are skipped without any log entry.
                    var ci = topLevelParserTypeInfo.Type.GetConstructor(Type.EmptyTypes);
                    if (ci != null)
                    {
                        try
                        {
                            var componentDefinitionReaderBase = (ComponentDefinitionReaderBase)ci.Invoke(null);

                            var xDocument = componentDefinitionReaderBase.GetComponentDefinitionDocument();
                            // The version of the assembly declaring the reader becomes the
                            // component version that GenerateComponent compares against the stored
                            // one.
                            var assemblyVersion = topLevelParserTypeInfo.Type.Assembly.GetName().Version;
                            ComponentDefinitionInfos.Add(new ComponentDefinitionInfo(xDocument, assemblyVersion, topLevelParserTypeInfo.ComponentRelativePath));
                        }
                        
                        catch (Exception ex)
                        {
                            // for example, the parser exists in the assembly, but could not be instantiated
                            _logger.Error(ex.Message, ex);
                        }
                    }
                }
                
                // record before ComponentDefinitionGenerator is finished instantiating
                _logger.Info($"Initializing ComponentDefinitionGenerator done.");
            }
            catch (Exception ex)
            {
                // A failure outside a single reader, such as during assembly scanning, is only
                // logged as a warning. The instance is still created with whatever definitions
                // were read up to that point.
                _logger.Warn(ex.Message, ex);
            }
        }

        /// <summary>
        /// Overload for callers that do not need the variation list; the out value is discarded.
        /// </summary>
        public void GenerateComponentDefinitions()
        {
            List<ComponentVariationInfo> componentVariationInfos;
            GenerateComponentDefinitions(out componentVariationInfos);
        }
        
        public void GenerateComponentDefinitions(out List<ComponentVariationInfo> componentVariationInfos)
        {
            // The out parameter is the ComponentVariationInfos field itself, not a copy, so the
            // caller sees every entry added during the scan, including entries added before a
            // transaction failed.
            componentVariationInfos = ComponentVariationInfos;
            using (var session = new RiaSession(new SessionInfo()))
            {
                _logger.Info("Starting scanning ComponentDefinitions.");
                // The first transaction stores components and their owned children. When Execute
                // reports failure the method returns, so no composition, extension or command
                // extension work runs on a partial set of components.
                if (!TransactionHelper.Execute(session, _logger, () =>
                {
                    var nHibernateSession = session.GetNHibernateSession();
                    
                    // Every stored component is loaded up front. This list is both the lookup
                    // source for GenerateComponent and the set from which unmatched components are
                    // deleted.
                    _componentsInDatabase = nHibernateSession.CreateCriteria(typeof(Component))
                        .List<Component>().ToList();
                    
                    foreach (var componentDefinitionInfo in ComponentDefinitionInfos)
                    {
                        if (componentDefinitionInfo != null)
                        {
                            GenerateComponent(session, componentDefinitionInfo);
                        }
                    }
    
                    // Runs after all definitions, so _componentsOnDisc by then only holds
                    // components that had no definition document.
                    MergeRemainingComponents(session);
                }))
                {
                    return;
                }

                // Second transaction: all view types from the first transaction are stored by now,
                // so lookups by ViewUuid in these passes can find targets declared by any
                // component in the scan.
                if (TransactionHelper.Execute(session, _logger, () =>
                {
                    GenerateViewTypeCompositions(session);
                    GenerateViewTypeExtensions(session);
                    GenerateCommandExtensionViewTypes(session);
                    // Runs only when the three passes finish without throwing. It empties the
                    // cross-reference state so a later run starts from empty collections.
                    ClearDictionaries();
                }))
                {
                    _logger.Info("Finished scanning ComponentDefinitions.");
                }
            }
        }

        /// <summary>
        /// Empties the per-run reference state; ComponentDefinitionInfos, ComponentVariationInfos
        /// and the two component lists are left as they are.
        /// </summary>
        private void ClearDictionaries()
        {
            _viewCompositionInfos.Clear();
            _viewExtensionInfos.Clear();
            _commandViewTypeInfos.Clear();
            _extensionViewTypesPerComponent.Clear();
            _viewTypeCompositionsPerViewType.Clear();
            _viewTypeExtensionsPerViewType.Clear();
        }

        private void GenerateComponent(
            RiaSession session, 
            ComponentDefinitionInfo componentDefinitionInfo)
        {
            // Expects a root Component element carrying ComponentUuid, Name and Namespace
            // attributes.
            var componentElement = componentDefinitionInfo.ComponentDefinitionXmlDoc.Element("Component");
            var componentUuid = XmlHelper.GetGuidAttributeValue(componentElement, "ComponentUuid");
            var componentName = XmlHelper.GetAttributeValue(componentElement, "Name");
            var componentNamespace = XmlHelper.GetAttributeValue(componentElement, "Namespace");

            // The stored component is matched by ComponentUuid. The entity returned here is filled
            // and saved below, whether it was found or newly created.
            var component = EntityHelper.GetOrCreateEntity<Component>(_componentsInDatabase, 
                vt => vt.ComponentUuid == componentUuid);

            // The existing command extension view types are copied before the component is
            // updated, so the second pass can reuse or delete them.
            if (component.CommandExtensionViewTypes.Count > 0)
            {
                _extensionViewTypesPerComponent.Add(component.ComponentUuid, component.CommandExtensionViewTypes.ToList());
            }

            if (!string.IsNullOrEmpty(component.ComponentVersion))
            {
                var version = Version.Parse(component.ComponentVersion);
                if (componentDefinitionInfo.ComponentVersion < version)
                {
                    throw new ArgumentException($"Component {componentName} is outdated. Please upgrade your product to the newest version.");
                }
            }

            component.Name = componentName;
            component.ComponentUuid = componentUuid;
            component.ComponentVersion = componentDefinitionInfo.ComponentVersion.ToString();
            component.ComponentPath = componentDefinitionInfo.ComponentRelativePath;
            component.Namespace = componentNamespace;
            // A null relative path makes the component non-core without asking AssemblyReader.
            component.IsCoreComponent = componentDefinitionInfo.ComponentRelativePath != null && AssemblyReader.IsCoreComponent(componentDefinitionInfo.ComponentRelativePath);
            session.SaveOrUpdate(component);

            // Created and added to the list before any children are read, so the list holds it
            // even if a later step throws.
            var componentVariationInfo = new ComponentVariationInfo
            {
                ComponentUuid = componentUuid
            };
            ComponentVariationInfos.Add(componentVariationInfo);

            // Both calls append variation data to the same componentVariationInfo.
            // FindCommandExtensionViewTypes only records references for the second pass and writes
            // nothing to the session.
            GenerateViewTypes(session, componentElement, component, ref componentVariationInfo);
            FindCommandExtensionViewTypes(componentElement, component, ref componentVariationInfo);

            // Matching is by relative path. Removing the entry keeps MergeRemainingComponents from
            // handling this component a second time as one without a definition.
            var componentOnDisc =
                _componentsOnDisc.FirstOrDefault(c => c.ComponentRelativePath == componentDefinitionInfo.ComponentRelativePath);
            if (componentOnDisc != null)
            {
                _componentsOnDisc.Remove(componentOnDisc);
            }
        }

        private void GenerateViewTypes(
            RiaSession session, 
            XElement element, 
            Component parentComponent,
            ref ComponentVariationInfo componentVariationInfo)
        {
            // ToList makes a copy of the stored view types, so the entity's own collection is
            // untouched. Each ViewType element is matched against the copy by ViewUuid, and every
            // entity still in the copy after the loop is deleted.
            var existingViewTypes = parentComponent.ViewTypes.ToList();
            foreach (var viewTypeElement in element.Elements("ViewType"))
            {
                var name = XmlHelper.GetAttributeValue(viewTypeElement, "Name");
                var type = XmlHelper.GetAttributeValue(viewTypeElement, "Type");
                var fullyQualifiedName = XmlHelper.GetAttributeValue(viewTypeElement, "FullyQualifiedName");
                var viewUuid = XmlHelper.GetGuidAttributeValue(viewTypeElement, "ViewUuid");
                var isProfileRelevant = XmlHelper.GetBooleanAttributeValue(viewTypeElement, "IsProfileRelevant");

                var viewType = EntityHelper.GetOrCreateEntity<ViewType>(existingViewTypes, 
                    vt => vt.ViewUuid == viewUuid);

                // The stored child compositions and extended view types are copied, keyed by
                // ViewUuid, before the view type is updated, so the second pass can reuse or
                // delete them. The same ViewUuid on two processed view types makes Add throw.
                if (viewType.ChildViewTypeCompositions.Count > 0)
                {
                    _viewTypeCompositionsPerViewType.Add(viewType.ViewUuid, viewType.ChildViewTypeCompositions.ToList());
                }

                if (viewType.ExtendedViewTypes.Count > 0)
                {
                    _viewTypeExtensionsPerViewType.Add(viewType.ViewUuid, viewType.ExtendedViewTypes.ToList());    
                }
                
                viewType.Name = name;
                viewType.Type = type;
                viewType.IsProfileRelevant = isProfileRelevant;
                viewType.FullyQualifiedName = fullyQualifiedName;
                viewType.ViewUuid = viewUuid;
                viewType.Component = parentComponent;

                session.SaveOrUpdate(viewType);

                // Variation data is optional; a null result means the element carries none and
                // nothing is added.
                var vi = XmlHelper.GetVariationInfoFromXElement(viewUuid, viewTypeElement);
                if (vi != null)
                {
                    componentVariationInfo.ViewTypeVariationInfos.Add(vi);
                }

                // Created fresh for each view type, so navigation paths are only resolved among
                // this view type's own paths.
                var viewTypePathsByNavigationPath = new Dictionary<string, ViewTypePath>();
                // Paths are generated before attributes because GenerateViewAttributes looks up
                // each attribute's NavigationPath in the dictionary filled here.
                GenerateViewTypePaths(session, viewTypeElement, viewType, null, "", viewTypePathsByNavigationPath);
                GenerateViewAttributes(session, viewTypeElement, viewType, viewTypePathsByNavigationPath, ref componentVariationInfo);
                GenerateCommandTypes(session, viewTypeElement, viewType, ref componentVariationInfo);
                // Compositions and extensions are only recorded at this point. Their target view
                // types may belong to a component not yet processed, so they are written in the
                // second transaction.
                FindViewTypeCompositions(viewTypeElement, viewType, ref componentVariationInfo);
                FindViewTypeExtensions(viewTypeElement, viewType, ref componentVariationInfo);
            }

            foreach (var viewType in existingViewTypes)
            {
                session.Delete(viewType);
            }
        }

        private void GenerateViewAttributes(
            RiaSession session, 
            XElement viewTypeElement, 
            ViewType viewType,
            Dictionary<string, ViewTypePath> viewTypePathsByNavigationPath,
            ref ComponentVariationInfo componentVariationInfo)
        {
            // A copy of the stored attributes, matched by AttributeUuid; whatever remains in it
            // after the loop is deleted.
            var existingViewAttributes = viewType.ViewAttributes.ToList();
            foreach (var viewAttributeElement in viewTypeElement.Elements("ViewAttribute"))
            {
                var name = XmlHelper.GetAttributeValue(viewAttributeElement, "Name");
                var type = XmlHelper.GetAttributeValue(viewAttributeElement, "Type");
                // A missing NavigationPath attribute leaves the path empty, and an empty or
                // whitespace path leaves ViewTypePath null.
                var navigationPath = "";
                if (XmlHelper.AttributeExists(viewAttributeElement, "NavigationPath"))
                {
                    navigationPath = XmlHelper.GetAttributeValue(viewAttributeElement, "NavigationPath");
                }
                var attributeUuid = XmlHelper.GetGuidAttributeValue(viewAttributeElement, "AttributeUuid");

                var viewAttributer = EntityHelper.GetOrCreateEntity<ViewAttribute>(existingViewAttributes,
                    vt => vt.AttributeUuid == attributeUuid);

                viewAttributer.Name = name;
                viewAttributer.Type = type;
                viewAttributer.ViewType = viewType;
                viewAttributer.AttributeUuid = attributeUuid;

                ViewTypePath viewTypePath = null;
                if (!string.IsNullOrWhiteSpace(navigationPath))
                {
                    // The key is the comma-joined PathUuid chain built in GenerateViewTypePaths.
                    // TryGetValue leaves viewTypePath null when no generated path has that key, so
                    // an unknown path detaches the attribute without an error.
                    viewTypePathsByNavigationPath.TryGetValue(navigationPath, out viewTypePath);
                }

                viewAttributer.ViewTypePath = viewTypePath;

                session.SaveOrUpdate(viewAttributer);

                var vi = XmlHelper.GetVariationInfoFromXElement(attributeUuid, viewAttributeElement);
                if (vi != null)
                {
                    componentVariationInfo.ViewAttributeVariationInfos.Add(vi);
                }
            }

            foreach (var viewAttribute in existingViewAttributes)
            {
                session.Delete(viewAttribute);
            }
        }

        private void GenerateViewTypePaths(
            RiaSession session, 
            XElement parentElement, 
            ViewType viewType,
            ViewTypePath parentViewTypePath, 
            string parentNavigationPath, 
            Dictionary<string, ViewTypePath> viewTypePathsByNavigationPath)
        {
            List<ViewTypePath> existingViewTypePaths;

            // At the top level the candidates are the view type's paths that have no parent; one
            // level down they are the parent path's children. Each recursion level therefore
            // reconciles only its own siblings.
            if (parentViewTypePath == null)
            {
                existingViewTypePaths = viewType.ViewTypePaths.Where(vtp => vtp.ParentViewTypePath == null).ToList();
            }
            else
            {
                existingViewTypePaths = parentViewTypePath.ViewTypePaths.ToList();
            }
            
            foreach (var viewTypePathElement in parentElement.Elements("ViewTypePath"))
            {
                var pathUuid = XmlHelper.GetGuidAttributeValue(viewTypePathElement, "PathUuid");
                var targetElementFullName = XmlHelper.GetAttributeValue(viewTypePathElement, "TargetElementFullName");
                var navigationProperty = XmlHelper.GetAttributeValue(viewTypePathElement, "NavigationProperty");

                var viewTypePath = EntityHelper.GetOrCreateEntity<ViewTypePath>(existingViewTypePaths,
                    vtp => vtp.PathUuid == pathUuid);

                viewTypePath.TargetElementFullName = targetElementFullName;
                viewTypePath.NavigationProperty = navigationProperty;
                viewTypePath.ViewType = viewType;
                viewTypePath.ParentViewTypePath = parentViewTypePath;
                viewTypePath.PathUuid = pathUuid;

                session.SaveOrUpdate(viewTypePath);
                // Builds the key by appending this PathUuid to the parent key with a comma.
                // Example: top-level path A gives "A", its child B gives "A,B", and B's child C
                // gives "A,B,C", each Guid in its default hyphenated string form.
                var newParentNavigationPath = parentNavigationPath + (string.IsNullOrWhiteSpace(parentNavigationPath) ? "" : ",") + pathUuid;
                // Add throws on a repeated key, so the same PathUuid twice under one parent fails
                // the transaction.
                viewTypePathsByNavigationPath.Add(newParentNavigationPath, viewTypePath);
                // Recurses depth first into nested ViewTypePath elements, with the path just saved
                // as their parent.
                GenerateViewTypePaths(session, viewTypePathElement, viewType, viewTypePath, newParentNavigationPath, viewTypePathsByNavigationPath);
            }

            // Stored paths at this level that were left in the copy are deleted after their
            // replacements have been saved.
            foreach (var viewTypePath in existingViewTypePaths)
            {
                session.Delete(viewTypePath);
            }
        }

        private void GenerateCommandTypes(
            RiaSession session, 
            XElement viewTypeElement, 
            ViewType viewType,
            ref ComponentVariationInfo componentVariationInfo)
        {
            // A copy of the command types stored on this view type, matched by CommandUuid;
            // leftovers are deleted after the loop.
            var existingViewCommandTypes = viewType.CommandTypes.ToList();
            foreach (var commandTypeElement in viewTypeElement.Elements("CommandType"))
            {
                var name = XmlHelper.GetAttributeValue(commandTypeElement, "Name");
                var type = XmlHelper.GetAttributeValue(commandTypeElement, "Type");
                var fullyQualifiedName = XmlHelper.GetAttributeValue(commandTypeElement, "FullyQualifiedName");
                var commandUuid = XmlHelper.GetGuidAttributeValue(commandTypeElement, "CommandUuid");

                var commandType = EntityHelper.GetOrCreateEntity<ViewCommandType>(existingViewCommandTypes,
                    ct => ct.CommandUuid == commandUuid);

                commandType.Name = name;
                commandType.Type = type;
                commandType.FullyQualifiedName = fullyQualifiedName;
                commandType.CommandUuid = commandUuid;
                commandType.ViewType = viewType;

                session.SaveOrUpdate(commandType);

                var vi = XmlHelper.GetVariationInfoFromXElement(commandUuid, commandTypeElement);
                if (vi != null)
                {
                    componentVariationInfo.CommandTypeVariationInfos.Add(vi);
                }
            }

            foreach (var viewCommandType in existingViewCommandTypes)
            {
                session.Delete(viewCommandType);
            }
        }

        private void FindViewTypeCompositions(
            XElement viewTypeElement, 
            ViewType viewType,
            ref ComponentVariationInfo componentVariationInfo)
        {
            foreach (var viewCompositionElement in viewTypeElement.Elements("ViewComposition"))
            {
                var navigationProperty = XmlHelper.GetAttributeValue(viewCompositionElement, "NavigationProperty");
                var compositionUuid = XmlHelper.GetGuidAttributeValue(viewCompositionElement, "CompositionUuid");
                var childViewUuid = XmlHelper.GetGuidAttributeValue(viewCompositionElement, "ChildViewUuid");
                // Optional flags default to false when their attribute is absent.
                var isProfileRelevant = false;
                if (XmlHelper.AttributeExists(viewCompositionElement, "IsProfileRelevant"))
                {
                    isProfileRelevant = XmlHelper.GetBooleanAttributeValue(viewCompositionElement, "IsProfileRelevant");
                }
                var isManualComposition = false;
                if (XmlHelper.AttributeExists(viewCompositionElement, "IsManualComposition"))
                {
                    isManualComposition = XmlHelper.GetBooleanAttributeValue(viewCompositionElement, "IsManualComposition");
                }

                // Only the child's UUID is kept. GenerateViewTypeCompositions looks the entity up
                // later and skips the composition if no view type has that UUID.
                _viewCompositionInfos.Add(new ViewCompositionInfo
                {
                    ParentViewType = viewType,
                    CompositionUuid = compositionUuid,
                    ChildViewTypeUuid = childViewUuid,
                    NavigationProperty = navigationProperty,
                    IsProfileRelevant = isProfileRelevant,
                    IsManualComposition = isManualComposition
                });

                var vi = XmlHelper.GetVariationInfoFromXElement(compositionUuid, viewCompositionElement);
                if (vi != null)
                {
                    componentVariationInfo.ViewTypeCompositionVariationInfos.Add(vi);
                }
            }
        }

        private void FindViewTypeExtensions(
            XElement viewTypeElement, 
            ViewType viewType,
            ref ComponentVariationInfo componentVariationInfo)
        {
            // Same pattern as compositions: the extended view is kept as a UUID and resolved in
            // GenerateViewTypeExtensions, and IsProfileRelevant defaults to false.
            foreach (var viewExtensionElement in viewTypeElement.Elements("ViewTypeExtension"))
            {
                var extensionPointName = XmlHelper.GetAttributeValue(viewExtensionElement, "ExtensionPointName");
                var extendedViewUuid = XmlHelper.GetGuidAttributeValue(viewExtensionElement, "ExtendedViewUuid");
                var extensionUuid = XmlHelper.GetGuidAttributeValue(viewExtensionElement, "ExtensionUuid");
                var isProfileRelevant = false;
                if (XmlHelper.AttributeExists(viewExtensionElement, "IsProfileRelevant"))
                {
                    isProfileRelevant = XmlHelper.GetBooleanAttributeValue(viewExtensionElement, "IsProfileRelevant");
                }

                _viewExtensionInfos.Add(new ViewExtensionInfo
                {
                    ParentViewType = viewType,
                    ExtendedViewUuid = extendedViewUuid,
                    ExtensionUuid = extensionUuid,
                    ExtensionPointName = extensionPointName,
                    IsProfileRelevant = isProfileRelevant
                });
                
                var vi = XmlHelper.GetVariationInfoFromXElement(extensionUuid, viewExtensionElement);
                if (vi != null)
                {
                    componentVariationInfo.ViewTypeExtensionVariationInfos.Add(vi);
                }
            }
        }

        private void FindCommandExtensionViewTypes(
            XElement element,
            Component parentComponent,
            ref ComponentVariationInfo componentVariationInfo)
        {
            // Reads CommandExtensionViewType elements directly under the Component element. Their
            // CommandType children are kept as plain CommandTypeInfo values, because the entity
            // that will own them is only created in the second pass.
            foreach (var commandExtensionViewTypeElement in element.Elements("CommandExtensionViewType"))
            {
                var commandViewUuid = XmlHelper.GetGuidAttributeValue(commandExtensionViewTypeElement, "CommandExtensionViewUuid");
                var extendedViewUuid = XmlHelper.GetGuidAttributeValue(commandExtensionViewTypeElement, "ExtendedViewUuid");
                
                var info = new CommandViewTypeInfo
                {
                    ExtendedViewUuid = extendedViewUuid,
                    ParentComponent = parentComponent,
                    CommandViewUuid = commandViewUuid,
                };

                foreach (var commandTypeElement in commandExtensionViewTypeElement.Elements("CommandType"))
                {
                    var name = XmlHelper.GetAttributeValue(commandTypeElement, "Name");
                    var type = XmlHelper.GetAttributeValue(commandTypeElement, "Type");
                    var fullyQualifiedName = XmlHelper.GetAttributeValue(commandTypeElement, "FullyQualifiedName");
                    var commandUuid = XmlHelper.GetGuidAttributeValue(commandTypeElement, "CommandUuid");

                    info.Commands.Add(new CommandTypeInfo
                    {
                        Name = name,
                        CommandUuid = commandUuid,
                        FullyQualifiedName = fullyQualifiedName,
                        Type = type
                    });
                    
                    // Variation data of these command types goes into the same
                    // CommandTypeVariationInfos list as the view types' own command types.
                    var vi = XmlHelper.GetVariationInfoFromXElement(commandUuid, commandTypeElement);
                    if (vi != null)
                    {
                        componentVariationInfo.CommandTypeVariationInfos.Add(vi);
                    }
                }
                
                _commandViewTypeInfos.Add(info);
            }
        }

        private void GenerateViewTypeCompositions(RiaSession session)
        {
            var nHibernateSession = session.PlatformSpecificSession as NHibernateSession;
            foreach (var viewCompositionInfo in _viewCompositionInfos)
            {
                var parentViewType = viewCompositionInfo.ParentViewType;
                // The child is looked up in the store by ViewUuid. A composition whose child is
                // unknown is skipped and never saved, and a stored composition it would have
                // matched stays in the snapshot and is deleted below.
                var childViewType = EntityHelper.GetEntity<ViewType>(nHibernateSession, "ViewUuid", viewCompositionInfo.ChildViewTypeUuid);
                if (childViewType == null)
                {
                    // skipping not existing view types
                    continue;
                }
                // A stored composition is reused only when the parent had compositions before this
                // run and one of them has the same CompositionUuid; otherwise a new entity is
                // created.
                var viewTypeComposition = _viewTypeCompositionsPerViewType.ContainsKey(parentViewType.ViewUuid) 
                    ? EntityHelper.GetOrCreateEntity<ViewTypeComposition>(
                        _viewTypeCompositionsPerViewType[parentViewType.ViewUuid], 
                        vtc => vtc.CompositionUuid == viewCompositionInfo.CompositionUuid)
                    : new ViewTypeComposition();
                
                // A snapshot entry already deleted in this session cannot be reused, so a new
                // entity takes its place.
                if (viewTypeComposition.IsEntityDeleted)
                {
                    viewTypeComposition = new ViewTypeComposition();
                }

                viewTypeComposition.ChildViewType = childViewType;
                viewTypeComposition.ParentViewType = parentViewType;
                
                viewTypeComposition.ChildRoleName = viewCompositionInfo.NavigationProperty;
                viewTypeComposition.CompositionUuid = viewCompositionInfo.CompositionUuid;
                viewTypeComposition.IsProfileRelevant = viewCompositionInfo.IsProfileRelevant;
                viewTypeComposition.IsManualComposition = viewCompositionInfo.IsManualComposition;
                                                        
                session.SaveOrUpdate(viewTypeComposition);
            }

            // Every snapshot composition still in the lists and not already deleted is removed
            // from the store.
            foreach (var viewTypeComposition in
                from vtc in _viewTypeCompositionsPerViewType
                from vc in vtc.Value
                where !vc.IsEntityDeleted
                select vc)
            {
                session.Delete(viewTypeComposition);
            }
        }

        private void GenerateViewTypeExtensions(RiaSession session)
        {
            var nHibernateSession = session.PlatformSpecificSession as NHibernateSession;
            foreach (var viewExtensionInfo in _viewExtensionInfos)
            {
                var parentViewType = viewExtensionInfo.ParentViewType;
                var extendedViewType = EntityHelper.GetEntity<ViewType>(nHibernateSession, "ViewUuid", viewExtensionInfo.ExtendedViewUuid);
                if (extendedViewType == null)
                {
                    // skipping not existing view types
                    continue;
                }
                
                // Starts with a new entity and switches to the result of GetOrCreateEntity when
                // the parent view type had stored extensions before this run.
                var viewTypeExtension = new ViewTypeExtension();

                if (_viewTypeExtensionsPerViewType.ContainsKey(parentViewType.ViewUuid))
                {
                    viewTypeExtension = EntityHelper.GetOrCreateEntity<ViewTypeExtension>(
                        _viewTypeExtensionsPerViewType[parentViewType.ViewUuid],
                        vte => vte.ExtensionUuid == viewExtensionInfo.ExtensionUuid);
                }

                viewTypeExtension.ExtendingViewType = parentViewType;
                viewTypeExtension.ExtendedViewType = extendedViewType;
                viewTypeExtension.ExtensionPointName = viewExtensionInfo.ExtensionPointName;
                viewTypeExtension.ExtensionUuid = viewExtensionInfo.ExtensionUuid;
                viewTypeExtension.IsProfileRelevant = viewExtensionInfo.IsProfileRelevant;

                session.SaveOrUpdate(viewTypeExtension);
            }

            // Snapshot extensions still listed and not already deleted are removed from the store.
            foreach (var viewTypeExtension in
                from vtc in _viewTypeExtensionsPerViewType
                from vc in vtc.Value
                where !vc.IsEntityDeleted
                select vc)
            {
                session.Delete(viewTypeExtension);
            }
        }

        private void GenerateCommandExtensionViewTypes(RiaSession session)
        {
            var nHibernateSession = session.PlatformSpecificSession as NHibernateSession;
            foreach (var commandViewTypeInfo in _commandViewTypeInfos)
            {
                // The extended view type is looked up by ViewUuid, and the entry is skipped when
                // none exists.
                var extendedViewType = EntityHelper.GetEntity<ViewType>(nHibernateSession, "ViewUuid", commandViewTypeInfo.ExtendedViewUuid);
                if (extendedViewType == null)
                {
                    // skipping not existing view types
                    continue;
                }

                var commandTypes = new List<ViewCommandType>();
                
                CommandExtensionViewType commandExtensionViewType = null;
                // The snapshot is keyed by the owning component's ComponentUuid and was taken in
                // GenerateComponent before that component was updated.
                if (_extensionViewTypesPerComponent.ContainsKey(commandViewTypeInfo.ParentComponent.ComponentUuid))
                {
                    commandExtensionViewType = EntityHelper.GetOrCreateEntity<CommandExtensionViewType>(
                        _extensionViewTypesPerComponent[commandViewTypeInfo.ParentComponent.ComponentUuid],
                        cevt => cevt.CommandExtensionViewUuid == commandViewTypeInfo.CommandViewUuid);
                }

                // Null when the component had no stored command extension view types, or already
                // deleted in this session; either way a new entity is used.
                if (commandExtensionViewType == null || commandExtensionViewType.IsEntityDeleted)
                {
                    commandExtensionViewType = new CommandExtensionViewType();
                }

                // Copies the entity's current command types, so the commands below can be matched
                // by CommandUuid and the unmatched ones deleted.
                if (commandExtensionViewType.CommandTypes.Count > 0)
                {
                    commandTypes = commandExtensionViewType.CommandTypes.ToList();
                }
                
                commandExtensionViewType.Component = commandViewTypeInfo.ParentComponent;
                commandExtensionViewType.ViewType = extendedViewType;
                commandExtensionViewType.CommandExtensionViewUuid = commandViewTypeInfo.CommandViewUuid;
                
                // Saved before its command types, which reference it through
                // CommandExtensionViewType.
                session.SaveOrUpdate(commandExtensionViewType);

                foreach (var commandInfo in commandViewTypeInfo.Commands)
                {
                    var commandType = EntityHelper.GetOrCreateEntity<ViewCommandType>(commandTypes,
                        ct => ct.CommandUuid == commandInfo.CommandUuid);
                    
                    // A command type already deleted in this session is replaced by a new one
                    // instead of being updated.
                    if (commandType.IsEntityDeleted)
                    {
                        commandType = new ViewCommandType();
                    }

                    commandType.CommandExtensionViewType = commandExtensionViewType;
                    commandType.CommandUuid = commandInfo.CommandUuid;
                    commandType.FullyQualifiedName = commandInfo.FullyQualifiedName;
                    commandType.Name = commandInfo.Name;
                    commandType.Type = commandInfo.Type;
                    
                    session.SaveOrUpdate(commandType);
                }
                
                // Stored command types still in the copy and not already deleted are removed.
                foreach (var commandExtensionCommandType in commandTypes)
                {
                    if (!commandExtensionCommandType.IsEntityDeleted)
                    {
                        session.Delete(commandExtensionCommandType);
                    }
                }
            }

            // Finally removes every snapshot command extension view type still listed and not
            // already deleted.
            foreach (var viewTypeExtension in
                from vtc in _extensionViewTypesPerComponent
                from vc in vtc.Value 
                where !vc.IsEntityDeleted 
                select vc)
            {
                session.Delete(viewTypeExtension);
            }
        }

        private void MergeRemainingComponents(RiaSession session)
        {
            // At this point _componentsOnDisc holds only components for which no definition
            // document was processed.
            foreach (var componentOnDisk in _componentsOnDisc)
            {
                // These components are matched by ComponentPath rather than UUID, because no
                // definition supplies a UUID for them.
                var component = _componentsInDatabase.FirstOrDefault(c => c.ComponentPath == componentOnDisk.ComponentRelativePath);

                if (component != null)
                {
                    // already in DB
                    component.IsCoreComponent = AssemblyReader.IsCoreComponent(componentOnDisk);
                    session.SaveOrUpdate(component);
                    // need to remove so we can delete all remaining components afterwards
                    _componentsInDatabase.Remove(component);
                    continue;
                }

                // new component that has never been in database before
                component = new Component
                {
                    Name = componentOnDisk.ComponentName,
                    ComponentPath = componentOnDisk.ComponentRelativePath,
                    ComponentVersion = componentOnDisk.ComponentVersionString,
                    Namespace = string.Empty,
                    IsCoreComponent = AssemblyReader.IsCoreComponent(componentOnDisk),
                    ComponentUuid = Guid.NewGuid()
                };
                // A new component gets a fresh random ComponentUuid and an empty Namespace, with
                // its name and version taken from the disk info.
                session.SaveOrUpdate(component);
            }
            // delete not existing components
            foreach (var componentInDatabase in _componentsInDatabase)
            {
                // Deletes each stored component still in _componentsInDatabase, that is, each one
                // not removed from the list during this run.
                session.Delete(componentInDatabase);
            }
        }
    }
}
