/*
 * Wraps one reflected handler type that derives from BaseSemanticStateMachine. The constructor
 * resolves the type's public parameterless constructor and records the component path and version
 * from the TypeInfo. GetNewHandlerInstance then uses that cached constructor to create a new
 * handler on each call.
 */
using System;
using System.Reflection;
using Ixtevo.RiaFramework.RiaAssemblyService;
using TypeInfo = Ixtevo.RiaFramework.RiaAssemblyService.TypeInfo;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
namespace Ixtevo.RiaFramework.RiaViewModel
{
  public class ViewModelHandlerInfo
  {
    private readonly BaseSemanticStateMachine _instance;
    private readonly ConstructorInfo _defaultConstructor;
    private readonly string _componentRelativePath;
    private readonly string _componentVersion;

    public ConstructorInfo DefaultConstructor
    {
      get { return _defaultConstructor; }
    }

    public string ComponentRelativePath
    {
      get { return _componentRelativePath; }
    }

    public string ComponentVersion
    {
      get { return _componentVersion; }
    }

    public ViewModelHandlerInfo(TypeInfo viewModelHandlerTypeInfo)
    {
      if (viewModelHandlerTypeInfo == null)
      {
        throw new ArgumentNullException("viewModelHandlerTypeInfo");
      }
      _defaultConstructor = viewModelHandlerTypeInfo.Type.GetConstructor(Type.EmptyTypes);
      if (_defaultConstructor == null)
      {
        throw new Exception("No default constructor found.");
      }
      _componentRelativePath = viewModelHandlerTypeInfo.ComponentRelativePath;
      _componentVersion = viewModelHandlerTypeInfo.ComponentVersion;
      // Constructing once here means a type whose constructor fails, or that is not a
      // BaseSemanticStateMachine, fails when the info object is built rather than on first use.
      _instance = (BaseSemanticStateMachine)_defaultConstructor.Invoke(null);
    }

    public BaseSemanticStateMachine GetNewHandlerInstance()
    {
      return (BaseSemanticStateMachine)_defaultConstructor.Invoke(null);
    }
  }
}
