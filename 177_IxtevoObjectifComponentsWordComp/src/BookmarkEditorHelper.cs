/*
 * Builds and strips the name prefixes that mark bookmarks and entity references, and reads the
 * document variables into an OfficeDocumentInfo. Each GetPrefixed method adds its prefix only when
 * the name lacks it, so applying it twice gives the same name. Each IsPrefixed test returns false
 * for null or empty names. ReadObjectifDocumentVariables starts the reading path: it checks the
 * document and startup kinds, then hands off to either the full reader or the RTF-compare reader.
 * Both readers map the unset marker through ConvertUnsetValue, and the full reader decodes
 * XML-valued variables with XmlToDictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Interop.Word;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeServices;

namespace Ixtevo.Objectif.Components.WordComponent.WordDocumentAddIn
{
    public static class BookmarkEditorHelper
    {
        /// <summary>
        /// Unlike the other Get methods, the prefix tested and the prefix added are different
        /// constants. Names starting with the history-table kind pass through unchanged, and all
        /// others get the property-type prefix. A null name throws, since StartsWith is called on
        /// it.
        /// </summary>
        public static string GetRevisionDescriptionBookmarkName(string bookmarkName)
        {
            if (bookmarkName.StartsWith(OFFICEDOCUMENT.BOOKMARK_KIND_HISTORY_TABLE))
                return bookmarkName;

            return OFFICEDOCUMENT.PROPERTY_TYPE_TYPE_STRING + bookmarkName;
        }

        /// <summary>
        /// There is no null guard here, unlike the IsPrefixed tests, so a null name throws
        /// NullReferenceException. The RTF, diagram and picture variants below follow the same
        /// add-only-if-missing pattern with their own prefixes.
        /// </summary>
        public static string GetPrefixedObjectifBookmarkName(string bookmarkName)
        {
            if (bookmarkName.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PREFIX))
                return bookmarkName;

            return OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PREFIX + bookmarkName;
        }

        public static string GetPrefixedRTFBookmarkName(string bookmarkName)
        {
            if (bookmarkName.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_RTF_PREFIX))
                return bookmarkName;

            return OFFICEDOCUMENT.OBJECTIF_BOOKMARK_RTF_PREFIX + bookmarkName;
        }

        public static string GetPrefixedDiagramBookmarkName(string bookmarkName)
        {
            if (bookmarkName.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_DIAGRAM_PREFIX))
                return bookmarkName;

            return OFFICEDOCUMENT.OBJECTIF_BOOKMARK_DIAGRAM_PREFIX + bookmarkName;
        }

        public static string GetPrefixedPictureBookmarkName(string bookmarkName)
        {
            if (bookmarkName.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PICTURE_PREFIX))
                return bookmarkName;

            return OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PICTURE_PREFIX + bookmarkName;
        }

        /// <summary>
        /// String.Replace removes every occurrence of the prefix, not only the leading one, so
        /// prefix text later in the name is stripped too. A name without the leading prefix comes
        /// back unchanged.
        /// </summary>
        public static string GetUnprefixedObjectifBookmarkName(string bookmarkName)
        {
            if (bookmarkName.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PREFIX))
            {
                return bookmarkName.Replace(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PREFIX, "");
            }

            return bookmarkName;
        }

        public static bool IsPrefixedObjectifBookmarkName(string bookmarkName)
        {
            // Null or empty input gives false before StartsWith is reached, so these tests accept
            // null where the Get methods throw.
            if (string.IsNullOrEmpty(bookmarkName)) return false;
            return bookmarkName.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PREFIX);
        }

        public static bool IsPrefixedRTFBookmarkName(string bookmarkName)
        {
            if (string.IsNullOrEmpty(bookmarkName)) return false;
            return bookmarkName.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_RTF_PREFIX);
        }

        public static bool IsPrefixedDiagramBookmarkName(string bookmarkName)
        {
            if (string.IsNullOrEmpty(bookmarkName)) return false;
            return bookmarkName.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_DIAGRAM_PREFIX);
        }

        public static bool IsPrefixedPictureBookmarkName(string bookmarkName)
        {
            if (string.IsNullOrEmpty(bookmarkName)) return false;
            return bookmarkName.StartsWith(OFFICEDOCUMENT.OBJECTIF_BOOKMARK_PICTURE_PREFIX);
        }

        public static bool IsPrefixedEntityReferenceName(string entityReferenceName)
        {
            if (string.IsNullOrEmpty(entityReferenceName)) return false;
            return entityReferenceName.StartsWith(OFFICEDOCUMENT.OBJECTIF_ENTITY_PREFIX);

        }
        /// <summary>
        /// These are the entity-reference counterparts of the bookmark prefix methods: the prefix
        /// is added only when missing, and there is no null guard.
        /// </summary>
        public static string GetPrefixedEntityReferenceName(string entityReferenceName)
        {
            if (entityReferenceName.StartsWith(OFFICEDOCUMENT.OBJECTIF_ENTITY_PREFIX))
                return entityReferenceName;

            return OFFICEDOCUMENT.OBJECTIF_ENTITY_PREFIX + entityReferenceName;
        }

        public static string GetUnprefixedEntityReferenceName(string entityReferenceName)
        {
            if (entityReferenceName.StartsWith(OFFICEDOCUMENT.OBJECTIF_ENTITY_PREFIX))
            {
                // As with bookmarks, Replace strips every occurrence of the entity prefix, not
                // just the leading one.
                return entityReferenceName.Replace(OFFICEDOCUMENT.OBJECTIF_ENTITY_PREFIX, "");
            }

            return entityReferenceName;
        }

        /// <summary>
        /// Returns null when either the document-kind or the startup-kind variable is absent. The
        /// document kind decides template handling. The startup kind, after the unset marker
        /// becomes an empty string, chooses the reader.
        /// </summary>
        public static OfficeDocumentInfo ReadObjectifDocumentVariables()
        {
            var documentKindVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.DOCUMENT_KIND);
            if (documentKindVariable == null) return null;
            var documentKindValue = documentKindVariable.Value;

            // Calling Equals on the constant means a null document-kind value gives false rather
            // than throwing.
            var isTemplate = OFFICEDOCUMENT.DOCUMENT_KIND_TEMPLATE.Equals(documentKindValue);

            var startupKindVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.STARTUP_KIND);
            if (startupKindVariable == null) return null;
            var startupKindValue = ConvertUnsetValue(startupKindVariable.Value);

            // An RTF comparison needs only the revised file path, so it skips the long list of
            // required variables.
            if (startupKindValue == StartupKind.CompareRtf.ToString())
            {
                return ReadRtfCompareOfficeDocumentInfo(documentKindValue, startupKindValue);
            }
            return ReadOfficeDocumentInfo(isTemplate, documentKindValue, startupKindValue);
        }

        /// <summary>
        /// Returns null as soon as any required variable is missing, or names a client program
        /// outside the client's folder. Only the revised file path, the bookmark-editor flag and
        /// the dashboard items are optional.
        /// </summary>
        private static OfficeDocumentInfo ReadOfficeDocumentInfo(bool isTemplate, string documentKindValue, string startupKindValue)
        {
            var getVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.ENTITY_ID);
            if (getVariable == null) { return null; }

            var ofPipeNameVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.OFFICE_SERVICE_HOST_PIPE_NAME);
            if (ofPipeNameVariable == null) { return null; }

            var systemIdVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.SYSTEM_ID);
            if (systemIdVariable == null) { return null; }
            
            var systemNameVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.SYSTEM_NAME);
            if (systemNameVariable == null) { return null; }

            // For templates the stereotype field is read from CONTEXT_NAME, so
            // ContextStereoTypeName and ContextName then hold the same value.
            var contextStereoTypeNameVariable = isTemplate
                ? WordDocumentHelper.GetVariable(OFFICEDOCUMENT.CONTEXT_NAME)
                : WordDocumentHelper.GetVariable(OFFICEDOCUMENT.CONTEXT_STEREOTYPE_NAME);
            if (contextStereoTypeNameVariable == null) { return null; }

            var parentIdVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.PARENT_ID);
            if (parentIdVariable == null) { return null; }

            var contextIdVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.CONTEXT_ID);
            if (contextIdVariable == null) { return null; }

            var contextNameVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.CONTEXT_NAME);
            if (contextNameVariable == null) { return null; }

            // RestartClient starts this program, so only one in the client's folder is taken.
            var appFullNameVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.APPLICATION_FULL_NAME);
            // GetDirectoryName drops the file name, so HoldsAddIn is given the folder that
            // contains the program.
            if (appFullNameVariable == null || !ThisDocument.HoldsAddIn(System.IO.Path.GetDirectoryName(appFullNameVariable.Value))) { return null; }

            var appFriendlyNameVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.APPLICATION_FRIENDLY_NAME);
            if (appFriendlyNameVariable == null) { return null; }

            var appBaseDirectoryVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.APPLICATION_BASE_DIRECTORY);
            if (appBaseDirectoryVariable == null) { return null; }

            var existingBookmarksVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.EXISTING_BOOKMARKS);
            if (existingBookmarksVariable == null) { return null; }

            // This variable is optional: when it is missing, RevisedFilePath is set to null below
            // instead of failing the read.
            var revisedFilePathVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.REVISED_FILE_PATH);

            var existingQueryInstancesVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.EXISTING_QUERY_INSTANCES);
            if (existingQueryInstancesVariable == null) { return null; }

            var showBookmarkEditorVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.SHOW_BOOKMARKEDITOR);

            var currentCultureVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.CURRENT_CULTURE);
            if (currentCultureVariable == null) { return null; }

            var existingDashBoardItemsVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.EXISTING_DASHBOARD_ITEMS);

            // Only some fields pass through ConvertUnsetValue, so an unset marker in the ids,
            // names, paths or culture is kept as is. ShowBookmarkEditor is true when its variable
            // is missing or is exactly "True"; "true" gives false. XmlToDictionary throws on
            // malformed XML, so this method can throw as well as return null.
            var officeDocumentInfo = new OfficeDocumentInfo
            {
                EntityId = getVariable.Value,
                OFPipeName = ofPipeNameVariable.Value,
                SystemId = systemIdVariable.Value,
                SystemName = systemNameVariable.Value,
                ContextStereoTypeName = ConvertUnsetValue(contextStereoTypeNameVariable.Value),
                DocumentKind = documentKindValue,
                ParentId = ConvertUnsetValue(parentIdVariable.Value),
                ContextId = ConvertUnsetValue(contextIdVariable.Value),
                ContextName = ConvertUnsetValue(contextNameVariable.Value),
                AppFullName = appFullNameVariable.Value,
                AppFriendlyName = appFriendlyNameVariable.Value,
                AppBaseDirectory = appBaseDirectoryVariable.Value,
                ExistingBookmarks = XmlToDictionary(existingBookmarksVariable.Value),
                ExistingQueryInstances = XmlToDictionary(existingQueryInstancesVariable.Value),
                ExistingDashBoardItems = existingDashBoardItemsVariable == null ? new Dictionary<string, string>() :XmlToDictionary(existingDashBoardItemsVariable.Value),
                StartupKind = startupKindValue,
                RevisedFilePath = revisedFilePathVariable != null ? ConvertUnsetValue(revisedFilePathVariable.Value) : null,
                ShowBookmarkEditor = showBookmarkEditorVariable == null || showBookmarkEditorVariable.Value == "True",
                CurrentCulture = currentCultureVariable.Value
            };

            return officeDocumentInfo;
        }

        /// <summary>
        /// Returns null if the revised-path variable is missing, or if it holds the unset marker or
        /// only whitespace. The result carries just the document kind, startup kind and that path,
        /// and every other field stays at its default.
        /// </summary>
        private static OfficeDocumentInfo ReadRtfCompareOfficeDocumentInfo(string documentKindValue, string startupKindValue)
        {
            var revisedFilePathVariable = WordDocumentHelper.GetVariable(OFFICEDOCUMENT.REVISED_FILE_PATH);
            if (revisedFilePathVariable == null)
            {
                return null;
            }
            var revisedFilePathValue = ConvertUnsetValue(revisedFilePathVariable.Value);
            if(string.IsNullOrWhiteSpace(revisedFilePathValue))
            {
                return null;
            }

            var officeDocumentInfo = new OfficeDocumentInfo
            {
                DocumentKind = documentKindValue,
                StartupKind = ConvertUnsetValue(startupKindValue),
                RevisedFilePath = revisedFilePathValue
            };

            return officeDocumentInfo;
        }

        /// <summary>
        /// Maps the UNSET_VALUE marker to an empty string and returns any other value, null
        /// included, unchanged. Because Equals is called on the constant, null input does not
        /// throw.
        /// </summary>
        private static string ConvertUnsetValue(string s)
        {
            if (OFFICEDOCUMENT.UNSET_VALUE.Equals(s))
            {
                return "";
            }

            return s;
        }

        /// <summary>
        /// Collects key-value-pair elements at any depth below the root and takes the first key and
        /// first value element inside each. Any of these throws: a pair missing either element, a
        /// duplicate key in Dictionary.Add, or null or unparsable XML. The catch rethrows every
        /// such error wrapped, with the cause as inner exception. A root with no pairs gives an
        /// empty dictionary.
        /// </summary>
        private static Dictionary<string, string> XmlToDictionary(string xmlString)
        {
            var xmlDictionary = new Dictionary<string, string>();
            try
            {
                var keyvalueElements = XElement.Parse(xmlString).Descendants(OFFICEDOCUMENT.XML_TAG_KEY_VALUE_PAIR);
                foreach (var keyvalueElement in keyvalueElements)
                {
                    var keyElement = keyvalueElement.Descendants(OFFICEDOCUMENT.XML_TAG_KEY).First();
                    var valueElement = keyvalueElement.Descendants(OFFICEDOCUMENT.XML_TAG_VALUE).First();
                    xmlDictionary.Add(keyElement.Value, valueElement.Value);
                }
            }
            catch (System.Exception exception)
            {
                //Parse should throw an exception                
                throw new System.Exception("Invalid XML String in Document Variables.", exception);
            }

            return xmlDictionary;
        }

    }
}
