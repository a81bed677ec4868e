/*
 * Serves extension-related operations for a client, each chosen by an operation id string and fed
 * the session, a context entity, input view data and filters. ExecuteCommand sends each id to a
 * public method of the same name. Most of these methods first check the context entity's runtime
 * type with AssertContextEntityIs and then build view data through ViewDataServiceFactory. The
 * available-extension queries all go through one NHibernate criteria query. That query matches an
 * extension's context stereotype against a stereotype and its super stereotypes, and limits the
 * owner by a hierarchical prefix. Export and import check rights before anything else and pass
 * file paths through TempFileViewData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.CodeGeneration;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExportImport;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionParameters;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Classic;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices
{
    /// <summary>
    /// Holds no instance state, so the handlers share nothing between calls beyond the session they
    /// are given.
    /// </summary>
    public class ExtensionService : IModelService
    {
        /// <summary>
        /// Right demanded by ExportExtension; VerifyExportImportRights is called with it before the
        /// context entity is even checked.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_EXPORT_EXTENSIONS = ExportImportRights.ExportExtensions;
        /// <summary>
        /// Right demanded by ImportExtension, checked the same way before any file is read.
        /// </summary>
        private const ExportImportRights NECESSARY_EXPORT_IMPORT_RIGHTS_IMPORT_EXTENSIONS = ExportImportRights.ImportExtensions;

        /// <summary>
        /// Compares the id by exact, case-sensitive string equality, so "exportextension" does not
        /// reach ExportExtension. Whatever the chosen handler returns, null included, is passed
        /// straight back.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result;
            if (operationId == "QueryExtensionDialog")
            {
                result = QueryExtensionDialog(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryExtensionDialogForEdit")
            {
                result = QueryExtensionDialogForEdit(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CanAssignExtensionDeploymentPackage")
            {
                result = CanAssignExtensionDeploymentPackage(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryAvailableExtensions")
            {
                result = QueryAvailableExtensions(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "GenerateJavascriptEntry")
            {
                result = GenerateJavascriptEntry(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryDeploymentDirectoryWorkingFolderPath")
            {
                result = QueryDeploymentDirectoryWorkingFolderPath(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ExportExtension")
            {
                result = ExportExtension(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ImportExtension")
            {
                result = ImportExtension(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CheckForImportConflicts")
            {
                result = CheckForImportConflicts(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryAvailableElementExtensions")
            {
                result = QueryAvailableElementExtensions(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // An unmatched id is an error rather than a null result, so callers never mistake
                // a typo for an empty answer.
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        /// <summary>
        /// Builds the dialog data for creating an extension under a global package; the context
        /// must be an IPackage or an ArgumentException is thrown.
        /// </summary>
        public ViewData QueryExtensionDialog(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IPackage globalPackageEntity;
            AssertContextEntityIs(contextEntity, out globalPackageEntity);

            var extensionDialogData = ViewDataServiceFactory.InitViewData<ExtensionDialogData>(session, globalPackageEntity);
            // Records which package will own the new extension, using the session's id for the
            // package entity.
            extensionDialogData.OwnerEntityId = session.GetEntityId(globalPackageEntity);
            // A fresh list of built-in parameters is built on every call, so the client may change
            // it without touching shared state.
            extensionDialogData.AvailableBuiltInExtensionParameters = new ViewDataCollection<ExtensionParameterViewData>(GetAvailableBuiltInExtensionParameters());

            return extensionDialogData;
        }

        /// <summary>
        /// Loads the dialog data of an existing Extension for editing, adds the built-in parameter
        /// list and blanks secret values before returning.
        /// </summary>
        public ViewData QueryExtensionDialogForEdit(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Extension contextElement;
            AssertContextEntityIs(contextEntity, out contextElement);

            var extensionDialogData = ViewDataServiceFactory.QueryViewData<ExtensionDialogData>(session, contextElement);
            extensionDialogData.AvailableBuiltInExtensionParameters = new ViewDataCollection<ExtensionParameterViewData>(GetAvailableBuiltInExtensionParameters());

            // This runs after the view data is loaded, so only the copy sent back is blanked;
            // values of every other parameter type are kept.
            RemoveExtensionParametersSecretValues(extensionDialogData);

            return extensionDialogData;
        }

        /// <summary>
        /// Turns each built-in parameter from ExtensionParameterService into view data. It carries
        /// the localization key as SemanticName and sets IsBuiltIn to true, so the client can tell
        /// these apart from the extension's own parameters.
        /// </summary>
        List<ExtensionParameterViewData> GetAvailableBuiltInExtensionParameters()
        {
            return ExtensionParameterService.GetBuiltInParameters()
                .Select(p =>
                        new ExtensionParameterViewData
                        {
                            Name = p.Name,
                            SemanticName = p.SemanticNameLocalizationKey,
                            Type = p.Type,
                            IsBuiltIn = true
                        })
                .ToList();
        }

        /// <summary>
        /// Walks every item of ExtensionParameters and sets ValueAsString to null for Secret-typed
        /// parameters only.
        /// </summary>
        void RemoveExtensionParametersSecretValues(ExtensionDialogData extensionDialogData)
        {
            foreach (var extensionParameterViewData in extensionDialogData.ExtensionParameters.Items)
            {
                if (extensionParameterViewData.Type == ExtensionParameterType.Secret)
                {
                    extensionParameterViewData.ValueAsString = null;
                }
            }
        }

        /// <summary>
        /// Answers true unless the Extension already has a deployment package. In that case it
        /// answers false with a localization key in StringResult that the client can show.
        /// </summary>
        public ViewData CanAssignExtensionDeploymentPackage(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Extension contextElement;
            AssertContextEntityIs(contextEntity, out contextElement);

            // Starts at true; only the already-assigned case below turns it to false.
            var resultViewData = new ResultViewData() { BooleanResult = true };

            if (contextElement.ExtensionDeploymentPackage != null)
            {
                resultViewData.BooleanResult = false;
                resultViewData.StringResult = "ExtensionService_AssignExtensionDeploymentPackage_AlreadyAssigned";
            }

            return resultViewData;
        }

        /// <summary>
        /// Gathers the extensions that apply to the stereotypes named by the input view data and
        /// attaches contextEntity's id to each. It returns an empty result when there are no
        /// stereotypes or no session context.
        /// </summary>
        public ViewData QueryAvailableExtensions(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Each input view data's EntityId is loaded as a stereotype, and Distinct drops
            // repeats, so two inputs naming one stereotype give a single query.
            var stereoTypes = inputViewDatas.Select(vd => session.QueryEntity<IStereoType>(vd.EntityId)).Distinct().ToList();

            var availableExtensionsViewData = new AvailableExtensionsViewData();
            // With no stereotypes there is nothing to match, so the empty container is returned
            // without touching the session context.
            if (!stereoTypes.Any())
            {
                return availableExtensionsViewData;
            }

            // The owner prefix used by the criteria query comes from this session-level context,
            // not from contextEntity.
            var element = session.GetContextOrDefault();
            if (element == null)
            {
                return availableExtensionsViewData;
            }

            var extensions = new List<Extension>();
            foreach (var stereoType in stereoTypes)
            {
                // Runs one criteria query per stereotype and pools the results; an extension found
                // through several stereotypes appears several times until the Distinct below.
                QueryAvailableExtensions(session, element, stereoType).ForEach(extensions.Add);
            }

            extensions = extensions.Distinct().ToList();

            var availableExtensions = new List<AvailableExtensionViewData>();
            foreach (var stereoType in stereoTypes)
            {
                // Keeps extensions whose context stereotype id is one of the comma-separated
                // tokens of HierarchicalSuperStereotypeId. With "3,7,12", an extension on
                // stereotype 7 matches, while one on 17 does not, because whole tokens are
                // compared, not substrings.
                var currentStereoTypeAvailableExtensions = extensions.Where(ext => stereoType.HierarchicalSuperStereotypeId.Split(',').Contains(ext.ContextStereoType.Id.ToString()))
                                                                      .ToList();

                if (currentStereoTypeAvailableExtensions.Any())
                {
                    foreach (var extension in currentStereoTypeAvailableExtensions)
                    {
                        var availableExtensionView = ViewDataServiceFactory.QueryViewData<AvailableExtensionViewData>(session, extension);
                        // ContextElementId is set only when a context entity was passed; otherwise
                        // the view data keeps whatever the factory put there.
                        if (contextEntity != null)
                        {
                            availableExtensionView.ContextElementId = session.GetEntityId(contextEntity);
                        }

                        // An extension that matches several input stereotypes is added once: the
                        // first view data with a given Id wins and later ones are dropped.
                        if (availableExtensions.All(ext => ext.Id != availableExtensionView.Id))
                        {
                            availableExtensions.Add(availableExtensionView);
                        }
                    }
                }
            }

            availableExtensionsViewData.AvailableExtensions = new ViewDataCollection<AvailableExtensionViewData>(availableExtensions);

            return availableExtensionsViewData;
        }

        /// <summary>
        /// Finds extensions attached to the given stereotype or any of its super stereotypes whose
        /// owner lies under the context element's hierarchy. A null context gives an empty list.
        /// </summary>
        public IEnumerable<Extension> QueryAvailableExtensions(RiaSession session, IElement context, IStereoType contextStereoType)
        {
            var availableExtensions = new List<Extension>();

            if (context == null)
            {
                return availableExtensions;
            }

            // The disjunction ORs one equality per stereotype in the chain, so an extension on any
            // ancestor stereotype also counts.
            var disjunction = Restrictions.Disjunction();
            disjunction.Add(Restrictions.Eq("ContextStereoType.Id", contextStereoType.Id));

            // Follows SuperStereotype until null. For stereotype 9 with super 4 and super 1, the
            // query tests ContextStereoType.Id against 9, 4 and 1.
            for (IStereoType superStereotype = contextStereoType.SuperStereotype; superStereotype != null; superStereotype = superStereotype.SuperStereotype)
            {
                disjunction.Add(Restrictions.Eq("ContextStereoType.Id", superStereotype.Id));
            }

            // The LIKE pattern is the context's HierarchicalOwnerId followed by "%". This makes a
            // prefix match, so extensions owned by the context or by anything whose owner id
            // begins with it are returned.
            return session.GetNHibernateSession().CreateCriteria<Extension>()
                         .Add(disjunction)
                         .Add(Restrictions.Like("HierarchicalOwnerId", (context.HierarchicalOwnerId + "%")))
                         .List<Extension>();
        }

        /// <summary>
        /// Creates a directory deployment package for an Extension that has none and has the code
        /// generator write starter files into it. It returns null on success.
        /// </summary>
        public ViewData GenerateJavascriptEntry(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Extension contextElement;
            AssertContextEntityIs(contextEntity, out contextElement);

            // Reuses the assignment check; if assignment is refused, the "_MESSAGE_|" prefixed
            // exception carries the localization key, or an empty string when no ResultViewData
            // came back.
            var resultViewData = CanAssignExtensionDeploymentPackage(session, contextEntity, inputViewDatas, filter) as ResultViewData;
            if (resultViewData == null || !resultViewData.BooleanResult)
            {
                throw new Exception(String.Format("_MESSAGE_|{0}", resultViewData != null ? resultViewData.StringResult : String.Empty));
            }

            var autoTask = contextElement;

            // The package name is the extension name with invalid file-name characters removed, so
            // "Build/Deploy" becomes "BuildDeploy"; the creation date is local time.
            var directoryProduct = new DirectoryProduct
                                   {
                                       Name = String.Join(String.Empty, autoTask.Name.Split(Path.GetInvalidFileNameChars())),
                                       StereoType = session.GetGlobalStereoTypeByType(typeof(DirectoryProduct)),
                                       CreationDate = DateTime.Now
                                   };
            // The package must be assigned before generation, because the generator is handed
            // contextElement.ExtensionDeploymentPackage, which is this new object.
            autoTask.ExtensionDeploymentPackage = directoryProduct;

            var codeGenerator = new ExtensionJavascriptCodeGenerator(session);
            codeGenerator.GenerateStarterFiles(session, contextElement.ExtensionDeploymentPackage, contextElement);
            // The client gets no view data back; success is shown only by the absence of an
            // exception.
            return null;
        }

        /// <summary>
        /// Returns the current database user's working folder path for the Extension's deployment
        /// package in StringResult.
        /// </summary>
        public ViewData QueryDeploymentDirectoryWorkingFolderPath(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            Extension contextElement;
            AssertContextEntityIs(contextEntity, out contextElement);

            if (contextElement.ExtensionDeploymentPackage == null)
            {
                // Without a package there is no folder to report, so a "_MESSAGE_|" prefixed
                // localization key is thrown for the client to show.
                throw new InvalidOperationException("_MESSAGE_|ExtensionService_Exceptions_DeploymentPackageIsNotPresent");
            }

            // The path depends on the database user of the session, so two users asking about one
            // package can get different folders.
            var path = contextElement.ExtensionDeploymentPackage.GetUserWorkingFolderPath(session.GetDatabaseUser());

            return new ResultViewData() { StringResult = path };
        }

        /// <summary>
        /// Exports the Extension to a file and returns that file's path in TempFileViewData for the
        /// client to fetch.
        /// </summary>
        public ViewData ExportExtension(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Rights are checked before the type check, so a caller without export rights is
            // refused even when the context entity is of the wrong type.
            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_EXPORT_EXTENSIONS);

            Extension contextElement;
            AssertContextEntityIs(contextEntity, out contextElement);

            string exportedFilePath = ExtensionExportService.ExportExtensionAndGetFilePath(session, contextElement);

            return new TempFileViewData()
            {
                FilePath = exportedFilePath
            };
        }

        /// <summary>
        /// Imports an extension from the file named by the first TempFileViewData input under the
        /// given element, saves it, and returns its view data.
        /// </summary>
        public ViewData ImportExtension(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Import rights are checked first, before the context or the input file is looked at.
            ExportImportRightsHelper.VerifyExportImportRights(session, contextEntity, NECESSARY_EXPORT_IMPORT_RIGHTS_IMPORT_EXTENSIONS);

            IElement contextElement;
            AssertContextEntityIs(contextEntity, out contextElement);

            TempFileViewData inputViewData;
            AssertInputViewDataIs(inputViewDatas, out inputViewData);

            var extension = ExtensionImportService.ImportExtensionFromPath(session, contextElement, inputViewData.FilePath);
            // The extension is saved before its view data is queried, so the returned data
            // reflects the saved entity.
            session.SaveOrUpdate(extension);

            var extensionViewData = ViewDataServiceFactory.QueryViewData<ExtensionViewData>(session, extension);
            return extensionViewData;
        }

        /// <summary>
        /// Checks the file named by the first TempFileViewData input for conflicts with the given
        /// element, without importing anything.
        /// </summary>
        public ViewData CheckForImportConflicts(RiaSession session, Object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IElement contextElement;
            AssertContextEntityIs(contextEntity, out contextElement);

            TempFileViewData inputViewData;
            AssertInputViewDataIs(inputViewDatas, out inputViewData);

            var conflicts = ExtensionImportService.CheckForExtensionImportConflicts(session, contextElement, inputViewData.FilePath).ToList();

            // Conflict dialog data is built only when at least one conflict message exists.
            if (conflicts.Count > 0)
            {
                var conflictsViewData = new ExtensionImportConflictDialogData
                {
                    ConflictMessages = new ViewDataCollection<ExtensionImportConflictViewData>(
                        conflicts)
                };

                return conflictsViewData;
            }

            // Null, not empty dialog data, marks a file with no conflicts.
            return null;
        }

        /// <summary>
        /// For each SimpleElementViewData input it lists the extensions available to that element.
        /// Inputs of other types, elements that cannot be loaded, elements whose context is not a
        /// Project, and elements with no extensions are all skipped.
        /// </summary>
        public ViewData QueryAvailableElementExtensions(
            RiaSession session,
            Object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            var elementsWithExtensionsViewData = new ElementsWithExtensionsViewData();

            // Caches query results by project and stereotype id, so five elements of stereotype 5
            // in one project cost one criteria query, not five.
            var availableExtensionsPerStereotype = new Dictionary<Tuple<Project, long>, IList<Extension>>();

            var resultList = new List<ElementWithExtensionsViewData>();

            // ReSharper disable once LoopCanBeConvertedToQuery
            foreach (var simpleElementViewData in inputViewDatas.OfType<SimpleElementViewData>())
            {
                var element =
                    session
                        .QueryEntity<IElement>(simpleElementViewData.EntityId);

                // An id that loads no element is skipped rather than failing the whole request.
                if (element == null)
                {
                    continue;
                }

                IList<Extension> availableExtensions;

                // Only a Project context is accepted; any other context type, or none, skips the
                // element.
                var contextElement = session.GetContextOrDefault(element) as Project;
                if (contextElement == null)
                {
                    continue;
                }

                // The key pairs the Project object with the stereotype id, so one stereotype under
                // two projects gets two cache entries.
                var cacheKey = Tuple.Create(contextElement, element.StereoType.Id);
                if (!availableExtensionsPerStereotype.TryGetValue(cacheKey, out availableExtensions))
                {
                    availableExtensions =
                        QueryAvailableExtensions(session, contextElement, element.StereoType).ToList();
                    availableExtensionsPerStereotype[cacheKey] = availableExtensions;
                }

                var elementWithExtensionsView = CompileResult(element, availableExtensions);
                // Elements with no available extensions are left out of the result, so the client
                // sees only elements it can act on.
                if (elementWithExtensionsView == null || elementWithExtensionsView.AvailableExtensions.Items.Count <= 0)
                {
                    continue;
                }

                resultList.Add(elementWithExtensionsView);
            }

            elementsWithExtensionsViewData.ElementsWithExtensions =
                new ViewDataCollection<ElementWithExtensionsViewData>(resultList);

            return elementsWithExtensionsViewData;

            // Local function capturing session. It returns null for an empty list, otherwise the
            // element's view data filled with one view data per extension.
            ElementWithExtensionsViewData CompileResult(IElement element, IList<Extension> extensions)
            {
                if (extensions.Count == 0)
                {
                    return null;
                }

                var result =
                    ViewDataServiceFactory
                        .QueryViewData<ElementWithExtensionsViewData>(session, element);

                result.AvailableExtensions =
                    new ViewDataCollection<ElementAvailableExtensionViewData>(
                        extensions.Select(
                                ext =>
                                    ViewDataServiceFactory.QueryViewData<ElementAvailableExtensionViewData>(
                                        session, ext))
                                  .ToList());
                return result;
            }
        }

        /// <summary>
        /// Core assertion behavior for contextEntity parameter values. Throws if <see cref="contextEntity"/> is not usable as <see cref="TRequestedType"/>.
        /// </summary>
        /// <typeparam name="TRequestedType">Requested runtime type for the value of <see cref="contextEntity" /> parameter.</typeparam>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="contextElement">The context element, guaranteed to either contain a non-null value or to throw an <see cref="ArgumentException" />.</param>
        /// <exception cref="System.ArgumentException">contextEntity must be of type ' + typeof (TRequestedType).FullName + ' + '</exception>
        static void AssertContextEntityIs<TRequestedType>(Object contextEntity, out TRequestedType contextElement)
            where TRequestedType : class, ILifecycle
        {
            // The "as" cast yields null both for a null argument and for a wrong runtime type, so
            // both cases reach the throw below.
            contextElement = contextEntity as TRequestedType;
            if (contextElement != null)
            {
                return;
            }

            // The second argument names the parameter, so the exception's ParamName is
            // "contextEntity".
            throw new ArgumentException("contextEntity must be of type '" + typeof(TRequestedType).FullName + "'", "contextEntity");
        }

        /// <summary>
        /// Takes the first input view data of the requested type; others of that type are ignored,
        /// and inputs of other types are skipped.
        /// </summary>
        static void AssertInputViewDataIs<TRequestedType>(IEnumerable<ViewData> inputViewDatas, out TRequestedType viewData)
            where TRequestedType : ViewData
        {
            // OfType filters out nulls and other types, so a list holding only other view data
            // types leads to the exception below.
            viewData = inputViewDatas.OfType<TRequestedType>().FirstOrDefault();

            if (viewData != null)
            {
                return;
            }

            // No parameter name is passed here, unlike the context check, so ParamName stays
            // unset.
            throw new ArgumentException(
                "An inputViewData of type '" + typeof(TRequestedType).FullName + "' must be present.");
        }
    }
}
