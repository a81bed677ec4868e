/*
 * Fills bookmarks of a Word text document from model data: picture bookmarks receive image bytes
 * read from a property of the context element, and collection bookmarks are expanded into one
 * generated sub-document per element of a navigated or extension-provided collection. Collection
 * items pass through FilterService and ApplyFilters, and sort keys for elements come from
 * GetSortValue, which tries wrapper CLR properties, IElement values, plain reflection and finally
 * calculated properties. Sort instructions arrive as XML in the bookmark definition and are parsed
 * by GetSortProperties. The bookmark definition XElement is the input both generators read their
 * settings from, and the ITextDocument is modified in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Aspose.Words;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramServices;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WordComponent.WordConstants;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.WordComponent.WordViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using OfficeCoreConstants = Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Document = Ixtevo.Objectif.Components.EntityComponent.Entities.Document;

namespace Ixtevo.Objectif.Components.WordComponent.WordServices
{
    public static partial class DocumentationExtension
    {
        /// <summary>
        /// Resolves the image bytes for a picture bookmark and hands them to the overload that
        /// updates the shape; if no bytes are found at any stage the document is left unchanged.
        /// The lookup order depends on the kind of context given, and each ?? fallback is only
        /// tried when the previous attempt yields null.
        /// </summary>
        private static void GeneratePicture(RiaSession session, ITextDocument textDocument, object contextElement, XElement bookmarkElement, string bookmarkName, string propertyName)
        {
            byte[] resultBytes;
            IDomainEntityWrapper contextEntityWrapper;
            PropertyTypeKind typeKind;
            if (contextElement is IDomainEntityWrapper)
            {
                // A wrapper is queried first as itself, then through the instance it wraps, so a
                // property present only on the underlying entity is still found.
                resultBytes = TryGetPropertyValue<byte[]>(session, contextElement, propertyName, out typeKind)
                              ?? TryGetPropertyValue<byte[]>(session, ((IDomainEntityWrapper)contextElement).GetInstance(), propertyName, out typeKind);
            }
            else if(ContextIsEntityWrapper(session, contextElement, out contextEntityWrapper))
            {
                // When a non-wrapper context can be matched to a wrapper, the wrapper is asked
                // first and the raw context second.
                resultBytes = TryGetPropertyValue<byte[]>(session, contextEntityWrapper, propertyName, out typeKind)
                              ?? TryGetPropertyValue<byte[]>(session, contextElement, propertyName, out typeKind);
            }
            else
            {
                resultBytes = TryGetPropertyValue<byte[]>(session, contextElement, propertyName, out typeKind);
            }

            // Last resort: read the value through the metamodel property of the IElement, using
            // the session's context project or organization.
            if (resultBytes == null)
            {
                // If the context is neither a wrapper over an IElement nor an IElement itself,
                // this cast gives null and no property is read.
                IProperty property = (contextElement is IDomainEntityWrapper ? (((IDomainEntityWrapper)contextElement).GetInstance()) as IElement : contextElement as IElement)
                    ?.GetProperty(propertyName, session.GetContextOrDefault());
                if (property != null)
                {
                    // special case for xps or vss images which are handles as byte[] inside the property
                    resultBytes = property.ValueAsByteArray;
                }
            }

            if (resultBytes != null)
            {
                GeneratePicture(textDocument, bookmarkElement, bookmarkName, resultBytes);
            }
        }

        /// <summary>
        /// Replaces the image of the shape named after the bookmark. Upscaling defaults to false
        /// when the definition has no upscaling element; when present, its text must be a boolean
        /// literal such as "true" or "False", since Boolean.Parse throws a FormatException on
        /// anything else (surrounding whitespace is tolerated).
        /// </summary>
        private static void GeneratePicture(ITextDocument textDocument, XElement bookmarkElement, string bookmarkName, byte[] resultBytes)
        {
            // Read allow upscaling flag
            XElement imageAllowUpscalingElement = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_IMAGE_ALLOW_UPSCALING);
            bool upscalingAllowed = imageAllowUpscalingElement != null ? Boolean.Parse(imageAllowUpscalingElement.Value) : false;

            // Do actual generation
            textDocument.UpdateImageShapeByName(bookmarkName, resultBytes, upscalingAllowed);
        }

        /// <summary>
        /// Formats a metamodel property as text according to its property type. A null property and
        /// any unlisted type give the empty string, while an enum property without a value gives
        /// null rather than an empty string.
        /// </summary>
        private static string GetPropertyValue(IProperty property)
        {
            if (property == null)
            {
                return "";
            }
            if (property.PropertyType.Type == PropertyTypeType.PTT_BOOLEANPROPERTY)
            {
                return property.ValueAsBool.ToString();
            }
            if (property.PropertyType.Type == PropertyTypeType.PTT_STRINGPROPERTY
                || property.PropertyType.Type == PropertyTypeType.PTT_TEXTPROPERTY
                || property.PropertyType.Type == PropertyTypeType.PTT_LARGESTRINGPROPERTY)
            {
                return property.ValueAsString;
            }
            if (property.PropertyType.Type == PropertyTypeType.PTT_INTPROPERTY
                || property.PropertyType.Type == PropertyTypeType.PTT_NUMERICPROPERTY)
            {
                // Int and numeric properties are both read through ValueAsLong.
                return Convert.ToString(property.ValueAsLong);
            }
            if (property.PropertyType.Type == PropertyTypeType.PTT_DOUBLEPROPERTY)
            {
                return Convert.ToString(property.ValueAsDouble);
            }
            if (property.PropertyType.Type == PropertyTypeType.PTT_ENUMPROPERTY)
            {
                return property.ValueAsEnumValue?.Name;
            }
            if (property.PropertyType.Type == PropertyTypeType.PTT_DATEPROPERTY)
            {
                if (!property.ValueAsDateTime.HasValue)
                {
                    return string.Empty;
                }
                // Date-only properties use the short date pattern of the current culture, so the
                // output differs by thread culture; a missing value gives the empty string.
                return property.ValueAsDateTime.Value.ToShortDateString();
            }
            if (property.PropertyType.Type == PropertyTypeType.PTT_DATETIMEPROPERTY)
            {
                // ToString on an empty nullable DateTime returns the empty string, so no HasValue
                // check is needed here; with a value the full date and time are formatted in the
                // current culture.
                return property.ValueAsDateTime.ToString();
            }
            return "";
        }

        /// <summary>
        /// Orders items by their sort keys and returns a new list, except when T is neither
        /// IElement nor a wrapper type, in which case the input list itself is returned unsorted.
        /// </summary>
        private static IList<T> Sort<T>(RiaSession session, IList<T> items, IList<SortProperty> sortProperties)
        {
            // !'IElement' zwingend, da der Aufruf mit 'List<IDomainEntityWrapper>' wirft auch eine Exception: 'Unable to cast list type (implicit interface cast)' ! (client- und servercode)
            if (typeof(T) != typeof(IElement) && !typeof(IDomainEntityWrapper).IsAssignableFrom(typeof(T)))
            {
                return items;
            }

            // Without sort instructions the items are ordered naturally by the value GetSortValue
            // finds for an empty property name, using NaturalSortComparer.
            if (sortProperties == null || !sortProperties.Any())
            {
                IComparer<object> sortComparer = new NaturalSortComparer();
                return items.OrderBy(elem => GetSortValue(session, elem, null), sortComparer).ToList();
            }

            IOrderedEnumerable<T> orderedItems = null;
            // Sort properties are applied by ascending Position, not by their order in the list:
            // the first becomes the primary key via OrderBy or OrderByDescending and each later
            // one a tie-breaker via ThenBy or ThenByDescending. For example, Position 1 "Created"
            // descending and Position 2 "Name" ascending sort by Created from high to low and, on
            // equal values, by Name. Each iteration has its own sortProp variable, so every key
            // selector keeps its own property.
            foreach (SortProperty sortProp in sortProperties.OrderBy(cur => cur.Position))
            {
                try
                {
                    if (orderedItems == null)
                    {
                        if (sortProp.Ascending)
                        {
                            orderedItems = items.OrderBy(elem => GetSortValue(session, elem, sortProp));
                        }
                        else
                        {
                            orderedItems = items.OrderByDescending(elem => GetSortValue(session, elem, sortProp));
                        }
                    }
                    else
                    {
                        if (sortProp.Ascending)
                        {
                            orderedItems = orderedItems.ThenBy(elem => GetSortValue(session, elem, sortProp));
                        }
                        else
                        {
                            orderedItems = orderedItems.ThenByDescending(elem => GetSortValue(session, elem, sortProp));
                        }
                    }
                }
                catch
                {
                    // The message carries a resource key and the failing property name separated
                    // by '|', the same format as the other messages in this file.
                    throw new Exception($"_MESSAGE_|DocumentationExtension_Exceptions_CannotSortByProperty|{sortProp.Property}");
                }
            }

            // orderedItems cannot be null here because the sort properties were checked to be
            // non-empty; ToList runs the deferred ordering and so evaluates every sort key.
            return orderedItems.ToList();
        }


        private static void GenerateContextCollection(RiaSession session,
                                                      object documentOrTemplate,
                                                      ITextDocument textDocument,
                                                      object contextElement,
                                                      XElement bookmarkElement,
                                                      string bookmarkName,
                                                      bool isInnerInvocation,
                                                      int headingLevelShift,
                                                      Stack<KeyValuePair<string, EntityId>> generatedBookmarksWithContextInHierarchie,
                                                      List<Document> generatedAndSavedDocumentsInSession,
                                                      Dictionary<DocumentTemplate, ITextDocument> cachedTemplates)
        {
            if (contextElement == null)
            {
                throw new Exception($"_MESSAGE_|DocumentationExtenion_Exceptions_NoContextElement|{GetName(documentOrTemplate)}");
            }

            List<ITextDocument> collectionDocs = null;
            // Collection name, second expression part, return type name and template name are all
            // mandatory and checked in this order; the first missing one aborts with its own
            // message key. The sort expression is optional.
            XElement collectionNameElement = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_COLLECTION_NAME);
            if (collectionNameElement == null)
            {
                throw new Exception("_MESSAGE_|DocumentationExtenion_Exceptions_NoCollectionExpression");
            }

            // do not use the expression property, since it is highly changeable for collection wrappers (it may be the temp-id of the wrapper e.g. 'COLLECTION_4234523')
            XElement collectionExpressionPart2Element = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_COLLECTION_EXPRESSION_PART_2);
			if (collectionExpressionPart2Element == null)
            {
                throw new Exception("_MESSAGE_|DocumentationExtenion_Exceptions_NoCollectionExpression");
            }

            XElement collectionReturnTypeNameElement = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_COLLECTION_RETURN_TYPE_NAME);
            if (collectionReturnTypeNameElement == null)
            {
                throw new Exception("_MESSAGE_|DocumentationExtenion_Exceptions_NoReturnTypeName");
            }
            string collectionReturnTypeName = collectionReturnTypeNameElement.Value;

            XElement templateNameElement = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_TEMPLATE_NAME);
            if (templateNameElement == null)
            {
                throw new Exception("_MESSAGE_|DocumentationExtenion_Exceptions_NoTemplateName");
            }

            // sortList starts empty, so an absent sort expression passes an empty list to
            // ApplyFilters.
            List<SortProperty> sortList = new List<SortProperty>();
            XElement sortPropertyElement = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_COLLECTION_SORT_EXPRESSION);
            if (sortPropertyElement != null)
            {
                sortList = DocumentationExtension.GetSortProperties(sortPropertyElement.Value);
            }

            Filter filter;
            // The filter variable, whether parsed here or not, is what FilterService.ApplyFilter
            // and ApplyFilters receive below.
            if (Filter.TryGetFilter(collectionExpressionPart2Element.Value, out filter))
            {
                // Rollup Report will have a GuidFilter with an empty GuidNodeType. NodeType has to be set to that of the element to be shown
                if (string.IsNullOrEmpty(filter.ContextType))
                {
                    filter.ContextType = collectionReturnTypeName;
                }
            }

            string collectionName = collectionNameElement.Value.Trim();
            string propertyName;
            IStereoType stereoType;
            // GetCollectionName turns the trimmed collection name into the property name to
            // navigate and the stereotype that ApplyFilters receives.
            GetCollectionName(session, documentOrTemplate, bookmarkElement, collectionName, out propertyName, out stereoType);

            object instance = contextElement;
            // Looks for a public CLR property of that name on the context; for a wrapper without
            // it, the wrapped instance is tried, and instance only switches to the inner object
            // when the property is found there.
            PropertyInfo propInfo = instance.GetType().GetProperty(propertyName);
            if (propInfo == null && instance is AbstractDomainEntityWrapper)
            {
                object innerInstance = ((AbstractDomainEntityWrapper)instance).GetInstance();
                if (innerInstance != null)
                {
                    propInfo = innerInstance.GetType().GetProperty(propertyName);
                    if (propInfo != null)
                    {
                        instance = innerInstance;
                    }
                }
            }

            // contextType stays the outer type when neither object has the property, so extension
            // methods are searched for the type given as context.
            Type contextType = instance.GetType();
            // when a collection is currently not visible (but can be made visible and contains data) we handle it as an extension collection
            if (propInfo == null)
            {
                // CONTEXT EXTENSION
                MethodInfo contextExtensionMethodInfo = null;
                IList<EntityPropertyInfo> entityPropertyInfos = GetExtensionMethods(session, contextType);
                if (entityPropertyInfos != null)
                {
                    // Extension methods follow a "Get" prefix convention: a collection named
                    // "Requirements" is looked up as a method named "GetRequirements" among the
                    // collected extension infos, taking the first match; null method infos are
                    // skipped by the null-conditional comparison.
                    string methodName = "Get" + propertyName;
                    contextExtensionMethodInfo = entityPropertyInfos.Select(c => c.ContextExtensionMethodInfo).FirstOrDefault(mi => mi?.Name == methodName);
                }

                if (contextExtensionMethodInfo == null)
                {
                    // Neither property nor extension method exists; the error includes the
                    // bookmark's example text (empty if absent) and uses a separate message key
                    // when a document template is being processed.
                    XElement exampleElement = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_EXAMPLE_TEXT);
                    string exampleValue = exampleElement == null ? "" : exampleElement.Value;
                    if (documentOrTemplate is DocumentTemplate)
                    {
                        throw new Exception($"_MESSAGE_|DocumentationExtenion_Exceptions_CollectionNotFoundInDocumentTemplate|{propertyName}|{exampleValue}|{GetName(documentOrTemplate)}");
                    }

                    throw new Exception($"_MESSAGE_|DocumentationExtenion_Exceptions_CollectionNotFound|{propertyName}|{exampleValue}|{GetName(documentOrTemplate)}");
                }

                // The extension result is cast to wrapper items; the selector passed to
                // ApplyFilters maps each wrapper to its IElement instance.
                IEnumerable<AbstractDomainEntityWrapper> contextEntityWrappers = InvokeExtensionMethod(session, instance, contextExtensionMethodInfo) as IEnumerable<AbstractDomainEntityWrapper>;
                collectionDocs = ApplyFilters(session, documentOrTemplate, stereoType, FilterService.ApplyFilter(contextEntityWrappers, session, filter).ToList(), filter, sortList, cur => cur.GetInstance() as IElement)
                    .Select(elem => ToDocument(elem, session, documentOrTemplate, bookmarkElement, bookmarkName, true, generatedBookmarksWithContextInHierarchie, generatedAndSavedDocumentsInSession, cachedTemplates)).ToList();
            }
            else
            {
                // The navigated value must be a sequence of IElement or of IDomainEntityWrapper;
                // the IElement check comes first, so a sequence matching both takes that branch,
                // and any other value aborts with the property path in the message.
                object collectionValue = propInfo.GetValue(instance, null);
                if (collectionValue is IEnumerable<IElement> elements)
                {
                    collectionDocs = ApplyFilters(session, documentOrTemplate, stereoType, FilterService.ApplyFilter(elements, session, filter).ToList(), filter, sortList, cur => cur)
                        .Select(elem => ToDocument(elem, session, documentOrTemplate, bookmarkElement, bookmarkName, true, generatedBookmarksWithContextInHierarchie, generatedAndSavedDocumentsInSession, cachedTemplates)).ToList();
                }
                else if (collectionValue is IEnumerable<IDomainEntityWrapper> domainElements)
                {
                    // special case for WordDocumentationDataSelect. Here collections of IDomainEntityWrapper objects are really passed (WordDocumentationDataSelect)
                    collectionDocs = ApplyFilters(session, documentOrTemplate, stereoType, FilterService.ApplyFilter(domainElements, session, filter).ToList(), filter, sortList, cur => cur.GetInstance() as IElement)
                        .Select(domainElement => ToDocument(domainElement, session, documentOrTemplate, bookmarkElement, bookmarkName, true, generatedBookmarksWithContextInHierarchie, generatedAndSavedDocumentsInSession, cachedTemplates)).ToList();
                }
                else
                {
                    throw new Exception($"Unable to navigate from {instance.GetType().FullName}.{propertyName}");
                }
            }

            // With no template name, each sub-document's ToString text is written on its own line
            // and replaces the bookmark content; for example, two documents with texts "A" and "B"
            // give "A", newline, "B", newline.
            if (string.IsNullOrEmpty(templateNameElement.Value))
            {
                string collectionExpressionContent = "";
                foreach (ITextDocument itDoc in collectionDocs)
                {
                    collectionExpressionContent += itDoc + Environment.NewLine;
                }

                textDocument.ReplaceBookmarkContent(bookmarkName, collectionExpressionContent);
            }
            else
            {
                // With a template, the bookmark is emptied first and the sub-documents are
                // appended in their resulting order, each shifted by headingLevelShift.
                textDocument.RemoveBookmarkContent(bookmarkName);

                foreach (ITextDocument mainDoc in collectionDocs)
                {
                    textDocument.AppendDocumentContentWithoutBreaksToBookmark(bookmarkName, mainDoc, headingLevelShift);
                    // Find all variables like "objectif_diagram_012f44cf-5f37-4c6c-a3b8-283b7d7eb36d" or "objectif_rtf_001"
                    foreach (var item in mainDoc.GetVariables().Where(kvp => kvp.Key.StartsWith(OfficeCoreConstants.OFFICEDOCUMENT.OBJECTIF_BOOKMARK_DIAGRAM_PREFIX) ||
                                                                             kvp.Key.StartsWith(OfficeCoreConstants.OFFICEDOCUMENT.OBJECTIF_BOOKMARK_RTF_PREFIX)))
                    {
                        // Insert values for these kind of varibles, otherwise the pictures are not in the output.
                        textDocument.SetVariable(item.Key, item.Value);
                    }
                }

            }
            // Nested expansions clean up their bookmark afterwards: an empty collection removes
            // the bookmark together with its content and variable, while a non-empty one removes
            // only the bookmark and variable so the appended content stays.
            if (isInnerInvocation)
            {
                if (collectionDocs.Count == 0)
                {
                    textDocument.RemoveBookmarkAndContent(bookmarkName);
                    textDocument.RemoveVariable(bookmarkName);
                }
                else
                {
                    textDocument.RemoveBookmarkAndVariable(bookmarkName);
                }
            }
        }

        /// <summary>
        /// Gathers extension property infos for a context type into one dictionary keyed by string,
        /// so an entry found for both the wrapper interface and the entity type appears once.
        /// Returns null for wrapper types whose DomainEntityWrapperAttribute names no entity type;
        /// the caller then treats the collection as not found.
        /// </summary>
        private static IList<EntityPropertyInfo> GetExtensionMethods(RiaSession session, Type contextType)
        {
            Type entityWrapperInterface = null;
            Type entityType = contextType;
            if (typeof (IDomainEntityWrapper).IsAssignableFrom(contextType))
            {
                DomainEntityWrapperAttribute attrib = DomainEntityWrapperAttribute.GetFromType(contextType);
                if (attrib?.EntityType == null)
                {
                    // this type is not generated from a domain entity
                    return null;
                }

                entityWrapperInterface = contextType;
                entityType = attrib?.EntityType;
            }

            Dictionary<string, EntityPropertyInfo> entityPropertyInfos = new Dictionary<string, EntityPropertyInfo>();
            // For a plain entity type entityWrapperInterface is still null when passed to this
            // first call.
            EntityPropertyInfoCollector.CollectWrapperOrEntityExtensions(session, entityWrapperInterface, entityPropertyInfos);
            EntityPropertyInfoCollector.CollectWrapperOrEntityExtensions(session, entityType, entityPropertyInfos);

            return entityPropertyInfos.Values.ToList();
        }

        /// <summary>
        /// Parses sort instructions from XML of the form &lt;AnyRoot&gt;&lt;SortItem
        /// Property="Name" Ascending="true" Position="1"/&gt;&lt;/AnyRoot&gt;, reading only direct
        /// SortItem children of the root. An empty expression or unparsable XML gives an empty
        /// list, and a SortItem with a missing attribute or an unconvertible value is skipped
        /// alone, so the remaining items still count.
        /// </summary>
        private static List<SortProperty> GetSortProperties(string sortExpression)
        {
            if (string.IsNullOrEmpty(sortExpression))
            {
                return new List<SortProperty>();
            }

            try
            {
                List<SortProperty> result = new List<SortProperty>();
                XElement xmlDoc = XElement.Parse(sortExpression);
                IEnumerable<XElement> sortItems = xmlDoc.Elements("SortItem");

                foreach (XElement item in sortItems)
                {
                    try
                    {
                        string sortProperty = item.Attribute("Property").Value;
                        bool ascending = Convert.ToBoolean(item.Attribute("Ascending").Value);
                        // Position is kept as given; Sort later orders the properties by it, and
                        // equal positions keep their list order because OrderBy is stable.
                        int position = Convert.ToInt32(item.Attribute("Position").Value);
                        result.Add(new SortProperty { Property = sortProperty, Ascending = ascending, Position = position });
                    }
                    catch
                    {
                        ;
                    }
                }

                return result;
            }
            catch
            {
                return new List<SortProperty>();
            }
        }


        /// <summary>
        /// Computes the sort key of one element. A property path with a single dot such as
        /// "Owner.Name" first resolves the segment before the dot on the element, in the same
        /// wrapper-first order as GeneratePicture, and then reads the segment after it from that
        /// result; a path with more dots throws. A null sort property becomes the empty string,
        /// which has no dot and goes straight to the second overload.
        /// </summary>
        private static object GetSortValue(RiaSession session, object contextElement, SortProperty sortProperty)
        {
            if (contextElement == null)
            {
                return null;
            }

            string sortProp = sortProperty?.Property ?? string.Empty;
            if (sortProp.Contains("."))
            {
                string[] properties = sortProp.Split('.');
                if (properties.Length != 2)
                {
                    throw new Exception("Context expression is not valid.");
                }

                IDomainEntityWrapper contextEntityWrapper;
                PropertyTypeKind typeKind;
                if (contextElement is IDomainEntityWrapper)
                {
                    contextElement = TryGetPropertyValue<object>(session, contextElement, properties[0], out typeKind)
                                     ?? TryGetPropertyValue<object>(session, ((IDomainEntityWrapper)contextElement).GetInstance(), properties[0], out typeKind);
                }
                else if (ContextIsEntityWrapper(session, contextElement, out contextEntityWrapper))
                {
                    contextElement = TryGetPropertyValue<object>(session, contextEntityWrapper, properties[0], out typeKind)
                                     ?? TryGetPropertyValue<object>(session, contextElement, properties[0], out typeKind);
                }
                else
                {
                    contextElement = TryGetPropertyValue<object>(session, contextElement, properties[0], out typeKind);
                }

                // If the first segment resolved to null, the second overload returns null, so such
                // elements share a null key.
                sortProp = properties[1];
            }

            return GetSortValue(session, contextElement, sortProp, session.GetContextOrDefault());
        }

        /// <summary>
        /// Tries sources in a fixed order and returns the first hit: wrapper or IElement lookups
        /// through TryGetSortValue, then a public CLR property found by reflection, then
        /// PropertyReader's calculated value, whose boolean result is ignored and whose out value
        /// is returned as it comes back.
        /// </summary>
        private static object GetSortValue(RiaSession session, object contextElement, string sortProperty, IElement contextProjectOrOrganization)
        {
            if (contextElement == null)
            {
                return null;
            }

            object sortValue = null;

            // first certainly known types
            if ((contextElement is IDomainEntityWrapper && TryGetSortValue((IDomainEntityWrapper)contextElement, sortProperty, contextProjectOrOrganization, out sortValue)) ||
                contextElement is IElement && TryGetSortValue((IElement)contextElement, sortProperty, contextProjectOrOrganization, out sortValue))
            {
                return sortValue;
            }

            // otherwise second: try using reflection directly for arbitrary CLR types implementing CLR properties, fields or variables
            if (sortProperty != null)
            {
                PropertyInfo propInfo = contextElement.GetType().GetProperty(sortProperty);
                if (propInfo != null)
                {
                    return propInfo.GetValue(contextElement, null);
                }
            }

            // otherwise last: try calculated property value in general
            PropertyReader.TryGetCalculatedPropertyValue(session, contextElement, sortProperty, out sortValue);
            return sortValue;
        }

        /// <summary>
        /// Reads the sort key from a public CLR property of the concrete wrapper type first; if
        /// there is none, or sortProperty is null, it delegates to the IElement overload with the
        /// wrapped instance, which is passed as null when the instance is not an IElement.
        /// </summary>
        private static bool TryGetSortValue(IDomainEntityWrapper wrapper, string sortProperty, IElement contextProjectOrOrganization, out object sortValue)
        {
            sortValue = null;
            if (wrapper == null)
            {
                return false;
            }

            if (sortProperty != null)
            {
                PropertyInfo propInfo = wrapper.GetType().GetProperty(sortProperty);
                if (propInfo != null)
                {
                    sortValue = propInfo.GetValue(wrapper, null);
                    return true;
                }
            }
            return TryGetSortValue(wrapper.GetInstance() as IElement, sortProperty, contextProjectOrOrganization, out sortValue);
        }
    }
}
