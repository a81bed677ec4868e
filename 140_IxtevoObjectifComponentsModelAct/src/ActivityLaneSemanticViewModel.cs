/*
 * Holds the semantic data of an activity lane: a name, a stereotype id and name, three flags, and
 * an owned collection of partition element view models. CopyFromViewData fills the properties
 * through their setters and synchronizes the collection from the view data. CopyToViewData writes
 * back the name, the flags and the partition elements, but not the stereotype, which only flows
 * inward or through SetStereoType. Partition elements are added and removed through dedicated
 * methods, exposed read-only, and reported as children.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
   [ViewModel(typeof(ActivityLaneSemanticViewData))]
   public class ActivityLaneSemanticViewModel : ValidatingViewModel
   {
      private string _name;
      private string _stereoTypeName;
      private EntityId _stereoTypeId;
      private bool _isDimension;
      private bool _isExternal;
      private bool _isQueryOnly;
      
      /// <summary>
      /// The mutable backing list. Outside code sees it only through the read-only PartitionElement
      /// wrapper, so additions from outside go through CreateItemInPartitionElement or AddChild,
      /// and removals through RemoveItemFromPartitionElement.
      /// </summary>
      private readonly ViewModelCollection<ActivityPartitionElementViewModel> _partitionElement = new ViewModelCollection<ActivityPartitionElementViewModel>();
      

      public ActivityLaneSemanticViewModel()
      {
         // The read-only wrapper is a live view over _partitionElement, so later additions and
         // removals show up in it and are relayed as its collection-changed events. The collection
         // is also handed to ObserveChildren.
         PartitionElement = new ReadOnlyObservableCollection<ActivityPartitionElementViewModel>(_partitionElement);
         ObserveChildren(_partitionElement);
      }

      public string Name
      {
         get
         {
            return _name;
         }
         set
         {
            // An unchanged name returns early. Otherwise the value is stored, all properties are
            // revalidated, and then the event is raised.
            if (_name != value)
            {
               string oldname = _name;
               _name = value;          
               Validate();                     
               FirePropertyChanged("Name");
           }
         }      
      }

      public string StereoTypeName
      {
         get
         {
            return _stereoTypeName;
         }
         // Internal and without Validate; from outside the assembly, SetStereoType is the way to
         // change it.
         internal set
         {
            if (_stereoTypeName != value)
            {
               _stereoTypeName = value;
               FirePropertyChanged("StereoTypeName");
            }
         }
      }

      public EntityId StereoTypeId
      {
         get
         {
            return _stereoTypeId;
         }
         internal set 
         { 
            var oldVal = _stereoTypeId;
            _stereoTypeId = value; 
            // The event fires on a change from null to an id, or on a change to a different entity
            // ignoring version. The same entity at another version updates the field silently.
            if (oldVal == null && _stereoTypeId != null || oldVal != null && !oldVal.EqualsIgnoreVersion(_stereoTypeId))
            {
                FirePropertyChanged("StereoTypeId");
            }
         }
      }

      /// <summary>
      /// Runs every property validator, including the one for the partition collection, so any
      /// setter's change refreshes all reported errors.
      /// </summary>
      protected override void Validate()
      {
         ValidateName();
         ValidateStereoTypeName();
         ValidateStereoTypeId();
         ValidateIsDimension();
         ValidateIsExternal();
         ValidatePartitionElement();
         ValidateIsQueryOnly();
      }

      public bool IsDimension
      {
         get
         {
            return _isDimension;
         }
         set
         {
            if (_isDimension != value)
            {
               bool oldisdimension = _isDimension;
               _isDimension = value;          
               
               Validate();                     
               FirePropertyChanged("IsDimension");
           }
         }      
      }

      public bool IsExternal
      {
         get
         {
            return _isExternal;
         }
         set
         {
            if (_isExternal != value)
            {
               bool oldisexternal = _isExternal;
               _isExternal = value;          
               
               Validate();                     
               FirePropertyChanged("IsExternal");
           }
         }      
      }

      public bool IsQueryOnly
      {
         get
         {
            return _isQueryOnly;
         }
         set
         {
            if (_isQueryOnly != value)
            {
               bool oldisqueryonly = _isQueryOnly;
               _isQueryOnly = value;          
               
               Validate();                     
               FirePropertyChanged("IsQueryOnly");
           }
         }      
      }

      private void ValidateName()
      {
         string error = null;
                     
         SetValidationError("Name", error);
      }
      private void ValidateStereoTypeName()
      {
         string error = null;
                     
         SetValidationError("StereoTypeName", error);
      }
      private void ValidateStereoTypeId()
      {
         string error = null;
                     
         SetValidationError("StereoTypeId", error);
      }
      private void ValidateIsDimension()
      {
         string error = null;
                     
         SetValidationError("IsDimension", error);
      }
      private void ValidateIsExternal()
      {
         string error = null;
                     
         SetValidationError("IsExternal", error);
      }
      private void ValidateIsQueryOnly()
      {
         string error = null;
                     
         SetValidationError("IsQueryOnly", error);
      }
      private void ValidatePartitionElement()
      {
         string error = null;
                     
         SetValidationError("PartitionElement", error);
      }
      protected override void CopyFromViewData(ViewData viewData)
      {
         var realViewData = (ActivityLaneSemanticViewData)viewData;
         Name=realViewData.Name;
         // StereoTypeId is set before StereoTypeName, the same order that SetStereoType uses.
         StereoTypeId=realViewData.StereoTypeId;
         StereoTypeName=realViewData.StereoTypeName;
         IsDimension=realViewData.IsDimension;
         IsExternal=realViewData.IsExternal;
         IsQueryOnly=realViewData.IsQueryOnly;
         
         // The partition collection is synchronized from the view data list, with this lane passed
         // as owner.
         _partitionElement.CopyFromViewDataCollection<ActivityPartitionElementViewData>(this,realViewData.PartitionElement);
      }

      /// <summary>
      /// The stereotype id and name are not written, so the view data keeps whatever stereotype
      /// values it already held.
      /// </summary>
      protected override void CopyToViewData(ViewData viewData)
      {
         var realViewData = (ActivityLaneSemanticViewData)viewData;
         realViewData.Name=Name;
         realViewData.IsDimension=IsDimension;
         realViewData.IsExternal=IsExternal;
         realViewData.PartitionElement=_partitionElement.GetViewDataCollection<ActivityPartitionElementViewData>();
         realViewData.IsQueryOnly=IsQueryOnly;
      }

      /// <summary>
      /// Yields the lane's own id and then its stereotype id, each only when not null.
      /// </summary>
      protected override IEnumerable<EntityId> GetObservedEntityIds()
      {
         if (EntityId != null)
         {
            yield return EntityId;
         }
         if (StereoTypeId != null)
         {
            yield return StereoTypeId;
         }
      }
      /// <summary>
      /// Sets the id before the name. Each field notifies only if it changed, and Validate is not
      /// run.
      /// </summary>
      public void SetStereoType(EntityId id, string value)
      {
         StereoTypeId = id;
         StereoTypeName = value;
      }
      public ReadOnlyObservableCollection<ActivityPartitionElementViewModel> PartitionElement { get; private set; }
      public ActivityPartitionElementViewModel CreateItemInPartitionElement(bool localInitialization)
      {
         ActivityPartitionElementViewModel result;
         // With localInitialization, the element is constructed here and initialized through
         // InitNew with this lane's EntityId and this lane. Otherwise ViewModelService builds it.
         if (localInitialization)
         {
            result = new ActivityPartitionElementViewModel();
            result.InitNew(EntityId, this);
         }
         else
         {
            result = ViewModelService.InitViewModel<ActivityPartitionElementViewModel>(this);
         }
         // Either way, the element is added with this lane as owner and then returned to the
         // caller.
         _partitionElement.Add(this,result);
         return result;
      }

      public void RemoveItemFromPartitionElement(ActivityPartitionElementViewModel item)
      {
         // Removal goes through the backing list, so the read-only view reflects it at once.
         _partitionElement.Remove(item);
      }

      protected override List<ViewModel> GetChildren()
      {
         List<ViewModel> children = base.GetChildren();
         // Each partition element is appended after the base children, in collection order.
         children.AddRange(_partitionElement.Cast<ViewModel>());
         return children;
      }

      protected override void AddChild(ViewModel childViewModel, string propertyName)
      {
         // Unlike CreateItemInPartitionElement, this path adds without passing this lane as owner.
         // The parent link is set afterwards in both branches.
         if (propertyName == "PartitionElement")
         {
            // The cast throws InvalidCastException if a child of another type arrives under this
            // name.
            _partitionElement.Add((ActivityPartitionElementViewModel)childViewModel);
         }
         else 
         {   
            base.AddChild(childViewModel, propertyName);
         }

         childViewModel.SetParentViewModel(this);
      }
      
   }
}
