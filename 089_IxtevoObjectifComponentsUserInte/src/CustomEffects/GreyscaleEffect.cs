/*
 * Applies the compiled pixel shader Greyscale.ps, loaded from a pack URI in the UiCore assembly,
 * to the Input brush bound at sampler register 0. The shader is built once in the static
 * constructor and shared by all instances.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.CustomEffects
{
	public class GreyscaleEffect : ShaderEffect
	{
		public static readonly DependencyProperty InputProperty;
		private static readonly PixelShader pixelShader;

		static GreyscaleEffect()
		{
			InputProperty = RegisterPixelShaderSamplerProperty("Input", typeof (GreyscaleEffect), 0);

			pixelShader = new PixelShader {UriSource = new Uri("pack://application:,,,/UiCore;component/CustomEffects/Greyscale.ps")};
			// A frozen PixelShader cannot change, so one instance can be shared by every effect.
			pixelShader.Freeze();
		}

		public GreyscaleEffect()
		{
			PixelShader = pixelShader;
			// Sends the sampler's current value to the shader before Input is ever set.
			UpdateShaderValue(InputProperty);
		}

		public Brush Input
		{
			get { return (Brush) GetValue(InputProperty); }
			set { SetValue(InputProperty, value); }
		}
	}
}
