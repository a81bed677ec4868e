/*
 * Holds one shared segment of a multi-edge generalisation connector: a waypoint string plus two
 * owned child lists, one of further shared segments that follow it and one of unique segments. The
 * constructor hooks both private lists to ChildPartsChanged and ObserveChildren and exposes them
 * only through read-only wrappers. Children therefore enter through the Create methods, AddChild
 * or CopyFromViewData, and leave through the Remove methods. CopyFromViewData and CopyToViewData
 * move the waypoints and both lists between this model and its view data. GetChildren and the
 * base-typed FollowingSharedParts and UniqueParts hand the same children to generic diagram code.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
	/// <summary>Represents a MultiEdgePart within a Diagram of a Class component</summary>
	[ViewModel(typeof(ClassGeneralisationSharedPartViewData))]
	public class ClassGeneralisationSharedPartViewModel : MultiEdgeSharedPartViewModel
	{
      #region Fields

		/// <summary>
		/// Raw waypoint text; only the WaypointsAsString setter writes it, so every change passes
		/// through Validate and a change notice.
		/// </summary>
		private string _waypointsAsString;
		/// <summary>
		/// Owned unique segments, kept private so that callers cannot bypass the Create and Remove
		/// methods or the CollectionChanged hook set in the constructor.
		/// </summary>
		private readonly ViewModelCollection<ClassGeneralisationUniquePartViewModel> _uniqueClassGenParts;
		private readonly ViewModelCollection<ClassGeneralisationSharedPartViewModel> _followingClassGenSharedParts;
      #endregion

        public ClassGeneralisationSharedPartViewModel()
        {
		  // Init Collections

			_uniqueClassGenParts = new ViewModelCollection<ClassGeneralisationUniquePartViewModel>();
			// Both lists must exist before the handlers and read-only wrappers below are attached.
			// The wrappers are views over the lists, so later adds and removes show through
			// UniqueClassGenParts and FollowingClassGenSharedParts.
			_followingClassGenSharedParts = new ViewModelCollection<ClassGeneralisationSharedPartViewModel>();
            // Any add or remove in either list calls ChildPartsChanged, including adds made while
            // copying from view data.
            _followingClassGenSharedParts.CollectionChanged += ChildPartsChanged;
            _uniqueClassGenParts.CollectionChanged += ChildPartsChanged;
            FollowingClassGenSharedParts = new ReadOnlyObservableCollection<ClassGeneralisationSharedPartViewModel>(_followingClassGenSharedParts);
            UniqueClassGenParts = new ReadOnlyObservableCollection<ClassGeneralisationUniquePartViewModel>(_uniqueClassGenParts);
            ObserveChildren(_followingClassGenSharedParts);
            ObserveChildren(_uniqueClassGenParts);
        }
		#region Properties

		/// <summary>Gets or sets the WaypointsAsString</summary>
		public override string WaypointsAsString
		{
			get
			{
				return _waypointsAsString;
			}
			// Assigning an equal string does nothing. A different value, null included, is stored,
			// then Validate runs over all three keys before WaypointsAsString is announced.
			set
			{
			   if (_waypointsAsString != value)
			   {
						_waypointsAsString = value;
					Validate();
					FirePropertyChanged("WaypointsAsString");
			   }
			}
		}
		#endregion
		#region Collection functions

		/// <summary>UniqueClassGenParts</summary>
		public ReadOnlyObservableCollection<ClassGeneralisationUniquePartViewModel> UniqueClassGenParts
		{
			get;
			private set;
		}

		/// <summary>Create one item of ClassGeneralisationUniquePart and add it to UniqueClassGenParts.</summary>
		///<param name="localInitialization">Flag that indicates of only local values (eg. from ViewBuilder) should be used for initialization. No local runtime type is created.</param>
		public ClassGeneralisationUniquePartViewModel CreateItemInUniqueClassGenParts(bool localInitialization)
		{
			ClassGeneralisationUniquePartViewModel returnValue;
			// True builds the child directly and seeds it with this segment's EntityId and with
			// this as parent; false leaves construction to ViewModelService. Either way the child
			// joins the unique list with this as owner and is returned for the caller to fill.
			if (localInitialization)
			{
			   returnValue = new ClassGeneralisationUniquePartViewModel();
			   returnValue.InitNew(EntityId, this);
			}
			else
			{
 		  	   returnValue = ViewModelService.InitViewModel<ClassGeneralisationUniquePartViewModel>(this);
			}
			_uniqueClassGenParts.Add(this, returnValue);
			return returnValue;
		}

		/// <summary>Removes one item of ClassGeneralisationUniquePart from UniqueClassGenParts.</summary>
		public void RemoveItemFromUniqueClassGenParts(ClassGeneralisationUniquePartViewModel item)
		{
			// Removal goes through the private list, so the constructor's CollectionChanged hook
			// sees it.
			_uniqueClassGenParts.Remove(item);
		}

		///<summary>FollowingClassGenSharedParts</summary>
		public ReadOnlyObservableCollection<ClassGeneralisationSharedPartViewModel> FollowingClassGenSharedParts
		{
			get;
			private set;
		}
		#endregion
		#region Validation


		/// <summary>
		/// Runs three checks in turn. Each passes null to SetValidationError, so a pass reports no
		/// error for WaypointsAsString, UniqueClassGenParts or FollowingClassGenSharedParts.
		/// </summary>
		protected override void Validate()
		{
			ValidateWaypointsAsString();
			ValidateUniqueClassGenParts();
			ValidateFollowingClassGenSharedParts();
		}

		private void ValidateWaypointsAsString()
		{
			string _result = null;
			SetValidationError("WaypointsAsString", _result);
		}
		#endregion
		#region MapViewData2ViewModel / MapViewModel2ViewData

		protected override List<ViewModel> GetChildren()
		{
			// Result order is base children first, then following shared segments, then unique
			// segments; for example, 2 base, 1 following and 3 unique give 6 entries in that
			// order.
			List<ViewModel> list = base.GetChildren();
			list.AddRange(_followingClassGenSharedParts.Cast<ViewModel>());
			list.AddRange(_uniqueClassGenParts.Cast<ViewModel>());
			return list;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
	      // The property name picks the list. A child whose runtime type does not match that list
	      // throws InvalidCastException at the cast, and unknown names go to the base class. All
	      // three paths then make this segment the child's parent.
	      if (propertyName == "FollowingClassGenSharedParts")
			{
			   _followingClassGenSharedParts.Add((ClassGeneralisationSharedPartViewModel)childViewModel);
			}
         else if (propertyName == "UniqueClassGenParts")
			{
			   _uniqueClassGenParts.Add((ClassGeneralisationUniquePartViewModel)childViewModel);
			}
		else
			{
			   base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (ClassGeneralisationSharedPartViewData)viewData;
			// Goes through the setter, so an unchanged waypoint string raises no notice; both
			// child lists are rebuilt from the view data after that.
			WaypointsAsString = data.WaypointsAsString;
			_followingClassGenSharedParts.CopyFromViewDataCollection(this, data.FollowingClassGenSharedParts);
			_uniqueClassGenParts.CopyFromViewDataCollection(this, data.UniqueClassGenParts);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (ClassGeneralisationSharedPartViewData)viewData;
			data.WaypointsAsString = WaypointsAsString;
			// Replaces the view data's lists with ones built from the children present at this
			// moment.
			data.FollowingClassGenSharedParts = _followingClassGenSharedParts.GetViewDataCollection<ClassGeneralisationSharedPartViewData>();
			data.UniqueClassGenParts = _uniqueClassGenParts.GetViewDataCollection<ClassGeneralisationUniquePartViewData>();
		}

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A segment without an EntityId observes nothing: the sequence is empty rather than
            // holding null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

		#endregion
		#region Collection functions

		/// <summary>Create one item of ClassGeneralisationSharedPart and add it to FollowingClassGenSharedParts.</summary>
		///<param name="localInitialization">Flag that indicates of only local values (eg. from ViewBuilder) should be used for initialization. No local runtime type is created.</param>
		public ClassGeneralisationSharedPartViewModel CreateItemInFollowingClassGenSharedParts(bool localInitialization)
		{
			ClassGeneralisationSharedPartViewModel returnValue;
			if (localInitialization)
			{
			   // Same two construction routes as CreateItemInUniqueClassGenParts, but the new
			   // segment joins the following list, so shared segments can chain under one another.
			   returnValue = new ClassGeneralisationSharedPartViewModel();
			   returnValue.InitNew(EntityId, this);
			}
			else
			{
 		  	   returnValue = ViewModelService.InitViewModel<ClassGeneralisationSharedPartViewModel>(this);
			}
			_followingClassGenSharedParts.Add(this, returnValue);
			return returnValue;
		}

		/// <summary>Removes one item of ClassGeneralisationSharedPart from FollowingClassGenSharedParts.</summary>
		public void RemoveItemFromFollowingClassGenSharedParts(ClassGeneralisationSharedPartViewModel item)
		{
			_followingClassGenSharedParts.Remove(item);
		}
		#endregion

		///<summary>Gets the Following Parts of a edge</summary>
		public override ObservableCollection<MultiEdgeSharedPartViewModel> FollowingSharedParts
		{
			// Builds a new ObservableCollection copy on every read. Adding to or removing from the
			// returned collection leaves the private list untouched, and later changes to the list
			// do not appear in a copy already taken.
			get { return new ObservableCollection<MultiEdgeSharedPartViewModel>(_followingClassGenSharedParts.Cast<MultiEdgeSharedPartViewModel>()); }
		}

		///<summary>Gets the Unique Parts of a edge</summary>
		public override ObservableCollection<MultiEdgeUniquePartViewModel> UniqueParts
		{
			// Same snapshot behaviour for the unique segments, typed as the base unique part.
			get { return new ObservableCollection<MultiEdgeUniquePartViewModel>(_uniqueClassGenParts.Cast<MultiEdgeUniquePartViewModel>()); }
		}

		private void ValidateUniqueClassGenParts()
		{
			string _result = null;
			SetValidationError("UniqueClassGenParts", _result);
		}

		private void ValidateFollowingClassGenSharedParts()
		{
			string _result = null;
			SetValidationError("FollowingClassGenSharedParts", _result);
	    }
    }
}
