/*
 * Serves a dialog that derives requirements from another project through three operations chosen
 * by name. QueryAvailableRequirements needs a QueryInstance context and returns grid data for it.
 * VerifyWhetherStereoTypesAreMapped and DeriveRequirements need a Project context and read the
 * same validated info object from the input. Verification reports missing and wrongly nested
 * stereotypes through DeriveRequirementsStereotypeService. Derivation runs
 * DeriveRequirementsImportService and returns its import log. The two are separate calls, and
 * DeriveRequirements does not run the stereotype check itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
    public class DeriveRequirementsFromProjectDialogService : IModelService
    {
        /// <summary>
        /// Operation ids are matched against nameof of the handler methods, so renaming a handler
        /// changes the id clients must send. Any other id throws.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == nameof(QueryAvailableRequirements))
            {
                result = QueryAvailableRequirements(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == nameof(VerifyWhetherStereoTypesAreMapped))
            {
                result = VerifyWhetherStereoTypesAreMapped(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == nameof(DeriveRequirements))
            {
                result = DeriveRequirements(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception($"Unknown operation id: {operationId}");
            }

            return result;
        }

        /// <summary>
        /// A context of any type other than QueryInstance, not only null, is reported as an
        /// ArgumentNullException.
        /// </summary>
        public ViewData QueryAvailableRequirements(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var contextQuery = contextEntity as QueryInstance;
            if (contextQuery == null)
            {
                throw new ArgumentNullException(nameof(contextEntity));
            }

            // Returns the query's results as QueryGridViewData produced by the view data factory.
            return ViewDataServiceFactory.QueryViewData<QueryGridViewData>(session, contextQuery);
        }

        public ViewData VerifyWhetherStereoTypesAreMapped(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The pattern match fails for null and for any non-Project context, and both throw
            // ArgumentNullException.
            if (!(contextEntity is Project contextProject))
            {
                throw new ArgumentNullException(nameof(contextEntity));
            }

            var derivationInfo = ValidateDeriveRequirementsFromProjectRequirementsInfoViewData(inputViewDatas);
            
            var deriveStereoTypeService = new DeriveRequirementsStereotypeService(session, derivationInfo);
            // The two result lists are read only after EvaluateStereoTypes has run on this same
            // service instance.
            deriveStereoTypeService.EvaluateStereoTypes();

            return new DeriveRequirementsFromProjectContextProjectEvaluationResultData
            {
                ContextMissingStereoTypes = deriveStereoTypeService.ContextMissingStereoTypes,
                ContextStereoTypesWithWrongHierarchy = deriveStereoTypeService.ContextStereoTypesWithWrongHierarchy
            };
        }

        public ViewData DeriveRequirements(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (!(contextEntity is Project contextProject))
            {
                throw new ArgumentNullException(nameof(contextEntity));
            }

            // The response object is created first, but validation or import exceptions propagate,
            // so it is returned only when the import finishes.
            var deriveRequirementsFromProjectResponseViewData = new DeriveRequirementsFromProjectResponseViewData();
            
            var derivationInfo = ValidateDeriveRequirementsFromProjectRequirementsInfoViewData(inputViewDatas);

            var importService = new DeriveRequirementsImportService(session, derivationInfo);
            // The import runs against the caller's session, and its log is the whole payload of
            // the response.
            deriveRequirementsFromProjectResponseViewData.DeriveImportLog = importService.ExecuteImport();

            return deriveRequirementsFromProjectResponseViewData;
        }

        /// <summary>
        /// Only the first input item is examined. For example, a list whose first item is some
        /// other ViewData fails here even if a valid info object follows it.
        /// </summary>
        private DeriveRequirementsFromProjectRequirementsInfoViewData ValidateDeriveRequirementsFromProjectRequirementsInfoViewData(IEnumerable<ViewData> inputViewDatas)
        {
            if (inputViewDatas == null)
            {
                throw new ArgumentNullException(nameof(inputViewDatas));
            }

            var deriveInformation = inputViewDatas.FirstOrDefault() as DeriveRequirementsFromProjectRequirementsInfoViewData;
            if (deriveInformation == null)
            {
                throw new ArgumentException("inputViewData does not contain required information.", nameof(inputViewDatas));
            }

            if (deriveInformation.SourceProjectId == null)
            {
                throw new ArgumentNullException(nameof(deriveInformation.SourceProjectId), "inputViewData does not contain information about source project.");
            }

            // An empty id list is treated the same as a null one, so at least one source
            // requirement is needed.
            if (deriveInformation.SourceRequirementIds == null || deriveInformation.SourceRequirementIds.Count == 0)
            {
                throw new ArgumentNullException(nameof(deriveInformation.SourceRequirementIds), "inputViewData does not contain information about source requirements to derive.");
            }

            return deriveInformation;
        }
    }
}
