using System;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

/// <summary>
/// Decorator that restricts the size reported when it's measure-invalidated to the size of its last arrange.<br/>
///
/// This prevents situations where irrelevant stuff (like reduced button widths in a tabcontrol the last time it had not enough space)
/// influences the size of the ancestors.
/// </summary>
public class RestrictedDesiredSizeDecorator : Decorator
{
    /// <summary>
    /// Starts infinite, so the first measure is limited only by the incoming constraint.
    /// </summary>
    private Size _lastArrangeSize = new Size( double.PositiveInfinity, double.PositiveInfinity );

    /// <summary>
    /// The child is still measured within both the last arranged size and the constraint, but zero
    /// is reported so the child cannot grow its ancestors.
    /// </summary>
    protected override Size MeasureOverride( Size constraint )
    {
        // remeasure to make sure that an incorrect measure result from the last arrange doesn't wreck things horribly
        base.MeasureOverride( new Size( Math.Min( this._lastArrangeSize.Width, constraint.Width ), Math.Min( this._lastArrangeSize.Height, constraint.Height ) ) );

        // report minimal size
        return new Size( 0, 0 );
    }

    protected override Size ArrangeOverride( Size arrangeSize )
    {
        // The child is remeasured only when the arranged size changes, which keeps repeated
        // arranges at the same size cheap.
        if ( this._lastArrangeSize != arrangeSize )
        {
            this._lastArrangeSize = arrangeSize;
            base.MeasureOverride( arrangeSize );
        }

        return base.ArrangeOverride( arrangeSize );
    }
}
