/*
 * Captures a UIElement's current look as a frozen bitmap, scaled by a factor. It paints a
 * rectangle of the element's render size with a VisualBrush of the element into a DrawingVisual,
 * then renders that visual into a 96-DPI RenderTargetBitmap.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
	public static class ScreenshotExtension
	{
		/// <summary>
		/// Gets a screenshot based on a VisualBrush.	
		/// </summary>
		/// <param name="source"></param>
		/// <param name="scale"></param>
		/// <returns></returns>
		public static BitmapSource GetVirtualScreenshot(UIElement source, double scale)
		{
			double actualHeight = source.RenderSize.Height;
			double actualWidth = source.RenderSize.Width;
			double hardWidth = actualWidth;

			double renderHeight = actualHeight * scale;
			double renderWidth = hardWidth * scale;

			var format = System.Windows.Media.PixelFormats.Default;
			// Pixel size is the render size times scale, truncated by the int casts; for example,
			// 200x100 at scale 0.5 gives a 100x50 bitmap.
			RenderTargetBitmap renderTarget = new RenderTargetBitmap((Int32)renderWidth, (Int32)renderHeight, 96, 96, format);
			VisualBrush sourceBrush = new VisualBrush(source);

			DrawingVisual drawingVisual = new DrawingVisual();
			DrawingContext drawingContext = drawingVisual.RenderOpen();

			using (drawingContext)
			{
				if (scale != 1)
				{
					// The unscaled rectangle below is shrunk or grown by this transform to match
					// the bitmap size.
					drawingContext.PushTransform(new ScaleTransform(scale, scale));
				}
				drawingContext.DrawRectangle(sourceBrush, null, new Rect(new Point(0,0), new Point(hardWidth, actualHeight)));
			}
			renderTarget.Render(drawingVisual);
			renderTarget.Freeze();
			return renderTarget;
		}
	}
}
