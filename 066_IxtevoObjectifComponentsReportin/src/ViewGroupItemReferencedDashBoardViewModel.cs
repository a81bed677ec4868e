using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels {
	/// <summary>
	/// Representation of the <see cref="IViewGroupItemReferencedDashBoard"/>.
	/// </summary>
	[ViewModel(typeof(ViewGroupItemReferencedDashBoardViewData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class ViewGroupItemReferencedDashBoardViewModel : ViewModel {
		#region private fields

		/// <summary>
		/// Backing field for Name; like the other fields, it changes only through the internal
		/// setter, so a change notification is raised at most once per real change.
		/// </summary>
		private String _name;

		/// <summary>
		/// Caches the value of the <see cref="StereoTypeName"/> property.
		/// </summary>
		private String _stereoTypeName;

		/// <summary>
		/// Caches the value of the <see cref="StereoTypeId"/> property.
		/// </summary>
		private EntityId _stereoTypeId;

		/// <summary>
		/// Caches the value of the <see cref="StereoTypeHierarchy"/> property.
		/// </summary>
		private String _stereoTypeHierarchy;

		#endregion private fields

		#region public/protected propterties

		/// <summary>
		/// Gets the value of this view models valid command extension kinds.
		/// </summary>
		public override CommandExtensionKind ValidCommandExtensionKinds {
			get {
				// Only reference command extensions apply to this view model.
				return CommandExtensionKind.References;
			}
		}

		/// <summary>
		/// Gets and sets the value of the <see cref="Name"/> property.
		/// </summary>
		public String Name {
			get { return _name; }
			internal set {
				if (_name != value) {
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
		/// Gets and sets the name of the <see cref="DashBoard"/> <see cref="StereoType"/>.
		/// </summary>
		public String StereoTypeName {
			get { return _stereoTypeName; }
			internal set {
				if (_stereoTypeName != value) {
					_stereoTypeName = value;
					FirePropertyChanged("StereoTypeName");
				}
			}
		}

		/// <summary>
		/// Gets and sets the id of the <see cref="DashBoard"/> <see cref="StereoType"/>.
		/// </summary>
		public EntityId StereoTypeId {
			get { return _stereoTypeId; }
			internal set {
				// The new id is stored before the comparison, so the getter returns the new value
				// even when no notification is raised.
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
				// The version part of the id is ignored, so an id that differs only in version
				// raises no notification. Going from a non-null id to null also raises none,
				// because only the null-to-value and value-to-different-value cases are tested.
				if ((oldValue == null && _stereoTypeId != null) ||
		(oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))) {
					FirePropertyChanged("StereoTypeId");
				}
			}
		}

		/// <summary>
		/// Gets and sets the hierarchy of the <see cref="DashBoard"/> <see cref="StereoType"/> as a comma separated string.
		/// </summary>
		public String StereoTypeHierarchy {
			get { return _stereoTypeHierarchy; }
			internal set {
				if (_stereoTypeHierarchy != value) {
					_stereoTypeHierarchy = value;
					FirePropertyChanged("StereoTypeHierarchy");
				}
			}
		}

		#endregion public/protected propterties

		#region methods

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewGroupItemReferencedDashBoardViewModel"/> class.
		/// </summary>
		public ViewGroupItemReferencedDashBoardViewModel() {
		}

		/// <summary>
		/// Sets the member to the property with the same name inside the <paramref name="viewData"/> <see cref="RiaViewData.ViewData"/>.
		/// </summary>
		/// <param name="viewData">The source <see cref="RiaViewData.ViewData"/></param>
		protected override void CopyFromViewData(ViewData viewData) {
			// The cast throws InvalidCastException if a different view data type is passed; the
			// ViewModel attribute ties this class to ViewGroupItemReferencedDashBoardViewData.
			var viewGroupItemReferencedDashBoardViewData = (ViewGroupItemReferencedDashBoardViewData)viewData;
			// Each value goes through its setter so that bound views see a change notification,
			// and unchanged values raise none.
			Name = viewGroupItemReferencedDashBoardViewData.Name;
			StereoTypeName = viewGroupItemReferencedDashBoardViewData.StereoTypeName;
			StereoTypeId = viewGroupItemReferencedDashBoardViewData.StereoTypeId;
			StereoTypeHierarchy = viewGroupItemReferencedDashBoardViewData.StereoTypeHierarchy;
		}

        /// <inheritdoc/>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Both the item's own entity and its stereotype are observed. A null id is left out,
            // so an item without a stereotype yields only its own id, or nothing at all.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

		#endregion methods
	}
}
