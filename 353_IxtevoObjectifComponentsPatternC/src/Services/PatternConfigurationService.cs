/*
 * Loads a pattern's configuration into view objects for a dialog and writes the dialog's edits
 * back, covering both the ordered per-element configurations and the placeholder configuration.
 * Instances come only from the two factory methods. The init variant has no dialog data and serves
 * the Init methods. The update variant carries the dialog data that UpdatePlaceholders and
 * UpdatePatternElementConfigurations read, and both return the service so they can be chained. The
 * session, the pattern and the context project or organization (resolved once at construction) are
 * shared by every method, and element positions are renumbered consecutively from 1 on both the
 * read and the write path.
 */
#region using

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

#endregion

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.Services
{
    public class PatternConfigurationService
    {
        /// <summary>
        /// Resolved once in the constructor and used to check restriction stereotypes for pattern
        /// elements that are not artifacts.
        /// </summary>
        private readonly IElement _contextProjectOrOrganization;
        private readonly Pattern _pattern;
        /// <summary>
        /// Null when the service comes from CreateServiceForInit; both Update methods dereference
        /// it, so they need a service from CreateServiceForUpdate.
        /// </summary>
        private readonly PatternDialogData _patternDialogData;
        private readonly RiaSession _session;

        /// <summary>
        /// The constructor calls GetElementContext straight away, so the pattern must be non-null;
        /// both factories check this before calling it.
        /// </summary>
        private PatternConfigurationService(RiaSession session, Pattern pattern, PatternDialogData patternDialogData)
        {
            _session = session;
            _pattern = pattern;
            _patternDialogData = patternDialogData;
            _contextProjectOrOrganization = _pattern.GetElementContext(_session);
        }

        public static PatternConfigurationService CreateServiceForUpdate(RiaSession session, Pattern pattern, PatternDialogData patternDialogData)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }
            if (patternDialogData == null)
            {
                throw new ArgumentNullException(nameof(patternDialogData));
            }

            return new PatternConfigurationService(session, pattern, patternDialogData);
        }

        public static PatternConfigurationService CreateServiceForInit(RiaSession session, Pattern pattern)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            // No dialog data on this path, so only the Init methods may be used on the result.
            return new PatternConfigurationService(session, pattern, null);
        }

        /// <summary>
        /// Stored configurations are walked in Position order and matched to the pattern's current
        /// elements by Id. Configurations without an element, or whose element is no longer in the
        /// pattern, are skipped. Elements that have no configuration are then appended. Example:
        /// stored positions 2, 5 and 9, where the element of 5 is gone, come out as 1 and 2, and
        /// two unconfigured elements follow as 3 and 4.
        /// </summary>
        public IList<BoundaryEntityConfiguration> InitPatternElementConfigurations()
        {
            IElement contextProjectOrOrganization = _pattern.GetElementContext(_session);
            IList<BoundaryEntityConfiguration> boundaryEntityConfigurations = new List<BoundaryEntityConfiguration>();

            IList<IElement> patternElements = _pattern.GetPatternElements(_session, false);
            var patternElementConfigurations = _pattern.PatternElementConfigurations.OrderBy<PatternElementConfiguration, long>(c => c.Position).ToList();
            // Advanced only when an entry is added, so the returned positions have no gaps
            // whatever the stored values were.
            long nextFreePosition = 1;
            foreach (var configurationItem in patternElementConfigurations)
            {
                if (configurationItem.PatternElement == null)
                {
                    continue;
                }

                var patternElement = patternElements.FirstOrDefault(e => e.Id == configurationItem.PatternElement.Id);
                if (patternElement == null)
                {
                    continue;
                }

                // Removing a matched element leaves only unconfigured elements for the second
                // loop. If two configurations name the same element, the second one no longer
                // finds it and is skipped.
                patternElements.Remove(patternElement);

                var boundaryEntityConfiguration = GetOrCreateBoundaryEntityConfiguration(configurationItem, patternElement, nextFreePosition, contextProjectOrOrganization);

                boundaryEntityConfigurations.Add(boundaryEntityConfiguration);
                nextFreePosition++;
            }
                
            foreach (var patternElement in patternElements)
            {
                var boundaryEntityConfiguration = GetOrCreateBoundaryEntityConfiguration(null, patternElement, nextFreePosition, contextProjectOrOrganization);
                boundaryEntityConfigurations.Add(boundaryEntityConfiguration);
                nextFreePosition++;
            }
            return boundaryEntityConfigurations;
        }

        /// <summary>
        /// Stored placeholder entries whose name still occurs in the pattern are kept with their
        /// values. Names not yet configured are added with a name only. Stored entries that the
        /// pattern no longer uses stay in the list but are flagged obsolete. Example: stored A and
        /// B against pattern placeholders A and C gives A kept, C added and B obsolete.
        /// </summary>
        public PlaceholderConfiguration InitPlaceholders()
        {
            var patternPlaceholders = new PatternPlaceholderDefinitionInfo();
            var patternEntityPlaceholders = new PatternEntityPlaceholderDefinitionInfo();
            _pattern.GetPatternPlaceholdersWithoutEditableDynamicPlaceholders(_session, patternPlaceholders, patternEntityPlaceholders);
            var configuration = _pattern.GetPlaceholderConfiguration();

            var processedPlaceholders = new List<PlaceholderConfigurationPlaceholderDefinition>();
            foreach (var placeholder in patternPlaceholders.PlaceholdersDictionary)
            {
                var foundPlaceholder = configuration.Placeholders.FirstOrDefault(i => i.Name == placeholder.Key);
                if (foundPlaceholder != null)
                {
                    processedPlaceholders.Add(foundPlaceholder);
                }
                else
                {
                    var newPlaceholder = new PlaceholderConfigurationPlaceholderDefinition {Name = placeholder.Key};
                    configuration.Placeholders.Add(newPlaceholder);
                    processedPlaceholders.Add(newPlaceholder);
                }
            }

            // Entries are compared by name, so an entry counts as processed if any processed entry
            // shares its name.
            foreach (var placeholder in configuration.Placeholders.Where(p => processedPlaceholders.All(pp => pp.Name != p.Name)))
            {
                placeholder.IsObsolete = true;
            }

            InitEntityPlaceholders(patternEntityPlaceholders.AvailableEntityPlaceholders, configuration);

            return configuration;
        }

        /// <summary>
        /// Builds a completely new configuration from the dialog and replaces the stored one, so
        /// anything the dialog does not send is dropped. Nothing is saved to the session here; only
        /// the pattern's serialized string changes.
        /// </summary>
        public PatternConfigurationService UpdatePlaceholders()
        {
            var configuration = new PlaceholderConfiguration();

            foreach (var placeholderView in _patternDialogData.Placeholders.Items)
            {
                var placeholder = new PlaceholderConfigurationPlaceholderDefinition {Name = placeholderView.Name};
                foreach (var placeholderValueView in placeholderView.PlaceholderValues.Items)
                {
                    // Blank or whitespace-only values are ignored rather than stored as empty
                    // values.
                    if (string.IsNullOrWhiteSpace(placeholderValueView.Value))
                    {
                        continue;
                    }
                    
                    var placeholderValue = new PlaceholderConfigurationPlaceholderValue { Value = placeholderValueView.Value, IsDefault = placeholderValueView.IsDefault};
                    placeholder.Values.Add(placeholderValue);
                }

                // A placeholder whose values were all blank is left out entirely; a later
                // InitPlaceholders call re-adds it by name only if the pattern still uses it.
                if (placeholder.Values.Any())
                {
                    configuration.Placeholders.Add(placeholder);
                }
            }

            foreach (var entityWithPlaceholders in _patternDialogData.EntitiesWithPlaceholders.Items)
            {
                // Only properties mapped to a placeholder name are kept, and an entity left with
                // none is omitted.
                var filteredProperties = entityWithPlaceholders.PropertyPlaceholders.Items.Where(i => !string.IsNullOrWhiteSpace(i.PlaceholderName)).ToList();
                if (filteredProperties.Count == 0)
                {
                    continue;
                }

                var entityPlaceholder = new PlaceholderConfigurationEntityWithPlaceholders{UniqueIdentifier = entityWithPlaceholders.UniqueIdentifier};
                foreach (var property in filteredProperties)
                {
                    var propertyPlaceholder = new PlaceholderConfigurationEntityPropertyPlaceholder 
                    {
                        PropertyName = property.PropertyName, 
                        PlaceholderName = property.PlaceholderName, 
                        PropertyTypeKind = property.PropertyTypeKind
                    };
                    entityPlaceholder.Properties.Add(propertyPlaceholder);
                }

                configuration.EntityPlaceholders.Add(entityPlaceholder);
            }

            _pattern.PlaceholderConfiguration = configuration.Serialize();

            return this;
        }

        /// <summary>
        /// Does nothing for a pattern that is not yet persistent. Otherwise each dialog entry, in
        /// dialog Position order, updates the existing configuration for its element or a new one,
        /// which is then saved. The stored configurations the dialog did not touch are handled
        /// afterwards.
        /// </summary>
        public PatternConfigurationService UpdatePatternElementConfigurations()
        {
            if (!_pattern.IsEntityPersistent)
            {
                return this;
            }

            IList<IElement> patternElements = _pattern.GetPatternElements(_session, false);
            var contextConfigurations = _pattern.PatternElementConfigurations.ToList();
            var userInterfaceConfigurations = _patternDialogData.PatternElementConfigurations.Items.OrderBy(c => c.Position).ToList();
            
            long nextFreePosition = 1;
            foreach (var configuration in userInterfaceConfigurations)
            {
                // The view holds the element id as a string, so the entity Id is formatted with
                // the invariant culture before comparing.
                var configurationElement = patternElements.FirstOrDefault(e => e.Id.ToString(CultureInfo.InvariantCulture) == configuration.PatternElementId.Id);
                if(configurationElement == null)
                {
                    continue;
                }
                // Matched with == on the element object, not by Id as on the line above.
                var contextConfiguration = contextConfigurations.FirstOrDefault(c => c.PatternElement == configurationElement);

                if (contextConfiguration == null)
                {
                    contextConfiguration = new PatternElementConfiguration {Pattern = _pattern, PatternElement = configurationElement};
                }

                UpdatePatternElementConfigurationProperties(contextConfiguration, configurationElement, configuration, nextFreePosition);
                _session.SaveOrUpdate(contextConfiguration);
               
                // Both lists shrink as entries are consumed, so the loop below sees only stored
                // configurations the dialog did not reach and elements the dialog did not list.
                patternElements.Remove(configurationElement);
                contextConfigurations.Remove(contextConfiguration);

                nextFreePosition++;
            }

            // handle remaining contextConfigurations
            foreach (var remainingConfiguration in contextConfigurations.OrderBy(c => c.Position).ToList())
            {
                // remove excess configurations
                if (patternElements.FirstOrDefault(e => e == remainingConfiguration.PatternElement) == null)
                {
                    // Reached when this configuration's element is not among the pattern's
                    // elements left unmatched by the dialog.
                    remainingConfiguration.Remove();
                }

                // update  position of remaining configurations
                remainingConfiguration.Position = nextFreePosition;
                // Leftover configurations keep their previous relative order after the dialog
                // entries; three dialog entries and two leftovers give the leftovers positions 4
                // and 5.
                nextFreePosition++;
            }

            return this;
        }

        /// <summary>
        /// The restriction stereotype must be set before the default target is updated, because
        /// IsDefaultTargetElementValid reads the restriction from contextConfiguration.
        /// </summary>
        private void UpdatePatternElementConfigurationProperties(PatternElementConfiguration contextConfiguration, IElement configuredElement, PatternElementConfigurationViewData data, long index)
        {
            contextConfiguration.Position = index;

            // A null or empty label or description is stored as an empty string.
            contextConfiguration.Label = string.IsNullOrEmpty(data.Label) ? String.Empty : data.Label; ;
            contextConfiguration.Description = string.IsNullOrEmpty(data.Description) ? String.Empty : data.Description; ;

            // An exclusion request is kept only if the element allows exclusion; otherwise the
            // flag is stored as false.
            contextConfiguration.ExcludeElementOnApplyPattern = configuredElement.CanExcludePatternElement(_session) && data.ExcludeElementOnApplyPattern;

            var stereotypeRestrictionForTargetElement = TryGetStereotypeRestrictionForTargetElement(data);
            UpdateRestrictionStereoType(contextConfiguration, configuredElement, stereotypeRestrictionForTargetElement);
            UpdateDefaultTargetType(contextConfiguration, configuredElement, data);
        }

        /// <summary>
        /// A null id means no restriction. An id that no longer resolves to a stereotype is
        /// reported as an EntityVersionConflict.
        /// </summary>
        private IStereoType TryGetStereotypeRestrictionForTargetElement(PatternElementConfigurationViewData data)
        {
            if (data.RestrictionStereoTypeId == null)
            {
                return null;
            }

            var stereotypeRestrictionForTargetElement = EntityService.QueryEntity<IStereoType>(_session, data.RestrictionStereoTypeId);
            if (stereotypeRestrictionForTargetElement != null)
            {
                return stereotypeRestrictionForTargetElement;
            }

            throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

        }

        private void UpdateRestrictionStereoType(PatternElementConfiguration contextConfiguration, IElement configuredElement, IStereoType stereotypeRestrictionForTargetElement)
        {
            if (stereotypeRestrictionForTargetElement == null)
            {
                contextConfiguration.StereotypeRestrictionForTargetElement = null;
            }
            else
            {
                // Throws with both names in the message when the stereotype does not fit the
                // element.
                if (!IsRestrictionStereoTypeValid(configuredElement, stereotypeRestrictionForTargetElement))
                {
                    throw new Exception("Restriction stereotype " + stereotypeRestrictionForTargetElement.Name + " is not valid for pattern element " + configuredElement.Name);
                }
                contextConfiguration.StereotypeRestrictionForTargetElement = stereotypeRestrictionForTargetElement;
            }
        }

        /// <summary>
        /// Artifacts are checked against their artifact parent. Any other element is checked
        /// against its element or wrapper parent within the context resolved in the constructor.
        /// </summary>
        private bool IsRestrictionStereoTypeValid(IElement configuredElement, IStereoType stereotypeRestrictionForTargetElement)
        {
            var configuredArtifact = configuredElement as Artifact;

            if (configuredArtifact != null)
            {
                return configuredArtifact.IsStereoTypeValidForArtifactParent(stereotypeRestrictionForTargetElement);
            }
            return configuredElement.IsStereoTypeValidForElementOrWrapperParent(stereotypeRestrictionForTargetElement, _contextProjectOrOrganization);
        }

        /// <summary>
        /// A null id clears the default target. An id that no longer resolves raises an
        /// EntityVersionConflict, and a target that fails validation throws with the message from
        /// IsDefaultTargetElementValid.
        /// </summary>
        private void UpdateDefaultTargetType(PatternElementConfiguration contextConfiguration, IElement configuredElement, PatternElementConfigurationViewData data)
        {
            if (data.DefaultTargetElementId == null)
            {
                contextConfiguration.DefaultTargetElement = null;
                return;
            }

            var defaultTargetElement = EntityService.QueryEntity<IElement>(_session, data.DefaultTargetElementId);
            if (defaultTargetElement == null)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            string errorMessage;
            if (!IsDefaultTargetElementValid(configuredElement, defaultTargetElement, contextConfiguration, out errorMessage))
            {
                throw new Exception(errorMessage);
            }

            contextConfiguration.DefaultTargetElement = defaultTargetElement;
        }

        /// <summary>
        /// The target's stereotype must equal the restriction stereotype or be a sub-stereotype of
        /// it, when a restriction is set. It must also pass the same element check that restriction
        /// stereotypes go through. errorMessage is non-null only when false is returned.
        /// </summary>
        private bool IsDefaultTargetElementValid(IElement configuredElement, IElement defaultTargetElement, PatternElementConfiguration patternElementConfiguration, out string errorMessage)
        {
            errorMessage = null;

            if (patternElementConfiguration.StereotypeRestrictionForTargetElement != null && !defaultTargetElement.StereoType.IsStereotypeOrSubStereotypeOf(patternElementConfiguration.StereotypeRestrictionForTargetElement))
            {
                errorMessage = "Default target element " + defaultTargetElement.Name + " is not valid for restriction stereotype " + patternElementConfiguration.StereotypeRestrictionForTargetElement.Name;
                return false;
            }


            if (!IsRestrictionStereoTypeValid(configuredElement, defaultTargetElement.StereoType))
            {
                errorMessage = "Default target element " + defaultTargetElement.Name + " is not valid for pattern element " + configuredElement.Name;
                return false;
            }

            return true;
        }


        /// <summary>
        /// configurationItem is null for elements without a stored configuration. Such an element
        /// gets a null configuration id, an empty label and description, and the exclude flag
        /// false. Otherwise the exclude flag is true only when the element allows exclusion and the
        /// stored flag is set.
        /// </summary>
        private BoundaryEntityConfiguration GetOrCreateBoundaryEntityConfiguration(PatternElementConfiguration configurationItem, IElement element, long index, 
            IElement contextProjectOrOrganization)
        {
            bool canExcludeElementOnApplyPattern = element.CanExcludePatternElement(_session);
            bool excludeElementOnApplyPattern = canExcludeElementOnApplyPattern &&
                                                configurationItem != null && configurationItem.ExcludeElementOnApplyPattern;

            var boundaryEntityConfiguration = new BoundaryEntityConfiguration
            {
                PatternElementConfigurationEntityId = configurationItem == null ? null : EntityService.GetEntityId(_session, configurationItem),
                PatternElementId = EntityService.GetEntityId(_session, element),
                HierarchicalStereoTypeId = element.StereoType.HierarchicalSuperStereotypeId,
                Description = configurationItem == null ? string.Empty : configurationItem.Description,
                Label = configurationItem == null ? string.Empty : configurationItem.Label,
                Name = element.Name,
                ClientElementName = element.GetClientOrServerElementName(true),
                ServerElementName = element.GetClientOrServerElementName(false),
                Position = index,
                StereoTypeHierarchy = element.StereoType.GetStereoTypeHierarchy(_session),
                StereoTypeId = EntityService.GetEntityId(_session, element.StereoType),
                StereoTypeName = element.StereoType.Name,
                CanExcludeElementOnApplyPattern = canExcludeElementOnApplyPattern,
                ExcludeElementOnApplyPattern = excludeElementOnApplyPattern
            };

            // The remaining fields are filled by this extension, which also receives a possibly
            // null configurationItem.
            boundaryEntityConfiguration.InitPatternRelevantProperties(_session, configurationItem, element, contextProjectOrOrganization);

            return boundaryEntityConfiguration;
        }

        /// <summary>
        /// Rebuilds the entity placeholder list from the available entities. A stored entry with
        /// the same UniqueIdentifier is reused, keeping its property mappings, while its
        /// descriptive fields are refreshed from the available data. Stored entities that are no
        /// longer available are dropped, unlike plain placeholders, which are only flagged
        /// obsolete.
        /// </summary>
        private void InitEntityPlaceholders(IDictionary<string, PlaceholderConfigurationEntityWithPlaceholders> availableEntityPlaceholders, PlaceholderConfiguration configuration)
        {
            var configuredEntityPlaceholders = configuration.EntityPlaceholders.ToList();
            // Clearing first makes the result follow the order of the available dictionary and
            // removes unavailable entries.
            configuration.EntityPlaceholders.Clear();
            foreach (var availableEntityPlaceholder in availableEntityPlaceholders)
            {
                var entityPlaceholder = configuredEntityPlaceholders.FirstOrDefault(epc => epc.UniqueIdentifier == availableEntityPlaceholder.Key) 
                    ?? new PlaceholderConfigurationEntityWithPlaceholders { UniqueIdentifier = availableEntityPlaceholder.Key };

                entityPlaceholder.StereoTypeName = availableEntityPlaceholder.Value.StereoTypeName;
                entityPlaceholder.StereoTypeHierarchy = availableEntityPlaceholder.Value.StereoTypeHierarchy;
                entityPlaceholder.QualifiedPath = availableEntityPlaceholder.Value.QualifiedPath;
                entityPlaceholder.Name = availableEntityPlaceholder.Value.Name;

                var configuredProperties = entityPlaceholder.Properties.ToList();
                // Properties are rebuilt the same way, so stored properties that are no longer
                // available disappear.
                entityPlaceholder.Properties.Clear();
                foreach (var availableProperty in availableEntityPlaceholder.Value.Properties)
                {
                    var property = GetEntityPropertyPlaceholder(availableProperty, configuredProperties);
                    entityPlaceholder.Properties.Add(property);
                }

                // An entity with no available properties is not added back.
                if (entityPlaceholder.Properties.Count > 0)
                {
                    configuration.EntityPlaceholders.Add(entityPlaceholder);
                }
            }
        }

        /// <summary>
        /// A stored property matches only on both name and type kind. Example: stored Title of one
        /// kind mapped to placeholder X stays mapped if Title is still available with that kind. If
        /// the kind differs, the available entry replaces it and the mapping to X is lost.
        /// </summary>
        private PlaceholderConfigurationEntityPropertyPlaceholder GetEntityPropertyPlaceholder(PlaceholderConfigurationEntityPropertyPlaceholder availableProperty, List<PlaceholderConfigurationEntityPropertyPlaceholder> existingConfiguredProperties)
        {
            var property = existingConfiguredProperties.FirstOrDefault(pp => pp.PropertyName == availableProperty.PropertyName && pp.PropertyTypeKind == availableProperty.PropertyTypeKind);
            if (property == null)
            {
                property = availableProperty;
            }
            else
            {
                // The stored object keeps its placeholder name; only the localization key is taken
                // from the available entry.
                property.LocalizationKey = availableProperty.LocalizationKey;
            }

            return property;
        }
    }
}
