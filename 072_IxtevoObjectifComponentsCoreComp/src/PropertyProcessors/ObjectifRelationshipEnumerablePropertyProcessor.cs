/*
 * Handles collection-valued relationship properties of use cases, actors and activities. It
 * creates new relationship objects for a property's item type and routes added items to the
 * owner's matching Add method by property name. It removes items by handing their entity ids to
 * DeleteElementsService. The session given to the constructor is used only on the removal path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.GenericFactories;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PropertyProcessors
{
  public partial class ObjectifRelationshipEnumerablePropertyProcessor : IEnumerablePropertyProcessor
  {
    /// <summary>
    /// Passed to DeleteElementsService and EntityService when items are removed.
    /// </summary>
    private readonly RiaSession _session;
    private readonly GenericElementFactory _factory = new GenericElementFactory();

    public ObjectifRelationshipEnumerablePropertyProcessor(RiaSession session)
    {
      _session = session;
    }

    /// <summary>
    /// A type is valid when it is one of the six listed types or derives from or implements one, as
    /// IsAssignableFrom tests.
    /// </summary>
    private Boolean IsValidTypeForRelationship(Type propertyType)
    {
      Type[] validTypes = {
        typeof (IUsesRelationship),
        typeof (ICommunicatesRelationship),
        typeof (IExtendsRelationship),
        typeof (IUseCaseGeneralization),
        typeof (IActorGeneralization),
        typeof (ControlFlow),
      };

      return validTypes.Any(validType => validType.IsAssignableFrom(propertyType));
    }

    public Object CreateItemForEnumerableProperty(Object propertyOwner, String propertyName, Type propertyType)
    {
      // For a generic collection the first type argument is the item type, e.g.
      // IEnumerable<ControlFlow> gives ControlFlow; a non-generic type is used as is. A type
      // outside the relationship list yields null and nothing is created.
      Type itemType = propertyType.IsGenericType ? propertyType.GetGenericArguments()[0] : propertyType;
      if (!IsValidTypeForRelationship(itemType))
        return null;
      return _factory.CreateInstanceOfType(itemType);
    }

    public void AddItemsToEnumerableProperty(Object propertyOwner, String propertyName, IEnumerable<Object> propertyValue, IEnumerable<Object> itemsToAdd)
    {
      if (String.IsNullOrEmpty(propertyName))
        return;

      // Each case filters itemsToAdd by is to that property's relationship type, so items of other
      // types are skipped. Several properties, such as IncludedRelationships and
      // ExtendedRelationships, add through AddItemToOwnedElements instead of a dedicated Add
      // method.
      switch (propertyName)
      {
        case "IncludingRelationships":
          AddItemToCollection<IUseCase, IUsesRelationship>((propertyOwner as IUseCase), itemsToAdd.Where(i => i is IUsesRelationship).ToList(), (uc, rship) => uc.AddItemToIncludingRelationships(rship));
          break;
        case "IncludedRelationships":
          AddItemToCollection<IUseCase, IUsesRelationship>((propertyOwner as IUseCase), itemsToAdd.Where(i => i is IUsesRelationship).ToList(), (uc, rship) => uc.AddItemToOwnedElements(rship)); 
          break;
        case "CommunicatesRelationships":
          // This property exists on both use cases and actors, so each owner type is tried in
          // turn; an owner of neither type adds nothing.
          IUseCase aUseCase = propertyOwner as IUseCase;
          if (aUseCase != null)
            AddItemToCollection<IUseCase, ICommunicatesRelationship>(aUseCase, itemsToAdd.Where(i => i is ICommunicatesRelationship).ToList(), (uc, rship) => uc.AddItemToCommunicatesRelationships(rship));

          IActor anActor = propertyOwner as IActor;
          if (anActor != null)
            AddItemToCollection<IActor, ICommunicatesRelationship>(anActor, itemsToAdd.Where(i => i is ICommunicatesRelationship).ToList(), (uc, rship) => uc.AddItemToOwnedElements(rship));
          break;
        case "ExtendingRelationships":
          AddItemToCollection<IUseCase, IExtendsRelationship>((propertyOwner as IUseCase), itemsToAdd.Where(i => i is IExtendsRelationship).ToList(), (uc, rship) => uc.AddItemToExtendingRelationships(rship));
          break;
        case "ExtendedRelationships":
          AddItemToCollection<IUseCase, IExtendsRelationship>((propertyOwner as IUseCase), itemsToAdd.Where(i => i is IExtendsRelationship).ToList(), (uc, rship) => uc.AddItemToOwnedElements(rship));
          break;
        case "Specializations":
          IUseCase useCaseOwner = propertyOwner as IUseCase;
          if (useCaseOwner != null)
            AddItemToCollection<IUseCase, IUseCaseGeneralization>(useCaseOwner, itemsToAdd.Where(i => i is IUseCaseGeneralization).ToList(), (uc, rship) => uc.AddItemToSpecializations(rship));

          IActor actorOwner = propertyOwner as IActor;
          if (actorOwner != null)
            AddItemToCollection<IActor, IActorGeneralization>(actorOwner, itemsToAdd.Where(i => i is IActorGeneralization).ToList(), (uc, rship) => uc.AddItemToSpecializations(rship));
          break;
        case "Generalizations":
          IUseCase useCaseGeneralizations = propertyOwner as IUseCase;
          if (useCaseGeneralizations != null)
            AddItemToCollection<IUseCase, IUseCaseGeneralization>(useCaseGeneralizations, itemsToAdd.Where(i => i is IUseCaseGeneralization).ToList(), (uc, rship) => uc.AddItemToOwnedElements(rship));

          IActor actorGeneralizations = propertyOwner as IActor;
          if (actorGeneralizations != null)
            AddItemToCollection<IActor, IActorGeneralization>(actorGeneralizations, itemsToAdd.Where(i => i is IActorGeneralization).ToList(), (uc, rship) => uc.AddItemToOwnedElements(rship));
          break;
        case "OutputControlFlows":
        case "InputControlFlows":
          HandleControlFlow(propertyOwner, propertyName, propertyValue, itemsToAdd);
          break;

        // Unknown property names add nothing.
        default: 
          break;
      }
    }

    private void HandleControlFlow(Object propertyOwner, String propertyName, IEnumerable<Object> propertyValue, IEnumerable<Object> itemsToAdd)
    {
      // Control flows are handled only for Activity owners; input flows become owned elements,
      // while output flows go through AddItemToOutputControlFlows.
      var activity = propertyOwner as Activity;
      if (activity == null)
        return;

      if (propertyName == "InputControlFlows")
      {
        AddItemToCollection<Activity, ControlFlow>(activity, itemsToAdd.Where(i => i is ControlFlow).ToList(), (act, cf) => act.AddItemToOwnedElements(cf));
      }
      else if (propertyName == "OutputControlFlows")
      {
        AddItemToCollection<Activity, ControlFlow>(activity, itemsToAdd.Where(i => i is ControlFlow).ToList(), (act, cf) => act.AddItemToOutputControlFlows(cf));
      }
    }

    /// <summary>
    /// Adds each item, as the relationship type, to the owner through the given Add method.
    /// </summary>
    private void AddItemToCollection<TOwner, TItem>(TOwner owner, IEnumerable<Object> items, Action<TOwner, TItem> addItem)
    {
      // The cast holds for every list passed in this class, since each was filtered with is on the
      // same type it casts to.
      foreach (var item in items)
        addItem(owner, (TItem)item);
    }

    public void RemoveItemsFromEnumerableProperty(Object propertyOwner, String propertyName, IEnumerable<Object> propertyValue, IEnumerable<Object> itemsToRemove)
    {
      // Materialised once so the Any check and the later Select enumerate the same items instead
      // of running the source twice.
      itemsToRemove = itemsToRemove.ToList();
      if (propertyOwner == null || String.IsNullOrEmpty(propertyName) || !itemsToRemove.Any())
        return;

      var dbs = new DeleteElementsService();
      // Only entity ids reach the delete service; each item becomes a ViewData holding the id that
      // EntityService resolves through the session.
      dbs.DeleteElements(_session, propertyOwner, itemsToRemove.Select(CreateViewDataFromObject), null);
    }

    ViewData CreateViewDataFromObject(Object obj)
    {
      return new ViewData
        {
          EntityId = EntityService.GetEntityId(_session, obj),
        };
    }
  }
}
