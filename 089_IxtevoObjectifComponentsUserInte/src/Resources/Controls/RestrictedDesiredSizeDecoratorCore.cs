using System;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
    /// <summary>
    /// Измененный функционал <see cref="Decorator"/>.
    /// </summary>
    public class RestrictedDesiredSizeDecoratorCore : Decorator
    {
        /// <summary>
        /// Последние переданные размеры.
        /// </summary>
        private Size _lastArrangeSize = new Size(Double.PositiveInfinity, Double.PositiveInfinity);

        /// <summary>
        /// The child is measured within the smaller of the constraint and the last arranged size,
        /// but the reported desired size is always zero, so the child's request never makes the
        /// parent grow this decorator.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            // Before the first arrange the stored size is infinite, so only the constraint
            // applies; for example, a constraint of 300x∞ after an arrange of 200x150 measures the
            // child at 200x150.
            base.MeasureOverride(new Size(Math.Min(_lastArrangeSize.Width, constraint.Width),
                Math.Min(_lastArrangeSize.Height, constraint.Height)));
            // no matter what result of measure we return 0 as desired size so that it can be decreased then
            return new Size(0.0, 0.0);
        }

        /// <summary>
        /// The arrange size becomes the bound for later measure passes, and the child is
        /// re-measured only when that size changes.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // запоминаем, только если размер отличается
            if (_lastArrangeSize != arrangeSize)
            {
                _lastArrangeSize = arrangeSize;
                // запускаем перерасчет выхода с учетом новых размеров
                base.MeasureOverride(arrangeSize);
            }

            return base.ArrangeOverride(arrangeSize);
        }
    }
}
