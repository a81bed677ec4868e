namespace ActivityServices.Tests
{
    using System;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using Xunit;

    /// <summary>
    /// 093 ActivitySchedulerService, called as the server calls a model service. Only operations
    /// that work on the entities in memory are run; the scheduling ones query the database.
    /// </summary>
    public class ActivitySchedulerServiceTests
    {
        private static readonly IStereoType Task = new IStereoType { Name = "Task" };

        private static Activity NewActivity(Project project, Activity parent, long workload)
        {
            // Setting Parent puts the activity into the parent's OwnedElements, which its
            // ChildActivities reads.
            return new Activity { Project = project, Parent = parent, StereoType = Task, Workload = workload };
        }

        private static ViewData ChangeState(Activity activity, bool isStarted, bool isFinished, long percentageDone)
        {
            IModelService service = new ActivitySchedulerService();
            var viewData = new ActivityViewData { IsStarted = isStarted, IsFinished = isFinished, PercentageDone = percentageDone };
            return service.ExecuteCommand("ChangeActivityState", null, activity, new ViewData[] { viewData }, new Filter[0]);
        }

        [Fact]
        public void FinishingAChildTakesOverItsStateAndCountsItsWorkAsDoneInTheParents()
        {
            var project = new Project { ParentActivityProgressCalculation = ParentActivityProgressCalculationKind.Calculated };
            var root = NewActivity(project, null, 400);
            var parent = NewActivity(project, root, 400);
            parent.IsStarted = true;
            var child = NewActivity(project, parent, 100);
            NewActivity(project, parent, 300);

            var result = ChangeState(child, true, true, 100);

            Assert.True(child.IsStarted);
            Assert.True(child.IsFinished);
            Assert.Equal(100, child.PercentageDone);
            Assert.Equal("Task", ((ActivityViewData)result).StereoTypeHierarchy);
            // 100 of the 400 hours under the parent are done, the sibling has not started.
            Assert.Equal(25, parent.PercentageDone);
            // The started parent is the root's only child, so the root is as far as the parent.
            Assert.Equal(25, root.PercentageDone);
        }

        [Fact]
        public void AFixedParentPlannedAboveItsChildrenCountsTheExcessAsWorkStillToDo()
        {
            var project = new Project { ParentActivityProgressCalculation = ParentActivityProgressCalculationKind.Calculated };
            var parent = NewActivity(project, null, 0);
            parent.SchedulingKind = ActivitySchedulingKind.ManualScheduling;
            parent.FixedPlannedWorkload = 400;
            var child = NewActivity(project, parent, 200);

            ChangeState(child, true, true, 100);

            // The only child, 200 of the 400 planned, is finished: half the plan is done.
            Assert.Equal(50, parent.PercentageDone);
        }

        [Fact]
        public void AProjectWithManualProgressLeavesTheParentAsItWas()
        {
            var project = new Project { ParentActivityProgressCalculation = ParentActivityProgressCalculationKind.Manually };
            var parent = NewActivity(project, null, 100);
            parent.PercentageDone = 10;
            var child = NewActivity(project, parent, 100);

            ChangeState(child, true, true, 100);

            Assert.True(child.IsFinished);
            Assert.Equal(10, parent.PercentageDone);
        }

        [Fact]
        public void AnUnknownOperationIdThrows()
        {
            IModelService service = new ActivitySchedulerService();
            var activity = new Activity();

            Assert.Throws<Exception>(() => service.ExecuteCommand("ChangeActivityStatus", null, activity, new ViewData[] { new ActivityViewData() }, new Filter[0]));
        }
    }
}
