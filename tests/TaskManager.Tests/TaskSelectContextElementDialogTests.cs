using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Xunit;

namespace TaskManager.Tests
{
    /// <summary>
    /// The filters a task gives the dialog that picks its context element, as the server applies
    /// them to the children the browser shows.
    /// </summary>
    public class TaskSelectContextElementDialogTests
    {
        [Fact]
        public void ThePowerPointTaskDialogShowsPackagesAndDirectoriesToNavigateBesideThePresentations()
        {
            var package = new IPackage { Name = "Reviews" };
            var directory = new DirectoryProduct { Name = "Decks" };
            var presentation = new FileProduct { Name = "Sprint.pptx" };

            var shown = FilterService.GetItems<IElement>(null, new IElement[] { package, directory, presentation }, "Children", new TaskGeneratePowerPointFile().GetSelectContextElementDialogFilters());

            Assert.Equal(new IElement[] { package, directory, presentation }, shown);
        }
    }

    /// <summary>The two predicates the element filter names, judged as the server's: by type and by name.</summary>
    public class IsOfType : PredicateBase<object>
    {
        public override bool Invoke(RiaSession session, object element, string propertyName, string param)
        {
            for (var type = element.GetType(); type != null; type = type.BaseType)
                if (type.FullName == param) return true;
            return false;
        }
    }

    public class EndsWith : PredicateBase<IElement>
    {
        public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
            => element.Name.EndsWith(param, StringComparison.InvariantCultureIgnoreCase);
    }
}
