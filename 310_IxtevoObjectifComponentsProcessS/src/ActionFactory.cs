using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using log4net;
using System.Diagnostics;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer
{
    /// <summary>
    /// A collection of actions by full type name.
    /// </summary>
    public static class ActionFactory
    {
        /// <summary>
        /// Logger for plug-in discovery and timing of the IsValid and GetAction calls of each
        /// action.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ActionFactory));

        /// <summary>
        /// Keyed by the implementation's full type name, which is the value stored in
        /// IStateMachineAction.FullTypeName, so lookups only match on exact names.
        /// </summary>
        private static readonly Dictionary<string, TypeInfo> _availableActions = new Dictionary<string, TypeInfo>();
        static ActionFactory()
        {
            try
            {
                // Scans the default, plug-in and component assemblies for exported non-abstract
                // IAction classes once per process.
                foreach (var actionEntry in AssemblyReader.GetExportedNonAbstractClasses(
                    new Type[] { typeof(IAction) },
                    new AssemblySearchOption[] { default(AssemblySearchOption), AssemblySearchOption.ExtensionsDirectories, AssemblySearchOption.ComponentsDirectories }))
                {
                    // Dictionary.Add throws on a duplicate key, so two discovered classes with the
                    // same full type name make the static constructor fail.
                    _availableActions.Add(actionEntry.Type.FullName, actionEntry);
                }
                _logger.Info("Initializing ActionFactory done.");
            }
            catch (Exception ex)
            {
                _logger.Warn(ex.Message, ex);
                // Rethrowing from a static constructor leaves the type unusable: every later
                // access to ActionFactory throws TypeInitializationException for the life of the
                // process.
                throw;
            }
        }

        /// <summary>
        /// Use this method to ensure, that the static ActionFactory constructor in called in a non statemachine context! E.g. for premature plugin initialization at server start.
        /// </summary>
        public static void ForceInitialize()
        {
        }

        /// <summary>
        /// Query IAction implementation type by the implentation full type name.
        /// </summary>
        /// <param name="fullTypeName"></param>
        /// <returns></returns>
        public static IAction QueryAction(string fullTypeName)
        {
            // An unknown type name yields null, not an exception, so callers skip actions whose
            // plug-in is no longer present.
            if (_availableActions.ContainsKey(fullTypeName))
            {
                // A new instance is created on every call, so actions must not rely on state kept
                // between calls.
                var constructorInfo = _availableActions[fullTypeName].Type.GetConstructor(Type.EmptyTypes);
                // Types without a public parameterless constructor cannot be instantiated here and
                // are treated like unknown names.
                if (constructorInfo == null)
                {
                    return null;
                }
                return (IAction)constructorInfo.Invoke(null);
            }
            return null;
        }

        /// <summary>
        /// Query the action's name by the implentation full type name.
        /// </summary>
        /// <param name="fullTypeName"></param>
        /// <returns></returns>
        public static string GetName(string fullTypeName)
        {
            var action = QueryAction(fullTypeName);
            if (action != null)
            {
                return action.Name;
            }
            // Returns an empty string rather than null when the action cannot be resolved.
            return string.Empty;
        }

        /// <summary>
        /// Query available actions for the state machine's trigger type (TransitionTrigger) and the context stereo types (StereoTypeBehaviors).
        /// </summary>
        /// <param name="session"></param>
        /// <param name="stateMachine"></param>
        /// <returns></returns>
        public static ViewDataCollection<ProcessConfigurationTypeData> QueryAvailableActions(RiaSession session, IStateMachine stateMachine)
        {
            _logger.InfoFormat("Loading actions for state machine '{0}'...", stateMachine.Name);

            var guardsViewDatas = new List<ProcessConfigurationTypeData>();

            // build cache objects, so the actions can reuse it repeatedly for their validation
            IEnumerable<IStereoType> contextStereoTypes = stateMachine.StereoTypeBehaviours.Select(sb => sb.StereoType);
            // Actions already configured on states or transitions stay listed even when IsValid
            // now rejects them, so existing configurations can still be shown.
            var alreadyUsedActions = GetUsedActionFullTypeNames(stateMachine);

            var stopWatch = new Stopwatch();
            long sumTime = 0;
            foreach (var actionEntry in _availableActions.Select(a => a.Value))
            {
                // As in QueryAction, a discovered type without a parameterless constructor is
                // skipped.
                var constructorInfo = actionEntry.Type.GetConstructor(Type.EmptyTypes);
                if (constructorInfo == null)
                {
                    continue;
                }
                var action = (IAction)constructorInfo.Invoke(null);

                stopWatch.Reset();
                stopWatch.Start();
                var isValid = action.IsValid(session, stateMachine, contextStereoTypes);
                stopWatch.Stop();
                // Timing is summed per call in whole milliseconds, so many sub-millisecond calls
                // can add up to a total of 0.
                sumTime += stopWatch.ElapsedMilliseconds;
                _logger.InfoFormat("Action {0}, IsValid call, time: {1} ms.", actionEntry.Type.Name, stopWatch.ElapsedMilliseconds);

                // if not valid add only actions used before
                var add = isValid || alreadyUsedActions.Contains(actionEntry.Type.FullName);
                if (add)
                {
                    stopWatch.Reset();
                    stopWatch.Start();
                    var action1 = action.GetAction(session, stateMachine) as ProcessConfigurationTypeData;
                    stopWatch.Stop();
                    sumTime += stopWatch.ElapsedMilliseconds;
                    _logger.InfoFormat("Action {0}, GetAction call, time: {1} ms.", actionEntry.Type.Name, stopWatch.ElapsedMilliseconds);
                    // The result is cast with "as", so a GetAction returning another view data
                    // type adds a null entry.
                    guardsViewDatas.Add(action1);
                }
            }
            _logger.InfoFormat("Loading actions for state machine '{0}' finished. Elapsed time: {1} ms.", stateMachine.Name, sumTime);

            return new ViewDataCollection<ProcessConfigurationTypeData>(guardsViewDatas);
        }

        /// <summary>
        /// Collects distinct action type names from both state actions and transition actions.
        /// </summary>
        private static List<string> GetUsedActionFullTypeNames(IStateMachine stateMachine)
        {
            var list = new List<string>();

            foreach (var state in stateMachine.States)
            {
                // Only entries of the States collection that are IState are inspected; other
                // entries contribute no actions.
                if (state is IState)
                {
                    var actualState = (IState)state;
                    foreach (var action in actualState.Actions)
                    {
                        if (!list.Contains(action.FullTypeName)) list.Add(action.FullTypeName);
                    }
                }
            }
            foreach (var transitionType in stateMachine.Transitions)
            {
                foreach (var action in transitionType.Actions)
                {
                    if (!list.Contains(action.FullTypeName)) list.Add(action.FullTypeName);
                }
            }

            return list;
        }
    }
}
