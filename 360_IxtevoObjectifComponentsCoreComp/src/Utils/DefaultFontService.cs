/*
 * Builds a FontViewData with the default font family and size for an element or an element
 * revision, taken from the organization or project that forms its context. The public extension
 * method checks the argument and passes it to one of two private helpers: one for live elements
 * and one for revisions. Both helpers apply the same fallbacks. If the context is neither an
 * organization nor a project, EntityId stays unset, and the fallbacks still supply the family and
 * size.
 */
using System;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils
{
    /// <summary>
    /// Service class for retrieving default Font Information of an element. This default information should only
    /// be used if a special element does not hold its own font information. 
    /// </summary>
    public static class DefaultFontService
    {
        /// <summary>
        /// Returns the default fonts inherited by the given element.</summary>
        /// <returns>Default Font Viewdata when element is an organization or project. Instance with null values
        /// when element is an element or is not containe inside a project / organization.</returns>
        public static FontViewData GetDefaultFontForContext(this RiaSession session, object contextEntity)
        {
            // A null context is rejected before any cast is tried.
            if (contextEntity is null)
            {
                throw new ArgumentNullException("contextEntity must not be null");
            }

            // The element cast is tried first, so an object that passes both casts takes the
            // live-element path.
            if (contextEntity.TryCastToIElement(out IElement contextElement))
            {
                return GetDefaultFontForContextElement(session, contextElement);
            }
            else if (contextEntity.TryCastToIElementRevision(out IElementRevision contextElementRevision))
            {
                return GetDefaultFontForContextElementRevision(session, contextElementRevision);
            }
            else
            {
                // Objects that are neither elements nor revisions end here with an exception
                // instead of a default font.
                throw new ArgumentNullException("contextEntity is no Element or ElementRevision");
            }


            
        }



        private static FontViewData GetDefaultFontForContextElement(RiaSession session, IElement contextElement)
        {
            FontViewData fontViewData = new FontViewData();

            // The context is resolved through the session. Its result decides which entity
            // supplies the font values.
            IElement elementContext = contextElement.GetElementContext(session);

            if (elementContext is Organization organization)
            {
                fontViewData.EntityId = organization.GetEntityId(session);
                fontViewData.FontFamily = organization.DefaultFontName;
                // A stored null size falls back to 11.0. A stored value is copied as is and
                // checked again below.
                fontViewData.FontSize = organization.DefaultFontSize ?? 11.0;
            }
            else if (elementContext is Project project)
            {
                fontViewData.EntityId = project.GetEntityId(session);
                fontViewData.FontFamily = project.DefaultFontName;
                fontViewData.FontSize = project.DefaultFontSize ?? 11.0;
            }

            // This covers a blank stored name as well as the case where no organization or project
            // was found. Both end with Calibri.
            if (string.IsNullOrWhiteSpace(fontViewData.FontFamily))
            {
                fontViewData.FontFamily = "Calibri";
            }

            // Sizes below 1 are treated as invalid. For example, a stored 0.5 or 0 becomes 11.0,
            // while 1 stays.
            if (fontViewData.FontSize < 1)
            {
                fontViewData.FontSize = 11.0;
            }

            return fontViewData;
        }


        private static FontViewData GetDefaultFontForContextElementRevision(RiaSession session, IElementRevision contextElementRevision)
        {
            FontViewData fontViewData = new FontViewData();

            // Unlike the element path, the revision's context is resolved without the session.
            // Entity ids come from EntityService instead of an extension method.
            IElementRevision elementContext = contextElementRevision.GetElementContext();


            if (elementContext is OrganizationRevision organization)
            {
                fontViewData.EntityId = EntityService.GetEntityId(session, organization);
                fontViewData.FontFamily = organization.DefaultFontName;
                fontViewData.FontSize = organization.DefaultFontSize ?? 11.0;
            }
            else if (elementContext is ProjectRevision project)
            {
                fontViewData.EntityId = EntityService.GetEntityId(session, project);
                fontViewData.FontFamily = project.DefaultFontName;
                fontViewData.FontSize = project.DefaultFontSize ?? 11.0;
            }

            // The revision path uses the same fallbacks as the element path, so both return equal
            // defaults for equivalent data.
            if (string.IsNullOrWhiteSpace(fontViewData.FontFamily))
            {
                fontViewData.FontFamily = "Calibri";
            }

            if (fontViewData.FontSize < 1)
            {
                fontViewData.FontSize = 11.0;
            }

            return fontViewData;
        }
    }
}
