using System;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls
{
	/// <summary>Positions child elements in sequential columns and rows</summary>
	public class UniformWrapPanel : WrapPanel
	{
		/// <summary>Changes all children to equal widths or hights depending on the orientation</summary>
		public static readonly DependencyProperty IsUniformProperty = DependencyProperty.Register( "IsUniform", typeof( bool ), typeof( UniformWrapPanel ),
			new FrameworkPropertyMetadata( true, new PropertyChangedCallback( IsUniformChanged ) ) );

		/// <summary>Changes all children to equal widths or hights depending on the orientation</summary>
		public bool IsUniform
		{
			get { return (bool)GetValue( IsUniformProperty ); }
			set { SetValue( IsUniformProperty, value ); }
		}

		/// <summary>Handles change events in the <see cref="IsUniform"/> property </summary>
		/// <param name="sender">The Object</param>
		/// <param name="e">Event data that is returned after every register change </param>
		private static void IsUniformChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
		{
			// Calling InvalidateVisual also invalidates layout, so the next measure pass runs
			// MeasureOverride and applies or drops the uniform size.
			UniformWrapPanel wrapPanel = sender as UniformWrapPanel;
			if ( wrapPanel == null )
			{
				return;
			}
			wrapPanel.InvalidateVisual();
		}

		/// <summary>enforces uniformity in case the control has an orientation</summary>
		/// <param name="availableSize">This is the description of the size the control will available.</param>
		/// <returns>The unified size</returns>
		protected override Size MeasureOverride( Size availableSize )
		{
			// When IsUniform is false, ItemWidth and ItemHeight keep the last uniform size they
			// were given; they are not reset to NaN.
			if ( ( Children.Count > 0 ) && ( IsUniform ) )
			{
				if ( Orientation == Orientation.Horizontal )
				{
					// The reset to 0 lets the width shrink when the widest child is removed.
					// Children of 40, 75 and 60 give ItemWidth 75 for every item.
					ItemWidth = 0;
					foreach ( UIElement element in this.Children )
					{
						// Each child is measured against the whole panel's size here, then
						// measured again with the uniform size when the base WrapPanel measures.
						element.Measure(availableSize);
						Size size = element.DesiredSize;
						// Infinite and NaN widths are skipped because they cannot be used as an
						// item size.
						if ( !double.IsInfinity( size.Width ) && !double.IsNaN( size.Width ) )
						{
							ItemWidth = Math.Max(size.Width, ItemWidth);
						}
					}
				}
				else
				{
					ItemHeight = 0;
					foreach ( UIElement element in this.Children )
					{
						element.Measure(availableSize);
						Size size = element.DesiredSize;
						if ( !double.IsInfinity( size.Height ) && !double.IsNaN( size.Height ) )
						{
							ItemHeight = Math.Max(size.Height, ItemHeight);
						}
					}
				}

			}

			return base.MeasureOverride( availableSize );
		}

	}
}
