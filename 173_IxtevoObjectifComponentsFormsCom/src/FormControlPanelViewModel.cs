/*
 * Keeps a panel's ordered list of child form controls and walks the tree that nested panels and
 * tab controls form beneath it. The index-based Content methods edit the backing collection. Every
 * edit raises CollectionChanged, and the handler re-parents children and refreshes their indexes.
 * The search, empty-value and dirty-reset members all walk depth-first: they visit a control
 * before its contents, enter nested panels, and treat each tab page of a tab control as a panel.
 * SubElements merges the lists from GetSubElements into one composite list for tree binding.
 * Culture changes go to each direct child, and panels among them repeat the step further down.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using System.Linq;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	/// <summary>
	/// Represents a control panel.
	/// </summary>
	public partial class FormControlPanelViewModel
	{
		/// <summary>
		/// Validates the specified property.
		/// </summary>
		private void ValidateControls()
		{
			// With no custom check, message stays null when it is passed to SetValidationError for
			// "Controls".
			var message = (string)null;

			// [CustomValidatorTag] Insert custom code here (Optionals).
			
			SetValidationError("Controls", message);
		}

		#region WPF Element implementation
		public void AddContent(FormControlViewModel formControl)
		{
			// Only this method goes through AddChild, which also sets the parent. The other edits
			// rely on Controls_CollectionChanged to re-parent any control whose ParentViewModel is
			// not this panel.
			AddChild(formControl, "Controls");
		}

		public void SetContent(int index, FormControlViewModel formControl)
		{
			// There is no range check here, unlike RemoveAtContent.
			_controls[index] = formControl;
		}

		public void InsertContent(int index, FormControlViewModel formControl)
		{
			_controls.Insert(index, formControl);
		}

		public void RemoveContent(FormControlViewModel formControl)
		{
			_controls.Remove(formControl);
		}

		public void RemoveAtContent(int index)
		{
			// An out-of-range index, including a negative one, is ignored rather than raising an
			// error.
			if (index >= 0 && index < _controls.Count)
			{
				_controls.RemoveAt(index);
			}
		}

		public int FindIndexContent(System.Predicate<FormControlViewModel> match)
		{
			// Only the first match counts. If the second and fourth controls match, 1 is returned.
			// If nothing matches, child is null, and IndexOf gives -1 provided the collection
			// holds no null entry.
			var child = _controls.FirstOrDefault(tabPage => match(tabPage));
			return _controls.IndexOf(child);
		}

		public void ClearContent()
		{
			_controls.Clear();
		}
		#endregion
		
		/// <summary>
		/// Find all our own Controls as well as that of any contols which may have a controls child element  
		/// Anyway such tree search is not performance critical though only affords building the layout
		/// </summary>
		public IEnumerable<FormControlViewModel> TryFindChildren(System.Predicate<FormControlViewModel> predicate)
		{
			// The search is lazy and pre-order: a matching control is yielded before anything
			// inside it.
			foreach (var item in Controls)
			{
				if (predicate(item))
				{
					yield return item;
				}

				if (item is FormControlTabControlViewModel tabControl)
				{
					foreach (FormControlTabPageViewModel tabPage in tabControl.TabPages)
					{
						if (predicate(tabPage))
						{
							yield return tabPage;
						}

						// A tab page is tested itself and then searched as a panel, so a match
						// nested several levels deep is still found.
						foreach (var myItem in tabPage.TryFindChildren(predicate))
						{
							yield return myItem;
						}
					}
				}

				if (item is FormControlPanelViewModel panel)
				{
					foreach (FormControlViewModel panelChild in panel.TryFindChildren(predicate))
					{
						yield return panelChild; ;
					}
				}
			}
		}

		public FormControlTextBoxViewModel TryFindNameTextBoxControlToFocus()
		{
			foreach (var control in Controls) 
			{
				// The first name text box in document order wins.
				if (control is FormControlTextBoxViewModel textBoxControl && textBoxControl.IsNameTextBox)
				{
					return textBoxControl;
				}

				// Group boxes and tab controls are skipped without descending, so a name text box
				// inside them is never returned. Plain nested panels are searched.
				if (control is FormControlGroupBoxViewModel || control is FormControlTabControlViewModel)
				{
					continue;
				}

				if (control is FormControlPanelViewModel panel)
				{
					FormControlTextBoxViewModel foundNameTextBox = panel.TryFindNameTextBoxControlToFocus();
					if (foundNameTextBox != null)
					{
						return foundNameTextBox;
					}
				}
			}

			return null;
		}

		public FormControlViewModel TryFindChildByName(string controlName)
		{
			foreach (FormControlViewModel control in Controls)
			{
				// The first control whose Name equals controlName wins in pre-order, and null is
				// returned if none does.
				if (control.Name == controlName)
				{
					return control;
				}

				if (control is FormControlTabControlViewModel tabControl)
				{
					foreach (FormControlTabPageViewModel tabPage in tabControl.TabPages)
					{
						if (tabPage.Name == controlName)
						{
							return tabPage;
						}

						FormControlViewModel tabPageChild = tabPage.TryFindChildByName(controlName);
						if (tabPageChild != null)
						{
							return tabPageChild;
						}
					}
				}

				if (control is FormControlPanelViewModel panel)
				{
					FormControlViewModel panelChild = panel.TryFindChildByName(controlName);
					if (panelChild != null)
					{
						return panelChild;
					}
				}
			}

			return null;
		}

		public IEnumerable<T> TryFindChildByType<T>() where T : FormControlViewModel
		{
			foreach (var control in Controls)
			{
				// A panel that is itself a T is yielded, and then its own matching descendants
				// follow.
				if (control is T desiredControl)
				{
					yield return desiredControl;
				}

				if (control is FormControlTabControlViewModel tabControl)
				{
					foreach (FormControlTabPageViewModel tabPage in tabControl.TabPages)
					{
						if (tabPage is T desiredControl2)
						{
							yield return desiredControl2;
						}

						foreach (var tabPageChild in tabPage.TryFindChildByType<T>())
						{
							yield return tabPageChild;
						}
					}
				}

				if (control is FormControlPanelViewModel panel)
				{
					foreach (var panelChild in panel.TryFindChildByType<T>())
					{
						yield return panelChild;
					}
				}
			}
		}

		public bool AllChildrenValuesAreEmptyOrDefault
		{
			get
			{
				// This panel's own values are checked first. The loop stops at the first child,
				// tab control or nested panel that holds a non-empty value.
				if (!PropertyValuesAreEmptyOrDefault)
				{
					return false;
				}

				foreach (FormControlViewModel control in Controls)
				{
					if (!control.PropertyValuesAreEmptyOrDefault)
					{
						return false;
					}

					if (control is FormControlTabControlViewModel tabControl)
					{
						if (!tabControl.AllChildrenValuesAreEmptyOrDefault)
						{
							return false;
						}
					}

					if (control is FormControlPanelViewModel panel)
					{
						if (!panel.AllChildrenValuesAreEmptyOrDefault)
						{
							return false;
						}
					}	
				}

				return true;
			}
		}

		public void ResetIsDirty()
		{
			IsDirty = false;

			ResetIsDirtyRecursive(this);
		}

		private void ResetIsDirtyRecursive(FormControlPanelViewModel panel)
		{
			panel.IsDirty = false;

			foreach (FormControlViewModel control in panel.Controls)
			{
				// Every direct child is cleared. Tab controls pass each of their pages down, and
				// nested panels recurse.
				control.IsDirty = false;
				if (control is FormControlTabControlViewModel tabControl)
				{
					foreach (FormControlTabPageViewModel tabPage in tabControl.TabPages)
					{
						ResetIsDirtyRecursive(tabPage);
					}
				}
				else if (control is FormControlPanelViewModel nextPanel)
				{
					ResetIsDirtyRecursive(nextPanel);
				}
			}

		}
		
		#region Sub-elements for TreeView

		protected virtual IEnumerable<IList> GetSubElements()
		{
			// Subclasses can add lists here. InitSubElements calls this from the base constructor,
			// so an override runs before the subclass constructor body.
			return new List<IList>
			{
				Controls
			};
		}

		private void InitSubElements()
		{
			var combinedList = new ObservableCompositeList();

			foreach (var itemList in this.GetSubElements())
			{
				combinedList.AddList(itemList);
			}

			_subElements = combinedList;
		}

		public ObservableCompositeList SubElements
		{
			get { return _subElements; }
		}

		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
			{
				return _subElementsSortCriteria;
			}
			set
			{
				// The event fires only on a real change, so setting the same criteria twice
				// notifies once.
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged("SubElementsSortCriteria");
				}
			}
		}

		/// <summary>
        /// Validates the specified property.
        /// </summary>
        private void ValidateSubElementsSortCriteria()
        {
            var message = (string)null;
			
			// [CustomValidatorTag] Insert custom code here (Optionals).
			
			SetValidationError("SubElementsSortCriteria", message);
        }
		
		#endregion

		public override StretchingKind PreferedStretching
		{
			get { return StretchingKind.Both; }
		}

		#region Culture
		public override void OnCurrentCultureChanged()
		{
			// This refreshes only the panel's own bindings and then forwards to direct children,
			// which handle their own descendants.
			FireBindablePropertiesChanged();
			
			foreach (var child in Controls)
			{
				child.OnCurrentCultureChanged();
			}
		}
		#endregion
	}
}
