/*
 * Reaches organization-browser operations by service and operation id through the model service
 * factory, with no session and no filters. One test checks that moving a project needs an
 * organization as context. The other checks that the cost-category info counts the category's
 * activity costs held in memory.
 */
namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// 252 OrganizationBrowserServices, reached by the service and operation ids its clients
    /// (127, 208, 360) send.
    /// </summary>
    public class BrowserServicesTests
    {
        private const string OrganizationBrowserServices = "Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserServices.";

        private static ViewData Execute(string serviceId, string operationId, object context, params ViewData[] inputs)
        {
            return ModelServiceFactory.ExecuteCommand(null, serviceId, operationId, context, inputs, new List<Filter>());
        }

        [Fact]
        public void AProjectIsMovedUnderAnOrganizationOnly()
        {
            // A project is passed as context where an organization is required, and the exact
            // message text is asserted.
            var error = Assert.Throws<ArgumentException>(() => Execute(OrganizationBrowserServices + "OrganizationBrowerService", "MoveProjectToOrganization", new Project(), new ViewData()));
            Assert.Equal("contextEntity must be Organization", error.Message);
        }

        [Fact]
        public void CostCategoryAssignmentInfoCountsTheActivityCostsUsingTheCategory()
        {
            var category = new CostCategory();
            category.AddItemToActivityCosts(new ActivityCost());
            category.AddItemToActivityCosts(new ActivityCost());

            // The category alone is the context and there are no view data inputs. The result must
            // be the delete-count info type, or the cast throws.
            var info = (ElementsToDeleteCountInfoData)Execute(OrganizationBrowserServices + "ProjectDialogService", "GetCostCategoryAssignmentInfo", category);

            // The two costs added above give a count of 2.
            Assert.Equal(2, info.Count);
        }
    }
}
