using System;
using System.IO;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoTasks;
using Xunit;

public class ProjectTasksServiceTests
{
    private const string Plan = @"<Project xmlns='http://schemas.microsoft.com/project'><Title>Plan</Title>
<Resources><Resource><UID>7</UID><Name>Ann Lee</Name></Resource></Resources>
<Tasks>
 <Task><UID>0</UID><Name>Plan</Name><OutlineLevel>0</OutlineLevel></Task>
 <Task><UID>1</UID><Name>Phase</Name><OutlineLevel>1</OutlineLevel><Start>2026-01-05T08:00:00</Start></Task>
 <Task><UID>2</UID><Name>Design</Name><Milestone>0</Milestone><OutlineLevel>2</OutlineLevel><Duration>PT16H0M0S</Duration><ConstraintType>2</ConstraintType><ConstraintDate>2026-01-06T08:00:00</ConstraintDate></Task>
 <Task><UID>3</UID><Name>Build</Name><Milestone>1</Milestone><OutlineLevel>1</OutlineLevel><PredecessorLink><PredecessorUID>2</PredecessorUID></PredecessorLink></Task>
</Tasks>
<Assignments><Assignment><TaskUID>2</TaskUID><ResourceUID>7</ResourceUID><Work>PT6H0M0S</Work></Assignment></Assignments></Project>";

    [Fact]
    public void OutlineLevelsBecomeTheTaskTree()
    {
        TaskInfo root = ProjectTasksService.ImportProject(new MemoryStream(Encoding.UTF8.GetBytes(Plan)));

        Assert.Equal(new[] { "Phase", "Build" }, root.Children.Select(t => t.Name));
        TaskInfo design = Assert.Single(root.Children[0].Children);
        Assert.Equal(TimeSpan.FromHours(16), design.Duration);
        Assert.Equal("MustStartOn", design.Restriction);
        Assert.Equal(new DateTime(2026, 1, 6, 8, 0, 0), design.RestrictionDate);
        Assert.Equal(360L, design.AssignedStaff["Ann Lee"]);
        Assert.Equal(new[] { 2 }, root.Children[1].Predecessors);
        Assert.True(root.Children[1].IsMilestone && !design.IsMilestone);
        Assert.Equal(DateTime.MinValue, root.Children[1].RestrictionDate);
    }
}
