using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services
{
    /// <summary>
    /// Provides a cached resolution of the default font regarding the given EntityId context.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The query might be performed often and thus should be cached (except in RevisionEntityId context).
    /// </para>
    /// </remarks>
    public static class DefaultFontService
    {
        /// <summary>
        /// Caches the default font: key is the context id long value.
        /// </summary>
        private static Dictionary<long, FontViewModel> DefaultFontCache = new Dictionary<long, FontViewModel>();

        /// <summary>
        /// Clears the DefaultFontCache.
        /// </summary>
        public static void ClearCache()
        {
            // Replaces the dictionary instead of clearing it, so a caller holding the old instance
            // is not affected; only the non-revision query results live here, since project and
            // organization fonts are read fresh each time.
            DefaultFontCache = new Dictionary<long, FontViewModel>();
        }

        /// <summary>
        /// Queries the context if not cached and returns the default font family to use.
        /// If the context entity id is null, the DefaultFont of the current active project is returned.
        /// If it is not found or the project is null, the default font of the active organization is returned.
        /// If the font has no family set, default of "Calibri" will be returned. If no size is set, default of 11.
        /// </summary>
        /// <param name="contextEntityId"></param>
        /// <returns></returns>
        public static string GetDefaultFontFamily(EntityId contextEntityId)
        {
            string defaultFontFamily;
            double defaultFontSize;
            // Both outputs are always filled with the fallbacks applied, so callers never see an
            // empty family or a size below 1.
            GetDefaultFontFamilyAndSize(contextEntityId, out defaultFontFamily, out defaultFontSize);
            return defaultFontFamily;
        }

        /// <summary>
        /// Queries the context if not cached and returns the default font size to use.
        /// If the context entity id is null, the DefaultFont of the current active project is returned.
        /// If it is not found or the project is null, the default font of the active organization is returned.
        /// If the font size &lt; 1, default of 11 will be returned. If no family is set, default of "Calibri".
        /// </summary>
        /// <param name="contextEntityId"></param>
        /// <returns></returns>
        public static double GetDefaultFontSize(EntityId contextEntityId)
        {
            string defaultFontFamily;
            double defaultFontSize;
            GetDefaultFontFamilyAndSize(contextEntityId, out defaultFontFamily, out defaultFontSize);
            return defaultFontSize;
        }

        /// <summary>
        /// Queries the context if not cached and returns the default font family and size to use.
        /// If the context entity id is null, the DefaultFont of the current active project is returned.
        /// If it is not found or the project is null, the default font of the active organization is returned.
        /// If the font has no family set, default of "Calibri" will be returned. If the font size is &lt; 1, default of 11.
        /// </summary>
        /// <param name="contextEntityId"></param>
        /// <param name="defaultFontFamily"></param>
        /// <param name="defaultFontSize"></param>
        /// <remarks>
        /// The determination of the default font is quite complicated. We have a hierarchical model where the context can be a FunctionalArea, a Project or a WorkspaceOrganization.
        /// The default font is an attribute on the Project or the WorkspaceOrganization.
        /// In most cases the contextEntityId is that of an entity (like Element) in the Workspace Browser.
        /// This must be stepped up the parent tree for the first suitable Project or WorkspaceOrganization.
        /// Where a contextEntityId is used that has no parent in the parent tree and is not a suitable Project or WorkspaceOrganization we need to fallback.
        /// In case above the fallback is to use the active Project or the active WorkspaceOrganization.
        /// </remarks>
        public static void GetDefaultFontFamilyAndSize(EntityId contextEntityId, out string defaultFontFamily, out double defaultFontSize)
        {
            // Starting at empty and 0 makes a null font fall through to the same defaults as an
            // unset one.
            defaultFontFamily = "";
            defaultFontSize = 0;

            var defaultFont = GetDefaultFont(contextEntityId);
            if (defaultFont != null)
            {
                defaultFontFamily = defaultFont.FontFamily;
                defaultFontSize = defaultFont.FontSize;
            }

            if (string.IsNullOrWhiteSpace(defaultFontFamily))
            {
                defaultFontFamily = "Calibri";
            }

            // A size of 0 comes from an unset nullable size on the project or organization, so 0
            // and negative values both become 11.
            if (defaultFontSize < 1)
            {
                defaultFontSize = 11;
            }
        }

        /// <summary>
        /// See Remarks.
        /// </summary>
        /// <param name="contextEntityId"></param>
        /// <returns></returns>
        /// <remarks>
        /// The determination of the default font is quite complicated. We have a hierarchical model where the context can be a FunctionalArea, a Project or a WorkspaceOrganization.
        /// The default font is an attribute on the Project or the WorkspaceOrganization.
        /// <para>
        /// <br/>
        /// In most cases the contextEntityId is that of an entity (like Element) in the Workspace Browser.
        /// This must be stepped up the parent tree for the first suitable Project or WorkspaceOrganization.
        /// Where a contextEntityId is used that has no parent in the parent tree and is not a suitable Project or WorkspaceOrganization we need to fallback.
        /// In case above the fallback is to use the active Project or the active WorkspaceOrganization
        /// In case there is no active Project/WorkspaceOrganization use defaults of <see cref="GetDefaultFontFamilyAndSize(EntityId, out string, out double)"/>.
        /// </para>
        /// </remarks>
        private static FontViewModel GetDefaultFont(EntityId contextEntityId)
        {
            // If there is not contextEntityId we use the ActiveProject as fallback.
            if (contextEntityId == null || contextEntityId.ContextId == 0)
            {
                // Only the null or zero-context path checks the instance; when nothing is active
                // the result is null and the caller applies "Calibri"/11.
                if (WorkspaceService.Instance != null)
                {
                    var activeProject = WorkspaceService.GetActiveProject() as ProjectViewModel;
                    if (activeProject != null)
                    {
                        return GetDefaultFontFromProject(activeProject);
                    }
                }

                // Fallback to the organization
                if (WorkspaceService.Instance != null)
                {
                    var workspaceOrganizationViewModel = WorkspaceService.GetActiveOrganization() as WorkspaceOrganizationViewModel;
                    if (workspaceOrganizationViewModel != null)
                    {
                        return GetDefaultFontFromOrganization(workspaceOrganizationViewModel);
                    }
                }

                return null;
            }

            FontViewModel cachedDefaultFoont = null;
            // Revision contexts skip both the lookups by kind and the cache, so every call for a
            // revision issues the model query.
            bool isRevisionContext = contextEntityId is RevisionEntityId; //When in revision context - the cache is not used and updated

            //Load the DefaultFont if the given context is part of a Project OR a WorkspaceOrganization
            if (!isRevisionContext)
            {
                // Projects and organizations carry the font themselves, so they are read directly
                // from the active view model and never cached.
                if (contextEntityId.ContextKind == ContextKind.Organization)
                {
                    var workspaceOrganizationViewModel = WorkspaceService.GetActiveOrganizationById(
                           new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Organization", "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", contextEntityId.ContextId.ToString(), 0))
                        as WorkspaceOrganizationViewModel;
                    if (workspaceOrganizationViewModel != null)
                    {
                        return GetDefaultFontFromOrganization(workspaceOrganizationViewModel);
                    }
                }
                else if (contextEntityId.ContextKind == ContextKind.Project)
                {
                    var projectViewModel =
                        WorkspaceService.GetActiveProjectById(
                            new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", contextEntityId.ContextId.ToString(), 0)) as
                            ProjectViewModel;

                    if (projectViewModel != null)
                    {
                        return GetDefaultFontFromProject(projectViewModel);
                    }
                }

                // Look for a cached font... if exists we will return it
                // or we try a query below
                if (DefaultFontCache.TryGetValue(contextEntityId.ContextId, out cachedDefaultFoont))
                {
                    return cachedDefaultFoont;
                }
            }

            //At this point we assume the context is a FunctionalArea or similar without a DefaultFont and thus we
            //must query the model for the closes parent having a DefaultFont assigned on the project or organization
            var contextViewModel = new ElementViewModel();
            // The query needs a view model, so a bare ElementViewModel is built around the id just
            // to carry the context to the service.
            contextViewModel.Init(contextEntityId, null);

            cachedDefaultFoont = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.CoreService", "QueryDefaultFontForContext", contextViewModel)
                    as FontViewModel;

            // A null result is not cached, so a context without a font is queried again on every
            // call.
            if (cachedDefaultFoont != null && !isRevisionContext)
            {
                // Add throws on a duplicate key; a lookup just above missed, so a duplicate only
                // arises if another caller inserted the same key in between.
                DefaultFontCache.Add(contextEntityId.ContextId, cachedDefaultFoont);
            }

            return cachedDefaultFoont;
        }

        private static FontViewModel GetDefaultFontFromProject(ProjectViewModel projectViewModel)
        {
            // The font is rebuilt on every call, so edits to the project's default font show up
            // immediately.
            var font = new FontViewModel();
            font.Init(projectViewModel.EntityId, null);
            font.FontFamily = projectViewModel.DefaultFontName;
            // A missing size maps to 0, which GetDefaultFontFamilyAndSize then turns into 11.
            font.FontSize = projectViewModel.DefaultFontSize ?? 0;
            return font;
        }

        private static FontViewModel GetDefaultFontFromOrganization(WorkspaceOrganizationViewModel organizationViewModel)
        {
            var font = new FontViewModel();
            font.Init(organizationViewModel.EntityId, null);
            font.FontFamily = organizationViewModel.DefaultFontName;
            font.FontSize = organizationViewModel.DefaultFontSize ?? 0;
            return font;
        }
    }
}
