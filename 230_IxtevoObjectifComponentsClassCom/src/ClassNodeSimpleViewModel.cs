/*
 * Holds a class node's state for a simple diagram view: position, size, expansion state, stacking
 * order, stereotype name and colour, and the ids of its stereotype and class. Values arrive
 * through CopyFromViewData, since every setter except CollapsedHeight's is internal or private.
 * Most setters raise a notification only when the value actually changes. The constructor listens
 * to this model's own notifications so that VisibleHeight, which picks between the stored height
 * and the collapsed height, is announced again whenever IsExpanded or Height changes.
 * GetObservedEntityIds reports whichever of the node, stereotype and class ids are set.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels { 
	/// <summary>
	/// CopyFromViewData casts to the ClassNodeSimpleViewData named here, so other view data types
	/// throw InvalidCastException.
	/// </summary>
	[ViewModel(typeof(ClassNodeSimpleViewData))]
	public class ClassNodeSimpleViewModel : ViewModel {

		#region Methods

		public ClassNodeSimpleViewModel() {
			// VisibleHeight has no setter and never notifies by itself, so this handler re-raises
			// it. With Height 200 and CollapsedHeight 48, switching IsExpanded from false to true
			// raises VisibleHeight, which now reads 200 instead of 48.
			base.PropertyChanged += (sender, e) => {
				if(e.PropertyName == nameof(IsExpanded) || e.PropertyName == nameof(Height)) {
					FirePropertyChanged(nameof(VisibleHeight));
				}
			};
		}
		
		#region ViewModelProperties
	
		#region IsExpanded

		/// <summary>The IsExpanded property.</summary>
		private bool _isExpanded;

		/// <summary>Gets or sets the IsExpanded.</summary>
		/// <value>The IsExpanded.</value>
		public bool IsExpanded {
            get {
                return _isExpanded;
            }
            internal set {
                if (_isExpanded != value) {
                    _isExpanded = value;
                    FirePropertyChanged("IsExpanded");
                }
            }
        }

		#endregion

	
		#region Width

		/// <summary>The Width property.</summary>
		private double _width;

		/// <summary>Gets or sets the Width.</summary>
		/// <value>The Width.</value>
		public double Width {
            get {
                return _width;
            }
            internal set {
                if (_width != value) {
                    _width = value;
                    FirePropertyChanged("Width");
                }
            }
        }

		#endregion

	
		#region X

		/// <summary>The X property.</summary>
		private double _x;

		/// <summary>Gets or sets the X.</summary>
		/// <value>The X.</value>
		public double X {
            get {
                return _x;
            }
            internal set {
                if (_x != value) {
                    _x = value;
                    FirePropertyChanged("X");
                }
            }
        }

		#endregion

	
		#region Y

		/// <summary>The Y property.</summary>
		private double _y;

		/// <summary>Gets or sets the Y.</summary>
		/// <value>The Y.</value>
		public double Y {
            get {
                return _y;
            }
            internal set {
                if (_y != value) {
                    _y = value;
                    FirePropertyChanged("Y");
                }
            }
        }

		#endregion
	
		#region Height

		/// <summary>The Height property.</summary>
		private double _height;

		/// <summary>Gets or sets the Height.</summary>
		/// <value>The Height.</value>
		public double Height {
            get {
                return _height;
            }
            internal set {
                if (_height != value) {
                    _height = value;
                    FirePropertyChanged("Height");
                }
            }
        }

		#endregion
		
		#endregion

		protected override void CopyFromViewData(ViewData viewData) {
			ClassNodeSimpleViewData typedData = (ClassNodeSimpleViewData) viewData;
			// Assigned through the setters, so each changed value raises its own notification, and
			// a change of Height or IsExpanded also re-raises VisibleHeight once through the
			// constructor handler.
			StereoTypeId = typedData.StereoTypeId;
			StereoTypeName = typedData.StereoTypeName;
			X = typedData.X;
			Y = typedData.Y;
			Height = typedData.Height;
			Width = typedData.Width;
			IsExpanded = typedData.IsExpanded;
			ZIndex = typedData.ZIndex;
			StereoTypeCustomColor = typedData.StereoTypeCustomColor;
			ClassId = typedData.ClassId;
		}

		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds() {
			// Yields up to three ids in the order node, stereotype, class, skipping any that are
			// null; the sequence is produced lazily on each enumeration.
			if(EntityId != null) {
				yield return EntityId;
			}
			if(StereoTypeId != null) {
				yield return StereoTypeId;
			}
			if(ClassId != null) {
				yield return ClassId;
			}
		}
		#endregion
	#region ViewModelProperties

        #region ZIndex

		/// <summary>The ZIndex property.</summary>
		private long _zIndex;

		/// <summary>Gets or sets the ZIndex.</summary>
		/// <value>The ZIndex.</value>
		public long ZIndex {
            get {
                return _zIndex;
            }
            internal set {
                if (_zIndex != value) {
                    _zIndex = value;
                    FirePropertyChanged("ZIndex");
                }
            }
        }

		#endregion

        #region StereoTypeName

		/// <summary>The StereoTypeName property.</summary>
		private string _stereoTypeName;

		/// <summary>Gets name of the StereoTypeName.</summary>
		/// <value>The StereoTypeName.</value>
		public string StereoTypeName {
            get {
                return _stereoTypeName;
            }
            internal set {
                if (_stereoTypeName != value) {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

		#endregion

        #region StereoTypeId
		/// <summary>The StereoTypeId property.</summary>
		private EntityId _stereoTypeId;
		/// <summary>Gets or sets the StereoTypeId.</summary>
		/// <value>The StereoTypeId.</value>
		public EntityId StereoTypeId {
            get {
                return _stereoTypeId;
            }
            internal set {
				// The new id is stored before the comparison. A notification follows only when a
				// null id becomes set, or when EqualsIgnoreVersion reports the old id unequal to
				// the new one, so a replacement it reports equal is kept without notifying.
				EntityId oldValue = _stereoTypeId;
				_stereoTypeId = value;
	        		  if(oldValue == null && _stereoTypeId != null 
				 || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)) {
					FirePropertyChanged("StereoTypeId");
				}
            }
        }

		#endregion

        #region ClassId
		/// <summary>The ClassId property.</summary>
		private EntityId _classId;
		/// <summary>Gets or sets the ClassId.</summary>
		/// <value>The ClassId.</value>
		public EntityId ClassId {
            get {
                return _classId;
            }
            // The private setter lets only CopyFromViewData in this class change the class id; the
            // change test is the same as for StereoTypeId.
            private set {
				EntityId oldValue = _classId;
				_classId = value;
	        		  if(oldValue == null && _classId != null 
				 || oldValue != null && !oldValue.EqualsIgnoreVersion(_classId)) {
					FirePropertyChanged("ClassId");
				}
            }
        }

		#endregion

		#region CollapsedHeight

		/// <summary>The CollapsedHeight property.</summary>
		private double _collapsedHeight = 48;

		/// <summary>Gets or sets the collapsedHeight.</summary>
		/// <value>The CollapsedHeight.</value>
		public double CollapsedHeight {
            get {
                return _collapsedHeight;
            }
			// This setter has no equality check, so every assignment raises CollapsedHeight, even
			// when the value is the same.
			set {
                    _collapsedHeight = value;
                    FirePropertyChanged("CollapsedHeight");
			}
        }

		#endregion

		#region VisibleHeight

            public double VisibleHeight {
            	get {
					// Height is returned when expanded and CollapsedHeight otherwise; a collapsed
					// node with Height 180 and the default collapsed height reads 48.
					return IsExpanded ? Height : CollapsedHeight;
				}
            }

		#endregion

        #region StereoTypeCustomColor

		/// <summary>The StereoTypeCustomColor property.</summary>
		private long? _stereoTypeCustomColor;

		/// <summary>Gets or sets the StereoTypeCustomColor.</summary>
		/// <value>The StereoTypeCustomColor.</value>
		public long? StereoTypeCustomColor {
            get {
                return _stereoTypeCustomColor;
            }
            internal set {
                // Comparison on long? is by value with null handled, so null to null or 5 to 5
                // does nothing, while null to 0 counts as a change and notifies.
                if (_stereoTypeCustomColor != value) {
					_stereoTypeCustomColor = value;
                    FirePropertyChanged("StereoTypeCustomColor");
                }
            }
        }

		#endregion

	#endregion
	#region ReplicationModel
	#endregion ReplicationModel
	}
}
