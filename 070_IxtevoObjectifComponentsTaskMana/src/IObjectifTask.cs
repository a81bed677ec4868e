/*
 * Declares the contract each task type implements. It covers the task's name and the scope and
 * entity type it applies to, and optional extended configuration as XML with a default. It also
 * covers running through Run and WaitForTask, with a kill timeout and a parallel-thread limit, and
 * the service, operation and filters used to pick a context element.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager
{
    public interface IObjectifTask
    {
        string FullName { get; }

        TaskContextKind TaskContextKind { get; }

        string ContextEntityTypeFullName { get; }

        bool SupportsExtendedTaskConfigurationAsXml { get; }

        string DefaultExtendedTaskConfigurationAsXml { get; }

        bool IsAlive { get; }

        ObjectifTaskConfigurationData ObjectifTaskConfiguration { get; }

        System.TimeSpan KillProcessTimeOut { get; }
        int MaxParallelThreads { get;  }

        void Run(EndpointInformation endpointInformation, ObjectifTaskConfigurationData objectifTaskConfiguration);
        void WaitForTask();

        bool UseSimpleDialogForSelectContextElement { get; }
        string ServiceIdForSelectContextElement { get; }
        string OperationIdForSelectContextElement { get; }
        string Service { get; }
        IEnumerable<Filter> GetSelectContextElementDialogFilters();
    }

    /// <summary>
    /// Flags enum, so values combine bitwise: All is Project | Organization, i.e. 0x3, so All &amp;
    /// Project gives Project, while None (0) matches no scope.
    /// </summary>
    [System.FlagsAttribute]
    public enum TaskContextKind
    {
        None = 0x0,
        Project = 0x1,
        Organization = 0x2,
        All = Project | Organization
    }
}
