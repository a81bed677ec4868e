/*
 * Checks, before a pattern is applied, that the session holds the rights needed on three kinds of
 * element: the stereotype of a boundary element to be created, the parent it will be created
 * under, and the target chosen for a placeholder. Each check returns quietly when its element or
 * project is null. On failure it logs a readable English message and throws
 * InsufficientAccessRightsException with the required and actual AccessKind. The inner exception
 * carries a pipe-separated "_MESSAGE_" string made of a resource key and its arguments, with
 * rights given as a metalocalization key.
 */
using System;
using System.Text;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions
{
    internal static class ApplyPatternValidationExtensions
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ApplyPatternValidationExtensions));

        /// <summary>
        /// Requires Create rights for the boundary element's stereotype within the context project;
        /// the check is skipped when either the project or the element is null.
        /// </summary>
        public static void AssertBoundaryEntityStereotypeRights(this IElement boundaryEntity, RiaSession session, Project contextProject)
        {
            if (contextProject == null || boundaryEntity == null) return;

            // Receives the access kind actually held, which the thrown exception reports next to
            // the required Create.
            var accessKind = AccessKind.None;
            if (contextProject.HasStereoTypeAccessKind(session, boundaryEntity.StereoType,
                    AccessKind.Create, out accessKind) == false)
            {
                var contextElementFullTypeName = boundaryEntity.GetElementTypeFullName();
                var logMessage = boundaryEntity.BuildMessageForBoundaryEntityStereoTypeRights(contextElementFullTypeName);
                _logger.Error(logMessage);

                // The inner message has four pipe-separated parts: the marker, the resource key,
                // the stereotype name and the rights key, for example ending in
                // "|_METALOCALIZATIONKEY_AccessKind_Create".
                var innerException = new Exception("_MESSAGE_|PatternComponent_Exceptions_NoRightsToCreateElementsWithStereoType|" +
                                                   boundaryEntity.StereoType.Name + "|" + GetRightsMetalocalizatioString(AccessKind.Create));
                throw new InsufficientAccessRightsException(AccessKind.Create, accessKind, innerException);
            }
        }

        /// <summary>
        /// Requires Create rights on the parent element itself, because the new pattern element is
        /// placed under it.
        /// </summary>
        internal static void AssertBoundaryEntityParentRights(this IElement parentEntity, RiaSession session)
        {
            if (parentEntity == null)
            {
                return;
            }

			var accessKind = AccessKind.None;
			if (parentEntity.HasContextElementRequiredAccessKind(session, AccessKind.Create, out accessKind) == false)
			{
				// Passing false selects the parent wording in the log text and the boundary
				// resource key in the inner exception.
				var exception = LogNoAccessRigthsAndGetInnerException(session, parentEntity, false, AccessKind.Create);
				throw new InsufficientAccessRightsException(AccessKind.Create, accessKind, exception);
			}
		}

        internal static void AssertPlaceholderEntityTargetRights(this IElement targetEntity, RiaSession session)
        {
            if (targetEntity == null)
            {
                return;
            }

			// A project group target needs only List rights; any other target needs Read.
			AccessKind requiredAccessKind = targetEntity is ProjectGroup ? AccessKind.List : AccessKind.Read;
			var accessKind = AccessKind.None;
			if (targetEntity.HasContextElementRequiredAccessKind(session, requiredAccessKind, out accessKind) == false)
			{
				var exception = LogNoAccessRigthsAndGetInnerException(session, targetEntity, true, requiredAccessKind);
				throw new InsufficientAccessRightsException(requiredAccessKind, accessKind, exception);
			}
		}

        /// <summary>
        /// Shared failure path for the parent and placeholder checks. It builds the "/"-separated
        /// qualified name once, so the log text and the inner exception show the same location.
        /// </summary>
        private static Exception LogNoAccessRigthsAndGetInnerException(RiaSession session, IElement elementToCheck,
            bool isPlaceholder, AccessKind requiredAccessKind)
        {
            var contextElementFullTypeName = elementToCheck.GetElementTypeFullName();
            var qualifiedName = elementToCheck.GetApplyTargetElementQualifiedName("/");
            var logMessage = elementToCheck.BuildLogMessageForTargetOrParentEntityRights(qualifiedName, contextElementFullTypeName, isPlaceholder, requiredAccessKind);
            _logger.Error(logMessage);
            
            return CreateAccessRightsInnerException(session, elementToCheck, qualifiedName, isPlaceholder, requiredAccessKind);
        }

        /// <summary>
        /// Builds log-only text. The stereotype name is read null-conditionally, so a missing
        /// stereotype gives empty quotes. The name line is left out when the name is null or
        /// whitespace.
        /// </summary>
        internal static string BuildMessageForBoundaryEntityStereoTypeRights(this IElement boundaryEntity,string contextElementFullTypeName)
        {
            var messageBuilder = new StringBuilder();
            messageBuilder.AppendLine("You have no rights to create elements with '" + boundaryEntity.StereoType?.Name + "' stereotype.");
            messageBuilder.AppendLine("Pattern element's type: " +  contextElementFullTypeName);

            if (!string.IsNullOrWhiteSpace(boundaryEntity.Name))
                messageBuilder.AppendLine("Pattern element's name: " + boundaryEntity.Name);

            return messageBuilder.ToString();
        }

        /// <summary>
        /// The first line depends on isPlaceholder. The stereotype line appears only when the
        /// element has a stereotype. The location is always the last line.
        /// </summary>
        internal static string BuildLogMessageForTargetOrParentEntityRights(this IElement patternOrTargetEntity,
            string qualifiedName, string contextElementFullTypeName, bool isPlaceholder, AccessKind requiredAccessKind)
        {
            var messageBuilder = new StringBuilder();

            string innerExceptionMessage = isPlaceholder
                ? $"Selected target element of the pattern placeholder does not have sufficient rights (required rights: {requiredAccessKind})."
                : $"Selected parent element of the pattern element to create does not have sufficient rights (required rights: {requiredAccessKind}).";
            
            messageBuilder.AppendLine(innerExceptionMessage);
            messageBuilder.AppendLine("Element's type: " + contextElementFullTypeName);

            if (patternOrTargetEntity.StereoType != null)
            {
                messageBuilder.AppendLine("Element's stereotype: " + patternOrTargetEntity.StereoType.Name);
            }

            messageBuilder.AppendLine("Element's location: " + qualifiedName);

            return messageBuilder.ToString();
        }

        /// <summary>
        /// Builds four pipe-separated parts: the marker, a resource key chosen by isPlaceholder,
        /// the rights key and the qualified name. For example, a failed Read on a placeholder
        /// target gives
        /// "_MESSAGE_|PatternComponent_Exceptions_PlaceholderTargetNoRights|_METALOCALIZATIONKEY_AccessKind_Read|"
        /// followed by the location.
        /// </summary>
        private static Exception CreateAccessRightsInnerException(RiaSession session, IElement contextElement,
            string qualifiedName, bool isPlaceholder, AccessKind requiredAccessKind)
        {
            string innerExceptionMessage = isPlaceholder
                ? "PatternComponent_Exceptions_PlaceholderTargetNoRights"
                : "PatternComponent_Exceptions_BoundaryTargetNoRights";
           
            return new Exception($"_MESSAGE_|{innerExceptionMessage}|{GetRightsMetalocalizatioString(requiredAccessKind)}|{qualifiedName}");
        }

        /// <summary>
        /// Joins the enum's type name and value, so AccessKind.List becomes
        /// "_METALOCALIZATIONKEY_AccessKind_List".
        /// </summary>
        private static string GetRightsMetalocalizatioString(AccessKind requiredAccessKind)
        {
            return $"_METALOCALIZATIONKEY_{nameof(AccessKind)}_{requiredAccessKind}";
        }
    }
}
