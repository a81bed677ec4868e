/*
 * Fills bookmarks in a text document with dashboard item output or a project or organization
 * glossary, rewrites document-composition variables so they point at a newly created child
 * document, and turns raw entity, calculated or extension-method values into objects or strings
 * for output. Dashboard items are found on the document or template first and otherwise loaded by
 * id through NHibernate, then rendered by string-named reporting commands. Property values pass
 * through a shared path: an optional UTC-to-local conversion, a unit converter for string output
 * where one applies, then ToString. Composite names of the form "Alias(Name)" are split into a
 * stereotype alias and a plain name before lookup.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Converter;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreServices;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using System;
using System.Xml.Linq;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Text;
using OfficeCoreConstants = Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;

namespace Ixtevo.Objectif.Components.WordComponent.WordServices
{
    /// <summary>
    /// Docgen functions are available here
    /// </summary>
    public static partial class DocumentationExtension
    {
        private static readonly string WeblinkAlias = "Weblink";

        /// <summary>
        /// Writes one dashboard item into the named bookmark: image items become a PNG picture, all
        /// other items become their string value. The bookmark's XML must carry the item's entity
        /// id even when the item can be found on the document itself.
        /// </summary>
        private static void GenerateDashBoardItem(RiaSession session, object documentOrTemplate,
            ITextDocument textDocument, XElement bookmarkElement, string bookmarkName, bool isInnerInvocation)
        {
            XElement dashboardItemIdElement = bookmarkElement.Element(OfficeCoreConstants.
                OFFICEDOCUMENT.XML_TAG_DASHBOARD_ITEM_ENTITYID);
            if (dashboardItemIdElement == null)
            {
                throw new Exception("No dashboard item id found.");
            }

            // The item attached to the document or template is preferred; only when none is found
            // is the stored id parsed with Convert.ToInt64 and loaded from the NHibernate session,
            // so a non-numeric id throws there.
            IDomainElement domainElement = GetDashBoardItem(documentOrTemplate, bookmarkName);
            if (domainElement == null)
            {
                domainElement = session.GetNHibernateSession().
                  Get<IDomainElement>(Convert.ToInt64(dashboardItemIdElement.Value));
            }

            // A loaded element that exists but is not a dashboard item is treated the same as a
            // missing one, and the message-encoded exception carries the document's hierarchical
            // name.
            if (domainElement == null || !domainElement.IsDashBoardItem())
            {
                throw new Exception("_MESSAGE_|DashBoardItemFromDocumentNotFoundException|" + textDocument.HierarchicalDocumentName);
            }

            IDomainEntityWrapper dashBoardItem = EntityService.GetWrapperInstance(session, domainElement.SubtypeName, domainElement);
            // Image items are rendered in the current UI culture's language tag, so labels in the
            // bitmap follow the user's interface language.
            if (domainElement.SubtypeName.IsDashBoardImageItem())
            {
                BitmapExportSettingsViewData bitmapExportSettings = new BitmapExportSettingsViewData
                {
                    BitmapEncoderKind = BitmapEncoderKind.PngBitmap,
                    IetfLanguageTag = Thread.CurrentThread.CurrentUICulture.IetfLanguageTag
                };
                // The reporting service is reached only by its type name and method name as
                // strings, so renaming either on the server side breaks this call at runtime, not
                // at compile time.
                BitmapExportResultViewData value = (BitmapExportResultViewData)
                    ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardService",
                    "RenderDashBoardItemAsBitmap", dashBoardItem, new List<ViewData>
                    {
                        bitmapExportSettings
                    });

                // A null result or a missing image leaves the bookmark content as it was.
                if (value != null && value.BitmapImage != null)
                {
                    GeneratePicture(textDocument, bookmarkElement, bookmarkName, value.BitmapImage);
                }
            }
            else
            {
                ResultViewData value = (ResultViewData)
                    ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardService",
                    "GetDashBoardItemValueAsString", dashBoardItem, new List<ViewData>());
                // A null result or an empty string is written as a single space, so the bookmark
                // always receives some text.
                string valueString = value == null || string.IsNullOrEmpty(value.StringResult) ? " " : value.StringResult;
                textDocument.ReplaceBookmarkContent(bookmarkName, valueString);
            }
        }

        /// <summary>
        /// Opens the parent document's stored content, and rewrites each document-composition
        /// variable that refers to childTemplate so that it refers to childDocument's Uuid and name
        /// instead. It then writes the whole document back in TRC format and saves the parent
        /// through the session. The read stream is closed before the write stream is opened on the
        /// same content.
        /// </summary>
        public static void UpdateDocumentCompositionVariables(this Document parentDocument, RiaSession session, DocumentTemplate childTemplate, Document childDocument)
        {
            #region

            DocumentFactory documentFactory = new DocumentFactory();
            ITextDocument textDocument;
            using (Stream stream = parentDocument.GetContentFileStream(FileAccess.Read))
            {
                textDocument = documentFactory.LoadTextDocument(stream);
            }

            // Only variables whose key carries the Objectif bookmark prefix are examined; their
            // values are expected to be XML.
            foreach (KeyValuePair<string, string> kvp in textDocument.GetVariables().
                Where(kvp => kvp.Key.StartsWith(OfficeCoreConstants.OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PREFIX)))
            {
                // A prefixed variable whose value is not well-formed XML makes XElement.Parse
                // throw, which aborts the whole update before anything is written.
                XElement variableElement = XElement.Parse(kvp.Value);
                // A missing kind attribute becomes an empty string, so such variables are skipped
                // rather than failing.
                string kind = variableElement.Attribute(OfficeCoreConstants.OFFICEDOCUMENT.XML_ATTRIBUTE_BOOKMARK_KIND)?.Value ?? "";
                if (kind.Equals(OfficeCoreConstants.OFFICEDOCUMENT.BOOKMARK_KIND_DOCUMENT_COMPOSITION))
                {
                    // Document composition: is it the right variable?
                    XElement childTemplateIdElement =
                        variableElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_CHILD_DOCUMENT_ID);
                    if (childTemplateIdElement == null)
                    {
                        throw new Exception("No child template id found.");
                    }

                    // An id that cannot be parsed as a Guid is left as Guid.Empty and matches only
                    // a template whose Uuid is also empty.
                    Guid childTemplateUuid = Guid.Empty;
                    try
                    {
                        childTemplateUuid = new Guid(childTemplateIdElement.Value);
                    }
                    catch (Exception)
                    {
                    }


                    // After the rewrite the element holds the child document's Uuid, not the
                    // template's, so calling again with the same template no longer matches this
                    // variable.
                    if (childTemplateUuid == childTemplate.Uuid)
                    {
                        childTemplateIdElement.Value = childDocument.Uuid.ToString();
                        XElement childDocumentNameElement =
                            variableElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_CHILD_DOCUMENT_NAME);
                        // Older variables without a name element get one added; existing ones are
                        // overwritten with the document's current name.
                        if (childDocumentNameElement == null)
                        {
                            variableElement.Add(new XElement(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_CHILD_DOCUMENT_NAME,
                                childDocument.Name));
                        }
                        else
                        {
                            childDocumentNameElement.Value = childDocument.Name;
                        }

                        // The modified XML is serialized back under the same key, replacing the
                        // old variable value.
                        textDocument.SetVariable(kvp.Key, variableElement.ToString());
                    }
                }
            }

            // The content is written back even when no variable matched, so the file is always
            // re-saved in TRC format.
            using (Stream stream = parentDocument.GetContentFileStream(FileAccess.Write))
            {
                DocumentationExtension.CopyToStream(textDocument, stream, parentDocument,
                    FileFormat.Save_TRC);
            }

            session.Save(parentDocument);

            #endregion
        }

        /// <summary>
        /// Tries to convert the context obejct to an <see cref="IDomainEntityWrapper"/>, whether or not to return the wrapper
        /// depends on the out paramter; the first base type mentioned in this header is the type returned as the wrapper,
        /// whereas every other base type will store the wrapper in the out parameter, otherwise the context will be stored in
        /// the out param and the result is false
        /// <para>Contexts                 : <c>IDomainEntityWrapper</c>, <c>IDomainElement</c>, <c>IDomainDependency</c>, <c>IDiagramElement</c></para>
        /// </summary>
        /// <param name="context">The object to convert.</param>
        /// <param name="domainEntityWrapper">The wrapper if the context is of another type as enumerated in the header, otherwise the context.</param>
        /// <returns><c>true</c> if the context was an <see cref="IDomainEntityWrapper"/> otherwise <c>false</c></returns>
        internal static bool ContextIsEntityWrapper(RiaSession session, object context, out IDomainEntityWrapper domainEntityWrapper)
        {
            // Any context of one of the four listed kinds gives true once a wrapper is obtained,
            // not only a context that already is a wrapper. Any other context leaves the out value
            // null and gives false, and so does a null from GetWrapperInstance.
            domainEntityWrapper = null;

            if (context is IDomainEntityWrapper)
            {
                domainEntityWrapper = (IDomainEntityWrapper)context;
            }
            else if (context is IDomainElement) // context is an entity from domain
            {
                domainEntityWrapper = EntityService.GetWrapperInstance(session,
                    ((IDomainElement)context).SubtypeName, context);
            }
            else if (context is IDomainDependency) // is a relationship from a domain segment
            {
                domainEntityWrapper = EntityService.GetWrapperInstance(session,
                        ((IDomainDependency)context).SubtypeName, context);
            }
            else if (context is IDiagramElement) // is a diagram element entity
            {
                domainEntityWrapper = EntityService.GetWrapperInstance(session,
                   ((IDiagramElement)context).SubtypeName, context);
            }

            return domainEntityWrapper != null;
        }

        /// <summary>
        /// Supplies the document or template name for error messages; any other object yields an
        /// empty string.
        /// </summary>
        private static string GetName(object documentOrTemplate)
        {
            if (documentOrTemplate is Document)
            {
                return (documentOrTemplate as Document).Name;
            }
            else if (documentOrTemplate is DocumentTemplate)
            {
                return (documentOrTemplate as DocumentTemplate).Name;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Fills the bookmark with the glossary of the session's context, which must be a Project
        /// or an Organization. For any other context the bookmark is removed on inner invocation or
        /// set to a single space otherwise, and nothing else is written.
        /// </summary>
        private static void GenerateGlossary(RiaSession session, ITextDocument textDocument, string bookmarkName,
            bool isInnerInvocation, int headingLevelShift)
        {
            IElement element = session.GetContextOrDefault();

            Glossary glossary;
            if (element is Project)
            {
                glossary = ((Project)element).Glossary;
            }
            else if (element is Organization)
            {
                glossary = ((Organization)element).Glossary;
            }
            else
            {
                if (isInnerInvocation)
                {
                    textDocument.RemoveBookmarkAndVariable(bookmarkName);
                    return;
                }

                textDocument.ReplaceBookmarkContent(bookmarkName, " ");
                return;
            }

            // Existing bookmark text is cleared so the entries replace it instead of being added
            // to it.
            textDocument.ClearBookmarkContent(bookmarkName);

            // NOTE: The glossary entries are sorted by their name

            // Reduce the level laterally here by 1: "heading level 1" is ambigous here
            headingLevelShift += 1;
            // Entries are written in name order. Each heading level is pushed one deeper than the
            // shift passed in, so a caller's shift of 1 becomes 2 for the appended RTF content.
            foreach (GlossaryEntry glossaryEntry in glossary.GlossaryEntries.OrderBy(e => e.Name))
            {
                textDocument.AppendTextToBookmark(bookmarkName, glossaryEntry.Name, true, false);
                // Only descriptions starting with the RTF header are loaded as a separate document
                // and appended; a plain-text description is not written at all, only a paragraph
                // break follows the name. The description must be non-null here or StartsWith
                // throws.
                if (glossaryEntry.GlossaryEntryDescription.StartsWith(@"{\rtf"))
                {
                    ITextDocument tempDocument = new DocumentFactory().
                      LoadTextDocumentFromRTFString(glossaryEntry.GlossaryEntryDescription);
                    textDocument.AppendDocumentContentWithoutBreaksToBookmark(bookmarkName, tempDocument, headingLevelShift,
                        25, null, 10, 20);
                }
                else
                {
                    textDocument.AppendParagraphBreak();
                }
            }

            // On inner invocation the bookmark and its variable are removed once filled, leaving
            // the generated text in place.
            if (isInnerInvocation)
            {
                textDocument.RemoveBookmarkAndVariable(bookmarkName);
            }
        }


        /// <summary>
        /// Splits a collection name of the form "Alias(Name)" into the name and the context or
        /// global stereotype for the alias. A name without "(" is returned unchanged with a null
        /// stereotype. For example "Risk(Measures)" gives collectionName "Measures" and looks up
        /// the alias "Risk". If the parentheses do not close or the alias is not found, an
        /// exception is thrown.
        /// </summary>
        private static void GetCollectionName(RiaSession session, object documentOrTemplate, XElement bookmarkElement, string potentiallyComposedCollectionName,
           out string collectionName, out IStereoType contextStereoType)
        {
            collectionName = potentiallyComposedCollectionName;
            contextStereoType = null;
            if (!potentiallyComposedCollectionName.Contains("("))
            {
                return;
            }

            // The lazy match takes the text between the first "(" and the next ")", so "A(B)(C)"
            // yields "B".
            string regex = @"(?<=\()(.*?)(?=\))";
            Match value = Regex.Match(potentiallyComposedCollectionName, regex,
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (value.Success)
            {
                collectionName = value.Value;
                // Every occurrence of "(Name)" is removed and the rest is trimmed to form the
                // alias, so "Risk (Measures)" also gives alias "Risk".
                string stereotypeAlias = potentiallyComposedCollectionName.Replace($"({collectionName})", string.Empty).Trim();
                if (IStereoTypeExtension.TryGetContextOrGlobalStereoType(session, stereotypeAlias, session.GetContext(), out contextStereoType))
                {
                    return;
                }
            }

            // The exception message differs for templates and documents and includes the
            // bookmark's example text, or an empty string when the bookmark has none.
            XElement exampleTextElement = bookmarkElement.Element(OfficeCoreConstants.OFFICEDOCUMENT.XML_TAG_EXAMPLE_TEXT);
            string exampleText = exampleTextElement == null ? "" : exampleTextElement.Value;
            if (documentOrTemplate is DocumentTemplate)
            {
                throw new Exception(string.Format("_MESSAGE_|DocumentationExtenion_Exceptions_CollectionNotFoundInDocumentTemplate|{0}|{1}|{2}",
                    potentiallyComposedCollectionName, exampleText, GetName(documentOrTemplate)));
            }
            throw new Exception(string.Format("_MESSAGE_|DocumentationExtenion_Exceptions_CollectionNotFound|{0}|{1}|{2}",
                potentiallyComposedCollectionName, exampleText, GetName(documentOrTemplate)));
        }

        /// <summary>
        /// Parses "Alias(Name)" the same way as GetCollectionName, but reports failure by setting
        /// propertyName to an empty string instead of throwing. A name without "(" is returned
        /// unchanged.
        /// </summary>
        private static void GetPropertyName(RiaSession session, string potentiallyComposedPropertyName,
            out string propertyName, out IStereoType contextStereoType)
        {
            propertyName = potentiallyComposedPropertyName;

            contextStereoType = null;
            if (!potentiallyComposedPropertyName.Contains("("))
            {
                return;
            }

            string regex = @"(?<=\()(.*?)(?=\))";
            Match value = Regex.Match(potentiallyComposedPropertyName, regex,
                RegexOptions.IgnoreCase | RegexOptions.Singleline);

            if (!value.Success)
            {
                propertyName = string.Empty;
                return;
            }

            propertyName = value.Value;
            string stereotypeAlias = potentiallyComposedPropertyName.Replace($"({propertyName})", string.Empty).Trim();
            if (IStereoTypeExtension.TryGetContextOrGlobalStereoType(session, stereotypeAlias,
                session.GetContext(), out contextStereoType))
            {
                return;
            }

            propertyName = string.Empty;
        }

        /// <summary>
        /// Returns null for a null value. For non-string T the value is returned as T, with a
        /// UTC-to-local conversion for TimeStamp properties. For string T a registered unit
        /// converter takes precedence over plain ToString, and the converter is initialised with
        /// the session before every conversion.
        /// </summary>
        public static T GetPropertyValue<T>(RiaSession session, PropertyInfo propertyInfo, object valueAsObject)
          where T : class
        {
            if (valueAsObject == null) { return null; }

            bool requiresConversionToLocalTime = RequiresConversionToLocalTime(propertyInfo);

            if (typeof(T) != typeof(string))
            {
                return GetPropertyValue<T>(valueAsObject, requiresConversionToLocalTime);
            }

            // Both conditions must hold: the property declares a related unit type, and the
            // factory has a converter for that type; otherwise the value falls through to plain
            // string conversion.
            if (RelatedUnitAttribute.GetFromType(propertyInfo, out Type relatedUnitType) &&
                UnitConverterFactory.TryGetConverter(relatedUnitType, out IUnitConverter unitConverter))
            {
                unitConverter.Init(session);
                return unitConverter.Convert(session, valueAsObject).ToString() as T;
            }

            return GetStringPropertyValue<T>(valueAsObject, requiresConversionToLocalTime);
        }

        public static T GetCalculatedPropertyValue<T>(ICalculatedQueryProperty calculatedQueryProperty, object calculatedPropertyValue)
            where T : class
        {
            if (calculatedPropertyValue == null) { return null; }
            Type type = typeof(T);

            // For calculated properties the conversion decision comes from the property's own
            // IsUtcTime flag instead of the TimeStamp name rule, and no unit conversion is
            // applied.
            bool requiresConversionToLocalTime = calculatedQueryProperty.PropertyType == typeof(DateTime) && calculatedQueryProperty.IsUtcTime;

            if (type != typeof(string))
            {
                return GetPropertyValue<T>(calculatedPropertyValue, requiresConversionToLocalTime);
            }
            else
            {
                // Convert value to a string
                return GetStringPropertyValue<T>(calculatedPropertyValue, requiresConversionToLocalTime);
            }
        }

        /// <summary>
        /// When conversion is requested but the value cannot be cast to DateTime, the cast throws
        /// and the raw value is returned as T instead.
        /// </summary>
        private static T GetPropertyValue<T>(object propertyValue, bool requiresUtcToLocalTimeConversion) where T : class
        {
            if (!requiresUtcToLocalTimeConversion)
            {
                return propertyValue as T;
            }

            //We need to convert UTC time to Local time for position variables (start, end, ..) since it is saved as UTC in the database
            try
            {
                return ((DateTime)propertyValue).ConvertUtcTimeToLocalTime() as T;
            }
            catch
            {
                return propertyValue as T;
            }
        }

        /// <summary>
        /// Unlike the non-string variant there is no fallback: with conversion requested, a value
        /// that is not a DateTime throws InvalidCastException.
        /// </summary>
        private static T GetStringPropertyValue<T>(object propertyValue, bool requiresUtcToLocalTimeConversion) where T : class
        {
            return (requiresUtcToLocalTimeConversion ?
                ((DateTime)propertyValue).ConvertUtcTimeToLocalTime() :
                propertyValue).ToString() as T;
        }

        /// <summary>
        /// Determines if the property is a common time stamp. Time stamps are saved in UTC time in the database.        
        /// We need to convert UTC time to Local time for position variables (start, end, ..) 
        /// </summary>
        /// <param name="propertyInfo">The property to test.</param>
        /// <returns><c>true</c> if the time stamp requires conversion, otherwise <c>false</c>.</returns>
        private static bool RequiresConversionToLocalTime(PropertyInfo propertyInfo)
        {
            // Only DateTime properties declared on IElement types and named exactly "TimeStamp"
            // qualify; for example a DateTime property named "Start" returns false.
            if (propertyInfo.PropertyType != typeof(DateTime))
            {
                return false;
            }

            if (!typeof(IElement).IsAssignableFrom(propertyInfo.DeclaringType))
            {
                return false;
            }

            return propertyInfo.Name == "TimeStamp";
        }

        /// <summary>
        /// Calls a two-parameter extension method with the context element and the session and
        /// returns its result. Methods with any other parameter count and failed invocations both
        /// give null, which cannot be told apart from a method that returns null.
        /// </summary>
        private static object InvokeExtensionMethod(RiaSession session, object contextElement, MethodInfo extensionMethod)
        {
            // Checking if the last param exists is not enough since they are a params parameter, which makes them optional
            ParameterInfo[] parameters = extensionMethod.GetParameters();
            if (parameters.Length != 2)
            {
                return null;
            }

            if (TryInvokeExtensionMethod(session, contextElement, extensionMethod, parameters, out var value))
            {
                return value;
            }

            return null;
        }

        private static bool TryInvokeExtensionMethod(RiaSession session, object contextElement, MethodInfo extensionMethod, ParameterInfo[] parameters,
            out object value)
        {
            value = null;
            // A wrapper is tried as-is first and, if the method does not accept it or throws, its
            // underlying instance is tried next; plain objects are tried once.
            var domainEntityWrapper = contextElement as IDomainEntityWrapper;

            if (domainEntityWrapper is null)
            {
                return TrySafeInvokeExtensionMethod(session, contextElement, extensionMethod, parameters, out value);
            }

            if (TrySafeInvokeExtensionMethod(session, domainEntityWrapper, extensionMethod, parameters, out value) is true)
            {
                return true;
            }

            return TrySafeInvokeExtensionMethod(session, domainEntityWrapper.GetInstance(), extensionMethod, parameters, out value);
        }

        private static bool TrySafeInvokeExtensionMethod(RiaSession session, object contextElement, MethodInfo extensionMethod,
            ParameterInfo[] parameters, out object value)
        {
            value = null;
            // The method's first parameter type must accept the object; otherwise it is not
            // invoked and false is returned.
            if (!parameters[0].ParameterType.IsInstanceOfType(contextElement))
            {
                return false;
            }

            try
            {
                // The element is passed both as the invocation target and as the first argument;
                // for a static extension method the target is ignored. Any exception, including an
                // argument mismatch on the session parameter, is swallowed and reported as false.
                value = extensionMethod.Invoke(contextElement, new[] { contextElement, session });
                return true;
            }
            catch
            { }

            return false;
        }
    }
}
