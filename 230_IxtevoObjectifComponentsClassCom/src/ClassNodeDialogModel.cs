/*
 * Keeps a class node's position, stacking order and size for a dialog, together with a child
 * ClassDialogModel for the class itself, and moves these values to and from a ClassNodeDialogData.
 * CopyFromViewData loads the data through the property setters, so each changed value runs the
 * full Validate pass and raises its own change notification. CopyToViewData writes the values back
 * and turns the child model into its view data. The child gets this model as parent either through
 * the SemanticElement setter or through AddChild, and the custom width and height queries delegate
 * to it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels { 
	/// <summary>
	/// The attribute names ClassNodeDialogData, the type both copy methods cast their argument to,
	/// so any other view data passed to them throws InvalidCastException.
	/// </summary>
	[ViewModel(typeof(ClassNodeDialogData))]
	public class ClassNodeDialogModel : ValidatingViewModel, IResizableDialogModel, INodeDialogViewModel {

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
            set {
                // The inequality check stops a repeated assignment from validating and notifying
                // again; the field is stored before Validate and the notification so both already
                // see the new value.
                if (_zIndex != value) {
					long? oldValue = _zIndex;
                    _zIndex = value;
					// Validate checks every property, not only ZIndex, so one change refreshes the
					// validation state of all seven validated properties.
					Validate();
                    FirePropertyChanged("ZIndex");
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
            set {
                // Doubles compare by value, so assigning 10.0 to an X of 10.0 does nothing, while
                // NaN never equals itself and would validate and notify on every assignment.
                if (_x != value) {
					double? oldValue = _x;
                    _x = value;
					Validate();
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
            set {
                if (_y != value) {
					double? oldValue = _y;
                    _y = value;
					Validate();
                    FirePropertyChanged("Y");
                }
            }
        }

		#endregion

		#endregion

		#region Validation

		/// <summary>Validates this ClassNodeDialogModel.</summary>
		protected override void Validate() {
            // Runs the property validators in a fixed order; each one called here passes a null
            // message for its property name whatever the value, so a rule for a property belongs
            // in its matching method as a non-null message.
            ValidateZIndex();
            ValidateX();
            ValidateY();
            ValidateWidth();
            ValidateHeight();
            ValidateSemanticElement();
            ValidateStereoTypeCustomColor();
        }

        #region ValidateZIndex

		/// <summary>Validates the ZIndex property.</summary>
		private void ValidateZIndex() {
            string validationMessage = null;
            SetValidationError("ZIndex", validationMessage); 
        }

		#endregion

        #region ValidateX

		/// <summary>Validates the X property.</summary>
		private void ValidateX() {
            string validationMessage = null;
            SetValidationError("X", validationMessage); 
        }

		#endregion

        #region ValidateY

		/// <summary>Validates the Y property.</summary>
		private void ValidateY() {
            string validationMessage = null;
            SetValidationError("Y", validationMessage); 
        }


		#endregion

        #region ValidateClass

		/// <summary>Validates the Class property.</summary>
		private void ValidateClass() {
            string validationMessage = null;
            SetValidationError("Class", validationMessage); 
        }
		#endregion

		#endregion

		#region Methods

		/// <summary>
		/// Adds the semantic element to the base children so walks over the child tree reach the
		/// class model too.
		/// </summary>
		protected override List<ViewModel> GetChildren() {
			List<ViewModel> children = base.GetChildren();
			children.Add(_semanticElement);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			switch (propertyName) {
				// This case writes the field directly, so unlike the SemanticElement setter it
				// neither validates nor raises a notification.
				case "SemanticElement" :
					// The cast throws InvalidCastException if the child registered under
					// SemanticElement is not a ClassDialogModel.
					this._semanticElement = (ClassDialogModel) childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Every child, whichever branch stored it, gets this model as parent here, so the base
			// branch needs no call of its own.
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData) {
			ClassNodeDialogData typedData = (ClassNodeDialogData) viewData;
            // Assigned through the setters in this order, so each differing value validates and
            // notifies on its own, and values equal to the current ones raise nothing.
            ZIndex = typedData.ZIndex;
            X = typedData.X;
            Y = typedData.Y;
            Width = typedData.Width;
            Height = typedData.Height;
            // A null semantic element in the data clears the child; otherwise the factory call,
            // given this model as first argument, yields the ClassDialogModel, and the setter then
            // makes this model its parent.
            SemanticElement = typedData.SemanticElement == null ? null : ViewModelFactory.GetOrCreate<ClassDialogModel>(this, typedData.SemanticElement);
        }

		protected override void CopyToViewData(ViewData viewData) {
			ClassNodeDialogData typedData = (ClassNodeDialogData) viewData;
            typedData.ZIndex = ZIndex;
            typedData.X = X;
            typedData.Y = Y;
            typedData.Width = Width;
            typedData.Height = Height;
            // Mirrors CopyFromViewData: the child model is turned back into its ClassDialogData,
            // and a missing child writes null.
            typedData.SemanticElement = SemanticElement == null ? null : SemanticElement.GetViewData<ClassDialogData>();
        }

		protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds() {
			// The iterator runs lazily on each enumeration and yields the entity id only when one
			// is set, so a node without an id gives an empty sequence.
			if(EntityId != null) {
				yield return EntityId;
			}
		}

	#endregion

		#region ViewModelProperties
        #region Width
		/// <summary>The Width property.</summary>
		private double _width;

		/// <summary>Gets or sets the Width.</summary>
		/// <value>The Width.</value>
		public double Width {
            get {
                return _width;
            }
            set {
                if (_width != value) {
					double? oldValue = _width;
                    _width = value;
					Validate();
                    FirePropertyChanged("Width");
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
            set {
                if (_height != value) {
					double? oldValue = _height;
                    _height = value;
					Validate();
                    FirePropertyChanged("Height");
                }
            }
        }
		#endregion
        #region SemanticElement
		/// <summary>The SemanticElement property.</summary>
		private ClassDialogModel _semanticElement;

		/// <summary>Gets or sets the SemanticElement.</summary>
		/// <value>The SemanticElement.</value>
		public ClassDialogModel SemanticElement {
            get {
                return _semanticElement;
            }
            set {
                // Reference inequality decides the change, so reassigning the same
                // ClassDialogModel instance does nothing; a new non-null instance gets this model
                // as parent before validation and notification, while null only clears the field.
                if (_semanticElement != value) {
					ClassDialogModel oldValue = _semanticElement;
                    _semanticElement = value;
	        		if(_semanticElement != null) {
						_semanticElement.SetParentViewModel(this);
					}
					Validate();
                    FirePropertyChanged("SemanticElement");
                }
            }
        }

		#endregion

		#endregion

		#region Validation

			#region ValidateWidth
		/// <summary>Validates the Width property.</summary>
		private void ValidateWidth() {
            string validationMessage = null;
            SetValidationError("Width", validationMessage); 
        }
		#endregion
			#region ValidateHeight
		/// <summary>Validates the Height property.</summary>
		private void ValidateHeight() {
            string validationMessage = null;
            SetValidationError("Height", validationMessage); 
        }
		#endregion
			#region ValidateSemanticElement
		/// <summary>Validates the SemanticElement property.</summary>
		private void ValidateSemanticElement() {
            string validationMessage = null;
            SetValidationError("SemanticElement", validationMessage); 
        }
		#endregion

		#endregion

		#region InterfaceImplementation 
	#region Implementation of the interface IResizableDialogModel

		#region Methods

		/// <summary>
		/// Gets information about custom width. This value will override the node width in links.
		/// </summary>
		/// <returns>Returns 0 if no specific width has been set.</returns>
		public long GetCustomWidth() {
			// With no semantic element there is no override and 0 comes back; otherwise the class
			// model's value passes through unchanged, so a class model reporting 240 gives 240
			// here.
			return _semanticElement != null ? _semanticElement.GetCustomWidth() : 0;
		}

		/// <summary>
		/// Gets information about custom height. This value will override the node height in links.
		/// </summary>
		/// <returns>Returns 0 if no specific height has been set.</returns>
		public long GetCustomHeight() {
			// Same delegation as GetCustomWidth, applied to the height.
			return _semanticElement != null ? _semanticElement.GetCustomHeight() : 0;
		}

		#endregion

	#endregion

	#region Implementation of the interface INodeDialogViewModel

		#region ViewModelProperties

			#region StereoTypeCustomColor

			/// <summary>Gets or sets the StereoTypeCustomColor.</summary>
			/// <value>The StereoTypeCustomColor.</value>
			public long? StereoTypeCustomColor { get; set; }

			#endregion

		#endregion

		#region Validation

			#region ValidateStereoTypeCustomColor
			/// <summary>Validates the StereoTypeCustomColor property.</summary>
			private void ValidateStereoTypeCustomColor() {
				string validationMessage = null;
				SetValidationError("StereoTypeCustomColor", validationMessage);
			}
			#endregion

		#endregion

	#endregion
	#endregion
	#region ReplicationModel
	#endregion ReplicationModel
	}
}
