/*
 * Serves a set of string-named operations on file products: filling a PowerPoint file's bookmarks
 * from model data, regenerating an Excel file from a query, and running the dialogs that read and
 * store the configuration for both. ExecuteCommand routes each operation id to a public method,
 * which receives the file or a dialog view data. PowerPoint generation first generates every
 * referenced presentation recursively. It then resolves each bookmark's content (an element
 * property, a query grid or a Gantt bitmap) from a saved mapping or from the bookmark's own
 * navigation path, and writes the presentation back into the file. Per-bookmark problems become
 * output messages instead of exceptions. Excel generation locks the file in one committed session,
 * then writes the query result through a temporary file and unlocks it in a second session.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using log4net;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaAssemblyService;
using IxtevoSlides = Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoSlides;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoCells.ExcelReport;
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Utils;
using EntityPropertyInfoUtil = Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils.EntityPropertyInfoUtil;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ProductComponent.ProductServices;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingServices;

public class DocumentationService : IModelService
{
    private static readonly ILog _logger = LogManager.GetLogger(typeof(DocumentationService));

    /// <inheritdoc />
    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        ViewData outputViewData;

        // Dispatch compares the operation id exactly and case-sensitively; any id not listed here
        // throws, so a new operation must be added both as a method and as a case.
        switch (operationId)
        {
            case "GeneratePowerpointContent":
                outputViewData = GeneratePowerpointContent(session, contextEntity, inputViewDatas, filter);
                break;

            case "QueryPowerPointGenerationDialog":
                outputViewData = QueryPowerPointGenerationDialog(session, contextEntity, inputViewDatas, filter);
                break;

            case "SavePowerPointGenerationDialog":
                outputViewData = SavePowerPointGenerationDialog(session, contextEntity, inputViewDatas, filter);
                break;

            case "QuerySelectContextElementPropertyDialog":
                outputViewData = QuerySelectContextElementPropertyDialog(session, contextEntity, inputViewDatas, filter);
                break;

            case "QuerySelectContextElementPropertyDialogChildren":
                outputViewData = QuerySelectContextElementPropertyDialogChildren(session, contextEntity, inputViewDatas, filter);
                break;

            case "GenerateExcelContent":
                outputViewData = GenerateExcelContent(session, contextEntity, inputViewDatas, filter);
                break;

            case "SaveGeneratedExcelFileConfigurationDialog":
                outputViewData = SaveGeneratedExcelFileConfigurationDialog(session, contextEntity, inputViewDatas, filter);
                break;

            case "QueryGeneratedExcelFileConfigurationDialog":
                outputViewData = QueryGeneratedExcelFileConfigurationDialog(session, contextEntity, inputViewDatas, filter);
                break;

            default:
                throw new Exception($"Unknown operation id: {operationId}");
        }

        return outputViewData;
    }

    /// <summary>
    /// Entry point for PowerPoint generation: the context must be the FileProduct holding the
    /// presentation; any other type, or null, throws before anything is read. Messages from this
    /// file and from every referenced file end up in the single list returned here.
    /// </summary>
    public ViewData GeneratePowerpointContent(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        FileProduct presentationFile = contextEntity as FileProduct;

        if (presentationFile == null)
        {
            throw new Exception("contextEntity must be of type 'FileProduct'");
        }

        // The user's culture is captured before generation because each generated file sets the
        // session's localization culture from its own geographical region; the finally block
        // writes the captured value back, also when generation throws.
        CultureInfo userCulture = Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager.Instance.CurrentCulture;

        try
        {
            List<OutputMessageViewData> resultMessages = new List<OutputMessageViewData>();

            // The empty list is the chain of files already being generated above this one; at the
            // top level there is none.
            GeneratePowerpointContent(session, presentationFile, resultMessages, new List<FileProduct>());

            return new OutputMessagesViewData
            {
                Messages = new ViewDataCollection<OutputMessageViewData>(resultMessages)
            };
        }
        finally
        {
            Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager.Instance.CurrentCulture = userCulture;
        }
    }

    /// <summary>
    /// Generates one presentation after first generating, depth first, every presentation its
    /// configuration references, so referenced files are complete before their slides are merged
    /// into this one. The list of parent files detects cycles: if A references B and B references
    /// A, generating A passes [A] to B, B passes [A, B] back to A, and the check below throws.
    /// </summary>
    private IxtevoSlides.SlidePresentation GeneratePowerpointContent(RiaSession session, FileProduct presentationFile, List<OutputMessageViewData> resultMessages, List<FileProduct> generatedParentFiles)
    {
        // Matching is by entity Id, so the same file reached again through any chain of references
        // counts as recursion; the exception is not caught here and aborts the whole generation.
        if (generatedParentFiles.Any(fp => fp.Id == presentationFile.Id))
        {
            throw new Exception("_MESSAGE_|Documentation_Error_RecursiveGeneration");
        }

        // A copy is extended instead of the caller's list, so sibling references do not see each
        // other: if A references B and C, both receive [A], and a file referenced by both siblings
        // is generated twice without being treated as a cycle.
        List<FileProduct> generatedFiles = new List<FileProduct>(generatedParentFiles);
        generatedFiles.Add(presentationFile);

        // Only the first configuration of the file is used; without one the file is still
        // generated, with no mappings and no referenced presentations.
        PowerPointConfiguration powerPointConfiguration = presentationFile.GetPowerPointConfiguration(session).FirstOrDefault();
        List<FileProduct> additionalPowerPointFileProducts = GetAdditionalPresentationFileProducts(powerPointConfiguration);
        List<IxtevoSlides.SlidePresentation> additionalPresentations = new List<IxtevoSlides.SlidePresentation>();

        // Each referenced presentation is generated and saved to its own file before being
        // collected; resultMessages is shared so the caller sees warnings from all levels.
        foreach (var additionalPresentationFile in additionalPowerPointFileProducts)
        {
            additionalPresentations.Add(GeneratePowerpointContent(session, additionalPresentationFile, resultMessages, generatedFiles));
        }

        // The referenced presentations are handed on in the order given by their Position, which
        // GetAdditionalPresentationFileProducts established.
        return GeneratePowerpointContent(session, powerPointConfiguration, presentationFile, additionalPresentations, resultMessages);
    }

    /// <summary>
    /// Fills and saves a single presentation: loads it from the file, finds the bookmarks, resolves
    /// their contents, merges the already generated referenced presentations, and writes the result
    /// back to the same file.
    /// </summary>
    private IxtevoSlides.SlidePresentation GeneratePowerpointContent(RiaSession session, PowerPointConfiguration powerPointConfiguration, FileProduct presentationFile, List<IxtevoSlides.SlidePresentation> additionalPresentations, List<OutputMessageViewData> resultMessages)
    {
        // Sets the session culture from the file's region so localized values resolved below
        // follow that region; the public entry point restores the user's culture afterwards.
        session.SetLocalizationCultureFromContextGeographicalRegion(presentationFile);
        presentationFile.AssertReadAccessKind(session);
        IElement generationContext = presentationFile.GetElementContext();
        // Loading failures are rethrown as a localized message naming the file, which aborts this
        // generation and every level above it.
        var presentation = ReadPresentationFromFileProduct(session, presentationFile);
        List<string> bookmarkNames;

        // Bookmark names come only from the saved mappings; with no configuration an empty list is
        // passed to GetBookmarksFromPresentation.
        if (powerPointConfiguration != null)
        {
            bookmarkNames = powerPointConfiguration.PowerPointBookmarkMappings.Select(m => m.BookmarkName).ToList();
        }
        else
        {
            bookmarkNames = new List<string>();
        }

        // The result is a dictionary of bookmarks keyed by name; ReadBookmarkContents sets Content
        // on these instances, and UpdateBookmarkContents then reads it from the same objects.
        var bookmarks = IxtevoSlides.SlideGenerationService.GetBookmarksFromPresentation(presentation, bookmarkNames);
        var availablePropertyResolvers = GetAvailablePropertyResolvers(session);
        // The resolver array is built once per presentation and reused for every bookmark and
        // every property step.
        ReadBookmarkContents(session, powerPointConfiguration, presentationFile, generationContext, bookmarks, availablePropertyResolvers, resultMessages);
        // Contents are written into the presentation only after all bookmarks were read, together
        // with the referenced presentations that were generated earlier.
        IxtevoSlides.SlideGenerationService.UpdateBookmarkContents(presentation, bookmarks, additionalPresentations);
        // Saving also updates dates, size and checksum and schedules an automatic revision, so
        // each generated file, including referenced ones, gets its own revision.
        SaveFileContent(session, presentationFile, presentation);

        return presentation;
    }

    /// <summary>
    /// Read access is checked again here; any failure, whether from access, the stream or parsing,
    /// is turned into one localized message carrying the file name and the original error text.
    /// </summary>
    private IxtevoSlides.SlidePresentation ReadPresentationFromFileProduct(RiaSession session, FileProduct presentationFile)
    {
        try
        {
            presentationFile.AssertReadAccessKind(session);

            using (Stream contentStream = presentationFile.GetContentFileStream(FileAccess.Read))
            {
                // The presentation is built while the stream is open; the using block closes the
                // stream when the constructor returns or throws.
                return new IxtevoSlides.SlidePresentation(contentStream);
            }
        }
        catch (Exception ex)
        {
            throw new Exception($"_MESSAGE_|Documentation_Exceptions_LoadPresentationFailed|{presentationFile.Name}|{ex.Message}");
        }
    }

    /// <summary>
    /// Returns the referenced presentation files in ascending Position order, skipping references
    /// whose file is null, for example [pos 2: B, pos 1: A, pos 3: null] gives [A, B]. Returns an
    /// empty list when there is no configuration.
    /// </summary>
    private List<FileProduct> GetAdditionalPresentationFileProducts(PowerPointConfiguration powerPointConfiguration)
    {
        var presentationFileProducts = new List<FileProduct>();

        if (powerPointConfiguration != null)
        {
            var sortedFileReferences = powerPointConfiguration.PowerPointFileReferences.OrderBy(r => r.Position);

            foreach (var r in sortedFileReferences)
            {
                if (r.FileProduct == null)
                {
                    continue;
                }

                presentationFileProducts.Add(r.FileProduct);
            }
        }

        return presentationFileProducts;
    }

    /// <summary>
    /// Persists a generated presentation: stamps the file dates, saves the entity, writes the
    /// content, then reads the content back to compute checksum and size, and finally registers an
    /// automatic revision for the transaction commit.
    /// </summary>
    private void SaveFileContent(RiaSession session, FileProduct presentationFile, IxtevoSlides.SlidePresentation presentation)
    {
        DateTime nowAsUtc = DateTime.UtcNow;

        // A creation date still at default(DateTime) marks a file that never had one; an existing
        // creation date is kept and only access and modification dates move to now.
        if (presentationFile.FileCreationDate.Equals(default(DateTime)))
        {
            presentationFile.FileCreationDate = nowAsUtc;
        }

        presentationFile.FileAccessDate = nowAsUtc;
        presentationFile.FileModificationDate = nowAsUtc;
        // The entity with its new dates is saved and flushed before its content stream is opened
        // for writing.
        session.Save(presentationFile);
        session.Flush();

        // The file name's extension is passed so Save can choose the output format; a name without
        // extension gives an empty string.
        using (Stream contentStream = presentationFile.GetContentFileStream(FileAccess.Write))
        {
            presentation.Save(contentStream, Path.GetExtension(presentationFile.Name));
        }

        // The content is reopened for reading so the checksum and size describe exactly what was
        // stored, not the in-memory presentation.
        using (Stream contentStream = presentationFile.GetContentFileStream(FileAccess.Read))
        {
            using (MD5 md5 = MD5.Create())
            {
                // BitConverter.ToString yields upper-case hex pairs joined by hyphens, such as
                // "0A-1B-...", which is the format Checksum holds here and in the Excel path.
                presentationFile.Checksum = BitConverter.ToString(md5.ComputeHash(contentStream));
            }

            presentationFile.FileSizeInBytes = contentStream.Length;
        }

        session.Flush();
        // The second flush stores checksum and size before the revision is scheduled for the
        // transaction commit.
        CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, presentationFile, false, true);
    }

    /// <summary>
    /// Resolves the content of every bookmark by type; bookmark types not listed in the switch are
    /// left untouched without a message.
    /// </summary>
    private void ReadBookmarkContents(RiaSession session, PowerPointConfiguration powerPointConfiguration,
        FileProduct presentationFile, IElement generationContext,
        Dictionary<string, IxtevoSlides.Bookmarks.Bookmark> bookmarks,
        IPropertyResolver[] availablePropertyResolvers, List<OutputMessageViewData> resultMessages)
    {
        foreach (var bookmark in bookmarks.Values)
        {
            // The try sits inside the loop so one failing bookmark only adds an error message
            // naming file, bookmark and cause, while the remaining bookmarks are still processed.
            try
            {
                switch (bookmark)
                {
                    case IxtevoSlides.Bookmarks.ElementPropertyBookmark elementPropertyBookmark:
                        ReadElementPropertyBookmarkContent(session, powerPointConfiguration, presentationFile, generationContext,
                            elementPropertyBookmark, availablePropertyResolvers, resultMessages);
                        break;

                    case IxtevoSlides.Bookmarks.QueryGridBookmark queryGridBookmark:
                        ReadQueryGridBookmarkContent(session, powerPointConfiguration, presentationFile, generationContext,
                            queryGridBookmark, availablePropertyResolvers, resultMessages);
                        break;

                    case IxtevoSlides.Bookmarks.ImageBookmark imageBookmark:
                        ReadImageBookmarkContent(session, powerPointConfiguration, presentationFile, generationContext,
                            imageBookmark, availablePropertyResolvers, resultMessages);
                        break;
                }
            }
            catch (Exception ex)
            {
                AddResultMessage(resultMessages, OutputMessageType.Error, $"_MESSAGE_|Documentation_Error_BookmarkCouldNotBeGenerated|{presentationFile.Name}|{bookmark.Name}|{ex.Message}");
            }
        }
    }

    /// <summary>
    /// Returns the mapping's stored context element, replacing domain elements and domain
    /// dependencies by their wrapper instance of the element's subtype so property resolvers see
    /// wrapper properties; any other value, including null, is returned unchanged.
    /// </summary>
    private object GetContextElement(RiaSession session, PowerPointBookmarkMapping bookmarkMapping)
    {
        object contextElement = bookmarkMapping.ContextElement;

        if (contextElement is IDomainElement de)
        {
            contextElement = EntityService.GetWrapperInstance(session, de.SubtypeName, de);
        }
        else if (contextElement is IDomainDependency dd)
        {
            contextElement = EntityService.GetWrapperInstance(session, dd.SubtypeName, dd);
        }

        return contextElement;
    }

    /// <summary>
    /// Resolves a mapped property: starting from the context element, it follows the mapping's
    /// navigation path step by step, fanning out over collections, then reads PropertyName from
    /// every element reached. Example: a context with a "Tasks" step yielding three tasks, then
    /// property "Name", returns a list of three names; if only one task has a name, that single
    /// name is returned.
    /// </summary>
    private object GetPropertyValue(RiaSession session, object propertyContextElement, PowerPointBookmarkMapping bookmarkMapping, IPropertyResolver[] availablePropertyResolvers)
    {
        if (string.IsNullOrWhiteSpace(bookmarkMapping.PropertyName))
        {
            return null;
        }

        // PropertyKind is stored as a number and cast to QueryPropertyKind; the dialog writes it
        // from CreateResultSelectProperty, so both sides must agree on the enum values.
        QueryPropertyKind queryPropertyKind = (QueryPropertyKind)bookmarkMapping.PropertyKind;

        // add context element to the actual element list
        List<object> propertyContextElements = new List<object> { propertyContextElement };
        // The navigation path is a chain in which each step holds its successor in its own
        // ContextNavigationPath collection; only the first entry at each level is followed, so
        // additional entries are ignored.
        for (PowerPointBookmarkMappingContextNavigationPath navigationPath = bookmarkMapping.ContextNavigationPath.FirstOrDefault(); navigationPath != null; navigationPath = navigationPath.ContextNavigationPath.FirstOrDefault())
        {
            List<object> subPropertyContextElements = new List<object>();

            foreach (var contextElement in propertyContextElements)
            {
                string propertyName = GetArtifactAwarePropertyKey(navigationPath.NavigationProperty, navigationPath.SourceArtifactPropertyName);
                // Navigation steps may be resolved by any resolver, whatever the mapping's
                // PropertyKind; only the final property read below is restricted to user-defined
                // properties.
                object navigationPathPropertyValue = GetPropertyValue(contextElement, propertyName, availablePropertyResolvers, checkOnlyUserDefinedProperties: false);

                if (navigationPathPropertyValue != null)
                {
                    // Collections returned by a step are flattened into the next level, so a step
                    // over two elements that each return three children yields six elements.
                    if (navigationPathPropertyValue is IEnumerable<object> ios)
                    {
                        subPropertyContextElements.AddRange(ios);
                    }
                    else
                    {
                        subPropertyContextElements.Add(navigationPathPropertyValue);
                    }
                }
            }

            // If no element at a step yields a value, the whole lookup returns null, which the
            // caller reports as a property-not-found warning.
            if (!subPropertyContextElements.Any())
            {
                return null;
            }

            propertyContextElements = subPropertyContextElements;
        }

        // After at least one step the list is never empty, so this only guards the path-less case
        // against an empty start list.
        if (propertyContextElements.Count() == 0)
        {
            return null;
        }

        List<object> propertyValues = new List<object>();

        foreach (var contextElement in propertyContextElements)
        {
            // User-defined mappings are read only through the user-defined property resolver, so a
            // built-in property with the same name is not picked up instead.
            object propertyValue = GetPropertyValue(contextElement, bookmarkMapping.PropertyName, availablePropertyResolvers, checkOnlyUserDefinedProperties: queryPropertyKind == QueryPropertyKind.USER_DEFINED_PROPERTY);

            if (propertyValue != null)
            {
                propertyValues.Add(propertyValue);
            }
        }

        // Null property values were dropped above, so a count of zero means no element carried the
        // property.
        if (propertyValues.Count() == 0)
        {
            return null;
        }
        else if (propertyValues.Count() == 1)
        {
            // to avoid problems, when a single record should actually be rendered with collection styles (sometimes the case with composite puch lists)
            // set only the first property value as content, even if its a collection
            return propertyValues.First();
        }

        // Several values are returned as a List<object>; the slide generation decides how to
        // render such a list.
        return propertyValues;
    }

    /// <summary>
    /// Builds the key a resolver expects for properties reached through an artifact: with source
    /// "Src" and path "SrcOwner", the source text is removed from the path and the key becomes
    /// "Src|Owner". A null or empty source returns the path unchanged.
    /// </summary>
    private string GetArtifactAwarePropertyKey(string navigationPath, string sourceArtifactPropertyName)
    {
        string artifactAwarePropertyKey = navigationPath;

        if (!string.IsNullOrEmpty(sourceArtifactPropertyName))
        {
            // Replace removes every occurrence of the source name, not only a leading one, so a
            // path that repeats the name loses each repetition.
            var navigationPathFromSourceArtifactPropertyName = navigationPath.Replace(sourceArtifactPropertyName, string.Empty);
            artifactAwarePropertyKey = $"{sourceArtifactPropertyName}|{navigationPathFromSourceArtifactPropertyName}";
        }

        return artifactAwarePropertyKey;
    }

    /// <summary>
    /// Fills an element property bookmark. A saved mapping takes precedence; without one, the
    /// bookmark's own navigation path and property name are used against the file's element
    /// context. Every failure path adds a warning and leaves Content unset.
    /// </summary>
    private void ReadElementPropertyBookmarkContent(RiaSession session, PowerPointConfiguration powerPointConfiguration,
        FileProduct presentationFile, IElement generationContext,
        IxtevoSlides.Bookmarks.ElementPropertyBookmark bookmark,
        IPropertyResolver[] availablePropertyResolvers, List<OutputMessageViewData> resultMessages)
    {
        // Mappings are matched by exact, case-sensitive bookmark name; the null-conditional yields
        // null when the file has no configuration.
        var bookmarkMapping = powerPointConfiguration?.PowerPointBookmarkMappings.FirstOrDefault(m => string.Equals(m.BookmarkName, bookmark.Name));

        // This bookmark type accepts a mapping only when its BookmarkKind is 0; any other kind is
        // reported as a mismatch instead of being interpreted.
        if (bookmarkMapping != null && bookmarkMapping.BookmarkKind != 0)
        {
            AddResultMessage(resultMessages, OutputMessageType.Warning, $"_MESSAGE_|Documentation_Warning_BookmarkMappingHasWrongType|{presentationFile.Name}|{bookmark.Name}");
            return;
        }

        object contextElement;

        // With a mapping the context is the mapping's stored element; without one it is found by
        // walking owned elements from the generation context by name.
        if (bookmarkMapping != null)
        {
            contextElement = GetContextElement(session, bookmarkMapping);
        }
        else
        {
            contextElement = GetContextElement(session, generationContext, bookmark.NavigationPath);
        }

        if (contextElement == null)
        {
            AddResultMessage(resultMessages, OutputMessageType.Warning, $"_MESSAGE_|Documentation_Warning_BookmarkContextElementNotFound|{presentationFile.Name}|{bookmark.Name}");
            return;
        }

        object propertyValue;

        if (bookmarkMapping != null)
        {
            propertyValue = GetPropertyValue(session, contextElement, bookmarkMapping, availablePropertyResolvers);
        }
        else
        {
            // Without a mapping the property name may still be a dotted path such as "Owner.Name",
            // which the overload splits and resolves part by part.
            propertyValue = GetPropertyValue(contextElement, bookmark.PropertyName, availablePropertyResolvers, checkOnlyUserDefinedProperties: false);
        }

        // The warning cites bookmark.PropertyName even when the value was looked up through the
        // mapping's property name.
        if (propertyValue == null)
        {
            AddResultMessage(resultMessages, OutputMessageType.Warning, $"_MESSAGE_|Documentation_Warning_BookmarkContextElementPropertyNotFound|{presentationFile.Name}|{bookmark.Name}|{bookmark.PropertyName}");
            return;
        }

        // Content may be a single value or a List<object> when several elements carried the
        // property.
        bookmark.Content = propertyValue;
    }

    /// <summary>
    /// Walks down the ownership tree one name per step, matching each name against the parent's
    /// owned elements after trimming and ignoring case, so " plan " matches "Plan". Example:
    /// ["Plan", "Q1"] finds the first owned element named Plan, then its first owned element named
    /// Q1. Returns null as soon as one name has no match.
    /// </summary>
    private object GetContextElement(RiaSession session, IElement parent, List<string> navigationPath)
    {
        // A null or empty path means the current element is the target; domain elements and
        // dependencies are wrapped in their subtype wrapper like the mapping overload does, other
        // elements are returned as they are.
        if (navigationPath == null || navigationPath.Count == 0)
        {
            if (parent is IDomainElement de)
            {
                return EntityService.GetWrapperInstance(session, de.SubtypeName, de);
            }
            else if (parent is IDomainDependency dd)
            {
                return EntityService.GetWrapperInstance(session, dd.SubtypeName, dd);
            }

            return parent;
        }

        // If several owned elements share a name, the first in OwnedElements order is taken.
        var owner = parent.OwnedElements.FirstOrDefault(e => string.Equals(e.Name.Trim(), navigationPath.First().Trim(), StringComparison.InvariantCultureIgnoreCase));

        if (owner == null)
        {
            return null;
        }

        // The remaining path is the list without its first name; the recursion ends when it
        // becomes empty.
        return GetContextElement(session, owner, navigationPath.GetRange(1, navigationPath.Count - 1).ToList());
    }

    /// <summary>
    /// Resolves a property path given as dot-separated parts. Each part is read from every current
    /// element through the first resolver that accepts it; values are collected, collections
    /// flattened, and the next part is read from them. Example: "Owner.Name" on one element reads
    /// Owner, then Name of that owner, and returns the single name.
    /// </summary>
    private object GetPropertyValue(object element, string propertyName, IPropertyResolver[] availablePropertyResolvers, bool checkOnlyUserDefinedProperties)
    {
        if (string.IsNullOrEmpty(propertyName))
        {
            return null;
        }

        // A name without dots gives one part, so plain property names go through the same loop.
        string[] propertyNames = propertyName.Split('.');

        // add element to the actual element list
        List<object> elements = new List<object> { element };

        foreach (string propertyPartName in propertyNames)
        {
            List<object> subElements = new List<object>();

            foreach (var actualElement in elements)
            {
                // get property value from first matching resolver
                IPropertyResolver propertyResolver;

                // When only user-defined properties count, only resolvers of type
                // UserDefinedPropertyResolver are asked; otherwise the first resolver in array
                // order that can resolve the part wins, so the order in
                // GetAvailablePropertyResolvers decides precedence.
                if (checkOnlyUserDefinedProperties)
                {
                    propertyResolver = availablePropertyResolvers.OfType<UserDefinedPropertyResolver>().FirstOrDefault(pr => pr.CanResolveProperty(actualElement, propertyPartName));
                }
                else
                {
                    propertyResolver = availablePropertyResolvers.FirstOrDefault(pr => pr.CanResolveProperty(actualElement, propertyPartName));
                }

                // An element no resolver can handle is skipped silently; only when every element
                // at a level yields nothing does the lookup return null.
                if (propertyResolver != null)
                {
                    object value = propertyResolver.GetPropertyValue(actualElement, propertyPartName);

                    if (value != null)
                    {
                        // Strings are not flattened here: string implements IEnumerable<char>, not
                        // IEnumerable<object>, so a text value is kept whole, while collections of
                        // reference types are spread into the next level.
                        if (value is IEnumerable<object> ios)
                        {
                            subElements.AddRange(ios);
                        }
                        else
                        {
                            subElements.Add(value);
                        }
                    }
                }
            }

            // An empty level ends the lookup with null instead of continuing with no elements.
            if (!subElements.Any())
            {
                return null;
            }

            elements = subElements;
        }

        // A single result is returned unwrapped and several as a List<object>; with at least one
        // part the list is never empty at this point.
        if (elements.Count() == 0)
        {
            return null;
        }
        else if (elements.Count() == 1)
        {
            return elements.First();
        }

        return elements;
    }

    /// <summary>
    /// Creates fresh resolvers on every call; their order sets precedence: class properties,
    /// wrapper class properties, wrapper extensions, user-defined properties, and artifact
    /// properties last. The user-defined resolver is configured not to return ids for enum values
    /// and not to resolve all stereotype properties.
    /// </summary>
    private static IPropertyResolver[] GetAvailablePropertyResolvers(RiaSession session)
    {
        return new IPropertyResolver[] {
            new ClassPropertyResolver(),
            new WrapperInstanceClassPropertyResolver(),
            new WrapperExtensionsPropertyResolver(session),
            new UserDefinedPropertyResolver(session) { GetIdForEnumValues = false, ResolveAllStereoTypeProperties = false },
            new ArtifactPropertyResolver(session)
        };
    }

    /// <summary>
    /// Fills a query grid bookmark: the context element must be a query instance, which is executed
    /// through the query grid service by name; its result is converted into master and detail
    /// columns plus row data for the slide table.
    /// </summary>
    private void ReadQueryGridBookmarkContent(RiaSession session, PowerPointConfiguration powerPointConfiguration,
        FileProduct presentationFile, IElement generationContext,
        IxtevoSlides.Bookmarks.QueryGridBookmark bookmark,
        IPropertyResolver[] availablePropertyResolvers, List<OutputMessageViewData> resultMessages)
    {
        var bookmarkMapping = powerPointConfiguration?.PowerPointBookmarkMappings.FirstOrDefault(m => string.Equals(m.BookmarkName, bookmark.Name));

        // Query grid bookmarks accept a mapping only with BookmarkKind 1.
        if (bookmarkMapping != null && bookmarkMapping.BookmarkKind != 1)
        {
            AddResultMessage(resultMessages, OutputMessageType.Warning, $"_MESSAGE_|Documentation_Warning_BookmarkMappingHasWrongType|{presentationFile.Name}|{bookmark.Name}");
            return;
        }

        object contextElement;

        if (bookmarkMapping != null)
        {
            contextElement = GetContextElement(session, bookmarkMapping);
        }
        else
        {
            contextElement = GetContextElement(session, generationContext, bookmark.NavigationPath);
        }

        if (contextElement == null)
        {
            AddResultMessage(resultMessages, OutputMessageType.Warning, $"_MESSAGE_|Documentation_Warning_BookmarkContextElementNotFound|{presentationFile.Name}|{bookmark.Name}");
            return;
        }

        // A context that exists but is not a QueryInstance gets the same not-found warning as a
        // missing context.
        QueryInstance queryInstance = contextElement as QueryInstance;

        if (queryInstance == null)
        {
            AddResultMessage(resultMessages, OutputMessageType.Warning, $"_MESSAGE_|Documentation_Warning_BookmarkContextElementNotFound|{presentationFile.Name}|{bookmark.Name}");
            return;
        }

        // The query service is invoked by fully qualified name and operation id through
        // ModelServiceFactory, with no input view data or filters; a result of another type
        // becomes null through the as-cast.
        var queryGridViewData = ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService",
"Query", queryInstance, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.QueryGridViewData;

        if (queryGridViewData == null)
        {
            AddResultMessage(resultMessages, OutputMessageType.Warning, $"_MESSAGE_|Documentation_Warning_BookmarkQueryNotFound|{presentationFile.Name}|{bookmark.Name}");
            return;
        }

        var exportGridViewData = new Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.ExportGridViewData();
        // The empty ExportGridViewData is passed for the export step; the column dictionaries come
        // back through the out parameters and are stored with the rows in QueryGridContent.
        var reportRowData = ExportQueryUtil.GetQueryInstanceReportData(session, queryInstance, queryGridViewData, exportGridViewData, out var masterColumns, out var detailColumns);

        var queryGridContent = new IxtevoSlides.Bookmarks.QueryGridContent();
        queryGridContent.MasterColumns = masterColumns;
        queryGridContent.DetailColumns = detailColumns;
        queryGridContent.ReportRowData = reportRowData;
        bookmark.Content = queryGridContent;
    }

    /// <summary>
    /// A customized view counts as a Gantt view only when its view type's fully qualified name
    /// equals one of the three plan view data names below, compared exactly.
    /// </summary>
    private bool IsValidGanttView(RiaSession session, CustomizedViewType customizedViewType)
    {
        string customizedViewTypeFullName = customizedViewType.GetViewType(session).FullyQualifiedName;

        if (customizedViewTypeFullName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData"
            || customizedViewTypeFullName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationPlanViewData"
            || customizedViewTypeFullName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProjectPlanViewData")
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Fills an image bookmark with a rendered Gantt bitmap of a customized plan view. The context
    /// must be a CustomizedViewType of one of the accepted plan view types, and the
    /// ActivityComponent must be loaded; the image size comes from the bookmark and an optional
    /// time range from the mapping or the bookmark text.
    /// </summary>
    private void ReadImageBookmarkContent(RiaSession session, PowerPointConfiguration powerPointConfiguration,
        FileProduct presentationFile, IElement generationContext,
        IxtevoSlides.Bookmarks.ImageBookmark bookmark,
        IPropertyResolver[] availablePropertyResolvers, List<OutputMessageViewData> resultMessages)
    {
        var bookmarkMapping = powerPointConfiguration?.PowerPointBookmarkMappings.FirstOrDefault(m => string.Equals(m.BookmarkName, bookmark.Name));

        // Image bookmarks accept a mapping only with BookmarkKind 2.
        if (bookmarkMapping != null && bookmarkMapping.BookmarkKind != 2)
        {
            AddResultMessage(resultMessages, OutputMessageType.Warning, $"_MESSAGE_|Documentation_Warning_BookmarkMappingHasWrongType|{presentationFile.Name}|{bookmark.Name}");
            return;
        }

        object contextElement;

        if (bookmarkMapping != null)
        {
            contextElement = GetContextElement(session, bookmarkMapping);
        }
        else
        {
            contextElement = GetContextElement(session, generationContext, bookmark.NavigationPath);
        }

        if (contextElement == null)
        {
            AddResultMessage(resultMessages, OutputMessageType.Warning, $"_MESSAGE_|Documentation_Warning_BookmarkContextElementNotFound|{presentationFile.Name}|{bookmark.Name}");
            return;
        }

        // As with query grids, a context of the wrong type is reported with the not-found warning.
        CustomizedViewType customizedView = contextElement as CustomizedViewType;

        if (customizedView == null)
        {
            AddResultMessage(resultMessages, OutputMessageType.Warning, $"_MESSAGE_|Documentation_Warning_BookmarkContextElementNotFound|{presentationFile.Name}|{bookmark.Name}");
            return;
        }

        // The view type check comes before the component check, so a wrong view type is reported
        // even when rendering could not run anyway.
        if (IsValidGanttView(session, customizedView) == false)
        {
            AddResultMessage(resultMessages, OutputMessageType.Warning, $"_MESSAGE_|Documentation_Warning_BookmarkViewNotValid|{presentationFile.Name}|{bookmark.Name}|{customizedView.Name}");
            return;
        }

        // Rendering is performed by a service of the ActivityComponent, so without that component
        // among the loaded component infos the bookmark is skipped with a warning.
        if (AssemblyReader.AvailableComponentInfos.Any(c => c.ComponentName == "ActivityComponent") == false)
        {
            AddResultMessage(resultMessages, OutputMessageType.Warning, $"_MESSAGE_|Documentation_Warning_BookmarkImageNotGenerated|{presentationFile.Name}|{bookmark.Name}");
            return;
        }

        // Width and height are taken from the bookmark; the remaining settings are fixed for every
        // image bookmark.
        var exportSettings = new BitmapExportSettingsViewData
        {
            BitmapEncoderKind = BitmapEncoderKind.PngBitmap,
            BitmapWidth = bookmark.Width,
            BitmapHeight = bookmark.Height,
            TryKeepHeight = true,
            ResolutionScaleFactor = 2
        };

        GanttViewExportSettingsData exportParameter;

        // The time range comes from the mapping's XML settings when a mapping exists, otherwise
        // from the bookmark's parameter text; either source may return null.
        if (bookmarkMapping != null)
        {
            exportParameter = GetGanttExportParameterFromMapping(bookmarkMapping, presentationFile, bookmark.Name, resultMessages);
        }
        else
        {
            exportParameter = GetGanttExportParameterFromBookmarkParameter(bookmark.Parameter, presentationFile, bookmark.Name, resultMessages);
        }

        // The export settings are always sent; the time range parameter is added only when one was
        // found, and the render service receives whatever is in this list.
        List<ViewData> viewDatas = new List<ViewData>();
        viewDatas.Add(exportSettings);

        if (exportParameter != null)
        {
            viewDatas.Add(exportParameter);
        }

        // Rendering runs by service name and operation id through ModelServiceFactory; a result
        // that is not BitmapExportResultViewData turns into the image-not-generated warning.
        var exportResult = ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ProjectPlanService",
            "RenderProjectPlanAsBitmap", customizedView, viewDatas, Enumerable.Empty<Filter>()) as BitmapExportResultViewData;

        if (exportResult == null)
        {
            AddResultMessage(resultMessages, OutputMessageType.Warning, $"_MESSAGE_|Documentation_Warning_BookmarkImageNotGenerated|{presentationFile.Name}|{bookmark.Name}");
            return;
        }

        bookmark.Content = exportResult.BitmapImage;
    }

    /// <summary>
    /// Reads a time range written as two dates joined by a single hyphen. Blank text returns null
    /// without a warning; text that does not split into exactly two parsable dates also returns
    /// null silently.
    /// </summary>
    private GanttViewExportSettingsData GetGanttExportParameterFromBookmarkParameter(string bookmarkParameter, FileProduct presentationFile, string bookmarkName, List<OutputMessageViewData> resultMessages)
    {
        if (string.IsNullOrWhiteSpace(bookmarkParameter))
        {
            return null;
        }

        // Because the split is on every hyphen, a date format that itself contains hyphens yields
        // more than two parts and no range.
        var timeRange = bookmarkParameter.Split('-');

        // DateTime.TryParse uses the current culture, which generation has set from the file's
        // geographical region, so the accepted date formats follow that region.
        if (timeRange.Length == 2 && DateTime.TryParse(timeRange[0], out var dateFrom) && DateTime.TryParse(timeRange[1], out var dateTo))
        {
            return GetGanttExportParameter(dateFrom, dateTo, presentationFile, bookmarkName, resultMessages);
        }

        return null;
    }

    /// <summary>
    /// Reads the time range from the mapping's Gantt image settings XML. No parameter, unreadable
    /// XML or a failed date lookup all return null silently; a range with exactly one open end
    /// returns null with a warning.
    /// </summary>
    private GanttViewExportSettingsData GetGanttExportParameterFromMapping(PowerPointBookmarkMapping bookmarkMapping, FileProduct presentationFile, string bookmarkName, List<OutputMessageViewData> resultMessages)
    {
        if (string.IsNullOrWhiteSpace(bookmarkMapping.Parameter))
        {
            return null;
        }

        // FromXml returning null is treated the same as having no parameter.
        var ganttImageSettings = GanttImageSettings.FromXml(bookmarkMapping.Parameter);

        if (ganttImageSettings == null)
        {
            return null;
        }

        DateTime? dateFrom, dateTo;

        // Both date configs must be readable; the false argument is passed unchanged to TryGetDate
        // for both ends.
        if (ganttImageSettings.MinDateConfig.TryGetDate(false, out dateFrom) && ganttImageSettings.MaxDateConfig.TryGetDate(false, out dateTo))
        {
            // Both ends unset means no time range was configured, which is not an error.
            if ((dateFrom == null && dateTo == null))
            {
                return null;
            }

            // Only one end set cannot form a range, so the user is warned and the view renders
            // without a range.
            if (dateFrom == null || dateTo == null)
            {
                AddResultMessage(resultMessages, OutputMessageType.Warning, $"_MESSAGE_|Documentation_Warning_GanttTimeRangeNotValid|{presentationFile.Name}|{bookmarkName}");
                return null;
            }

            return GetGanttExportParameter((DateTime)dateFrom, (DateTime)dateTo, presentationFile, bookmarkName, resultMessages);
        }

        return null;
    }

    /// <summary>
    /// Validates the range and wraps it for the render service; the end must lie strictly after the
    /// start, so equal or reversed dates give a warning and null.
    /// </summary>
    private GanttViewExportSettingsData GetGanttExportParameter(DateTime dateFrom, DateTime dateTo, FileProduct presentationFile, string bookmarkName, List<OutputMessageViewData> resultMessages)
    {
        if (dateTo <= dateFrom)
        {
            AddResultMessage(resultMessages, OutputMessageType.Warning, $"_MESSAGE_|Documentation_Warning_GanttTimeRangeNotValid|{presentationFile.Name}|{bookmarkName}");
            return null;
        }

        var result = new GanttViewExportSettingsData
        {
            TimeRangeStart = dateFrom,
            TimeRangeEnd = dateTo
        };

        return result;
    }

    /// <summary>
    /// Every warning and error in the PowerPoint path is collected through here; the messages are
    /// localization keys followed by arguments separated by '|'.
    /// </summary>
    private void AddResultMessage(List<OutputMessageViewData> resultMessages, OutputMessageType messageType, string message)
    {
        resultMessages.Add(new OutputMessageViewData
        {
            MessageType = messageType,
            Message = message
        });
    }

    /// <summary>
    /// Loads the PowerPoint configuration dialog for a file. Without a saved configuration, a blank
    /// dialog is returned whose owner is the file itself; otherwise the configuration's view data
    /// is queried and file references whose file no longer exists are dropped from the result.
    /// </summary>
    public ViewData QueryPowerPointGenerationDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        FileProduct presentationFile = contextEntity as FileProduct;

        if (presentationFile == null)
        {
            throw new Exception("contextEntity must be of type 'FileProduct'");
        }

        PowerPointGenerationDialogData outputViewData;
        var powerPointConfiguration = presentationFile.GetPowerPointConfiguration(session).FirstOrDefault();

        // A new dialog has no configuration entity yet; SavePowerPointGenerationDialog creates one
        // when the dialog is saved.
        if (powerPointConfiguration == null)
        {
            outputViewData = new PowerPointGenerationDialogData();
            outputViewData.FileProductId = presentationFile.GetEntityId(session);
            outputViewData.FileProductName = presentationFile.Name;
            outputViewData.OwnerEntityId = outputViewData.FileProductId;
        }
        else
        {
            outputViewData = ViewDataServiceFactory.QueryViewData<PowerPointGenerationDialogData>(session, powerPointConfiguration, 0);
        }

        // remove files products that are deleted
        if (outputViewData.PowerPointFileReferences != null && outputViewData.PowerPointFileReferences.Items != null)
        {
            // ToList takes a snapshot so items can be removed from the collection during the loop;
            // a reference with a null FileProductId has no file left to point to.
            foreach (var fileReference in outputViewData.PowerPointFileReferences.Items.ToList())
            {
                if (fileReference.FileProductId == null)
                {
                    outputViewData.PowerPointFileReferences.Items.Remove(fileReference);
                }
            }
        }

        return outputViewData;
    }

    /// <summary>
    /// Stores the PowerPoint dialog: finds the file by the dialog's FileProductId, creates its
    /// configuration if none exists, and updates the configuration from the dialog. The first
    /// PowerPointGenerationDialogData in the input is used, and null is returned.
    /// </summary>
    public ViewData SavePowerPointGenerationDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        PowerPointGenerationDialogData powerPointGenerationDialog = inputViewDatas.OfType<PowerPointGenerationDialogData>().FirstOrDefault();

        if (powerPointGenerationDialog == null)
        {
            throw new Exception("missing an inputViewData of type 'PowerPointGenerationDialogData'");
        }

        // The file is loaded by id rather than taken from contextEntity, so the dialog data alone
        // identifies what to update.
        FileProduct fileProduct = EntityService.QueryEntity<FileProduct>(session, powerPointGenerationDialog.FileProductId);

        if (fileProduct == null)
        {
            // A missing file is reported as a multi-user conflict, because the file may have been
            // deleted by someone else while the dialog was open.
            throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
        }

        var powerPointConfiguration = fileProduct.GetPowerPointConfiguration(session).FirstOrDefault();

        // A new configuration gets an empty name and the global stereotype registered for
        // PowerPointConfiguration.
        if (powerPointConfiguration == null)
        {
            powerPointConfiguration = new PowerPointConfiguration(session);
            powerPointConfiguration.FileProduct = fileProduct;
            powerPointConfiguration.Name = string.Empty;
            powerPointConfiguration.StereoType = session.GetGlobalStereoTypeByType(typeof(PowerPointConfiguration));
        }

        // The dialog's EntityId is pointed at the configuration before updating, so UpdateViewData
        // writes into this configuration, including one created just above.
        powerPointGenerationDialog.EntityId = EntityService.GetEntityId(session, powerPointConfiguration);
        ViewDataServiceFactory.UpdateViewData(session, powerPointConfiguration, powerPointGenerationDialog);
        return null;
    }

    /// <summary>
    /// Builds the property selection dialog for a bookmark mapping: the mapping's context element
    /// becomes the top node, its properties and relations are loaded, and the path and property
    /// already saved in the mapping are expanded and checked.
    /// </summary>
    public ViewData QuerySelectContextElementPropertyDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        // we expect a PowerPointBookmarkMappingViewData as inputViewData with definded ContextElementId but not ContextNavigationPath for a new empty entry.
        PowerPointBookmarkMappingViewData powerPointBookmarkMappingViewData = inputViewDatas.FirstOrDefault() as PowerPointBookmarkMappingViewData;

        if (powerPointBookmarkMappingViewData == null)
        {
            throw new Exception("inputViewData must be PowerPointBookmarkMappingViewData");
        }

        if (powerPointBookmarkMappingViewData.ContextElementId == null)
        {
            throw new Exception("ContextElement must be set");
        }

        // The id is checked for null above and the loaded entity here, so a deleted element and a
        // missing id both give the same error text.
        object contextElement = EntityService.QueryEntity(session, powerPointBookmarkMappingViewData.ContextElementId);

        if (contextElement == null)
        {
            throw new Exception("ContextElement must be set");
        }

        // The element must be usable as IElement, because its element context, name, stereotype
        // and owner drive the dialog.
        IElement contextIElement = contextElement.CastToIElement();

        if (contextIElement == null)
        {
            throw new Exception("ContextElement must be IElement");
        }

        // Property infos are collected relative to the element's context, not the element itself;
        // this context is passed to every level of the tree.
        IElement contextIElementContext = contextIElement.GetElementContext(session);

        SelectContextElementPropertyDialogData selectContextElementPropertyDialogData = new SelectContextElementPropertyDialogData();
        selectContextElementPropertyDialogData.ContextElementName = contextIElement.Name;
        selectContextElementPropertyDialogData.ContextElementId = contextIElement.GetEntityId(session);
        // we need the type full name to open the corresponsing query view
        selectContextElementPropertyDialogData.ContextElementTypeFullName = contextElement.GetType().FullName;
        // we need the definition of the stereotype to know if the dialog is allowed to select properties of this element
        selectContextElementPropertyDialogData.ContextElementStereoTypeId = EntityService.GetEntityId(session, contextIElement.StereoType);
        // The stereotype is read without a null check, so the element must have one.
        selectContextElementPropertyDialogData.ContextElementStereoTypeName = contextIElement.StereoType.Name;
        selectContextElementPropertyDialogData.EntityId = selectContextElementPropertyDialogData.ContextElementId;
        selectContextElementPropertyDialogData.OwnerEntityId = contextIElement.Owner?.GetEntityId(session);

        // The top node starts empty and is filled in two steps: InitTopMostEntityView sets its
        // identity and stereotype, then LoadEntityPropertiesAndRelations adds properties, child
        // entities and check states.
        selectContextElementPropertyDialogData.TopMostEntity = new SelectContextElementPropertyDialogEntityViewData();
        InitTopMostEntityView(session, contextIElementContext, selectContextElementPropertyDialogData.TopMostEntity, contextElement, contextIElement);
        // Passing the mapping makes the load follow its saved navigation path and mark its saved
        // property; the null parent path marks this as the top level.
        LoadEntityPropertiesAndRelations(session, contextIElementContext, selectContextElementPropertyDialogData.TopMostEntity, powerPointBookmarkMappingViewData, null);

        return selectContextElementPropertyDialogData;
    }

    /// <summary>
    /// Loads one tree node: collects its property infos, turns them into selectable properties and
    /// child entity nodes, marks the node loaded and expanded, then sets check states from the
    /// mapping. If the mapping has a navigation path, it recurses into the matching child node; at
    /// the end of the path it checks the property matching the mapping's name and kind.
    /// </summary>
    private void LoadEntityPropertiesAndRelations(RiaSession session, IElement elementContext,
        SelectContextElementPropertyDialogEntityViewData entityViewData, PowerPointBookmarkMappingViewData bookmarkMappingViewData, PowerPointBookmarkMappingContextNavigationPathViewData parentNavigationPath)
    {
        IStereoType queryInstanceStereoType = null;
        // A node with a stereotype id loads that stereotype so the collector can include
        // stereotype-specific properties; the id is then written back from the loaded stereotype.
        if (entityViewData.StereoTypeId != null)
        {
            queryInstanceStereoType = EntityService.QueryEntity<IStereoType>(session, entityViewData.StereoTypeId);
        }

        EntityPropertyInfoCollector entityPropertyInfoCollector = EntityPropertyInfoUtil.GetQueryPropertyInfoCollector(session, elementContext, entityViewData.EntityOrWrapperTypeFullName, queryInstanceStereoType);
        if (queryInstanceStereoType != null)
        {
            entityViewData.StereoTypeId = EntityService.GetEntityId(session, queryInstanceStereoType);
        }

        Dictionary<string, EntityPropertyInfo> propertiesGetters = entityPropertyInfoCollector.PublicGetters;
        Dictionary<string, EntityPropertyInfo> propertiesCollections = entityPropertyInfoCollector.PublicCollections;

        // Properties and relations are passed separately: getters become property rows and child
        // entities, collections become multi-valued child entities.
        SetQueryPropertiesAndRelations(session, elementContext, entityViewData, entityPropertyInfoCollector, propertiesGetters.Values, propertiesCollections.Values);
        entityViewData.AreLazyChildrenLoaded = true;
        entityViewData.IsExpanded = true;

        // A mapping without property name means nothing was selected yet, so the node stays
        // unchecked and no path is followed.
        if (bookmarkMappingViewData != null && string.IsNullOrWhiteSpace(bookmarkMappingViewData.PropertyName))
        {
            entityViewData.IsChecked = false;
            return;
        }
        else if (bookmarkMappingViewData != null && !string.IsNullOrWhiteSpace(bookmarkMappingViewData.PropertyName) || parentNavigationPath != null)
        {
            // Nodes with a selected property below them, and nodes reached through a navigation
            // path, get a null check state rather than true or false.
            entityViewData.IsChecked = null;
        }

        // The next step comes from the parent step during recursion and from the mapping at the
        // top level; only the first entry of each level is followed, matching how generation reads
        // the path.
        PowerPointBookmarkMappingContextNavigationPathViewData subNavigationPath = null;

        if (parentNavigationPath != null)
        {
            subNavigationPath = parentNavigationPath.ContextNavigationPath.Items?.FirstOrDefault();
        }
        else if (bookmarkMappingViewData != null)
        {
            subNavigationPath = bookmarkMappingViewData.ContextNavigationPath.Items?.FirstOrDefault();
        }

        // At the end of the path the mapped property is searched among this node's properties;
        // both name and kind must match, so a user-defined and a built-in property with the same
        // name are told apart.
        if (subNavigationPath == null)
        {
            if (bookmarkMappingViewData != null)
            {
                foreach (SelectContextElementPropertyDialogEntityPropertyViewData property in entityViewData.Properties.Items)
                {
                    // PropertyKind is compared as int because the mapping stores it as a number.
                    if (property.PropertyName == bookmarkMappingViewData.PropertyName && (int)property.PropertyKind == bookmarkMappingViewData.PropertyKind)
                    {
                        property.IsChecked = true;
                        break;
                    }
                }
            }
        }
        else
        {
            // The child node is found by comparing its NavigationPath with the step's
            // NavigationProperty exactly; with no match the recursion stops and nothing deeper is
            // checked.
            var childEntityViewData = entityViewData.SubEntities.Items.FirstOrDefault(e => e.NavigationPath == subNavigationPath.NavigationProperty);

            if (childEntityViewData != null)
            {
                // The same element context and mapping are passed down; only the current path step
                // changes.
                LoadEntityPropertiesAndRelations(session, elementContext, childEntityViewData, bookmarkMappingViewData, subNavigationPath);
            }
        }
    }

    /// <summary>
    /// Sets the identity of the top node. Artifacts and artifact relationships, including
    /// sub-stereotypes, are identified by their stereotype, using its name as navigation path and
    /// an empty localization key; all other elements use their runtime type's full name for both.
    /// </summary>
    private void InitTopMostEntityView(RiaSession session, IElement elementContext, SelectContextElementPropertyDialogEntityViewData entityViewData, object contextElement, IElement contextElementAsIElement)
    {
        string contentElementTypeFullName = contextElement.GetType().FullName;
        entityViewData.NavigationPath = contentElementTypeFullName;
        entityViewData.IsMultiple = false;
        entityViewData.IsChecked = false;
        entityViewData.EntityOrWrapperTypeFullName = contentElementTypeFullName;

        // The stereotype check goes by type name, so Artifact and ArtifactRelationship match
        // through IsStereotypeOrSubStereotypeOf on their class names.
        if (contextElementAsIElement.StereoType.IsStereotypeOrSubStereotypeOf(typeof(Artifact).Name)
            || contextElementAsIElement.StereoType.IsStereotypeOrSubStereotypeOf(typeof(ArtifactRelationship).Name))
        {
            IStereoType stereotype = contextElementAsIElement.StereoType;
            entityViewData.StereoTypeId = EntityService.GetEntityId(session, stereotype);
            entityViewData.StereoTypeName = stereotype.Name;
            entityViewData.NavigationPath = stereotype.Name;

            // The empty key differs from the else branch, where the type name also serves as
            // localization key.
            entityViewData.LocalizationKey = "";
        }
        else
        {
            entityViewData.StereoTypeId = null;
            entityViewData.StereoTypeName = null;
            entityViewData.NavigationPath = contentElementTypeFullName;
            entityViewData.LocalizationKey = contentElementTypeFullName;
        }
    }

    /// <summary>
    /// Fills a node's Properties and SubEntities. Properties with NoAccess query restriction are
    /// dropped first; remaining simple properties become selectable rows, entity-typed properties
    /// become single-valued child nodes, and relations become multi-valued child nodes, listed
    /// after the single-valued ones.
    /// </summary>
    private void SetQueryPropertiesAndRelations(RiaSession session, IElement elementContext, SelectContextElementPropertyDialogEntityViewData entityViewData, EntityPropertyInfoCollector entityPropertyInfoCollector,
               ICollection<EntityPropertyInfo> properties, IEnumerable<EntityPropertyInfo> relations)
    {
        // Access filtering happens once here, so no later step sees NoAccess properties or
        // relations.
        var publicProperties = properties.Where(p => p.QueryAccessRestriction != QueryAccessRestrictionKind.NoAccess).ToList();
        var publicRelations = relations.Where(p => p.QueryAccessRestriction != QueryAccessRestrictionKind.NoAccess).ToList();
        List<SelectContextElementPropertyDialogEntityPropertyViewData> resultSelectProperties = null;

        resultSelectProperties = new List<SelectContextElementPropertyDialogEntityPropertyViewData>();

        // Only non-entity properties become checkable rows; entity-typed ones are offered as child
        // nodes instead, so a selection always ends at a simple value.
        foreach (var property in publicProperties.Where(p => !p.IsEntityOrWrapperType))
        {
            resultSelectProperties.Add(CreateResultSelectProperty(entityPropertyInfoCollector, entityViewData.EntityOrWrapperTypeFullName, property));
        }

        AddCalculatedProperties(resultSelectProperties, entityViewData.EntityOrWrapperTypeFullName);

        var singleChildEntityViewData = new List<SelectContextElementPropertyDialogEntityViewData>();

        // Each child node carries the navigation path and artifact source name that generation
        // later combines through GetArtifactAwarePropertyKey.
        foreach (var property in publicProperties.Where(p => p.IsEntityOrWrapperType && !IsHiddenReferenceProperty(entityViewData.EntityOrWrapperTypeFullName, p)))
        {
            var childEntityViewData = new SelectContextElementPropertyDialogEntityViewData();
            childEntityViewData.IsMultiple = false;
            childEntityViewData.NavigationPath = property.NavigationPath;
            // Children start with placeholder lazy collections; their real contents are loaded
            // when the node is expanded through QuerySelectContextElementPropertyDialogChildren.
            childEntityViewData.Properties = new LazyViewDataCollection<SelectContextElementPropertyDialogEntityPropertyViewData>(1);
            childEntityViewData.SubEntities = new LazyViewDataCollection<SelectContextElementPropertyDialogEntityViewData>(1);
            childEntityViewData.IsChecked = false;
            childEntityViewData.SourceArtifactPropertyName = property.SourceArtifactPropertyName;
            childEntityViewData.LocalizationKey = GetLocalizationKey(property, property.NavigationPath);
            // TypeAsString is converted to a full type name so the child node can be loaded later
            // through EntityOrWrapperTypeFullName.
            childEntityViewData.EntityOrWrapperTypeFullName = EntityPropertyInfoUtil.GetTypeFullName(property.TypeAsString);

            // The stereotype is queried by id to get its name; the result is used without a null
            // check, so the id must refer to an existing stereotype.
            if (property.StereoTypeId != null)
            {
                IStereoType stereoType = EntityService.QueryEntity<IStereoType>(session, property.StereoTypeId);
                childEntityViewData.StereoTypeName = stereoType.Name;
                childEntityViewData.StereoTypeId = property.StereoTypeId;
            }
            else
            {
                childEntityViewData.StereoTypeId = null;
                childEntityViewData.StereoTypeName = null;
            }

            singleChildEntityViewData.Add(childEntityViewData);
        }

        var multiChildEntityViewData = new List<SelectContextElementPropertyDialogEntityViewData>();

        // Relations are collections, so their nodes are marked IsMultiple and generation flattens
        // their values when following them.
        foreach (var relation in publicRelations.Where(r => !IsHiddenReferenceProperty(entityViewData.EntityOrWrapperTypeFullName, r)))
        {
            var childEntityViewData = new SelectContextElementPropertyDialogEntityViewData();
            childEntityViewData.IsMultiple = true;
            childEntityViewData.NavigationPath = relation.NavigationPath;
            // Multi-valued nodes start with a Properties placeholder of 0, where single-valued
            // nodes use 1.
            childEntityViewData.Properties = new LazyViewDataCollection<SelectContextElementPropertyDialogEntityPropertyViewData>(0);
            childEntityViewData.SubEntities = new LazyViewDataCollection<SelectContextElementPropertyDialogEntityViewData>(1);
            childEntityViewData.IsChecked = false;
            childEntityViewData.SourceArtifactPropertyName = relation.SourceArtifactPropertyName;
            childEntityViewData.LocalizationKey = GetLocalizationKey(relation, relation.NavigationPath);
            childEntityViewData.EntityOrWrapperTypeFullName = EntityPropertyInfoUtil.GetTypeFullName(relation.TypeAsString);

            if (relation.StereoTypeId != null)
            {
                IStereoType stereoType = EntityService.QueryEntity<IStereoType>(session, relation.StereoTypeId);
                childEntityViewData.StereoTypeName = stereoType.Name;
                childEntityViewData.StereoTypeId = relation.StereoTypeId;
            }
            else
            {
                childEntityViewData.StereoTypeId = null;
                childEntityViewData.StereoTypeName = null;
            }

            multiChildEntityViewData.Add(childEntityViewData);
        }

        if (resultSelectProperties == null)
        {
            entityViewData.Properties = new LazyViewDataCollection<SelectContextElementPropertyDialogEntityPropertyViewData>(0);
        }
        else
        {
            entityViewData.Properties = new LazyViewDataCollection<SelectContextElementPropertyDialogEntityPropertyViewData>(resultSelectProperties);
        }

        // Single-valued children come first, then multi-valued ones, which is the order the dialog
        // receives.
        var childEntityViewDatas = new List<SelectContextElementPropertyDialogEntityViewData>();
        if (singleChildEntityViewData != null)
        {
            childEntityViewDatas.AddRange(singleChildEntityViewData);
        }

        if (multiChildEntityViewData != null)
        {
            childEntityViewDatas.AddRange(multiChildEntityViewData);
        }

        // Assigning a new collection replaces the placeholder set when this node was created as a
        // child.
        entityViewData.SubEntities = new LazyViewDataCollection<SelectContextElementPropertyDialogEntityViewData>(childEntityViewDatas);
    }

    /// <summary>
    /// Returns the localization key whose PropertyName equals the given name exactly and
    /// case-sensitively; no localizations, or no match, give an empty string.
    /// </summary>
    private string GetLocalizationKey(EntityPropertyInfo entityPropertyInfo, string propertyName)
    {
        if (entityPropertyInfo.Localizations == null || entityPropertyInfo.Localizations.Any() == false)
        {
            return string.Empty;
        }

        var item = entityPropertyInfo.Localizations.FirstOrDefault(l => l.PropertyName.Equals(propertyName));

        if (item == null)
        {
            return string.Empty;
        }

        return item.LocalizationKey;
    }

    private static bool IsHiddenReferenceProperty(string sourceEntityOrWrapperTypeFullName, EntityPropertyInfo property)
    {
        return false;
    }

    private SelectContextElementPropertyDialogEntityPropertyViewData CreateResultSelectProperty(EntityPropertyInfoCollector entityPropertyInfoCollector, string entityOrWrapperTypeFullName, EntityPropertyInfo property)
    {
        // The kind written here is what the mapping stores and what generation uses to restrict
        // lookup to the user-defined resolver.
        return new SelectContextElementPropertyDialogEntityPropertyViewData
        {
            PropertyName = property.NavigationPath,
            IsChecked = false,
            PropertyTypeKind = EntityPropertyInfoUtil.GetPropertyTypeKind(entityOrWrapperTypeFullName, property),
            LocalizationKey = GetLocalizationKey(property, property.NavigationPath),
            PropertyKind = property.IsUserDefinedProperty ? QueryPropertyKind.USER_DEFINED_PROPERTY : QueryPropertyKind.BUILD_IN_PROPERTY
        };
    }

    private void AddCalculatedProperties(List<SelectContextElementPropertyDialogEntityPropertyViewData> queryEntityProperties,
                                         string entityOrWrapperTypeFullName)
    {
    }

    /// <summary>
    /// Serves lazy expansion of the dialog tree in two modes. If an entity node is passed, only
    /// that node is loaded, against the session's current context. Otherwise, with dialog data, the
    /// whole tree is rebuilt from the context element without a mapping. The node mode wins when
    /// both are present; neither throws.
    /// </summary>
    public ViewData QuerySelectContextElementPropertyDialogChildren(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        SelectContextElementPropertyDialogData selectContextElementPropertyDialogData = inputViewDatas.OfType<SelectContextElementPropertyDialogData>().FirstOrDefault();
        SelectContextElementPropertyDialogEntityViewData selectContextElementPropertyDialogEntityViewData = inputViewDatas.OfType<SelectContextElementPropertyDialogEntityViewData>().FirstOrDefault();

        // No mapping and no path are passed, so the node's check states are left as the client
        // sent them.
        if (selectContextElementPropertyDialogEntityViewData != null)
        {
            // This mode uses the session's context, not the context of the dialog's element,
            // because the node alone does not name its element.
            IElement elementContext = session.GetContextOrDefault();
            LoadEntityPropertiesAndRelations(session, elementContext, selectContextElementPropertyDialogEntityViewData, null, null);
            return selectContextElementPropertyDialogEntityViewData;
        }
        else if (selectContextElementPropertyDialogData != null)
        {
            // we expect a ContextElementId.
            if (selectContextElementPropertyDialogData.ContextElementId == null)
            {
                throw new Exception("ContextElement must be set");
            }

            object contextElement = EntityService.QueryEntity(session, selectContextElementPropertyDialogData.ContextElementId);

            if (contextElement == null)
            {
                throw new Exception("ContextElement must be set");
            }

            IElement contextIElement = contextElement.CastToIElement();

            if (contextIElement == null)
            {
                throw new Exception("ContextElement must be IElement");
            }

            IElement contextIElementContext = contextIElement.GetElementContext(session);

            // An existing top node is reused and reinitialized in place; a missing one is created.
            if (selectContextElementPropertyDialogData.TopMostEntity == null)
            {
                selectContextElementPropertyDialogData.TopMostEntity = new SelectContextElementPropertyDialogEntityViewData();
            }

            // Without a mapping no path is followed and nothing is pre-checked.
            InitTopMostEntityView(session, contextIElementContext, selectContextElementPropertyDialogData.TopMostEntity, contextElement, contextIElement);
            LoadEntityPropertiesAndRelations(session, contextIElementContext, selectContextElementPropertyDialogData.TopMostEntity, null, null);
            return selectContextElementPropertyDialogData;
        }
        else
        {
            throw new Exception("invalid inputViewDatas");
        }
    }

    /// <summary>
    /// Regenerates an Excel file from its configured query. The file is first checked out in its
    /// own committed session, then the query is run and written through a temporary file in a
    /// second session, which stores the content, creates a revision if the checksum changed, and
    /// checks the file back in. Modified entity ids and server messages of both sessions are passed
    /// to the caller's session.
    /// </summary>
    public ViewData GenerateExcelContent(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        FileProduct excelFile = contextEntity as FileProduct;

        if (excelFile == null)
        {
            throw new Exception("contextEntity must be of type 'FileProduct'");
        }

        GeneratedExcelFileConfiguration excelConfguration = excelFile.GetGeneratedExcelFileConfiguration(session).FirstOrDefault();

        if (excelConfguration == null)
        {
            throw new Exception("_MESSAGE_|Documentation_Exceptions_NoConfigurationFound");
        }

        // A configuration needs a flat query or a hierarchical query; when both are set, the flat
        // query is used.
        if (excelConfguration.QueryInstance == null && excelConfguration.HierarchicalQuery == null)
        {
            throw new Exception("_MESSAGE_|Documentation_Exceptions_NoQueryFound");
        }

        // Ids and the old checksum are taken from the caller's session, because the two sessions
        // below load their own instances by id.
        EntityId excelFileId = excelFile.GetEntityId(session);
        EntityId excelConfigurationId = excelConfguration.Instance.GetEntityId(session);
        // The checksum before generation decides later whether the new content differs enough to
        // need a revision.
        string currentChecksum = excelFile.Checksum;
        session.SetLocalizationCultureFromContextGeographicalRegion(excelFile);

        // The check-out runs in a separate session committed on its own, so the lock is stored
        // before generation starts and independently of the generation transaction.
        using (RiaSession checkOutSession = new RiaSession(session.SessionInfo, session.Identity))
        {
            // Both inner sessions run RepeatableRead, so rows read inside a transaction keep the
            // values they had when first read.
            checkOutSession.BeginTransaction(System.Data.IsolationLevel.RepeatableRead);

            try
            {
                // we need to checkout the file, because we are writing a new content
                FileProduct excelFileCheckOut = EntityService.QueryEntity<FileProduct>(checkOutSession, excelFileId);
                // The current database user becomes the check-out owner, with the current UTC time
                // as check-out date.
                DatabaseUser databaseUser = checkOutSession.GetDatabaseUser();
                CheckOutService.LockElement(checkOutSession, excelFileCheckOut);
                CheckOutService.SetCheckoutProperties(excelFileCheckOut, databaseUser, null, null, DateTime.UtcNow);

                checkOutSession.Flush();
                // Committing here makes the lock visible to others while the file is being
                // generated.
                checkOutSession.Commit();

                // The caller's session only learns about changes made by inner sessions through
                // these calls, so they follow every successful commit.
                session.AddModifiedEntities(EntityService.GetModifiedEntityIds(checkOutSession).ToArray());
                session.AddServerMessages(checkOutSession.ServerMessages);
            }
            catch (Exception)
            {
                // On failure the check-out transaction is rolled back and the exception passed on
                // unchanged, so generation never starts.
                checkOutSession.Rollback();

                // pass all exceptions, no additional exceptions are expected here
                throw;
            }
        }

        // BooleanResult tells the client whether to open the file; it stays at its default when
        // generation fails, because the exception propagates.
        ResultViewData resultViewData = new ResultViewData();

        // The second session loads file and configuration again by id, so it works on instances
        // that see the committed check-out.
        using (RiaSession generationSession = new RiaSession(session.SessionInfo, session.Identity))
        {
            generationSession.BeginTransaction(System.Data.IsolationLevel.RepeatableRead);

            FileProduct excelFileSession = EntityService.QueryEntity<FileProduct>(generationSession, excelFileId);
            GeneratedExcelFileConfiguration excelConfgurationSession = EntityService.QueryEntity<GeneratedExcelFileConfiguration>(generationSession, excelConfigurationId);

            try
            {
                // Each call gets a unique temp path, so concurrent generations of files with the
                // same name do not collide.
                string tempExcelFilePath = GetTempExcelFilePath(excelFileSession.Name);

                // The branch is decided on the instance loaded in this session, which may differ
                // from the check above if the configuration changed in between; the else throws
                // the same missing-query message.
                if (excelConfgurationSession.QueryInstance != null)
                {
                    // generate excel query
                    GenerateQueryInstance(generationSession, excelConfgurationSession, tempExcelFilePath, excelFileSession);
                }
                else if (excelConfgurationSession.HierarchicalQuery != null)
                {
                    // generate excel hierarchical query
                    GenerateHierarchicalQuery(generationSession, excelConfgurationSession, tempExcelFilePath, excelFileSession);
                }
                else
                {
                    throw new Exception("_MESSAGE_|Documentation_Exceptions_NoQueryFound");
                }

                // Copies the generated temp file into the file's content and updates dates,
                // checksum and size; when no temp file exists, content and metadata are left
                // unchanged.
                UpdateExcelFileProduct(generationSession, excelFileSession, tempExcelFilePath);

                generationSession.SaveOrUpdate(excelFileSession);

                // Comparing with the checksum taken before generation means identical output
                // creates no revision, because the MD5 text is equal.
                if (currentChecksum != excelFileSession.Checksum)
                {
                    //the excel file was modified
                    CreateRevisionService.CreateAutoRevisionOnTransactionCommit(generationSession, excelFileSession, false, true);
                }

                // checkin the checkout document
                CheckOutService.UnlockElement(generationSession, excelFileSession);
                // Unlocking and clearing the check-out properties in this transaction means the
                // file is checked in exactly when the new content is committed.
                CheckOutService.ResetCheckoutProperties(excelFileSession);

                generationSession.Flush();
                generationSession.Commit();

                session.AddModifiedEntities(EntityService.GetModifiedEntityIds(generationSession).ToArray());
                session.AddServerMessages(generationSession.ServerMessages);

                // OpenFileAfterGeneration comes from the configuration loaded in this session.
                resultViewData.BooleanResult = excelConfgurationSession.OpenFileAfterGeneration;
            }
            catch (Exception)
            {
                // pass all server messages to outside session, to prevent "cannot pass down client session messages to other session" error
                session.AddServerMessages(generationSession.ServerMessages);
                // Server messages are handed over before the rollback, then the exception is
                // rethrown.
                generationSession.Rollback();
                throw;
            }
        }

        return resultViewData;
    }

    /// <summary>
    /// Runs a hierarchical query as a whole grid and writes it into the Excel file: query result,
    /// column infos and row data are built first, then the generator receives the temp path, the
    /// file's current content, the font of the query's context, the 0-based start row, the
    /// worksheet name and whether to write headings.
    /// </summary>
    private void GenerateHierarchicalQuery(RiaSession session, GeneratedExcelFileConfiguration excelConfguration,
        string tempExcelFilePath, FileProduct innerExcelFile)
    {
        string queryManagerFullyQualifiedName = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.HierarchicalQueryGridService";
        string queryOperationId = "QueryEntireGrid";
        HierarchicalQuery hierarchicalQuery = excelConfguration.HierarchicalQuery;

        // The caller already checked this, but the method also throws the localized no-query
        // message if called directly.
        if (hierarchicalQuery == null)
        {
            throw new Exception("_MESSAGE_|Documentation_Exceptions_NoQueryFound");
        }

        // generate query result
        var defaultFont = DefaultFontService.GetDefaultFontForContext(session, hierarchicalQuery);
        // The query is run through ModelServiceFactory by service name and operation id, with no
        // extra view data and no filters.
        Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.HierarchicalQueryGridViewData hierarchicalQueryViewData =
            ModelServiceFactory.ExecuteCommand(session, queryManagerFullyQualifiedName,
            queryOperationId, hierarchicalQuery, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.HierarchicalQueryGridViewData;

        // convert query result to export result
        Dictionary<string, ReportColumnInfo> availableColumns = new Dictionary<string, ReportColumnInfo>();
        Dictionary<string, Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.ColumnViewData> availableColumnViewDatas = new Dictionary<string, Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.ColumnViewData>();

        // GetExcelColumnInfos fills the passed dictionaries; hierarchical queries have no detail
        // level, so null is passed for detail columns.
        ExportQueryCommon.GetExcelColumnInfos(hierarchicalQueryViewData.Columns.Items, availableColumns, null, availableColumnViewDatas);

        // Row data is built against the same column dictionaries, so rows and columns share the
        // same keys.
        var reportRowData = ExportHierarchicalQueryUtil.GetRowData(hierarchicalQueryViewData, availableColumns, availableColumnViewDatas, null);

        // write excel file

        // StartRow is handled 1-index based for better user experience -> convert to 0-index based
        int startRow = Convert.ToInt32(excelConfguration.StartRow - 1);

        // With a configured StartRow of 3, the startRow computed above is 2; a StartRow of 1 gives
        // the first row, index 0.
        var generator = CreateExcelReportGenerator();

        // The file's content is opened ReadWrite and passed together with the temp path;
        // UpdateExcelFileProduct later copies whatever exists at the temp path into the content.
        using (Stream innerFileStream = innerExcelFile.GetContentFileStream(FileAccess.ReadWrite))
        {
            generator.GenerateHierarchicalQuery(tempExcelFilePath, innerFileStream, availableColumns, reportRowData, defaultFont.FontFamily, defaultFont.FontSize,
                startRow, excelConfguration.WorksheetName, excelConfguration.CreateHeadings);
        }
    }

    /// <summary>
    /// Same flow as the hierarchical export but for a flat query instance, whose columns are split
    /// into master and detail columns for the generator.
    /// </summary>
    private void GenerateQueryInstance(RiaSession session, GeneratedExcelFileConfiguration excelConfguration,
        string tempExcelFilePath, FileProduct innerExcelFile)
    {
        string queryManagerFullyQualifiedName = "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService";
        string queryOperationId = "Query";
        QueryInstance queryInstance = excelConfguration.QueryInstance;

        if (queryInstance == null)
        {
            throw new Exception("_MESSAGE_|Documentation_Exceptions_NoQueryFound");
        }

        // generate query result
        var defaultFont = DefaultFontService.GetDefaultFontForContext(session, queryInstance);
        // The query grid service is called with the same service name and operation id as the
        // query grid bookmark in the PowerPoint path.
        Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.QueryGridViewData queryViewData =
            ModelServiceFactory.ExecuteCommand(session, queryManagerFullyQualifiedName,
            queryOperationId, queryInstance, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.QueryGridViewData;

        // convert query result to export result
        Dictionary<string, ReportColumnInfo> masterColumns = new Dictionary<string, ReportColumnInfo>();
        Dictionary<string, ReportColumnInfo> detailColumns = new Dictionary<string, ReportColumnInfo>();
        Dictionary<string, Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.ColumnViewData> availableColumnViewDatas = new Dictionary<string, Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.ColumnViewData>();

        // Unlike the hierarchical path, both master and detail dictionaries are filled here.
        ExportQueryCommon.GetExcelColumnInfos(queryViewData.Columns.Items, masterColumns, detailColumns, availableColumnViewDatas);

        // Row data is built from the query result using the master and detail column dictionaries
        // filled above.
        var reportRowData = ExportQueryUtil.GetRowData(queryViewData, masterColumns, detailColumns, availableColumnViewDatas, null);

        // write excel file

        // StartRow is handled 1-index based for better user experience -> convert to 0-index based
        int startRow = Convert.ToInt32(excelConfguration.StartRow - 1);

        var generator = CreateExcelReportGenerator();

        // The content stream stays open only while the generator runs; the using block closes it
        // before the content is rewritten.
        using (Stream innerFileStream = innerExcelFile.GetContentFileStream(FileAccess.ReadWrite))
        {
            generator.GenerateQueryInstance(tempExcelFilePath, innerFileStream, masterColumns, detailColumns, reportRowData, defaultFont.FontFamily, defaultFont.FontSize,
                startRow, excelConfguration.WorksheetName, excelConfguration.CreateHeadings);
        }
    }

    private string GetTempExcelFilePath(string excelFileName)
    {
        // Characters that are invalid in file names are removed; the temp file name gets a unique
        // prefix, so two generations of files with the same name use separate temp paths.
        string excelFileNameWithoutInvalidChars = string.Join(string.Empty, excelFileName.Split(System.IO.Path.GetInvalidFileNameChars()));
        // The system temp path is used, and the folder is created if it does not exist.
        string tempFolderPath = Path.GetTempPath();
        if (!Directory.Exists(tempFolderPath))
        {
            Directory.CreateDirectory(tempFolderPath);
        }

        // The "N" format gives 32 hex digits with no hyphens, so "Report.xlsx" becomes a name like
        // "<32 digits>_Report.xlsx" in the temp folder.
        return Path.Combine(tempFolderPath, $"{Guid.NewGuid():N}_{excelFileNameWithoutInvalidChars}");
    }

    /// <summary>
    /// Builds a fresh generator for each export with fixed layout and conditional formatting
    /// settings; both Excel paths share these values, so a change here affects both.
    /// </summary>
    private ExcelReportGenerator CreateExcelReportGenerator()
    {
        int scaleFactor = 150;

        bool conditionalFormattingParticipatesInRowHeight = false;

        Color conditionalFormattingBorderColor_Orange = (Color)new ColorConverter().ConvertFromString("#666666");

        Color conditionalFormattingBackgroundColor_Grey = (Color)new ColorConverter().ConvertFromString("#f2f2f2");
        Color conditionalFormattingBackgroundColor_DarkGrey = (Color)new ColorConverter().ConvertFromString("#cccccc");

        Color conditionalFormattingForegroundColor_Black = (Color)new ColorConverter().ConvertFromString("#000000");

        // The arguments are passed in the generator constructor's order; swapping two colors
        // changes which formatting uses them without any error.
        return new ExcelReportGenerator(scaleFactor, conditionalFormattingParticipatesInRowHeight,
                                        conditionalFormattingBorderColor_Orange,
                                        conditionalFormattingBackgroundColor_Grey, conditionalFormattingBackgroundColor_DarkGrey,
                                        conditionalFormattingForegroundColor_Black);
    }

    /// <summary>
    /// Replaces the file's content with the generated temp file and refreshes dates, checksum and
    /// size; the temp file is deleted afterwards. If no temp file exists, the method returns
    /// without touching the file.
    /// </summary>
    private void UpdateExcelFileProduct(RiaSession session, FileProduct excelFile, string tempExcelFilePath)
    {
        // since the excel file is locked now, write the file into the existing stream
        if (!File.Exists(tempExcelFilePath))
        {
            return;
        }

        // The existing content stream is rewritten in place; the file stays checked out while this
        // runs.
        using (Stream innerExcelStream = excelFile.GetContentFileStream(FileAccess.ReadWrite))
        {
            // Truncating first makes sure a shorter new file leaves no trailing bytes from the old
            // content.
            innerExcelStream.SetLength(0);
            innerExcelStream.Flush();

            using (FileStream generatedExcelFile = File.OpenRead(tempExcelFilePath))
            {
                // CopyTo leaves the stream positioned at its end.
                generatedExcelFile.CopyTo(innerExcelStream);
            }

            // Rewinding is needed before hashing: ComputeHash reads from the current position, so
            // without it the checksum would cover no data.
            innerExcelStream.Position = 0;
            innerExcelStream.Flush();

            DateTime nowAsUtc = DateTime.UtcNow;

            // As in the PowerPoint path, an existing creation date is kept and only a default one
            // is set.
            if (excelFile.FileCreationDate.Equals(default(DateTime)))
            {
                excelFile.FileCreationDate = nowAsUtc;
            }

            excelFile.FileAccessDate = nowAsUtc;
            excelFile.FileModificationDate = nowAsUtc;

            // The checksum uses the same hyphenated MD5 text format as SaveFileContent, and
            // GenerateExcelContent compares it with the old value to decide on a revision.
            using (MD5 md5 = MD5.Create())
            {
                excelFile.Checksum = BitConverter.ToString(md5.ComputeHash(innerExcelStream));
            }

            // Length is the size after truncation and copy, which is the size of the generated
            // file.
            excelFile.FileSizeInBytes = innerExcelStream.Length;
        }

        // Deletion runs only after a successful copy.
        File.Delete(tempExcelFilePath);
    }

    /// <summary>
    /// Loads the Excel configuration dialog. Without a configuration, defaults are returned: start
    /// at row 1, write headings, open after generation, no worksheet name. Otherwise the saved
    /// values are queried and query and context names are added for display. In both cases the
    /// worksheet names are read from the file's current content.
    /// </summary>
    public ViewData QueryGeneratedExcelFileConfigurationDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        FileProduct excelFile = contextEntity as FileProduct;

        if (excelFile == null)
        {
            throw new Exception("contextEntity must be of type 'FileProduct'");
        }

        GeneratedExcelFileConfigurationDialogData outputViewData;
        var excelConfguration = excelFile.GetGeneratedExcelFileConfiguration(session).FirstOrDefault();

        if (excelConfguration == null)
        {
            outputViewData = new GeneratedExcelFileConfigurationDialogData();
            // Here EntityId is the file's own id, because no configuration entity exists yet;
            // saving replaces it with the configuration's id.
            outputViewData.EntityId = EntityService.GetEntityId(session, contextEntity);
            outputViewData.FileProductId = excelFile.GetEntityId(session);
            outputViewData.OwnerEntityId = outputViewData.FileProductId;
            outputViewData.StartRow = 1;
            outputViewData.CreateHeadings = true;
            outputViewData.OpenFileAfterGeneration = true;
            outputViewData.WorksheetName = string.Empty;
        }
        else
        {
            // The view data holds the saved settings; the query names and element context name are
            // filled separately because they come from related entities.
            outputViewData = ViewDataServiceFactory.QueryViewData<GeneratedExcelFileConfigurationDialogData>(session, excelConfguration, 0);
            outputViewData.QueryInstanceName = excelConfguration.QueryInstance?.Name;
            outputViewData.HierarchicalQueryName = excelConfguration.HierarchicalQuery?.Name;
            // The context name is taken from the flat query when one is set, else from the
            // hierarchical query, mirroring the precedence used during generation; with neither,
            // it is null.
            outputViewData.ElementContextName = excelConfguration.QueryInstance != null ? excelConfguration.QueryInstance.GetElementContext(session).Name : excelConfguration.HierarchicalQuery?.GetElementContext(session).Name;
        }

        // Worksheet names are read from the stored file every time, so sheets added to the file
        // appear in the dialog without saving the configuration.
        using (Stream excelFileStream = excelFile.GetContentFileStream(FileAccess.Read))
        {
            outputViewData.AvailableWorksheets = new DocumentComposerComponent.IxtevoCells.ExcelCellsService().GetExcelSheetNames(excelFileStream);
        }

        return outputViewData;
    }

    /// <summary>
    /// Stores the Excel dialog exactly as the PowerPoint save does: file by id, a configuration
    /// created if none exists, EntityId pointed at it, then updated from the dialog; null is
    /// returned.
    /// </summary>
    public ViewData SaveGeneratedExcelFileConfigurationDialog(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        GeneratedExcelFileConfigurationDialogData generatedExcelFileConfigurationDialog = inputViewDatas.OfType<GeneratedExcelFileConfigurationDialogData>().FirstOrDefault();

        if (generatedExcelFileConfigurationDialog == null)
        {
            throw new Exception("missing an inputViewData of type 'GeneratedExcelFileConfigurationDialogData'");
        }

        // The file is loaded by the dialog's FileProductId, not taken from contextEntity.
        FileProduct fileProduct = EntityService.QueryEntity<FileProduct>(session, generatedExcelFileConfigurationDialog.FileProductId);

        if (fileProduct == null)
        {
            throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
        }

        var excelConfguration = fileProduct.GetGeneratedExcelFileConfiguration(session).FirstOrDefault();

        // A new configuration gets an empty name and the global stereotype registered for
        // GeneratedExcelFileConfiguration.
        if (excelConfguration == null)
        {
            excelConfguration = new GeneratedExcelFileConfiguration(session);
            excelConfguration.FileProduct = fileProduct;
            excelConfguration.Name = string.Empty;
            excelConfguration.StereoType = session.GetGlobalStereoTypeByType(typeof(GeneratedExcelFileConfiguration));
        }

        // Setting EntityId before the update makes UpdateViewData write into this configuration,
        // also when it was just created and the dialog still carried the file's id.
        generatedExcelFileConfigurationDialog.EntityId = EntityService.GetEntityId(session, excelConfguration);
        ViewDataServiceFactory.UpdateViewData(session, excelConfguration, generatedExcelFileConfigurationDialog);
        return null;
    }
}
