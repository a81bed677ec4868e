/*
 * Lets the user pick projects in a browser dialog and adds each one as a project reference in the
 * project dialog. The base command uses ModelServiceId, OperationId, SetupDialog and GetFilters to
 * prepare the dialog and then passes the result to ProcessSelection. The filters exclude projects
 * that are already referenced and the dialog's own entity. They also apply public-project and
 * template predicates and exclude activities and packages. ProcessSelection accepts only project
 * view models and rolls back a reference whose initialization fails.
 */
namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(1700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectDialogAddProjectReferencesCommand : SelectFromDialogAndProcessCmd<ProjectDialogModel, SelectElementsOrActivitiesFromProjectsDialogModel>
    {
        /// <summary>
        /// Service id that the base command uses together with OperationId.
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        /// <summary>
        /// Operation name paired with ModelServiceId.
        /// </summary>
        protected override string OperationId
        {
            get
            {
                return "QueryBrowserForSelectElementsOrActivitiesFromProjects";
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(ProjectDialogModel contextViewModel, SelectElementsOrActivitiesFromProjectsDialogModel dialogModel)
        {
            // An empty selection returns null and creates nothing.
            if (!dialogModel.SelectedElements.Any())
            {
                return null;
            }

            // Types are compared by full name; one non-project element throws before any reference
            // is created.
            if (dialogModel.SelectedElements.Any(vm => vm.GetType().FullName != typeof(SelectElementOrActivityFromProjectsProjectViewModel).FullName))
            {
                throw new Exception(LocalizationService.Localize("ProjectDialog_SelectedElementIsNotProject"));
            }

            foreach (var selectedElement in dialogModel.SelectedElements)
            {
                var projectReference = contextViewModel.CreateItemInProjectReferences(true);
                // If copying the name or id throws, the half-initialized reference is removed
                // before rethrowing. References created in earlier iterations stay.
                try
                {
                    projectReference.Name = selectedElement.TryGetName();
                    projectReference.ServerElementId = selectedElement.EntityId;
                }
                catch (Exception)
                {
                    contextViewModel.RemoveItemFromProjectReferences(projectReference);
                    throw;
                }
            }

            // Returns the same selected elements that were turned into references.
            return dialogModel.SelectedElements;
        }

        protected override void SetupDialog(ProjectDialogModel contextViewModel, SelectElementsOrActivitiesFromProjectsDialogModel dialogModel)
        {
            // Limits what the dialog accepts to the project view model type, which matches the
            // check in ProcessSelection.
            dialogModel.CheckForValidViewModelType = true;
            dialogModel.AddValidViewModelType(typeof(SelectElementOrActivityFromProjectsProjectViewModel));
        }

        protected override IEnumerable<Filter> GetFilters(ProjectDialogModel contextViewModel)
        {
            return new List<Filter>()
            {
                this.existingRelshipsFilter(contextViewModel),
                this.IsPublic,
                this.OrganizationsWithoutTemplatesFilter,
                this.ProjectsWithoutTemplatesFilter,
                this.NoActivityFilter,
                this.NoPackagesFilter
            };
        }

        private Filter existingRelshipsFilter(ProjectDialogModel contextViewModel)
        {
            // Assumes every existing reference has a ServerElementId; a null one would throw here.
            var projIds = contextViewModel.ProjectReferences.Select(view => view.ServerElementId.Id).ToList();
            var entityId = contextViewModel.EntityId == null ? string.Empty : contextViewModel.EntityId.Id;

            // Example: references with ids a and b and dialog id p give "a|b|p|p". With no
            // references and no entity id, the result is "||".
            var filterProps = string.Join("|", new string[]
            {
                string.Join("|", projIds),
                string.Join("|", entityId),
                string.Join("|", contextViewModel.EntityId == null ? string.Empty : contextViewModel.EntityId.Id)
            });
            // Negate inverts ElementHasIdIn, so projects whose ids are in the list are left out.
            return new Filter()
            {
                ContextType = typeof(Project).FullName,
                CollectionName = "Projects",
                Condition = new PredicateCondition
                {
                    PredicateType = "ElementHasIdIn",
                    Param = filterProps,
                    Negate = true
                }
            };
        }

        /// <summary>
        /// Each getter builds a new Filter instance on every access. This one applies
        /// ProjectIsPublic without negation.
        /// </summary>
        private Filter IsPublic
        {
            get
            {
                return new Filter()
                {
                    ContextType = typeof(Project).FullName,
                    CollectionName = "Projects",
                    Condition = new PredicateCondition
                    {
                        PredicateType = "ProjectIsPublic",
                    }
                };
            }
        }

        /// <summary>
        /// The wildcard collection applies this negated type test to elements in any collection.
        /// </summary>
        private Filter NoActivityFilter
        {
            get
            {
                return new Filter()
                {
                    ContextType = typeof(IElement).FullName,
                    CollectionName = "*",
                    Condition = new PredicateCondition
                    {
                        PredicateType = "IsOfType",
                        Param = typeof(Activity).FullName,
                        Negate = true
                    }
                };
            }
        }

        /// <summary>
        /// Same wildcard pattern as NoActivityFilter, with IPackage as the excluded type.
        /// </summary>
        private Filter NoPackagesFilter
        {
            get
            {
                return new Filter()
                {
                    ContextType = typeof(IElement).FullName,
                    CollectionName = "*",
                    Condition = new PredicateCondition
                    {
                        PredicateType = "IsOfType",
                        Param = typeof(IPackage).FullName,
                        Negate = true
                    }
                };
            }
        }

        /// <summary>
        /// Negated IsTemplateProject, applied to the Projects collection.
        /// </summary>
        private Filter ProjectsWithoutTemplatesFilter
        {
            get
            {
                return new Filter
                {
                    ContextType = typeof(Project).FullName,
                    CollectionName = "Projects",
                    Condition = new PredicateCondition
                    {
                        PredicateType = "IsTemplateProject",
                        Negate = true
                    }
                };
            }
        }

        /// <summary>
        /// Negated IsTemplateOrganization, applied to ChildOrganizations rather than Projects.
        /// </summary>
        private Filter OrganizationsWithoutTemplatesFilter
        {
            get
            {
                return new Filter
                {
                    ContextType = typeof(Organization).FullName,
                    CollectionName = "ChildOrganizations",
                    Condition = new PredicateCondition
                    {
                        PredicateType = "IsTemplateOrganization",
                        Negate = true
                    }
                };
            }
        }
    }
}
