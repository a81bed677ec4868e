using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using System.Linq;
using System.Runtime;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon
{
    /// <summary>
    /// Propagates label shared-size groups between controls that line up in the same column, so
    /// matching labels end up sharing one width.
    /// </summary>
    public class SharedSizeGroupCalculator
    {
        /// <summary>
        /// Walks the panel tree. Nested panels recurse with the current panel as their parent.
        /// Tab pages are not children of that panel, so they recurse without a parent.
        /// </summary>
        public static void UpdateAllSharedSizeGroups(IFormControlPanelView designerPanel, IFormControlPanelView parentOfParentPanel = null){

            foreach (IFormControlView control in designerPanel.Controls)
            {
                if (control is IFormControlLabeledView)
                {
                    UpdateSharedSizeGroup(designerPanel, (control as IFormControlLabeledView), parentOfParentPanel);
                    continue;
                }
                if (control is IFormControlPanelView)
                {
                    UpdateAllSharedSizeGroups((control as IFormControlPanelView), designerPanel);
                    continue;
                }
                if (control is IFormControlTabControlView)
                {
                    foreach (IFormControlPanelView tabpage in (control as IFormControlTabControlView).TabPages)
                    {
                        UpdateAllSharedSizeGroups(tabpage, null);
                    }
                    continue;
                }
            }
        }


        /// <summary>
        /// The first matching control found donates its groups to the context control. Every later
        /// match then receives the context control's groups, so all matches end up in the first
        /// match's group.
        /// </summary>
        public static void UpdateSharedSizeGroup(IFormControlPanelView designerPanel, IFormControlLabeledView designerControlLabeled, IFormControlPanelView parentOfParentPanel)
        {
            bool foundMatch = false;
            var controlList = designerPanel.Controls.ToList();

            // In a vertical panel the scan runs outward from the control in both directions and
            // stops at the first control that neither has a visible left label nor is a plain
            // panel.
            if (designerPanel.Orientation == OrientationKind.Vertical)
            {
                //look downward
                for (int i = controlList.IndexOf(designerControlLabeled) + 1; i < controlList.Count; i++)
                {
                    if (controlList[i] is  IFormControlPanelView)
                    {
                        var type = controlList[i].GetType();
                        // Panels whose base type also implements the panel interface, such as
                        // group boxes, end the scan. A type whose base type is null ends it as
                        // well.
                        if (type.BaseType == null || type.BaseType.GetInterface(typeof(IFormControlPanelView).Name) != null)
                        {
                            break;
                        }

                        SetSharedSizeGroupForSameColumnControl((IFormControlPanelView)controlList[i], designerControlLabeled, ref foundMatch);
                        continue;

                    }
                    if (controlList[i] is IFormControlLabeledView && (controlList[i] as IFormControlLabeledView).Labels.Any(label => label.Location == LabelLocationKind.Left && label.Visibility != VisibilityKind.Collapsed))
                    {
                        continue;
                    }
                    //IFormControlView is not relevant anymore!
                    break;
                }
                //look upward
                for (int i = controlList.IndexOf(designerControlLabeled) - 1; i >= 0; i--)
                {
                    if (controlList[i] is IFormControlPanelView)
                    {
                        var type = controlList[i].GetType();
                        if (type.BaseType == null || type.BaseType.GetInterface(typeof(IFormControlPanelView).Name) != null)
                        {
                            break;
                        }
                        SetSharedSizeGroupForSameColumnControl((IFormControlPanelView)controlList[i], designerControlLabeled, ref foundMatch);
                        continue;

                    }
                    if (controlList[i] is IFormControlLabeledView && (controlList[i] as IFormControlLabeledView).Labels.Any(label => label.Location == LabelLocationKind.Left && label.Visibility != VisibilityKind.Collapsed))
                    {
                        continue;
                    }
                    //IFormControlView is not relevant anymore!
                    break;
                }

                // Only when no nested panel matched does the control fall back to siblings in its
                // own panel.
                if (!foundMatch)
                { 
                    SetSharedSizeGroupFromPanel(designerPanel, designerControlLabeled);
                }
            }
            else //Horizontal
            {
                //Orientation is irrelevant for parent panel
                if (parentOfParentPanel == null)
                {
                    return;
                }

                var panelList = parentOfParentPanel.Controls.ToList();
                // The context control's position inside its row selects the column to compare in
                // each sibling panel.
                int indexOfControl = controlList.IndexOf(designerControlLabeled);
                //look later in column
                for (int i = panelList.IndexOf(designerPanel) + 1; i < panelList.Count; i++) //first element is itself
                {
                    //only consider panels
                    if (!(panelList[i] is IFormControlPanelView))
                    {
                        break;
                    }
                    if (panelList[i] is IFormControlPanelView) //GroupBox is also of type IFormControlPanelView
                    {
                        var type = panelList[i].GetType();
                        if (type.BaseType == null || type.BaseType.GetInterface(typeof(IFormControlPanelView).Name) != null)
                        {
                            break;
                        }
                        foundMatch = SetSharedSizeGroupForSameColumnControlHorizontal(designerPanel, designerControlLabeled, (IFormControlPanelView)panelList[i], indexOfControl, ref foundMatch);
                    }
                }
                //look earlier in column
                for (int i = panelList.IndexOf(designerPanel) - 1; i >= 0; i--) //first element is itself
                {
                    if (! (panelList[i] is IFormControlPanelView))
                    {
                        break;
                    }
                    if (panelList[i] is IFormControlPanelView) //GroupBox is also of type IFormControlPanelView
                    {
                        var type = panelList[i].GetType();
                        if (type.BaseType == null || type.BaseType.GetInterface(typeof(IFormControlPanelView).Name) != null)
                        {
                            break;
                        }
                        foundMatch = SetSharedSizeGroupForSameColumnControlHorizontal(designerPanel, designerControlLabeled, (IFormControlPanelView)panelList[i], indexOfControl, ref foundMatch);
                        continue;

                    }
                   
                }

              
            }
        }

        private static bool SetSharedSizeGroupForSameColumnControlHorizontal(IFormControlPanelView designerPanel, IFormControlLabeledView designerControlLabeled, IFormControlView IFormControlView, int indexOfControl, ref bool matchFound)
        {
            if (IFormControlView is IFormControlPanelView) // GroupBox is also of type IFormControlPanelView
            {
                var panel = (IFormControlPanelView)IFormControlView;
                // Index 0 needs only a non-empty panel. Other indexes need the same control count
                // and an in-range index, as well as the pairwise sizing check below.
                if (indexOfControl == 0 && panel.Controls.Any() || designerPanel.Controls.Count() == panel.Controls.Count() && panel.Controls.Count() > indexOfControl)
                {
                    //NOTE: Sizing check with index > 0 is different from the one with index == 0
                    if (indexOfControl > 0 && !EqualsSizingOfEachControlPair(designerPanel, panel, designerControlLabeled ))
                    {
                        return matchFound;
                    }
                    var labeled = panel.Controls.ElementAt(indexOfControl) as IFormControlLabeledView;
                    if(labeled != null)
                    {
                        //set SharedSizeGroup from context control to found control
                        if (!matchFound)
                        {
                            designerControlLabeled.LeftLabelSharedSizeGroup = labeled.LeftLabelSharedSizeGroup;
                            designerControlLabeled.RightLabelSharedSizeGroup = labeled.RightLabelSharedSizeGroup;
                        }//set SharedSizeGroup from found control to context control
                        else
                        {
                            labeled.LeftLabelSharedSizeGroup = designerControlLabeled.LeftLabelSharedSizeGroup;
                            labeled.RightLabelSharedSizeGroup = designerControlLabeled.RightLabelSharedSizeGroup;
                        }
                    }
                    // If the control at this column is itself a panel, it is searched from the top
                    // for a control with matching sizing.
                    var panelControl = panel.Controls.ElementAt(indexOfControl) as IFormControlPanelView;
                    if(panelControl != null)
                    {
                        labeled = TryFindSameColumnControlFromTop(panelControl, designerControlLabeled);
                        if(labeled != null)
                        {
                            //set SharedSizeGroup from context control to found control
                            if (!matchFound)
                            {
                                designerControlLabeled.LeftLabelSharedSizeGroup = labeled.LeftLabelSharedSizeGroup;
                                designerControlLabeled.RightLabelSharedSizeGroup = labeled.RightLabelSharedSizeGroup;
                            }//set SharedSizeGroup from found control to context control
                            else
                            {
                                labeled.LeftLabelSharedSizeGroup = designerControlLabeled.LeftLabelSharedSizeGroup;
                                labeled.RightLabelSharedSizeGroup = designerControlLabeled.RightLabelSharedSizeGroup;
                            }
                        }
                    }
                    // Set even when nothing was assigned, so a panel with matching shape still
                    // counts as a match.
                    matchFound = true;
                }
            }
            return matchFound;
        }

        /// <summary>
        /// The scan stops at the first labeled child whose sizing differs, and at an unknown
        /// control or a derived panel type. Horizontal panels are checked only through their first
        /// child.
        /// </summary>
        private static void SetSharedSizeGroupForSameColumnControl(IFormControlPanelView designerPanel, IFormControlLabeledView designerControlLabeled, ref bool matchFound){

            if (!designerPanel.Controls.Any())
            {
                return;
            }

            // Width and sizing are ignored only when the context control is first in its own
            // panel, which gives the looser alignment test in EqualsSizing.
            var indexOfDesignerControl = designerPanel.Controls.ToList().IndexOf(designerControlLabeled); //used to note if designerControl is at the beginning of the panel when horizontalSizing and horizontalAlignment is the same
            foreach (var control in designerPanel.Controls)
            {
                //no control needed other rules apply
                if (control is IFormControlLabeledView)
                {
                    var labeled = (control as IFormControlLabeledView);
                    if (!EqualsSizing(designerControlLabeled, labeled, (indexOfDesignerControl == 0)))
                    {
                        return;
                    }
                    //set SharedSizeGroup from context control to found control
                    if (!matchFound)
                    {
                        designerControlLabeled.LeftLabelSharedSizeGroup = labeled.LeftLabelSharedSizeGroup;
                        designerControlLabeled.RightLabelSharedSizeGroup = labeled.RightLabelSharedSizeGroup;
                    }//set SharedSizeGroup from found control to context control
                    else
                    {
                        labeled.LeftLabelSharedSizeGroup = designerControlLabeled.LeftLabelSharedSizeGroup;
                        labeled.RightLabelSharedSizeGroup = designerControlLabeled.RightLabelSharedSizeGroup;
                    }
                    matchFound = true;
                }
                else if (control is IFormControlPanelView)
                {
                    var panel = (IFormControlPanelView)control;
                    var type = control.GetType();
                    if (type.BaseType == null)
                    {
                        break;
                    }
                    if (type.BaseType.GetInterface(typeof(IFormControlPanelView).Name) != null)
                    {
                        return;
                    }
                    SetSharedSizeGroupForSameColumnControl(panel, designerControlLabeled, ref matchFound);
                }
                else
                {
                    //unknown control type
                    return;
                }

                // Horizontal panels contribute only their first child, because later children
                // belong to other columns.
                if (designerPanel.Orientation != OrientationKind.Vertical)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Try to find the first labled control that matches the contextControl in size and alignment. 
        /// </summary>
        private static IFormControlLabeledView TryFindSameColumnControlFromTop(IFormControlPanelView panel, IFormControlLabeledView contextControl)
        {
            if (panel == null)
            {
                return null;
            }
            // Check if current panel (or at least the first child control) matches the given control
            foreach (var control in panel.Controls)
            {
                var labeled = control as IFormControlLabeledView;
                // The first labeled control whose sizing matches is returned in order, so the
                // order of children decides which group wins.
                if (labeled != null && EqualsSizing(contextControl, labeled))
                {
                    return labeled;
                }

                // Recursive Step 1: Check if first child control matches the given control
                var firstPanel = control as IFormControlPanelView;
                if (firstPanel != null)
                {
                    IFormControlLabeledView firstLabeledChild;
                    if (!firstPanel.Controls.Any())
                        continue;

                    firstLabeledChild = firstPanel.Controls.FirstOrDefault() as IFormControlLabeledView;
                    // If the first control of the panel child is a labeled element, check size dependencies
                    if (firstLabeledChild != null && EqualsSizing(contextControl, firstLabeledChild))
                    {
                        return firstLabeledChild;
                    }

                    // Otherwise, the first child is a panel we have to check this child recursivley
                    var firstPanelChild = firstPanel.Controls.FirstOrDefault() as IFormControlPanelView;
                    if (firstPanelChild != null)
                    {
                        var firstPanelChildLabelControl =  TryFindSameColumnControlFromTop(firstPanelChild, contextControl);
                        if (firstPanelChildLabelControl != null)
                        {
                            return firstPanelChildLabelControl;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// In the strict check, width, alignment and sizing must all be equal. In the loose check
        /// only alignment counts: equal values pass, and so does a Stretch/Undefined pair in either
        /// order.
        /// </summary>
        private static bool EqualsSizing(IFormControlView firstControl, IFormControlView secondControl, bool strictWidthCheck = true)
        {
            if (strictWidthCheck && firstControl.Width != secondControl.Width)
            {
                return false;
            }
            //difference undefined   and  Stretch is ignored
            if (strictWidthCheck && firstControl.HorizontalAlignment != secondControl.HorizontalAlignment || //must be equal if width matters else one has to be stretch (which is not the case if firstControl is undefined)
                !strictWidthCheck && (firstControl.HorizontalAlignment != HorizontalAlignmentKind.Stretch || secondControl.HorizontalAlignment != HorizontalAlignmentKind.Undefined) && (firstControl.HorizontalAlignment != HorizontalAlignmentKind.Undefined || secondControl.HorizontalAlignment != HorizontalAlignmentKind.Stretch)  // perfectMatch needed? if first control is undefined, Stetch is needed by second
                && firstControl.HorizontalAlignment != secondControl.HorizontalAlignment)
                {
                return false;
            }
            if (strictWidthCheck && firstControl.HorizontalSizing != secondControl.HorizontalSizing)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Check if EqualsSizing() is true for every pair in the two given controls.
        /// If the given column control is the last of the list, only EqualsSizing(strict = false) checks.
        /// EqualsSizing(strict = true) checks width, else only the horizontal alignment and HorizontalSizing (not undefined) is checked.
        /// </summary>
        private static bool EqualsSizingOfEachControlPair(IFormControlPanelView contextPanel, IFormControlPanelView otherPanel, IFormControlView contextControl)
        {
            var contextControls = contextPanel.Controls.ToList();
            var otherControls = otherPanel.Controls.ToList();
            if (contextControls.Count != otherControls.Count)
            {
                return false;
            }
            var columnIndex = contextControls.IndexOf(contextControl);
            if (columnIndex == -1)
            {
                return false;
            }
            for (var i = 0; i < contextControls.Count; i++)
            {
                var firstControl = contextControls[i];
                // Only the last cell, and only when the context control is the last cell, gets the
                // loose comparison. Every other pair must match strictly.
                var hasToBeLastControl = contextControls.Count - 1 == columnIndex && contextControls.Count - 1 == i;
                if (hasToBeLastControl && !EqualsSizing(firstControl, otherControls[i], false))
                {
                    return false;
                }
                if (!hasToBeLastControl && !EqualsSizing(firstControl, otherControls[i]))
                {
                    return false;
                }

            }
            return true;
        }

        /// <summary>
        /// A control does not necessarily have entries in the 'SharedSizeGroup' attribute. If this is the case, both sides are aligned to each other.
        /// SharedSizeGroup is only set if the control matches (EqualsSizing()) with the designerControlLabeled.
        /// </summary>
        private static void SetSharedSizeGroupFromPanel(IFormControlPanelView designerPanel, IFormControlLabeledView designerControlLabeled)
        {
            var controls = designerPanel.Controls.ToList();
            var foundMatch = false;
            // The control must be a direct child. Otherwise nothing changes.
            var foundDesignerControlIndex = controls.IndexOf(designerControlLabeled);
            if (foundDesignerControlIndex == -1)
            {
                return;
            }
            //first try to found match with controls after the designerControlLabeled
            for (var i = foundDesignerControlIndex + 1; i < controls.Count; i++)
            {
                var labeled = controls[i] as IFormControlLabeledView;
                // The walk stops at the first neighbour that is not labeled or has no visible left
                // label. Matches do not cross such a gap.
                if (labeled == null)
                {
                    break;
                }
                if (!labeled.Labels.Any(label => label.Location == LabelLocationKind.Left && label.Visibility != VisibilityKind.Collapsed))
                {
                    break;
                }
                foundMatch = SetSharedSizeGroupForMatch(designerControlLabeled, labeled, designerPanel.Orientation, foundMatch);
            }
            //second try to find match with controls before the designerControlLabeled
            for (var i = foundDesignerControlIndex - 1; i >= 0; i--) //first element is itself
            {
                var labeled = controls[i] as IFormControlLabeledView;
                if (labeled == null)
                {
                    break;
                }
                if (!labeled.Labels.Any(label => label.Location == LabelLocationKind.Left && label.Visibility != VisibilityKind.Collapsed))
                {
                    break;
                }
                foundMatch = SetSharedSizeGroupForMatch(designerControlLabeled, labeled, designerPanel.Orientation, foundMatch);
            }
        }

        /// <summary>
        /// Updates the SharedSizeGroup of the given designerControlLabeled and the given control
        /// if both match (see EqualsSizing()).
        /// </summary>
        /// <param name="designerControlLabeled">Check the sizing of the control allways against this control</param>
        /// <param name="control">Control to check</param>
        /// <param name="orientation">Orientation used to invoke the relevant first or no match comparison  </param>
        /// <param name="foundMatch">This method set foundMatch to true, if 'control' and 'designerControlLabeled' sizing matches. </param>
        /// <returns>The first match or store passed foundMatch</returns>
        private static bool SetSharedSizeGroupForMatch(IFormControlLabeledView designerControlLabeled, IFormControlLabeledView control,
            OrientationKind orientation, bool foundMatch)
        {
            // Horizontal panels compare strictly. Vertical panels use the loose alignment-only
            // check.
            if(EqualsSizing(designerControlLabeled, control, (orientation == OrientationKind.Horizontal)))
            {
                //set SharedSizeGroup from context control to found control
                if (!foundMatch)
                {
                    designerControlLabeled.LeftLabelSharedSizeGroup = control.LeftLabelSharedSizeGroup;
                    designerControlLabeled.RightLabelSharedSizeGroup = control.RightLabelSharedSizeGroup;
                }//set SharedSizeGroup from found control to context control
                else
                {
                    control.LeftLabelSharedSizeGroup = designerControlLabeled.LeftLabelSharedSizeGroup;
                    control.RightLabelSharedSizeGroup = designerControlLabeled.RightLabelSharedSizeGroup;
                }
                foundMatch = true;
            }
            return foundMatch;
        }
    }

 

}
