/*
 * Filters and sorts element collections for generated documents, and links diagram graphics to
 * document bookmarks. ApplyFilters narrows a list in three stages: a stereotype prefix match, the
 * generic ApplyFilter extension, then a variation filter. That variation filter reads a
 * "VariationConfigurationKind" enum from the document or template element and walks owner chains
 * to gather consumed variations or variation points. TryGetSortValue turns an element into a
 * comparable key. GenerateDiagramGraphic writes the diagram id into a bookmark's XML and
 * re-registers the text document variable under a diagram-specific name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.OfficeCoreComponent;
using Ixtevo.Objectif.Components.WordComponent.WordConstants;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;

namespace Ixtevo.Objectif.Components.WordComponent.WordServices 
{
    public static partial class DocumentationExtension 
    {
        /// <summary>
        /// Tries sources in a fixed order: a CLR property found by reflection, then a typed domain
        /// property, then the flow position, step position or element position. A true result means
        /// a real key was found; the Name fallback returns false.
        /// </summary>
        private static bool TryGetSortValue(IElement element, string sortProperty, IElement contextProjectOrOrganization, out object sortValue)
        {
            sortValue = null;
            // A null element yields false with a null key.
            if (null == element)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(sortProperty))
            {
                // The reflected property wins over a domain property of the same name, and its
                // value is returned with true even when it is null.
                var sortPropertyMethod = element.GetType().GetProperty(sortProperty);

                // C# raw properties
                if (null != sortPropertyMethod)
                {
                    sortValue = sortPropertyMethod.GetValue(element, null);
                    return true;
                }
                else
                {
                    // Properties 
                    var property = element.GetProperty(sortProperty, contextProjectOrOrganization);

                    if (null != property)
                    {
                        // Text, large-string, reference, date and entry-field properties set no
                        // key here, and neither do types without a case. Control then falls
                        // through to the position checks below.
                        switch (property.PropertyType.Type)
                        {
                            case PropertyTypeType.PTT_TEXTPROPERTY:
                            case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                            case PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY:
                            case PropertyTypeType.PTT_DATEPROPERTY:
                            case PropertyTypeType.EntryField:
                                break;
                            case PropertyTypeType.Null:
                            case PropertyTypeType.GridText:
                                sortValue = property.ValueAsString; 
                                return true;
                            case PropertyTypeType.PTT_INTPROPERTY:
                            case PropertyTypeType.Decimal:
                                sortValue = property.ValueAsLong; 
                                return true;
                            case PropertyTypeType.PTT_BOOLEANPROPERTY:
                                sortValue = property.ValueAsBool; 
                                return true;
                            case PropertyTypeType.PTT_ENUMPROPERTY:
                                // Enum properties sort by the enum value's position, not by its
                                // name.
                                sortValue = property.ValueAsEnumValue.Position; 
                                return true;
                            case PropertyTypeType.PTT_DATETIMEPROPERTY:
                            case PropertyTypeType.Period:
                                sortValue = property.ValueAsDateTime;
                                return true;
                            case PropertyTypeType.RiaFile:
                                sortValue = property.ValueAsByteArray;
                                return true;
                        }
                    }
                }
            }

            if (element is UseCaseFlow useCaseFlow)
            {
                sortValue = useCaseFlow.FlowPosition;
                return true;
            }

            if (element is UseCaseFlowStep step)
            {
                sortValue = step.StepPosition;
                return true;
            }

            if (element.ElementPosition != null)
            {
                sortValue = element.ElementPosition.Position;
                return true;
            }

            // Name is still handed back so the caller can sort on it, but false marks it as a
            // fallback.
            sortValue = element.Name;
            return false;
        }

        private static IList<T> ApplyFilters<T>
            (
                RiaSession session, 
                object documentOrTemplate, 
                IStereoType contextStereoType, //Stereotype, which the elements must have
                IList<T> collectionToFilter,
                Filter filter, 
                IList<SortProperty> sortProperties, 
                Func<T, IElement> GetItemElementFunc
            )
        {
            // Apply stereotype filter
            IList<T> filteredCollection;
            // Keeps items whose stereotype's hierarchical id starts with the context stereotype's
            // id. This admits the context stereotype and stereotypes whose ids extend it. Items
            // without an element are dropped here, unlike in the variation filter.
            if (contextStereoType != null)
            {
                filteredCollection = collectionToFilter.Where(i =>
                {
                    var itemElement = GetItemElementFunc(i);
                    return itemElement != null && itemElement.StereoType.HierarchicalSuperStereotypeId.StartsWith(contextStereoType.HierarchicalSuperStereotypeId);
                }).ToList();
            }
            else
            {
                // No stereotype means the same list instance goes on to the standard filter.
                filteredCollection = collectionToFilter;
            }

            // Apply a standard filter
            filteredCollection = ApplyVariationFilter(session, documentOrTemplate, filteredCollection.ApplyFilter(session, filter).ToList(), GetItemElementFunc);

            // Do a custom sort
            return Sort(session, filteredCollection, sortProperties);
        }

        private static IList<T> ApplyVariationFilter<T>
            (
                RiaSession session,
                object documentOrTemplate, 
                IList<T> items,
                Func<T, IElement> GetItemElementFunc
            )
        {
            // A document or template that is not an element skips variation filtering entirely.
            IElement contextElement = documentOrTemplate as IElement;

            // A null list becomes an empty list, so callers can always enumerate the result.
            if (items == null)
            {
                return new List<T>();
            }

            if (contextElement == null || items.Count == 0)
            {
                return items;
            }

            // Determine the kind of variation to consider when filtering
            string kind = null;
            // The kind comes from the enum value's name on the context element's own property.
            var contextProperty = contextElement.AllProperties.FirstOrDefault(prop => prop.PropertyType.Name == "VariationConfigurationKind");
            if (contextProperty != null && contextProperty.ValueAsEnumValue != null)
            {
                kind = contextProperty.ValueAsEnumValue.Name;
            }

            // A missing name, or one equal to the Guid.Empty text, counts as unset. The default
            // value that the stereotype declares for the same property type is used instead.
            if (string.IsNullOrEmpty(kind) || (Guid.Empty.ToString() == kind))
            {
                var propertyType = contextElement.StereoType.GetContextPropertyTypes(session.GetContext()).FirstOrDefault(prop => prop.Name == "VariationConfigurationKind");
                if (propertyType != null && propertyType.DefaultValue != null && propertyType.DefaultValue.ValueAsEnumValue != null)
                {
                    kind = propertyType.DefaultValue.ValueAsEnumValue.Name;
                }
            }

            // Consider variations
            IList<Variation> validVariations = null;
            bool anyValidVariation;
            if (!string.IsNullOrEmpty(kind))
            {
                // "Fixed Elements" keeps only items whose element has no assigned variation; items
                // without an element are always kept.
                if (kind == "Fixed Elements")
                {
                    // Only unassigned elements
                    return items.Where(cur => 
                    {
                        // Non-elements are always valid
                        IElement element = GetItemElementFunc(cur);
                        if (element == null)
                        {
                            return true;
                        }
                        return !element.AssignedVariations.Select(curVar => curVar.Variation).Any();
                    }).ToList();
                }

                // Consider elements of the context hierarchy
                if (kind == "All Elements")
                {
                    // "All Elements" uses only the variations the context element itself consumes,
                    // not those of its owners. If it consumes none, every item passes.
                    validVariations = new List<Variation>(contextElement.ConsumedVariations.Select(cur => cur.Variation));
                    anyValidVariation = validVariations.Any();
                    if (anyValidVariation)
                    {
                        return items.Where(cur => HasValidVariation(GetItemElementFunc(cur), validVariations)).ToList();
                    }
                    return items;
                }

                // Consider variation points in the context hierarchy
                if (kind == "Common Elements")
                {
                    // "Common Elements" removes items that carry an asset from any variation point
                    // consumed along the context's owner chain. If no such point exists, all items
                    // pass.
                    bool variationPointsFound;

                    var invalidVariationPoints = GetVariationPointsInHierarchy(contextElement, out variationPointsFound);
                    if (variationPointsFound)
                    {
                        return items.Where(cur => 
                        {
                            // Non-elements are always valid
                            IElement element = GetItemElementFunc(cur);
                            if (element == null)
                            {
                                return true;
                            }
                            return !HasInvalidVariationPoint(element, invalidVariationPoints);
                        }).ToList();
                    }
                    return items;
                }
            }

            // Reached when the kind is unset or names none of the three known kinds. It filters by
            // the variations common to the owner chain.
            validVariations = GetVariationsInHierarchy(contextElement, out anyValidVariation);
            if (anyValidVariation)
            {
                return items.Where(cur => HasValidVariation(GetItemElementFunc(cur), validVariations)).ToList();
            }
            return items;
        }

        private static bool HasInvalidVariationPoint(IElement element, List<VariationPoint> invalidVariationPoints)
        {
            // Looks at the element's variation assets, not its assigned variations, and reduces
            // them to distinct variation points before the membership test.
            var variationPoints = element.VariationAssets.Select(cur => cur.Variation.VariationPoint).Distinct();
            return variationPoints.Any(curVP => invalidVariationPoints.Contains(curVP));
        }

        private static List<VariationPoint> GetVariationPointsInHierarchy(IElement element, out bool variationPointsFound)
        {
            var variationPoints = new List<VariationPoint>();
            // Starts at the element itself and climbs every owner up to the root, with no stop at
            // a Project. The Contains check keeps each variation point once.
            for (var owner = element; owner != null; owner = owner.Owner)
            {
                foreach (var vp in owner.ConsumedVariations.Select(cur => cur.Variation.VariationPoint))
                {
                    if (!variationPoints.Contains(vp))
                    {
                        variationPoints.Add(vp);
                    }
                }
            }
            variationPointsFound = variationPoints.Count > 0;
            return variationPoints;
        }

        /// <summary>
        /// Example: the element consumes nothing, its parent consumes {V1,V2} and the grandparent
        /// {V2,V3}. The parent's set seeds the result, and the grandparent narrows it to {V2}.
        /// variationsFound can stay true even when the intersection ends empty.
        /// </summary>
        private static List<Variation> GetVariationsInHierarchy(IElement element, out bool variationsFound)
        {
            variationsFound = false;
            if (element == null)
            {
                return new List<Variation>();
            }

            // The element's own consumed variations seed the result, even when empty.
            var variations = new List<Variation>(element.ConsumedVariations.Select(cur => cur.Variation));
            variationsFound = variations.Count > 0;

            for (var owner = element.Owner; owner != null; owner = owner.Owner)
            {
                // Do not consider consumed variations of the project element
                if (owner is Project)
                {
                    // The first Project owner ends the walk, so it and anything above it are
                    // ignored.
                    break;
                }

                // Only consider owners with variations
                var ownerVariations = owner.ConsumedVariations.Select(cur => cur.Variation).ToList();
                // Owners without variations are skipped, so they cannot empty the intersection.
                if (ownerVariations.Count > 0)
                {
                    if (!variationsFound)
                    {
                        variations = ownerVariations;
                        variationsFound = true;
                    }
                    else
                    {
                        // Intersect uses default equality and also drops duplicates.
                        variations = variations.Intersect(ownerVariations).ToList();
                    }
                }
            }
            return variations;
        }

        private static void GenerateDiagramGraphic(RiaSession session, ITextDocument textDocument, object contextElement, XElement bookmarkElement, string bookmarkName, bool isInnerInvocation)
        {
            // 0. Validate
            if (contextElement == null) throw new Exception(string.Format("_MESSAGE_|DocumentationExtenion_Exceptions_NoContextElement|{0}", GetName(contextElement)));

            // 1. Check if we already have a diagram reference element
            XElement diagramElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_DIAGRAM_GRAPHIC_ID);
            // An existing reference element and delete-flag element are reused below, so repeated
            // runs do not add duplicate children.
            XElement deleteBookmarkElement = bookmarkElement.Element(OFFICEDOCUMENT.XML_TAG_DELETEVARIABLE);

            // 2. Get the diagram either from the entity wrapper or from the contextElement
            IAbstractDiagram contextDiagram = null;
            // A domain entity wrapper is unwrapped to its instance; otherwise the context object
            // itself must be the diagram.
            if (ContextIsEntityWrapper(session, contextElement, out IDomainEntityWrapper domainEntityWrapper))
            {
                contextDiagram = domainEntityWrapper.GetInstance() as IAbstractDiagram;
            }
            else
            {
                contextDiagram = contextElement as IAbstractDiagram;
            }


            if (contextDiagram == null)
            {
                throw new Exception("Context Element is not a diagram.");
            }

            // The new variable name is the diagram prefix followed by the diagram id, so the
            // bookmark's name itself identifies the diagram.
            string bookmarkNameNew = OFFICEDOCUMENT.OBJECTIF_BOOKMARK_DIAGRAM_PREFIX + contextDiagram.Id.ToString();


            // 3. Create/Update reference element
            if (diagramElement != null)
            {
                diagramElement.Value = contextDiagram.Id.ToString();
            }
            else
            {
                bookmarkElement.Add(new XElement(OFFICEDOCUMENT.XML_TAG_DIAGRAM_GRAPHIC_ID, contextDiagram.Id));
            }

            if (deleteBookmarkElement != null)
            {
                // The delete flag records whether this call is an inner invocation.
                deleteBookmarkElement.Value = isInnerInvocation.ToString();
            }
            else
            {
                bookmarkElement.Add(new XElement(OFFICEDOCUMENT.XML_TAG_DELETEVARIABLE, isInnerInvocation));
            }

            // 4. Remove the placeholder variable and create a new one with the correct xml element
            textDocument.RemoveVariable(bookmarkName);
            // The old placeholder is removed before the new variable is set, and its value is the
            // whole bookmark XML including the id and flag written above.
            textDocument.SetVariable(bookmarkNameNew, bookmarkElement.ToString());
            // Shapes are renamed from the placeholder name to the new name so they stay linked to
            // the replacement variable.
            textDocument.RenameShapes(bookmarkName, bookmarkNameNew);
        }
    }
}
