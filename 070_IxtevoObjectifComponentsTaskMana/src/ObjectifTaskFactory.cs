/*
 * Registry of task types, built once in the static constructor. It scans the application directory
 * and its subdirectories for exported non-abstract classes implementing IObjectifTask and keys
 * them by full type name. Every lookup or listing calls the default constructor again, so callers
 * get fresh instances with no shared thread or configuration state. The dictionary is always
 * accessed under one lock object.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAssemblyService;
using log4net;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager
{
    public static class ObjectifTaskFactory
    {
        #region fields

        private static readonly ILog _logger = LogManager.GetLogger(typeof(ObjectifTaskFactory));

        private static readonly object _knownTaskInfosLockObject = new object();
        private static readonly Dictionary<string, TypeInfo> _knownTaskInfosByFullName = new Dictionary<string, TypeInfo>();

        #endregion fields

        #region ctors

        static ObjectifTaskFactory()
        {
            // A failed scan is logged and swallowed, so the type still initializes, but with an
            // empty or partial registry.
            try
            {
                Init();
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
            }
        }

        #endregion ctors

        #region methods

        /// <summary>
        /// Returns false for an unknown name and also when the created object is not an
        /// IObjectifTask.
        /// </summary>
        public static bool TryGetObjectifTask(string objectifTaskFullName, out IObjectifTask objectifTask)
        {
            objectifTask = null;

            lock (_knownTaskInfosLockObject)
            {
                TypeInfo objectifTaskInfo;
                if (_knownTaskInfosByFullName.TryGetValue(objectifTaskFullName, out objectifTaskInfo))
                {                    
                    objectifTask = objectifTaskInfo.InvokeDefaultConstructor() as IObjectifTask;
                }
            }

            return objectifTask != null;
        }

        /// <summary>
        /// A lazy iterator: the lock is taken on the first MoveNext and held until enumeration
        /// finishes or is disposed. A null predicate yields every task.
        /// </summary>
        public static IEnumerable<IObjectifTask> GetAvailableObjectifTasks(Func<IObjectifTask, bool> predicate)
        {
            lock (_knownTaskInfosLockObject)
            {
                foreach (var objectifTaskInfo in _knownTaskInfosByFullName.Values)
                {
                    IObjectifTask objectifTask = objectifTaskInfo.InvokeDefaultConstructor() as IObjectifTask;
                    if (predicate == null || predicate(objectifTask))
                    {
                        yield return objectifTask;
                    }
                }
            }
        }

        public static IEnumerable<IObjectifTask> GetAvailableObjectifTasks()
        {
            lock (_knownTaskInfosLockObject)
            {
                foreach (var objectifTaskInfo in _knownTaskInfosByFullName.Values)
                {
                    yield return objectifTaskInfo.InvokeDefaultConstructor() as IObjectifTask;
                }
            }
        }

        private static void Init()
        {
            var objectifTaskInfos = AssemblyReader.GetExportedNonAbstractClasses(
                new Type[] { typeof(IObjectifTask) }, 
                new[] { AssemblySearchOption.ApplicationDirectory, AssemblySearchOption.ApplicationSubDirectories });

            foreach (var objectifTaskInfo in objectifTaskInfos)
            {
                lock (_knownTaskInfosLockObject)
                {
                    // Uses the indexer rather than Add, so when two assemblies export the same
                    // full name, the last one scanned wins instead of throwing.
                    _knownTaskInfosByFullName[objectifTaskInfo.Type.FullName] = objectifTaskInfo;
                }
            }
        }
        
        #endregion methods
    }
}
