/*
 * Wraps one reflected view model command type. The constructor resolves the type's parameterless
 * constructor and builds one prototype instance. From that instance's attributes it caches whether
 * the command is session-context independent, whether it is generic, and which context types or
 * entity types it applies to. Callers then ask whether the command fits a view model: a
 * non-generic command is matched by type or context attribute, a generic one against the entity
 * ids the view model exposes. Static overloads answer the generic questions for any command
 * instance by reading the attributes again on each call, and GetNewCommandInstance supplies fresh
 * command objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.RiaFramework.RiaAssemblyService;
using TypeInfo = Ixtevo.RiaFramework.RiaAssemblyService.TypeInfo;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using EntityId = Ixtevo.RiaFramework.RiaViewData.EntityId;
using ViewData = Ixtevo.RiaFramework.RiaViewData.ViewData;

namespace Ixtevo.RiaFramework.RiaViewModel
{
  public class ViewModelCommandInfo
  {
    /// <summary>
    /// Used for every set built in GetViewModelDistinctCommandContextEntityIds, so entity ids count
    /// as duplicates by this comparer's equality instead of EntityId's default equality.
    /// </summary>
    private static readonly EntityId.EntityVersionIndependentComparer DevianceEntityIdComparer = new EntityId.EntityVersionIndependentComparer();

    /// <summary>
    /// Prototype built once in the constructor and read for Name, visibility,
    /// AcceptedContextViewModelType and its type's attributes; it is not returned to callers, since
    /// GetNewCommandInstance creates separate objects.
    /// </summary>
    private readonly IViewModelCommand _instance;
    private readonly ConstructorInfo _defaultConstructor;
    private readonly string _componentRelativePath;
    private readonly bool _hasComponentRelativePath;
    private readonly string _componentVersion;
    private readonly bool _isCommandSessionIndependent;
    private readonly bool _isGeneric;

    public bool IsGeneric
    {
      get { return _isGeneric; }
    }

    public ConstructorInfo DefaultConstructor
    {
      get { return _defaultConstructor; }
    }

    public string ComponentRelativePath
    {
      get { return _componentRelativePath; }
    }

    public bool HasComponentRelativePath
    {
      get { return _hasComponentRelativePath; }
    }

    public string ComponentVersion
    {
      get { return _componentVersion; }
    }

    public bool IsVisible
    {
      get { return VisibleAttribute.GetIsVisible(_instance); }
    }

    public string CommandName
    {
      get
      {
        return _instance.Name;
      }
    }

    /// <summary>
    /// Full type names taken from CommandContextAttribute, filled only for non-generic commands;
    /// when empty, the command is matched by AcceptedContextViewModelType alone.
    /// </summary>
    readonly HashSet<string> _commandContextTypes = new HashSet<string>();
    /// <summary>
    /// Entity type full names taken from GenericeCommandForEntityTypeAttribute; for a non-generic
    /// command it stays this empty set.
    /// </summary>
    private readonly HashSet<string> _validGenericCommandEntityTypeIds = new HashSet<string>();

    public ViewModelCommandInfo(TypeInfo viewModelCommandTypeInfo)
    {
      if (viewModelCommandTypeInfo == null)
      {
        throw new ArgumentNullException("viewModelCommandTypeInfo");
      }
      // GetConstructor(Type.EmptyTypes) finds only a public parameterless constructor; without one
      // the type cannot be wrapped and the constructor throws.
      _defaultConstructor = viewModelCommandTypeInfo.Type.GetConstructor(Type.EmptyTypes);
      if (_defaultConstructor == null)
      {
        throw new Exception("No default constructor found.");
      }
      _componentRelativePath = viewModelCommandTypeInfo.ComponentRelativePath;
      _componentVersion = viewModelCommandTypeInfo.ComponentVersion;
      // Null and empty paths both count as having no path.
      _hasComponentRelativePath = !string.IsNullOrEmpty(_componentRelativePath);
      // Invoking the constructor runs the command's own construction code once per info object; a
      // type that does not implement IViewModelCommand makes this cast throw InvalidCastException.
      _instance = (IViewModelCommand)_defaultConstructor.Invoke(null);

      var instanceType = _instance.GetType();
      _isCommandSessionIndependent = Attribute.IsDefined(instanceType, typeof(IsSessionContextIndependentAttribute));
      // Generic and non-generic are exclusive: only one of the two sets is filled, and each
      // validity check first rejects the wrong kind.
      _isGeneric = _instance is IGenericViewModelCommand;
      if (_isGeneric)
      {
        _validGenericCommandEntityTypeIds = GetValidGenericCommandEntityTypeIds(instanceType);
      }
      else
      {
        foreach (CommandContextAttribute contextAttribute in CommandContextAttribute.GetFromType(_instance.GetType()))
        {
          _commandContextTypes.Add(contextAttribute.ContextTypeId);
        }
      }
    }

    /// <summary>
    /// Each call invokes the cached constructor, so the caller gets a new, independent command
    /// object rather than the prototype.
    /// </summary>
    public IViewModelCommand GetNewCommandInstance()
    {
      return (IViewModelCommand)_defaultConstructor.Invoke(null);
    }

    public bool IsValidCommandForViewModel(ViewModel viewModel)
    {
      // A null viewModel throws here, before the generic check is reached.
      Type viewModelType = viewModel.GetType();
      if (_isGeneric)
      {
        return false;
      }
      // First way to qualify: AcceptedContextViewModelType is exactly ViewModel, the view model's
      // full type name is among the context attributes, and the session check passes. Example: a
      // context type X.OrderViewModel matches an X.OrderViewModel instance but not an
      // X.CustomerViewModel.
      if (_instance.AcceptedContextViewModelType == typeof(ViewModel) && _commandContextTypes.Contains(viewModelType.FullName) && CommandsAndHandlersAndExtensionsService.IsCommandAvailableInCurrentSessionContext(_isCommandSessionIndependent, viewModel.EntityId))
      { // only viewmodels with absolut type 'ViewModel' can have the CommandContext set to be independend from the AcceptedContextViewModelType
        return true;
      }

      // Second way, only when no context attributes are declared: the view model's type is
      // AcceptedContextViewModelType or derives from it. A command with context attributes that
      // fails the first branch is therefore always rejected.
      if (_commandContextTypes.Count == 0 && _instance.AcceptedContextViewModelType.IsAssignableFrom(viewModelType) && CommandsAndHandlersAndExtensionsService.IsCommandAvailableInCurrentSessionContext(_isCommandSessionIndependent, viewModel.EntityId))
      {
        return true;

      }

      return false;
    }

    /// <summary>
    /// A fresh empty list is assigned first, so a non-generic command returns false with an empty,
    /// non-null result.
    /// </summary>
    public bool IsValidGenericCommandForViewModel(ViewModel viewModel, out IEnumerable<EntityId> validEntityIdsForCommand)
    {      
      validEntityIdsForCommand = new List<EntityId>();
      if (!_isGeneric)
      {
        return false;
      }

      return IsValidGenericCommandForViewModel(viewModel, _validGenericCommandEntityTypeIds, _isCommandSessionIndependent, out validEntityIdsForCommand);
    }

    /// <summary>
    /// Works on any command instance without a cached info object: the session flag and the entity
    /// type ids are read from the command type's attributes on every call.
    /// </summary>
    public static bool IsValidGenericCommandForViewModel(IViewModelCommand command, ViewModel viewModel, out IEnumerable<EntityId> validEntityIdsForCommand)
    {
      if (!(command is IGenericViewModelCommand))
      {
        validEntityIdsForCommand = new List<EntityId>();
        return false;

      }
      Type commandType = command.GetType();
      bool isSessionIndependent = GetIsCommandSessionIndependent(commandType);
      HashSet<string> validGenericCommandEntityTypeIds = GetValidGenericCommandEntityTypeIds(commandType);
      return IsValidGenericCommandForViewModel(viewModel, validGenericCommandEntityTypeIds, isSessionIndependent, out validEntityIdsForCommand);
    }

    /// <summary>
    /// The bool argument receives the command's session-independence flag and passes it unchanged
    /// to IsCommandAvailableInCurrentSessionContext. The method returns true when at least one of
    /// the view model's own or deviance entity ids has a listed entity type and passes the session
    /// check; the matching ids come back in the out list.
    /// </summary>
    private static bool IsValidGenericCommandForViewModel(ViewModel viewModel, HashSet<string> validGenericCommandEntityTypeIds, bool isCommandAvailableInCurrentSessionContext, out IEnumerable<EntityId> validEntityIdsForCommand)
    {
      HashSet<EntityId> contextEntities = GetViewModelDistinctCommandContextEntityIds(viewModel, true);
      List<EntityId> validEntityIds = new List<EntityId>();
      foreach (EntityId id in contextEntities)
      {
        // Null ids and ids without an EntityTypeId are skipped; type ids are compared exactly,
        // using the HashSet's default string equality.
        if (id?.EntityTypeId != null && validGenericCommandEntityTypeIds.Contains(id.EntityTypeId) && CommandsAndHandlersAndExtensionsService.IsCommandAvailableInCurrentSessionContext(isCommandAvailableInCurrentSessionContext, id))
        {
          validEntityIds.Add(id);
        }
      }
      validEntityIdsForCommand = validEntityIds;
      return validEntityIds.Count > 0;
    }

    public bool IsValidGenericCommandForEntityTypeId(string entityTypeId)
    {
      return IsValidGenericCommandForEntityTypeId(_instance, entityTypeId);
    }

    /// <summary>
    /// Collects the view model's own EntityId and, if requested, the ids from
    /// GetDevianceCommandContextEntityIds, deduplicated by the shared comparer. A null view model
    /// gives an empty set, and a null own id is left out.
    /// </summary>
    public static HashSet<EntityId> GetViewModelDistinctCommandContextEntityIds(ViewModel viewModel, bool includeDevianceEntityIds)
    {
      HashSet<EntityId> entityIds = new HashSet<EntityId>(DevianceEntityIdComparer);

      if (viewModel == null)
      {
        return entityIds;
      }

      if (viewModel.EntityId != null)
      {
        entityIds.Add(viewModel.EntityId);
      }

      if (!includeDevianceEntityIds)
      {
        return entityIds;
      }

      // A failure while enumerating the deviance ids is logged and swallowed; ids added before the
      // failure stay in the returned set.
      try
      {
        foreach (var devianceEntityId in viewModel.GetDevianceCommandContextEntityIds())
        {
          entityIds.Add(devianceEntityId);
        }
      }
      catch (Exception ex)
      {
        ErrorProvider.Instance.LogError(ex.Message, ex);
      }

      return entityIds;
    }

    /// <summary>
    /// Reads the attributes from the command type on each call. A null or empty entityTypeId and a
    /// non-generic command both give false; otherwise any attribute whose EntityTypeFullName equals
    /// the id exactly gives true.
    /// </summary>
    public static bool IsValidGenericCommandForEntityTypeId(IViewModelCommand command, string entityTypeId)
    {
      if (string.IsNullOrEmpty(entityTypeId))
      {
        return false;
      }

      if (!(command is IGenericViewModelCommand))
      {
        return false;
      }

      IEnumerable<GenericeCommandForEntityTypeAttribute> attributes = GenericeCommandForEntityTypeAttribute.GetFromType(command.GetType());
      return attributes.Any(a => a.EntityTypeFullName == entityTypeId);
    }

    /// <summary>
    /// A null type yields an empty set; duplicate attribute names collapse into one entry.
    /// </summary>
    private static HashSet<string> GetValidGenericCommandEntityTypeIds(Type commandType)
    {
      HashSet<string> validEntityTypeIds = new HashSet<string>();
      if (commandType == null)
      {
        return validEntityTypeIds;
      }

      IEnumerable<GenericeCommandForEntityTypeAttribute> entityTypeAttributes = GenericeCommandForEntityTypeAttribute.GetFromType(commandType);
      foreach (GenericeCommandForEntityTypeAttribute attribute in entityTypeAttributes)
      {
        validEntityTypeIds.Add(attribute.EntityTypeFullName);
      }
      return validEntityTypeIds;
    }

    /// <summary>
    /// Same attribute check the constructor uses for _isCommandSessionIndependent, here for callers
    /// that have no cached info object.
    /// </summary>
    private static bool GetIsCommandSessionIndependent(Type commandType)
    {
      return Attribute.IsDefined(commandType, typeof(IsSessionContextIndependentAttribute));
    }
  }
}
