/*
 * Copies data from elements of a source project onto elements of a target project and records how
 * the import went. User-defined property values move between two elements whose stereotypes match.
 * The copy walks up both stereotype hierarchies, while matching, lookup and writes go to the
 * stereotype synchronizer passed in. Before a create or update, rights are checked through the
 * shared import cache. A failed check throws an access exception whose message encodes a
 * localization key and its arguments. Log entries collect in one list per instance, which callers
 * read through LogEntries.
 */
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject
{
    internal abstract class DeriveRequirementsElementSynchronizer : DeriveRequirementsSynchronizerBase
    {
        /// <summary>
        /// Marks an exception message as a localization key with arguments rather than plain text;
        /// GetErrorMessage produces "_MESSAGE_|key|arg1|arg2".
        /// </summary>
        private const string MessagePrefix = "_MESSAGE_|";

        private const string PropertyTypeMismatchLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_PropertyUpdateSkipped_TypeMismatch";
        private const string PropertyValueMismatchLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_PropertyUpdateSkipped_ValueFormatMismatch";
        private const string ErrorParentNoCreateRightsLocalizationKey = "DeriveRequirementsFromProjectDialog_Error_ParentNoCreationRights";
        private const string ErrorElementNoEditRightsLocalizationKey = "DeriveRequirementsFromProjectDialog_Error_ElementNoEditRights";
        private const string ErrorElementNoRelationshipCreateRightsLocalizationKey = "DeriveRequirementsFromProjectDialog_Error_ElementNoRelationshipCreateRights";
        private const string ErrorStereoTypeNoCreateRightsLocalizationKey = "DeriveRequirementsFromProjectDialog_Error_StereotypeNoCreationRights";
        private const string ErrorStereoTypeNoRelationshipCreateRightsLocalizationKey = "DeriveRequirementsFromProjectDialog_Error_StereotypeRelationshipNoCreationRights";
        private const string ErrorStereoTypeNoEditRightsLocalizationKey = "DeriveRequirementsFromProjectDialog_Error_StereoTypeNoEdit";

        protected readonly DeriveRequirementsStereoTypeSynchronizer _stereotypeSynchronizer;
        /// <summary>
        /// Filled by both AddLogEntry overloads. LogEntries hands out this same list, so callers
        /// see entries added later and can change it.
        /// </summary>
        private readonly IList<DeriveImportLogEntry> _deriveImportLogEntries = new List<DeriveImportLogEntry>();

        public DeriveRequirementsElementSynchronizer(RiaSession session, Project sourceProject, Project targetProject, DeriveRequirementsImportCache cache, DeriveRequirementsStereoTypeSynchronizer stereotypeSynchronizer) : base(session, sourceProject, targetProject, cache)
        {
            _stereotypeSynchronizer = stereotypeSynchronizer;
        }
        /// <summary>
        /// Finds the common matching stereotype pair of the two elements, or throws a plain
        /// Exception if there is none. It then loads each element's updateable user properties from
        /// its own project and passes both dictionaries to the recursive overload.
        /// </summary>
        protected void UpdateUserDefinedProperties(IElement sourceElement, IElement targetElement, DeriveImportLogEntry logEntry)
        {
            IStereoType sourceStereoType;

            if (!_stereotypeSynchronizer.GetCommonMatchingStereoType(sourceElement.StereoType, targetElement.StereoType, out sourceStereoType, out IStereoType targetStereoType))
            {
                throw new Exception("stereotype not matched");
            }

            // Both dictionaries are keyed by property type id, as the lookups in
            // UpdateUserDefinedProperty show.
            IDictionary<Int64, IProperty> sourceElementProperties = _stereotypeSynchronizer.GetUpdateableUserProperties(sourceElement, _sourceProject);
            IDictionary<Int64, IProperty> targetElementProperties = _stereotypeSynchronizer.GetUpdateableUserProperties(targetElement, _targetProject);

            UpdateUserDefinedProperties(targetElement, targetStereoType, targetElementProperties, sourceStereoType, sourceElementProperties, logEntry);
        }
        /// <summary>
        /// Handles the property types of the given stereotype level, then recurses into the super
        /// stereotypes of both sides. It stops as soon as either side is null, so levels that exist
        /// on only one side are skipped. For example, with target A→Base and source A'→Base'→Root',
        /// it processes A/A', then Base/Base', then returns at Root'/null.
        /// </summary>
        private void UpdateUserDefinedProperties(IElement targetElement, IStereoType matchingTargetStereoType, IDictionary<Int64, IProperty> existingTargetElementProperties, IStereoType matchingSourceStereoType, IDictionary<Int64, IProperty> existingSourceElementProperties, DeriveImportLogEntry logEntry)
        {
            if (matchingTargetStereoType == null || matchingSourceStereoType == null)
            {
                return;
            }

            foreach (IPropertyType sourcePropertyType in _stereotypeSynchronizer.GetContextProjectPropertyTypes(matchingSourceStereoType, _sourceProject))
            {
                
                // Property types the stereotype synchronizer rejects are skipped without any log
                // detail.
                if(!_stereotypeSynchronizer.IsValidPropertyType(sourcePropertyType))
                {
                    continue;
                }

                IPropertyType targetPropertyType;

                // if the target project does not contain the property type of the source project or the property types are no identical, only copy those that exist in the target project and log issues
                if (!_stereotypeSynchronizer.GetTargetPropertyType(matchingTargetStereoType, sourcePropertyType, out targetPropertyType))
                {
                    AddPropertyUpdateDetailMessage(logEntry, PropertyTypeMismatchLocalizationKey, sourcePropertyType.Name, matchingTargetStereoType.Name);
                    continue;
                }

                // Large string values are copied only when source and target use the same large
                // text format. Otherwise a value-format detail is logged and the property is left
                // alone. Other property types get no format check here.
                if (sourcePropertyType.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY && sourcePropertyType.LargeTextFormat != targetPropertyType.LargeTextFormat)
                {
                    AddPropertyUpdateDetailMessage(logEntry, PropertyValueMismatchLocalizationKey, sourcePropertyType.Name);
                    continue;
                }

                UpdateUserDefinedProperty(targetElement, matchingTargetStereoType, targetPropertyType, existingTargetElementProperties, sourcePropertyType, existingSourceElementProperties);
            }

            UpdateUserDefinedProperties(targetElement, matchingTargetStereoType.SuperStereotype, existingTargetElementProperties, matchingSourceStereoType.SuperStereotype, existingSourceElementProperties, logEntry);
        }
        /// <summary>
        /// The source element's own value always wins. Without one, the source property type's
        /// default is written, but only if the target element has no value for that property yet.
        /// If neither applies, the target stays as it is. The target type's default is never
        /// consulted.
        /// </summary>
        private void UpdateUserDefinedProperty(IElement targetElement, IStereoType matchingTargetStereoType, IPropertyType targetPropertyType, IDictionary<Int64, IProperty> existingTargetElementProperties, IPropertyType sourcePropertyType, IDictionary<Int64, IProperty> existingSourceElementProperties)
        {
            IProperty sourceProperty = null;

            Boolean sourceElementHasProperty = existingSourceElementProperties.TryGetValue(sourcePropertyType.Id, out sourceProperty);

            Boolean targetElementHasPropertySet = existingTargetElementProperties.TryGetValue(targetPropertyType.Id, out IProperty unused);
            if (sourceElementHasProperty)
            {
                _stereotypeSynchronizer.UpdateTargetElementProperty(targetElement, targetPropertyType, sourceProperty);
            }
            else if (sourcePropertyType.DefaultValue != null && !targetElementHasPropertySet)
            {
                _stereotypeSynchronizer.UpdateTargetElementProperty(targetElement, targetPropertyType, sourcePropertyType.DefaultValue);
            }
        }

        protected void AddLogEntry(DeriveImportLogEntry entryToAdd)
        {
            _deriveImportLogEntries.Add(entryToAdd);
        }

        /// <summary>
        /// Wraps the message in a new entry with the given result and appends it to the shared
        /// list.
        /// </summary>
        protected void AddLogEntry(DeriveImportResult result, string message, params string[] values)
        {
            var entry = new DeriveImportLogEntry(result).AddLocalizableMessage(message, values);
            _deriveImportLogEntries.Add(entry);
        }
        /// <summary>
        /// A null entry is ignored. With no values, the single-argument detail overload is used
        /// instead of passing an empty array.
        /// </summary>
        protected void LogDetailLocalized(DeriveImportLogEntry logEntry, string message, params string[] values)
        {
            if (logEntry == null)
            {
                return;
            }

            if (values == null || values.Length == 0)
            {
                logEntry.AddLocalizableDetail(message);
            }
            else
            {
                logEntry.AddLocalizableDetail(message, values);
            }
        }

        public IList<DeriveImportLogEntry> LogEntries => _deriveImportLogEntries;

        /// <summary>
        /// Unlike LogDetailLocalized, it always passes the values array, even when it is empty.
        /// </summary>
        protected void AddPropertyUpdateDetailMessage(DeriveImportLogEntry logEntry, string message, params string[] values)
        {
            if (logEntry == null)
            {
                return;
            }

            logEntry.AddLocalizableDetail(message, values);
        }

        /// <summary>
        /// Checks the parent's Create right first, then the child stereotype's Create right in the
        /// target project. The first failure writes a technical log line and throws with the
        /// required kind, the current kind and an encoded localized message. Both results come from
        /// the cache, so repeated checks for the same parent or stereotype are not queried again.
        /// </summary>
        protected void AssertRightsToCreateElement(IElement parentElement, IStereoType contextChildStereoType)
        {

            if (!_cache.HasElementCreateRights(_session, parentElement, out AccessKind currentAccessKind))
            {
                _logger.Error($"Element {GetQualifiedPath(parentElement)} with stereotype {parentElement.StereoType.Name} does not have required rights to create child elements. Required right: Create.");
                var message = GetErrorMessage(ErrorParentNoCreateRightsLocalizationKey, parentElement.Name);
                throw new InsufficientAccessRightsException(AccessKind.Create, currentAccessKind, message);
            }

            if (!_cache.HasStereoTypeCreateRight(_session, _targetProject, contextChildStereoType, out AccessKind currentStereoTypeAccessKind))
            {
                _logger.Error($"Element with stereotype {contextChildStereoType.Name} could not be created. Required right: Create");
                var message = GetErrorMessage(ErrorStereoTypeNoCreateRightsLocalizationKey, contextChildStereoType.Name);
                throw new InsufficientAccessRightsException(AccessKind.Create, currentStereoTypeAccessKind, message);
            }
        }

        /// <summary>
        /// Same pattern with Write rights, except that the stereotype right is checked against the
        /// given creationContext project rather than the target project.
        /// </summary>
        protected void AssertRightsToUpdateElement(IElement contextElement, IStereoType contextStereoType, Project creationContext)
        {
            if (!_cache.HasElementWriteRights(_session, contextElement, out AccessKind currentAccessKind))
            {
                _logger.Error($"Element {GetQualifiedPath(contextElement)} with stereotype {contextElement.StereoType.Name} does not have required rights to be updated. Required right: Write.");
                var message = GetErrorMessage(ErrorElementNoEditRightsLocalizationKey, contextElement.Name);
                throw new InsufficientAccessRightsException(AccessKind.Write, currentAccessKind, message);
            }

            if (!_cache.HasStereoTypeWriteRight(_session, creationContext, contextStereoType, out AccessKind currentStereoTypeAccessKind))
            {
                _logger.Error($"Element with stereotype {contextStereoType.Name} could not be updated. Required right: Write.");
                var message = GetErrorMessage(ErrorStereoTypeNoEditRightsLocalizationKey, contextStereoType.Name);
                throw new InsufficientAccessRightsException(AccessKind.Write, currentStereoTypeAccessKind, message);
            }
        }

        /// <summary>
        /// The client element's Write right is checked directly on the element, not through the
        /// cache. The relationship stereotype's Create right is then checked in the target project.
        /// The localized message gets three arguments: relationship stereotype name, client name
        /// and server name.
        /// </summary>
        protected void AssertRightsToCreateRelationship(IStereoType contextRelationshipStereoType, IElement clientElement, IElement serverElement)
        {
            if (!clientElement.HasWriteAccessKind(_session, out AccessKind accessKind))
            {
                _logger.Error($"Element {GetQualifiedPath(clientElement)} with stereotype {clientElement.StereoType.Name} does not have required rights to create relationships. Required right: Write.");
                var message = GetErrorMessage(ErrorElementNoRelationshipCreateRightsLocalizationKey, contextRelationshipStereoType.Name, clientElement.Name,
                    serverElement.Name);
                throw new InsufficientAccessRightsException(AccessKind.Write, accessKind, message);
            }

            if (!_cache.HasStereoTypeCreateRight(_session, _targetProject, contextRelationshipStereoType, out AccessKind currentAccessKind))
            {
                _logger.Error($"Relationship with stereotype {contextRelationshipStereoType.Name} could not be created. Required right: Create.");
                var message = GetErrorMessage(ErrorStereoTypeNoRelationshipCreateRightsLocalizationKey, contextRelationshipStereoType.Name);
                throw new InsufficientAccessRightsException(AccessKind.Create, currentAccessKind, message);
            }
        }

        /// <summary>
        /// Gives "_MESSAGE_|key" with no trailing separator.
        /// </summary>
        private static string GetErrorMessage(string localizationKey)
        {
            return $"{MessagePrefix}{localizationKey}";
        }

        /// <summary>
        /// Arguments follow the key, each preceded by "|". For example, key K with values ["Req1",
        /// "Req2"] gives "_MESSAGE_|K|Req1|Req2".
        /// </summary>
        private static string GetErrorMessage(string localizationKey, params string[] values)
        {
            return $"{MessagePrefix}{localizationKey}|{string.Join("|", values)}";
        }

        /// <summary>
        /// Dot-separated technical path of the element, used only in the technical log lines.
        /// </summary>
        private string GetQualifiedPath(IElement element) => element.GetQualifiedTechnicalName(".");

        /// <summary>
        /// Static and named after this base type, so every derived synchronizer writes under the
        /// same logger.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(DeriveRequirementsElementSynchronizer));
    }
}
