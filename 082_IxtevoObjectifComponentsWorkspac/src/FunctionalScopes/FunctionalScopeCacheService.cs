/*
 * Works out which commands are hidden, per stereotype, for the project user that the current
 * session's database user maps to in the given project. InitializeCache resolves that project user
 * and then runs a fixed pipeline. It collects the user's functional scopes and flattens their
 * stereotype configurations. It parses each configuration's hidden-command XML into a map keyed by
 * configuration Id and loads the project's stereotypes into a StereoTypeCache. Finally it merges
 * everything per stereotype. The instance fields carry state between these steps, so the private
 * helpers only work after GetHiddenCommandConfigurationsForProjectUser has filled them in that
 * order.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Criterion;
using System;
using NHibernateSession = NHibernate.ISession;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices.FunctionalScopes
{
    /// <summary>
    /// Holds per-call state for one session and one project; the hidden-command lists are built
    /// from the fields filled during InitializeCache.
    /// </summary>
    public class FunctionalScopeCacheService
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(FunctionalScopeCacheService));
        /// <summary>
        /// Used as the entity type name of every EntityId placed in the produced views.
        /// </summary>
        private static readonly string StereoTypeFullTypeName = typeof(IStereoType).FullName;
        /// <summary>
        /// Commands whose name starts with this prefix pass the whole-hierarchy check
        /// unconditionally in IsCommandHiddenInWholeStereoTypeHierarchy.
        /// </summary>
        private static readonly string _userDefinedCreateWithFormCommand = "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands.UserDefinedCreateWithFormCommand";
        private readonly RiaSession _session;
        private readonly Project _contextProject;

        /// <summary>
        /// Null until InitStereoTypeCache runs; CreateCacheViewsForHiddenCommands,
        /// GetStereoTypeByHierarchy and GetStereoTypesMissingConfigurations all read it.
        /// </summary>
        private StereoTypeCache _stereoTypeCache;
        private IList<FunctionalScope> _functionalScopes = new List<FunctionalScope>();
        private IList<FunctionalScopeStereotypeConfiguration> _functionalScopeStereoTypeConfigurations = new List<FunctionalScopeStereotypeConfiguration>();
        /// <summary>
        /// Parsed hidden commands per FunctionalScopeStereotypeConfiguration Id, looked up by
        /// CreateCacheViewsForHiddenCommands and IsCommandHiddenInWholeStereoTypeHierarchy.
        /// </summary>
        private IDictionary<long, IList<FunctionalScopeCommandConfiguration>> _functionalScopeConfigurationToCommandConfiguration = new Dictionary<long, IList<FunctionalScopeCommandConfiguration>>();

        public FunctionalScopeCacheService(RiaSession session, Project contextProject)
        {
            _session = session;
            _contextProject = contextProject;
        }

        /// <summary>
        /// Returns an empty collection when there is no project, no matching project user or no
        /// assigned functional scope.
        /// </summary>
        public ViewDataCollection<CachedFunctionalScopeCommandConfigurationViewData> InitializeCache()
        {
            if (_contextProject == null)
            {
                return new ViewDataCollection<CachedFunctionalScopeCommandConfigurationViewData>();
            }

            _logger.Debug("Query database user");
            DatabaseUser databaseUser = _session.GetDatabaseUser();
            _logger.Debug("Query database user finished");

            _logger.Debug("Query project user");
            // Joins ProjectUser to its User under alias "u" and keeps rows owned by the context
            // project whose user belongs to the session's database user; only the first match is
            // used.
            ProjectUser projectUser = _session.GetNHibernateSession()
                .CreateCriteria<ProjectUser>()
                .CreateAlias("User", "u")
                .Add(Restrictions.Eq("Owner", _contextProject))
                .Add(Restrictions.Eq("u.DatabaseUser", databaseUser))
                .List<ProjectUser>()
                .FirstOrDefault();
            _logger.Debug("Query project user finished");

            if (projectUser == null)
            {
                return new ViewDataCollection<CachedFunctionalScopeCommandConfigurationViewData>();
            }

            return GetHiddenCommandConfigurationsForProjectUser(projectUser);
        }

        private ViewDataCollection<CachedFunctionalScopeCommandConfigurationViewData> GetHiddenCommandConfigurationsForProjectUser(ProjectUser projectUser)
        {
            _logger.Debug("Query assigned functional scopes");
            // Stored in the field because BuildCommandConfigurations iterates these scopes again
            // later.
            _functionalScopes = projectUser.GetAllFunctionalScopesRecursive().ToList();
            _logger.Debug("Query assigned functional scopes finished");

            if (_functionalScopes.Count == 0)
            {
                return new ViewDataCollection<CachedFunctionalScopeCommandConfigurationViewData>();
            }

            _logger.Debug("Initializing functional scope stereotype configurations");
            // Flattens the configurations of all collected scopes into one list, which
            // UnionAllHiddenCommandsPerStereoType groups by stereotype.
            _functionalScopeStereoTypeConfigurations = _functionalScopes.SelectMany(fs => fs.FunctionalScopeStereotypeConfigurations)
                .ToList();
            _logger.Debug("Initializing functional scope stereotype configurations finished");
            _logger.Debug("Deserializing functional scope stereotype configurations");
            // Dictionary.Add throws if two configurations share an Id, so each configuration may
            // appear only once among the collected scopes.
            _functionalScopeStereoTypeConfigurations.ForEach(c => _functionalScopeConfigurationToCommandConfiguration.Add(c.Id, DeserializeHiddenCommands(c)));
            _logger.Debug("Deserializing functional scope stereotype configurations finished");
            _logger.Debug("Initialize stereotypes");
            // Must come after the map above is filled and before BuildCommandConfigurations, whose
            // helpers read both the map and the stereotype cache.
            InitStereoTypeCache();
            _logger.Debug("Initialize stereotypes finished");
            _logger.Debug("Building command configurations");
            var functionalScopeCachedCommandViewData = BuildCommandConfigurations();
            _logger.Debug("Building command configurations finished");

            return new ViewDataCollection<CachedFunctionalScopeCommandConfigurationViewData>(
                functionalScopeCachedCommandViewData.ToList());
        }

        private void InitStereoTypeCache()
        {
            var stereoTypes = _contextProject.GetAllStereoTypesOfProject(_session).ToList();
            _stereoTypeCache = new StereoTypeCache(stereoTypes);
        }

        /// <summary>
        /// Starts from the union of hidden commands over all scopes, then narrows it per scope.
        /// Example: on stereotype S, scope A with Write access hides {Delete} and scope B with Read
        /// access hides {Delete, Edit}. The union is {Delete, Edit}. Merging A removes Edit,
        /// because A does not hide it and A has Write. Merging B removes nothing, because B lacks
        /// Write. S ends with {Delete}.
        /// </summary>
        private IEnumerable<CachedFunctionalScopeCommandConfigurationViewData> BuildCommandConfigurations()
        {
            Dictionary<IStereoType, List<CachedFunctionalScopeCommandConfigurationViewData>> hiddenCommandsPerStereoType = UnionAllHiddenCommandsPerStereoType();

            foreach (FunctionalScope functionalScope in _functionalScopes)
            {
                foreach (FunctionalScopeStereotypeConfiguration stereotypeConfig in functionalScope.FunctionalScopeStereotypeConfigurations)
                {
                    IEnumerable<CachedFunctionalScopeCommandConfigurationViewData> hiddenCommands = CreateCacheViewsForHiddenCommands(stereotypeConfig);
                    // Every configured stereotype already has an entry from the union, so this
                    // call only removes commands.
                    MergeHiddenCommands(hiddenCommandsPerStereoType, stereotypeConfig.StereoType, stereotypeConfig.FunctionalScopeAccessKind, hiddenCommands);
                }

                Dictionary<IStereoType, FunctionalScopeStereotypeConfiguration> missingStereoTypesToInclude =
                    GetMissingStereoTypesToIncludeViaInheritance(functionalScope);
                foreach (KeyValuePair<IStereoType, FunctionalScopeStereotypeConfiguration> keyValuePair in missingStereoTypesToInclude)
                {
                    IStereoType missingStereoType = keyValuePair.Key;
                    // Reads the ancestor's list as narrowed so far, so the unconfigured stereotype
                    // inherits the current state re-labelled with its own Id and name.
                    List<CachedFunctionalScopeCommandConfigurationViewData> hiddenCommandsForStereoType = hiddenCommandsPerStereoType[keyValuePair.Value.StereoType];
                    MergeHiddenCommands(
                        hiddenCommandsPerStereoType, 
                        missingStereoType, 
                        keyValuePair.Value.FunctionalScopeAccessKind, 
                        CreateCachedCommandViews(missingStereoType, hiddenCommandsForStereoType));
                }
            }

            // The result is all views of all stereotypes in one sequence; the stereotype each
            // belongs to is carried in StereoTypeId and StereoTypeName.
            return hiddenCommandsPerStereoType.Values.SelectMany(cmd => cmd);
        }

        /// <summary>
        /// Unions the hidden-command views of every configuration that targets the same stereotype,
        /// across all scopes, ignoring access kinds.
        /// </summary>
        private Dictionary<IStereoType, List<CachedFunctionalScopeCommandConfigurationViewData>> UnionAllHiddenCommandsPerStereoType()
        {
            var commandViewsPerStereoType =
                new Dictionary<IStereoType, List<CachedFunctionalScopeCommandConfigurationViewData>>();

            foreach (var groupedConfigs in _functionalScopeStereoTypeConfigurations.GroupBy(config => config.StereoType))
            {
                // Each fold step unions the running list with one configuration's views, then
                // keeps the first view per command name and stereotype name pair, so duplicates
                // drop out whatever equality the view type uses.
                commandViewsPerStereoType[groupedConfigs.Key] =
                    groupedConfigs.Aggregate(
                        new List<CachedFunctionalScopeCommandConfigurationViewData>(),
                        (hiddenCommands, config) => hiddenCommands.
                            Union(CreateCacheViewsForHiddenCommands(config)).
                            DistinctBy(cmd => new
                            {
                                cmd.CommandName,
                                cmd.StereoTypeName
                            }).
                            ToList());
            }

            return commandViewsPerStereoType;
        }

        /// <summary>
        /// Splits a configuration's commands by their origin. A command counts as defined here when
        /// its origin is empty, "0", this stereotype's Id or this stereotype's hierarchy string;
        /// these become views for this stereotype. Example: for stereotype Id 42, an origin of "42"
        /// is defined here while "17" is inherited. An inherited command is kept only if the
        /// whole-hierarchy check passes, and then it is copied to every stereotype the cache
        /// returns for its original stereotype's hierarchy.
        /// </summary>
        private IEnumerable<CachedFunctionalScopeCommandConfigurationViewData> CreateCacheViewsForHiddenCommands(
            FunctionalScopeStereotypeConfiguration stereoTypeConfig)
        {
            IList<FunctionalScopeCommandConfiguration> commandConfigsOfStereoType = _functionalScopeConfigurationToCommandConfiguration[stereoTypeConfig.Id];
            string stereoTypeId = stereoTypeConfig.StereoType.Id.ToString();
            string stereoTypeHierarchy = stereoTypeConfig.StereoType.GetStereoTypeHierarchy(_session);
            var commandConfigHiddenViaInheritance = 
                commandConfigsOfStereoType.Where(cmd => !String.IsNullOrEmpty(cmd.OriginalStereoTypeIdOrHierarchy) && cmd.OriginalStereoTypeIdOrHierarchy != "0" &&
                                                        cmd.OriginalStereoTypeIdOrHierarchy != stereoTypeId && cmd.OriginalStereoTypeIdOrHierarchy != stereoTypeHierarchy).
                                                        ToList();
            // Except removes the entries picked above; both lists hold the same instances, so they
            // match.
            var commandConfigsDefinedInStereoType = commandConfigsOfStereoType.Except(commandConfigHiddenViaInheritance);

            var result = CreateCachedCommandViews(stereoTypeConfig.StereoType, commandConfigsDefinedInStereoType).ToList();

            foreach (FunctionalScopeCommandConfiguration createCommand in commandConfigHiddenViaInheritance)
            {
                if (IsCommandHiddenInWholeStereoTypeHierarchy(createCommand, stereoTypeConfig))
                {
                    IStereoType originalStereoType = GetOriginalStereoType(createCommand);
                    if (originalStereoType == null)
                    {
                        // Inherited commands whose origin cannot be resolved to a stereotype are
                        // dropped.
                        continue;
                    }

                    IEnumerable<CachedFunctionalScopeCommandConfigurationViewData> templateList = 
                        _stereoTypeCache.GetStereoTypeHierarchy(originalStereoType).
                                         SelectMany(st => CreateCachedCommandViews(st, new []{ createCommand }));
                    result.AddRange(templateList);
                }
            }

            return result;
        }

        private bool IsCommandHiddenInWholeStereoTypeHierarchy(
            FunctionalScopeCommandConfiguration command,
            FunctionalScopeStereotypeConfiguration stereoTypeConfig)
        {
            // A prefix match, so any command name that extends the user-defined create-with-form
            // command name qualifies.
            if (command.CommandName.StartsWith(_userDefinedCreateWithFormCommand))
            {
                return true;
            }

            // Every configuration of the same scope under the same root must hide a command of
            // this name. If there is no such configuration, All yields true and the command counts
            // as hidden.
            return GetStereoTypeConfigsWithSameObjectifType(stereoTypeConfig).
                   Select(c => _functionalScopeConfigurationToCommandConfiguration[c.Id]).
                   All(hiddenCommands => hiddenCommands.Any(cmd => cmd.CommandName == command.CommandName));
        }

        /// <summary>
        /// The root is the nearest stereotype, starting from the configuration's own, that has an
        /// ObjectiFType or counts as a root. Matching configurations are limited to the
        /// configuration's own functional scope.
        /// </summary>
        private IEnumerable<FunctionalScopeStereotypeConfiguration> GetStereoTypeConfigsWithSameObjectifType(FunctionalScopeStereotypeConfiguration stereoTypeConfigInHierarchy)
        {
            IStereoType rootStereoType = GetStereoTypeOrFirstParentWithObjectifType(stereoTypeConfigInHierarchy.StereoType);
            if (rootStereoType == null)
            {
                return Enumerable.Empty<FunctionalScopeStereotypeConfiguration>();
            }

            return stereoTypeConfigInHierarchy.FunctionalScope.
                FunctionalScopeStereotypeConfigurations.
                Where(config => IsStereotypeOrSubStereotypeOf(config.StereoType, rootStereoType));
        }

        /// <summary>
        /// Compares by Id while walking up SuperStereotype links, so a stereotype matches itself
        /// and every ancestor.
        /// </summary>
        public bool IsStereotypeOrSubStereotypeOf(IStereoType subStereoType, IStereoType stereoType)
        {
            if (subStereoType.Id == stereoType.Id)
            {
                return true;
            }

            return subStereoType.SuperStereotype != null && 
                   IsStereotypeOrSubStereotypeOf(subStereoType.SuperStereotype, stereoType);
        }

        /// <summary>
        /// Stops at the first stereotype with a non-empty ObjectiFType or one that counts as a
        /// root, climbing one parent per call.
        /// </summary>
        private IStereoType GetStereoTypeOrFirstParentWithObjectifType(IStereoType stereoType)
        {
            if (!String.IsNullOrEmpty(stereoType.ObjectiFType) || IsStereoTypeConsideredRootStereoType(stereoType))
            {
                return stereoType;
            }

            if (stereoType.SuperStereotype != null)
            {
                return GetStereoTypeOrFirstParentWithObjectifType(stereoType.SuperStereotype);
            }

            return null;
        }

        /// <summary>
        /// Treats a stereotype as a root when it has no parent or when its parent's name is one
        /// that StereoTypeFilters forbids as a functional-scope base.
        /// </summary>
        private bool IsStereoTypeConsideredRootStereoType(IStereoType stereoType)
        {
            if (stereoType.SuperStereotype == null)
            {
                return true;
            }

            return StereoTypeFilters.IsFunctionalScopeForbiddenBaseStereoType(stereoType.SuperStereotype.Name);
        }

        /// <summary>
        /// A purely numeric origin such as "17" is loaded by Id through the session; any other
        /// text, such as "A|B", is resolved as a pipe-separated name hierarchy.
        /// </summary>
        private IStereoType GetOriginalStereoType(FunctionalScopeCommandConfiguration cmdConfig)
        {
            if (long.TryParse(cmdConfig.OriginalStereoTypeIdOrHierarchy, out long stereoTypeId))
            {
                return _session.QueryEntity<IStereoType>(stereoTypeId);
            }

            return GetStereoTypeByHierarchy(cmdConfig.OriginalStereoTypeIdOrHierarchy);
        }

        /// <summary>
        /// Searches for the <see cref="IStereoType"/> with the name provided per hierarchy. Hierarchy is 
        /// seperated by a pipe character. Order is always *from parent to child*. I.e.
        /// Stereotype D inherits from C, which extends B. B extends A. This gives: A | B | C | D.
        /// </summary>
        private IStereoType GetStereoTypeByHierarchy(string stereoTypeHierarchy)
        {
            if (string.IsNullOrEmpty(stereoTypeHierarchy))
            {
                throw new ArgumentException("stereoTypeHierarchy");
            }

            // Reversal puts the most derived name first. Example: "A|B|C" becomes ["C", "B", "A"].
            var chainOfHierarchy = stereoTypeHierarchy.Split('|').AsEnumerable().Reverse().ToArray();
            if (chainOfHierarchy.Length == 0)
            {
                return null;
            }

            IStereoType stereoType;
            try
            {
                // Looks the most derived name up in the cache's global name index; an exception
                // during the lookup is treated like a missing name.
                if (!_stereoTypeCache.GlobalStereoTypeByName.TryGetValue(chainOfHierarchy.First(), out stereoType))
                {
                    return null;
                }
            }
            catch
            {
                stereoType = null;
            }

            if (stereoType == null)
            {
                return null;
            }

            /* chainOfHierarchy has been reversed, first is the direct stereotype, last is the top base type.
             * Search through whole hierarchy and compare name of every stereotype with the stereotype name of the 
             * hierarchy from inner (position in chain greater than 0). 
             * Continue search until no match is found.
             */
            foreach (string stereoTypeName in chainOfHierarchy.Skip(1))
            {
                stereoType = _stereoTypeCache.GetStereoTypeHierarchy(stereoType).FirstOrDefault(s => s.Name == stereoTypeName);
                if (stereoType == null)
                {
                    break;
                }
            }

            return stereoType;
        }

        /// <summary>
        /// With no entry yet for the stereotype, the new commands become its list. With an existing
        /// entry, nothing is added; only commands the new set does not hide are removed, and only
        /// when the access kind allows it.
        /// </summary>
        private void MergeHiddenCommands(
            Dictionary<IStereoType, List<CachedFunctionalScopeCommandConfigurationViewData>> currentlyHiddenCommandsByStereoType,
            IStereoType contextStereoType,
            AccessKind contextStereoTypeAccessKind,
            IEnumerable<CachedFunctionalScopeCommandConfigurationViewData> additionalHiddenCommands)
        {
            if (currentlyHiddenCommandsByStereoType.TryGetValue(contextStereoType, out List<CachedFunctionalScopeCommandConfigurationViewData> commandsOfExistingStereoType))
            {
                /* Remove command from hidden commands if command is missing in additional hidden commands and 
                 * command is available for given access kind. If command is hidden via the additional hidden commands,
                 * the existing command will be overwritten in the next step. If the command is not present in the existing stereotype,
                 * it does not have to be removed, because there is no command to overwrite.
                 */
                commandsOfExistingStereoType.RemoveAll(currentCmd =>
                {
                    // A lazy additionalHiddenCommands sequence is enumerated again for every
                    // current command tested.
                    return additionalHiddenCommands.All(additionalCmd => additionalCmd.CommandName != currentCmd.CommandName) && 
                           IsCommandAvailableForAccessKind(currentCmd, contextStereoTypeAccessKind);
                });
            }
            else
            {
                currentlyHiddenCommandsByStereoType[contextStereoType] = additionalHiddenCommands.ToList();
            }
        }

        private bool IsCommandAvailableForAccessKind(CachedFunctionalScopeCommandConfigurationViewData command, AccessKind availableAccessKind)
        {
            // The result depends only on whether the access kind includes the Write flag.
            return availableAccessKind.HasFlag(AccessKind.Write);
        }

        private IList<FunctionalScopeCommandConfiguration> DeserializeHiddenCommands(FunctionalScopeStereotypeConfiguration sourceEntity)
        {
            // Parses the configuration's HiddenCommands XML into the command list stored in the
            // per-configuration map.
            return FunctionalScopeCommandConfigurationList.FromXml(sourceEntity.HiddenCommands).CommandConfigurations;
        }

        /// <summary>
        /// Lazily maps each command configuration to a view bound to the context stereotype's Id,
        /// version and name.
        /// </summary>
        private IEnumerable<CachedFunctionalScopeCommandConfigurationViewData> CreateCachedCommandViews(
            IStereoType contextStereoType,
            IEnumerable<FunctionalScopeCommandConfiguration> commandConfigurations)
        {
            return commandConfigurations.Select(cmd => new CachedFunctionalScopeCommandConfigurationViewData
            {
                CommandName = cmd.CommandName,
                StereoTypeId = new EntityId(StereoTypeFullTypeName, contextStereoType.Id.ToString(), contextStereoType.Version),
                StereoTypeName = contextStereoType.Name
            });
        }

        /// <summary>
        /// Copies only the command name from each existing view, rebinding it to the context
        /// stereotype; the source view's stereotype is discarded.
        /// </summary>
        private IEnumerable<CachedFunctionalScopeCommandConfigurationViewData> CreateCachedCommandViews(
            IStereoType contextStereoType,
            IEnumerable<CachedFunctionalScopeCommandConfigurationViewData> commandConfigurations)
        {
            return commandConfigurations.Select(cmd => new CachedFunctionalScopeCommandConfigurationViewData
            {
                CommandName = cmd.CommandName,
                StereoTypeId = new EntityId(StereoTypeFullTypeName, contextStereoType.Id.ToString(), contextStereoType.Version),
                StereoTypeName = contextStereoType.Name
            });
        }

        /// <summary>
        /// Maps each project stereotype that has no configuration in this scope to the
        /// configuration of its nearest configured ancestor. Stereotypes without any configured
        /// ancestor are left out.
        /// </summary>
        private Dictionary<IStereoType, FunctionalScopeStereotypeConfiguration> GetMissingStereoTypesToIncludeViaInheritance(
                FunctionalScope functionalScope)
        {
            var missingStereoTypes = new Dictionary<IStereoType, FunctionalScopeStereotypeConfiguration>();
            foreach (IStereoType missingStereoType in GetStereoTypesMissingConfigurations(functionalScope))
            {
                // stereo type has no parent, so it cannot inherit from a configured type
                if (missingStereoType.SuperStereotype == null)
                {
                    continue;
                }

                // get the functional scope stereo type configuration closest to the missing stereo type
                FunctionalScopeStereotypeConfiguration superStereoTypeConfiguration =
                    GetClosestSuperStereoTypeConfiguration(missingStereoType, functionalScope.FunctionalScopeStereotypeConfigurations);
                if (superStereoTypeConfiguration == null)
                {
                    continue;
                }

                missingStereoTypes[missingStereoType] = superStereoTypeConfiguration;
            }

            return missingStereoTypes;
        }

        private IEnumerable<IStereoType> GetStereoTypesMissingConfigurations(FunctionalScope functionalScope)
        {
            // Collects the Ids of stereotypes the scope configures; cached stereotypes are matched
            // against them by Id.
            IList<long> stereoTypeIds = functionalScope
                .FunctionalScopeStereotypeConfigurations
                .Select(c => c.StereoType.Id).ToList();

            return _stereoTypeCache.ContextStereoTypes.
                                Where(stereo => !stereoTypeIds.Contains(stereo.Id));
        }
        
        /// <summary>
        /// Get closest matching <see cref="FunctionalScopeStereotypeConfiguration"/> of the stereoTypes base stereotype.
        /// First it checks all the available configurations for the super stereo type and recursively calls itself until
        /// a match is found or the stereoType has no super stereo type.
        /// </summary>
        private FunctionalScopeStereotypeConfiguration GetClosestSuperStereoTypeConfiguration(
            IStereoType stereoType,
            ICollection<FunctionalScopeStereotypeConfiguration> availableConfigurations)
        {
            // Reaching the top of the chain without a configured ancestor yields null.
            if (stereoType == null || stereoType.SuperStereotype == null)
            {
                return null;
            }

            FunctionalScopeStereotypeConfiguration stereoTypeConfig =
                availableConfigurations.FirstOrDefault(config => config.StereoType.Id == stereoType.SuperStereotype.Id);
            if (stereoTypeConfig != null)
            {
                return stereoTypeConfig;
            }

            return GetClosestSuperStereoTypeConfiguration(stereoType.SuperStereotype, availableConfigurations);
        }
    }
}
