/*
 * Maps view data type ids to view model types through _viewModelTypeInfosByViewDataTypeId,
 * offering a single lookup and a filtered listing of the registered types.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaAssemblyService;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager
{
    public sealed class TaskManagerViewModelFactory : BaseViewModelFactory
    {
        /// <summary>
        /// Returns true only when the id is found and its TypeInfo has a non-null Type; this lookup
        /// takes no lock.
        /// </summary>
        public override bool TryGetViewModelType(String viewDataTypeId, out Type viewModelType)
        {
            viewModelType = null;

            TypeInfo typeInfo;
            if (_viewModelTypeInfosByViewDataTypeId.TryGetValue(viewDataTypeId, out typeInfo))
            {
                viewModelType = typeInfo.Type;
            }

            return viewModelType != null;
        }

        public override IEnumerable<Type> GetKnownViewModelTypes(Func<Type, Boolean> predicate)
        {
            IEnumerable<TypeInfo> typeInfos;

            // Only reading Values is locked; being an iterator, the loop runs lazily outside the
            // lock, and a null predicate yields every type.
            lock (_viewModelTypeInfosByViewDataTypeIdLockObject)
            {
                typeInfos = _viewModelTypeInfosByViewDataTypeId.Values;
            }

            foreach (var typeInfo in typeInfos)
            {
                if (predicate == null || predicate(typeInfo.Type))
                {
                    yield return typeInfo.Type;
                }
            }
        }
    }
}
