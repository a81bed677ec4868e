using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon
{
    /// <summary>
    /// Interface for label views of a form.
    /// </summary>
    public interface IFormControlLabelView
    {
        /// <summary>
        /// Shared-size scans count a label as aligning only when it sits on the left and is not
        /// Collapsed. Hidden labels still count.
        /// </summary>
        LabelLocationKind Location { get; set; }
        VisibilityKind Visibility { get; set; }
    }

    /// <summary>
    /// Interface for views with label of a form.
    /// </summary>
    public interface IFormControlLabeledView : IFormControlView
    {

        /// <summary>
        /// LeftLabelSharedSizeGroup of form control.
        /// </summary>
        string LeftLabelSharedSizeGroup { get; set; }

        /// <summary>
        /// RightLabelSharedSizeGroup of form control.
        /// </summary>
        string RightLabelSharedSizeGroup { get; set; }

        /// <summary>
        /// Label controls of form control.
        /// </summary>
        IEnumerable<IFormControlLabelView> Labels { get; }
    }

    /// <summary>
    /// Interface for panel views.
    /// </summary>
    public interface IFormControlPanelView : IFormControlView
    {
        /// <summary>
        /// Orientation of form control.
        /// </summary>
        OrientationKind Orientation { get; set; }

        /// <summary>
        /// Controls of form control.
        /// </summary>
        IEnumerable<IFormControlView> Controls { get; }
    }

    /// <summary>
    /// Interface for tab control views.
    /// </summary>
    public interface IFormControlTabControlView
    {
        /// <summary>
        /// Tab pages of form control.
        /// </summary>
        IEnumerable<IFormControlPanelView> TabPages { get; }
    }

    /// <summary>
    /// Interface for views.
    /// </summary>
    public interface IFormControlView
    {
        /// <summary>
        /// Width of form control.
        /// </summary>
        long? Width { get; set; }

        /// <summary>
        /// HorizontalAlignment of form control.
        /// </summary>
        HorizontalAlignmentKind HorizontalAlignment { get; set; }

        /// <summary>
        /// HorizontalSizing of form control.
        /// </summary>
        CellSizingKind HorizontalSizing { get; set; }
    }
}
