/*
 * Exercises the task manager's server side as callers reach it. One test goes through the
 * framework's command factory, addressing the service by the full type name clients send. The
 * other calls the static parser of the XML configuration that a send-events task carries.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace TaskManager.Tests
{
    /// <summary>
    /// The task manager's server side as the client and the task runner reach it: the service by the
    /// name they send and the event configuration a send-events task carries.
    /// </summary>
    public class TaskManagerServicesTests
    {
        private const string Service = "Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerServices.TaskManagerService";

        [Fact]
        public void TheServiceTheClientNamesIsFoundAndRefusesAnOperationItDoesNotOffer()
        {
            // Assert.Throws requires exactly System.Exception, not a subclass, so the factory must
            // find the service by name and the service itself must reject the unknown id with a
            // plain Exception.
            var error = Assert.Throws<Exception>(() => ModelServiceFactory.ExecuteCommand(null, Service, "NoSuchOperation", null, new ViewData[0], new List<Filter>()));

            Assert.Equal("Unknown operation id: NoSuchOperation", error.Message);
        }

        [Fact]
        public void AnEventConfigurationNamesItsEventAndWhetherTheHierarchyGetsIt()
        {
            // Parsing succeeds only for an ObjectifTaskConfiguration root with an Event child. The
            // Name attribute comes back as the event name and Hierarchical as the flag.
            Assert.True(TaskManagerService.GetConfiguration("<ObjectifTaskConfiguration><Event Name=\"Review\" Hierarchical=\"true\"/></ObjectifTaskConfiguration>", out var hierarchical, out var eventName));
            Assert.Equal("Review", eventName);
            Assert.True(hierarchical);

            // The three false cases are a root without an Event, an Event under another root, and
            // text that is not XML. Each yields false rather than an exception.
            Assert.False(TaskManagerService.GetConfiguration("<ObjectifTaskConfiguration/>", out hierarchical, out eventName));
            Assert.False(TaskManagerService.GetConfiguration("<Other><Event Name=\"Review\"/></Other>", out hierarchical, out eventName));
            Assert.False(TaskManagerService.GetConfiguration("not xml", out hierarchical, out eventName));
        }
    }
}
