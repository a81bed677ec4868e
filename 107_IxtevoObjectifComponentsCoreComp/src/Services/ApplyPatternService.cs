/*
 * Static facade over one IApplyPatternService implementation that is discovered when the type is
 * initialized. Discovery scans the assemblies, including component directories, for exported
 * non-abstract classes implementing the interface. The first match is built with its default
 * constructor and kept in _instance. If no match exists, or the built object isn't an
 * IApplyPatternService, _instance stays null. Every forwarding member then falls back: boolean
 * queries give false, lookups give null, and operations do nothing. As a result, callers never
 * have to check whether the service is present.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services
{
    public static class ApplyPatternService
    {
        /// <summary>
        /// Null when no usable implementation was found. Only Init assigns it, once, from the
        /// static constructor.
        /// </summary>
        private static IApplyPatternService _instance;

        /// <summary>
        /// Runs once, before the first access to any member, so the assembly scan happens on first
        /// use of the class.
        /// </summary>
        static ApplyPatternService()
        {
            Init();
        }

        /// <summary>
        /// Has no body. Calling it only triggers the static constructor, so the assembly scan runs
        /// at a point the caller chooses rather than on the first real call.
        /// </summary>
        public static void ForceInitialize()
        {
        }

        private static void Init()
        {
            var typeInfo = GetApplyPatternServiceType();

            if (typeInfo == null)
                return;

            // The as cast yields null instead of throwing when the created object doesn't
            // implement the interface, leaving the service absent.
            _instance = typeInfo.InvokeDefaultConstructor() as IApplyPatternService;
        }

        private static TypeInfo GetApplyPatternServiceType()
        {
            // Searches with the default option plus the component directories and takes the first
            // result. If several implementations exist, the reader's enumeration order decides
            // which one is used.
            return AssemblyReader.GetExportedNonAbstractClasses(
                new[] { typeof(IApplyPatternService) },
                new[] { default(AssemblySearchOption), AssemblySearchOption.ComponentsDirectories }).FirstOrDefault();
        }

        public static bool CanApplyTo(ViewModel contextViewModel)
        {
            return _instance != null && _instance.CanApplyTo(contextViewModel);
        }

        public static bool CanApplyTo(EntityId contextEntityId)
        {
            return _instance != null && _instance.CanApplyTo(contextEntityId);
        }

        public static ViewModel QueryPatternSettingDialog(EntityId devianceContextEntityId, EntityId patternId, ViewModel contextViewModel)
        {
            if (_instance == null) return null;

            return _instance.QueryPatternSettingDialog(devianceContextEntityId, patternId, contextViewModel);
        }

        public static SimpleElementsViewModel GetAllRefinePatternsForContext(ViewModel contextViewModel)
        {
            if (_instance == null)
                return null;
            // A null context returns null here without reaching the implementation, whereas
            // CanApplyTo and QueryPatternSettingDialog pass null through.
            if (contextViewModel == null)
                return null;

            return _instance.GetAllRefinePatternsForContext(contextViewModel);
        }

        public static SimpleElementsViewModel GetAllPatternsForContext(ViewModel contextViewModel)
        {
            if (_instance == null)
                return null;
            if (contextViewModel == null)
                return null;

            return _instance.GetAllPatternsForContext(contextViewModel);
        }

        public static string GetRedirectControllerName()
        {
            return _instance != null ? _instance.GetRedirectControllerName() : null;
        }

        public static string GetRedirectControllerActionName()
        {
            return _instance != null ? _instance.GetRedirectControllerActionName() : null;
        }

        /// <summary>
        /// returns parameter list of the controllers redirection method
        /// </summary>
        /// <param name="devianceEntityId">id of the deviance that is currently generated</param>
        /// <param name="patternEntityId">id of the pattern that is currently applied</param>
        /// <param name="commandContextViewModel">the contexting viewmodel of the command</param>
        /// <returns></returns>
        public static IDictionary<string, object> GetRedirectedControllerActionParams(EntityId devianceEntityId, EntityId patternEntityId, ViewModel commandContextViewModel)
        {
            // Reduces the view model to its InstanceId. A null view model becomes a null id
            // through the null-conditional operator instead of raising an error.
            return GetRedirectedControllerActionParams(devianceEntityId, patternEntityId, commandContextViewModel?.InstanceId);
        }

        /// <summary>
        /// returns parameter list of the controllers redirection method
        /// </summary>
        /// <param name="devianceEntityId">id of the deviance that is currently generated</param>
        /// <param name="patternEntityId">id of the pattern that is currently applied</param>
        /// <param name="commandContextViewModelInstanceId">the contexting viewmodel of the command</param>
        /// <returns></returns>
        public static IDictionary<string, object> GetRedirectedControllerActionParams(EntityId devianceEntityId, EntityId patternEntityId, long? commandContextViewModelInstanceId)
        {
            return _instance != null ? _instance.GetRedirectedControllerActionParams(devianceEntityId, patternEntityId, commandContextViewModelInstanceId) : null;
        }

        public static void ExecuteApplyPatternOperation(ViewModel contextViewModel)
        {
            if (_instance != null)
                _instance.ExecuteApplyPatternOperation(contextViewModel);
        }

        /// <summary>
        /// Only forwards the task to the implementation for error handling. Nothing here awaits or
        /// inspects it.
        /// </summary>
        public static void ProcessApplyPatternOperationErrors(Task applyPatternTask)
        {
            if (_instance != null)
                _instance.ProcessApplyPatternOperationErrors(applyPatternTask);
        }

        public static void ExecuteCommandAfterApplyPatternOperation(ViewModel patternSettingDialog)
        {
            if (_instance != null)
                _instance.ExecuteCommandAfterApplyPatternOperation(patternSettingDialog);
        }

        public static void ExecuteCommandAfterApplyPatternOperation(ViewModel patternSettingDialog, Task applyPatternTask)
        {
            if (_instance != null)
                _instance.ExecuteCommandAfterApplyPatternOperation(patternSettingDialog, applyPatternTask);
        }

        /// <summary>
        /// A false result means either that no implementation exists or that the implementation
        /// declined, and callers cannot tell these cases apart.
        /// </summary>
        public static bool TryConfigureForApplyWithoutDialog(ViewModel contextViewModel)
        {
	        if (_instance != null)
                return _instance.TryConfigureForApplyWithoutDialog(contextViewModel);

            return false;
        }

        /// <summary>
        /// Same as above: false covers both a missing implementation and a refusal by the
        /// implementation.
        /// </summary>
        public static bool TryApplyPatternWithoutDialog(ViewModel contextViewModel)
        {
            if (_instance != null)
		        return _instance.TryApplyPatternWithoutDialog(contextViewModel);

            return false;
        }
    }
}
