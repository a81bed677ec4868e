/*
 * Adds two IPackage extension methods that return typed diagram references. The first reads the
 * package's Dependencies and the second its Servers. Each keeps only IDomainDependency items whose
 * SubtypeName equals the ProcessStateMachineDiagramReference full class name and wraps each one
 * with the given session.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers
{
    /// <summary>
    /// Data Wrapper Extension class for ProcessStateMachine
    /// </summary>
    [EntityWrapperExtension(typeof(IPackage))]
    public static class ProcessStateMachineEntityWrappersPackageExt
    {
        [ExtensionMethodWrapperType(typeof(ProcessStateMachineDiagramReference))]
        [Subsets(typeof(IElement), "Dependencies")]
        public static IList<ProcessStateMachineDiagramReference> GetChildProcessStateMachineDiagramReferences(this IPackage iPackage, RiaSession session)
        {
            // A fresh list is built on each call, and it is empty when nothing matches. Items that
            // are not IDomainDependency are dropped by OfType before the name is compared.
            IList<ProcessStateMachineDiagramReference> res = new List<ProcessStateMachineDiagramReference>();
            foreach (var dependency in iPackage.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagramReference"))
            {
                res.Add(new ProcessStateMachineDiagramReference(session, dependency));
            }
            return res;
        }
        [ExtensionMethodWrapperType(typeof(ProcessStateMachineDiagramReference))]
        [Subsets(typeof(IElement), "Servers")]
        public static IList<ProcessStateMachineDiagramReference> GetProcessStateMachineDiagramReferences(this IPackage iPackage, RiaSession session)
        {
            IList<ProcessStateMachineDiagramReference> res = new List<ProcessStateMachineDiagramReference>();
            // The filter is the same as above but runs over Servers, so the same dependency can
            // show up in either result depending on which side of the package relation holds it.
            foreach (var dependency in iPackage.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineEntityWrappers.ProcessStateMachineDiagramReference"))
            {
                res.Add(new ProcessStateMachineDiagramReference(session, dependency));
            }
            return res;
        }
    }
}
