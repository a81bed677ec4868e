/*
 * Answers three stereotype requests that arrive by operation id. It can find a stereotype for an
 * ObjectiF type and name, check that a stored stereotype belongs to an ObjectiF type, or read a
 * preselected custom color. ExecuteCommand is the entry point and picks the handler by exact
 * string match. The handlers that read view data use only the first item and return null when it
 * is not a QueryStereoTypeViewData. The validation handler reports failure only by throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public class StereoTypeService : IModelService
    {
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            // The match is exact and case-sensitive. Any other id, null included, reaches the
            // final else and throws.
            if (operationId == "QueryStereoType")
            {
                result = QueryStereoType(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "ValidateStereoTypeHasExpectedObjectiFType")
            {
                result = ValidateStereoTypeHasExpectedObjectiFType(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryPreSelectedStereotypeCustomColor")
            {
                result = QueryPreSelectedStereotypeCustomColor(session, contextEntity, inputViewDatas, filter);
            }
            else
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));

            return result;
        }

        public ViewData QueryStereoType(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (inputViewDatas == null || !inputViewDatas.Any())
                throw new ArgumentException("inputViewDatas must not be null or empty");

            var stereoTypeInfo = inputViewDatas.First() as QueryStereoTypeViewData;

            if (stereoTypeInfo == null)
                return null;

            IStereoType stereoType;
            IStereoTypeExtension.TryGetStereoTypeFromObjectiFType(session, stereoTypeInfo.ObjectifType, out stereoType);

            // The ObjectiF type lookup gives the base stereotype. If its name differs from the
            // requested one, sub-stereotypes visible from the project are searched by name, or
            // from the organization when there is no project. The cast to IElement gives both
            // sides of ?? the same type, and finding no match leaves stereoType null.
            if (stereoType != null && stereoTypeInfo.Name != stereoType.Name)
            {
                var projectOrDefault = (IElement)session.GetProjectOrDefault() ?? session.GetOrganizationOrDefault();
                stereoType = stereoType.GetAllSubStereoTypesForContext(session, projectOrDefault)
                    .FirstOrDefault(st => st.Name == stereoTypeInfo.Name);
            }

            if (stereoType == null)
                return null;

            return ViewDataServiceFactory.QueryViewData<SystemStereoTypeSimpleViewData>(session, stereoType);
        }

        /// <summary>
        /// Returns null on success. A missing stereotype, or one whose type chain does not reach
        /// the requested ObjectiF type, throws instead.
        /// </summary>
        public ViewData ValidateStereoTypeHasExpectedObjectiFType(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (inputViewDatas == null || !inputViewDatas.Any())
                throw new ArgumentException("inputViewDatas must not be null or empty");

            var stereoTypeViewData = inputViewDatas.First() as QueryStereoTypeViewData;

            if (stereoTypeViewData == null)
                return null;

            var stereoType = EntityService.QueryEntity<IStereoType>(session, stereoTypeViewData.EntityId);

            if (stereoType == null)
                throw new Exception("stereoType does not exist");

            if (!StereoTypeIsOfObjectifType(stereoType, stereoTypeViewData.ObjectifType))
                throw new Exception(string.Format("stereoType is not of type '{0}'", stereoTypeViewData.ObjectifType));

            return null;
        }

        /// <summary>
        /// Walks up the SuperStereotype chain. A stereotype typed "Y" whose super is typed "X"
        /// matches "X" on the second step, and the walk returns false once the chain ends without a
        /// match.
        /// </summary>
        private bool StereoTypeIsOfObjectifType(IStereoType stereoType, string objectifType)
        {
            if (stereoType.ObjectiFType == objectifType)
                return true;

            if (stereoType.SuperStereotype == null)
                return false;

            return StereoTypeIsOfObjectifType(stereoType.SuperStereotype, objectifType);
        }

        /// <summary>
        /// The stereotype comes from contextEntity, yet inputViewDatas must still be non-empty or
        /// the call throws. The helper's nullable color is returned in LongResult, and null is
        /// returned when it has no value.
        /// </summary>
        public ViewData QueryPreSelectedStereotypeCustomColor(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (inputViewDatas == null || !inputViewDatas.Any())
                throw new ArgumentException("inputViewDatas must not be null or empty");

            var stereoType = contextEntity as IStereoType;

            if (stereoType == null)
                return null;

            var preSelectedStereotypeCustomColor = Helper.StereoTypeCustomColorHelper.GetPreSelectedStereoTypeCustomColor(
                stereoType, session.GetContext(), string.Empty);

            if (!preSelectedStereotypeCustomColor.HasValue)
                return null;

            return new ResultViewData() { LongResult = preSelectedStereotypeCustomColor.Value };
        }
    }
}
