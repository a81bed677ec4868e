using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using log4net;
using System.Diagnostics;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaAssemblyService;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer
{
    /// <summary>
    /// A collection of state guards by full type name.
    /// </summary>
    public static class GuardFactory
    {
        /// <summary>
        /// Logger for guard discovery and timing of the IsValid and GetGuard calls of each guard.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(GuardFactory));

        /// <summary>
        /// Keyed by full type name, matching IStateMachineGuard-style FullTypeName values stored on
        /// transitions.
        /// </summary>
        private static readonly Dictionary<string, TypeInfo> _availableGuards = new Dictionary<string, TypeInfo>();

        static GuardFactory()
        {
            try
            {
                // Searches the same assembly sets as ActionFactory, for exported non-abstract
                // IGuard classes.
                foreach (var guardEntry in AssemblyReader.GetExportedNonAbstractClasses(
                    new Type[] { typeof(IGuard) },
                    new AssemblySearchOption[] { default(AssemblySearchOption), AssemblySearchOption.ExtensionsDirectories, AssemblySearchOption.ComponentsDirectories }))
                {
                    // A duplicate full type name makes Add throw, which fails the static
                    // constructor.
                    _availableGuards.Add(guardEntry.Type.FullName, guardEntry);
                }
                _logger.Info("Initializing GuardFactory done.");
            }
            catch (Exception ex)
            {
                _logger.Warn(ex.Message, ex);
                // Rethrowing here makes every later use of GuardFactory throw
                // TypeInitializationException.
                throw;
            }
        }

        /// <summary>
        /// Use this method to ensure, that the static GuardFactory constructor in called in a non statemachine context! E.g. for premature plugin initialization at server start.
        /// </summary>
        public static void ForceInitialize()
        {
        }

        /// <summary>
        /// Query IGuard implementation type by the implentation full type name.
        /// </summary>
        /// <param name="fullTypeName"></param>
        /// <returns></returns>
        public static IGuard QueryGuard(string fullTypeName)
        {
            // Unknown names return null so that Evaluate skips the guard.
            if (_availableGuards.ContainsKey(fullTypeName))
            {
                var constructorInfo = _availableGuards[fullTypeName].Type.GetConstructor(Type.EmptyTypes);
                if (constructorInfo == null)
                {
                    return null;
                }
                // A fresh guard instance per call; its ErrorMessage therefore only reflects its
                // own Evaluate call.
                return (IGuard)constructorInfo.Invoke(null);
            }
            return null;
        }

        /// <summary>
        /// Query the guard's name by the implentation full type name.
        /// </summary>
        /// <param name="fullTypeName"></param>
        /// <returns></returns>
        public static string GetName(string fullTypeName)
        {
            var guard = QueryGuard(fullTypeName);
            if (guard != null)
            {
                return guard.Name;
            }
            return string.Empty;
        }

        /// <summary>
        /// Query available guards for the state machine's trigger type (TransitionTrigger) and the context stereo types (StereoTypeBehaviors).
        /// </summary>
        /// <param name="session"></param>
        /// <param name="stateMachine"></param>
        /// <returns></returns>
        public static ViewDataCollection<ProcessConfigurationTypeData> QueryAvailableGuards(RiaSession session, IStateMachine stateMachine)
        {
            _logger.InfoFormat("Loading guards for state machine '{0}'...", stateMachine.Name);

            var guardsViewDatas = new List<ProcessConfigurationTypeData>();

            // build cache objects, so the guards can reuse it repeatedly for their validation
            IEnumerable<IStereoType> contextStereoTypes = stateMachine.StereoTypeBehaviours.Select(sb => sb.StereoType);
            // Guards are only collected from transitions, since states carry no guards here.
            var alreadyUsedGuards = GetUsedGuardFullTypeNames(stateMachine);

            var stopWatch = new Stopwatch();
            long sumTime = 0;
            foreach (var guardEntry in _availableGuards.Select(a => a.Value))
            {
                // As in QueryGuard, a discovered type without a parameterless constructor is
                // skipped.
                var constructorInfo = guardEntry.Type.GetConstructor(Type.EmptyTypes);
                if (constructorInfo == null)
                {
                    continue;
                }
                var guard = (IGuard)constructorInfo.Invoke(null);

                stopWatch.Reset();
                stopWatch.Start();
                var isValid = guard.IsValid(session, stateMachine, contextStereoTypes);
                stopWatch.Stop();
                sumTime += stopWatch.ElapsedMilliseconds;
                _logger.InfoFormat("Guard {0}, IsValid call, time: {1} ms.", guardEntry.Type.Name, stopWatch.ElapsedMilliseconds);

                // if not valid add only guards used before
                var add = isValid || alreadyUsedGuards.Contains(guardEntry.Type.FullName);
                if (add)
                {
                    stopWatch.Reset();
                    stopWatch.Start();
                    // A GetGuard result of another type is added as null because of the "as" cast.
                    guardsViewDatas.Add(guard.GetGuard(session, stateMachine, contextStereoTypes) as ProcessConfigurationTypeData);
                    stopWatch.Stop();
                    sumTime += stopWatch.ElapsedMilliseconds;
                    _logger.InfoFormat("Guard {0}, GetGuard call, time: {1} ms.", guardEntry.Type.Name, stopWatch.ElapsedMilliseconds);
                }
            }
            _logger.InfoFormat("Loading gaurds for state machine '{0}' finished. Elapsed time: {1} ms.", stateMachine.Name, sumTime);

            return new ViewDataCollection<ProcessConfigurationTypeData>(guardsViewDatas);
        }

        private static List<string> GetUsedGuardFullTypeNames(IStateMachine stateMachine)
        {
            var list = new List<string>();

            foreach (var transitionType in stateMachine.Transitions)
            {
                foreach (var action in transitionType.Guards)
                {
                    if (!list.Contains(action.FullTypeName)) list.Add(action.FullTypeName);
                }
            }

            return list;
        }
    }
}
