/*
 * Fills a pattern's placeholder definitions with starting values and gathers its entity property
 * placeholders into a flat list keyed by placeholder name. InitializePlaceholders is the only
 * public entry. It has the pattern load the placeholder sets, sets the name placeholders that come
 * from the context element, and then applies the pattern's placeholder configuration: first to
 * plain placeholders, then to entity placeholders. The three fields are set at construction and
 * read by those steps. The caller's definition info and list are changed in place rather than
 * returned.
 */
namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
    using Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions;
    using Ixtevo.RiaFramework.RiaServices;

    internal class ApplyPatternPlaceholderService
    {
        private RiaSession _riaSession;
        private IElement _applyPatternContextEntity;
        private Pattern _contextPattern;

        /// <summary>
        /// Holds the session, the element the pattern is applied to and the pattern itself; the
        /// element supplies the names used by the context placeholder steps.
        /// </summary>
        public ApplyPatternPlaceholderService(RiaSession riaSession, IElement applyPatternContextEntity, Pattern contextPattern)
        {
            this._riaSession = riaSession;
            this._applyPatternContextEntity = applyPatternContextEntity;
            this._contextPattern = contextPattern;
        }

        /// <summary>
        /// Order matters here. The pattern call runs first because every lookup below reads the
        /// objects it was given. The configuration pass runs after the context names, so a single
        /// configured value or a default replacement replaces a name set there. Entity placeholders
        /// are appended to distinctEntityPropertyPlaceholders rather than replacing its existing
        /// items.
        /// </summary>
        public void InitializePlaceholders(
            PatternPlaceholderDefinitionInfo patternPlaceholders,
            IList<EntityPropertyPlaceholderDataObject> distinctEntityPropertyPlaceholders)
        {
            // Created empty and passed to the pattern; its AvailableEntityPlaceholders are later
            // matched against the configuration's entity placeholders.
            var patternEntityPlaceholders = new PatternEntityPlaceholderDefinitionInfo();
            this._contextPattern.GetPatternPlaceholdersWithEditableDynamicPlaceholders(this._riaSession, patternPlaceholders, patternEntityPlaceholders);

            this.InitContextEntityNamePlaceholder(patternPlaceholders);
            this.InitContextParentEntityNamePlaceholder(patternPlaceholders);
            this.InitTargetEntityNamePlaceholder(patternPlaceholders);

            var configuration = this._contextPattern.GetPlaceholderConfiguration();

            this.InitPlaceholderReplacementValuesFromConfiguration(configuration, patternPlaceholders);
            this.InitEntityPlaceholdersFromConfiguration(configuration, patternEntityPlaceholders, distinctEntityPropertyPlaceholders);
        }

        private void InitEntityPlaceholdersFromConfiguration(
            PlaceholderConfiguration configuration,
            PatternEntityPlaceholderDefinitionInfo patternEntityPlaceholders,
            IList<EntityPropertyPlaceholderDataObject> distinctEntityPropertyPlaceholders)
        {
            // Keyed by placeholder name so one placeholder used on several entities or properties
            // becomes a single data object. For example, two entities each mapping a property to
            // Amount yield one Amount entry with two requesting entities.
            var configurationPlaceholders = new Dictionary<string, EntityPropertyPlaceholderDataObject>();
            foreach (var entityPlaceholder in configuration.EntityPlaceholders)
            {
                // A configured entity that the pattern does not list as available, or whose
                // available entry has no properties, contributes nothing.
                if (!patternEntityPlaceholders.AvailableEntityPlaceholders.TryGetValue(entityPlaceholder.UniqueIdentifier, out var availableEntityPlaceholder))
                {
                    continue;
                }

                if (availableEntityPlaceholder.Properties.Count == 0)
                {
                    continue;
                }

                InitEntityPlaceholderFromConfiguration(entityPlaceholder, availableEntityPlaceholder, configurationPlaceholders);
            }

            // Only the entries built in this call are appended; items already in the list are not
            // compared against them.
            foreach (var placeholder in configurationPlaceholders.Values)
            {
                distinctEntityPropertyPlaceholders.Add(placeholder);
            }
        }

        private void InitEntityPlaceholderFromConfiguration(
            PlaceholderConfigurationEntityWithPlaceholders entityPlaceholder,
            PlaceholderConfigurationEntityWithPlaceholders availableEntityPlaceholder,
            IDictionary<string, EntityPropertyPlaceholderDataObject> placeholderNameToPropertyPlaceholder)
        {
            // Properties without a placeholder name are not mapped to anything and are skipped.
            foreach (var property in entityPlaceholder.Properties.Where(p => !string.IsNullOrWhiteSpace(p.PlaceholderName)))
            {
                // The configured property must match an available one by name and by compatible
                // kind. The available property, not the configured one, supplies the kind and the
                // flags copied below.
                var placeholderProperty = availableEntityPlaceholder.Properties.FirstOrDefault(ap => this.PlaceholderPropertyPredicate(ap, property));
                if (placeholderProperty == null)
                {
                    continue;
                }

                if (!placeholderNameToPropertyPlaceholder.TryGetValue(property.PlaceholderName, out var configurationPlaceholder))
                {
                    // The first matching property fixes the kind. Both existing-entity kinds are
                    // normalised to ExistingEntity, so entries merged through
                    // PlaceholderPropertyPredicate report a single kind.
                    configurationPlaceholder = new EntityPropertyPlaceholderDataObject()
                                                   {
                                                       PlaceholderDisplayName = property.PlaceholderName,
                                                       PropertyTypeKind = this.GetStandardizedPropertyTypeKind(placeholderProperty.PropertyTypeKind)
                                                   };

                    placeholderNameToPropertyPlaceholder.Add(property.PlaceholderName, configurationPlaceholder);
                }

                // Flags are OR-combined across every property sharing the name: once any
                // contributor is a date-time or requested by an activity, the merged placeholder
                // stays so.
                configurationPlaceholder.IsDateTime = configurationPlaceholder.IsDateTime || placeholderProperty.IsDateTime;

                configurationPlaceholder.IsRequestedByActivity =
                    configurationPlaceholder.IsRequestedByActivity || placeholderProperty.IsRequestedByActivity;

                // Requesting entities are keyed by unique identifier, and each lists the property
                // names bound to this placeholder. The Contains check below keeps a name from
                // being listed twice.
                if (!configurationPlaceholder.RequestingEntities.TryGetValue(availableEntityPlaceholder.UniqueIdentifier, out var requestingEntity))
                {
                    requestingEntity = new EntityPropertyPlaceholderRequestingEntityDataObject(availableEntityPlaceholder.UniqueIdentifier);
                    configurationPlaceholder.RequestingEntities.Add(availableEntityPlaceholder.UniqueIdentifier, requestingEntity);
                }

                if (!requestingEntity.Properties.Contains(placeholderProperty.PropertyName))
                {
                    requestingEntity.Properties.Add(placeholderProperty.PropertyName);
                }
            }
        }

        private void InitPlaceholderReplacementValuesFromConfiguration(
            PlaceholderConfiguration configuration,
            PatternPlaceholderDefinitionInfo patternPlaceholders)
        {
            foreach (var placeholder in configuration.Placeholders)
            {
                // Values with null or empty text are ignored. A placeholder with no values left,
                // or one the pattern does not define, keeps its current value.
                var availableReplacements = placeholder.Values.Where(v => !string.IsNullOrEmpty(v.Value)).ToList();

                var validReplacementCount = availableReplacements.Count;
                if (validReplacementCount == 0)
                {
                    continue;
                }

                if (!patternPlaceholders.PlaceholdersDictionary.TryGetValue(placeholder.Name, out var patternPlaceholder))
                {
                    continue;
                }

                // A single valid value is assigned directly and is not added to the replacement
                // list.
                if (validReplacementCount == 1)
                {
                    patternPlaceholder.PlaceholderValue = availableReplacements[0].Value;
                    continue;
                }

                // With two or more values, all become available replacements. The value marked
                // default is assigned, and the last one wins if several are marked; if none is
                // marked, the earlier value stays. For example, values A, B (default) and C give
                // replacements A, B, C and value B.
                foreach (var placeholderValue in availableReplacements)
                {
                    patternPlaceholder.AvailableReplacements.Add(placeholderValue.Value);
                    if (placeholderValue.IsDefault)
                    {
                        patternPlaceholder.PlaceholderValue = placeholderValue.Value;
                    }
                }
            }
        }

        private void InitContextEntityNamePlaceholder(PatternPlaceholderDefinitionInfo patternPlaceholders)
        {
            if (!patternPlaceholders.PlaceholdersDictionary.TryGetValue("$contextName", out var contextNamePlaceholder))
            {
                return;
            }

            // Falls back to the literal text when the context element has no name; the placeholder
            // is only touched when the pattern defines it.
            contextNamePlaceholder.PlaceholderValue = this._applyPatternContextEntity.Name ?? "contextName";
        }

        private void InitContextParentEntityNamePlaceholder(PatternPlaceholderDefinitionInfo patternPlaceholders)
        {
            if (!patternPlaceholders.PlaceholdersDictionary.TryGetValue("$contextParentName", out var contextParentNamePlaceholder))
            {
                return;
            }

            // Owner may be null, and then the same kind of literal fallback is used.
            contextParentNamePlaceholder.PlaceholderValue = this._applyPatternContextEntity.Owner?.Name ?? "contextParentName";
        }

        private void InitTargetEntityNamePlaceholder(PatternPlaceholderDefinitionInfo patternPlaceholders)
        {
            if (!patternPlaceholders.PlaceholdersDictionary.TryGetValue("$targetName", out var targetEntityNamePlaceholder))
            {
                return;
            }

            // The target name starts empty rather than derived from the context, though a
            // configured value applied afterwards can replace it.
            targetEntityNamePlaceholder.PlaceholderValue = string.Empty;
        }

        /// <summary>
        /// Symmetric matching rule: a null on either side never matches, and names must be equal.
        /// The two existing-entity kinds count as one kind; any other kind must match exactly.
        /// </summary>
        private bool PlaceholderPropertyPredicate(
            PlaceholderConfigurationEntityPropertyPlaceholder property,
            PlaceholderConfigurationEntityPropertyPlaceholder otherProperty)
        {
            if (property == null || otherProperty == null)
            {
                return false;
            }

            if (property.PropertyName != otherProperty.PropertyName)
            {
                return false;
            }

            switch (property.PropertyTypeKind)
            {
                case PropertyTypeKind.ExistingEntity:
                case PropertyTypeKind.FallbackExistingEntity:
                    return otherProperty.PropertyTypeKind == PropertyTypeKind.ExistingEntity || otherProperty.PropertyTypeKind == PropertyTypeKind.FallbackExistingEntity;
                default:
                    return property.PropertyTypeKind == otherProperty.PropertyTypeKind;
            }
        }

        /// <summary>
        /// Maps FallbackExistingEntity to ExistingEntity and returns every other kind unchanged,
        /// mirroring the equivalence used in PlaceholderPropertyPredicate.
        /// </summary>
        private PropertyTypeKind GetStandardizedPropertyTypeKind(PropertyTypeKind placeholderPropertyType)
        {
            if (placeholderPropertyType == PropertyTypeKind.ExistingEntity || placeholderPropertyType == PropertyTypeKind.FallbackExistingEntity)
            {
                return PropertyTypeKind.ExistingEntity;
            }

            return placeholderPropertyType;
        }
    }
}
