/*
 * Exposes named theme colors read from StyleManager.Resources on every access, with a nested
 * Gradient class for the gradient variants. Nothing is cached, and each getter unboxes the
 * resource with a Color cast.
 */
using System.Windows;
using System.Windows.Media;

namespace OblaDor.Sms.Presentation
{	
	public class StyleColor
	{
		public static Color Green
		{
			get
			{
				// This requires StyleManager to have loaded its dictionary and the key to hold a
				// Color; otherwise the lookup or the cast throws.
				return (Color)StyleManager.Resources["OnlineColorGreen"];
			}
		}

		public static Color Cyan
		{
			get
			{
				return (Color)StyleManager.Resources["OnlineColorCyan"];
			}
		}

		public static Color Red
		{
			get
			{
				return (Color)StyleManager.Resources["OnlineColorRed"];
			}
		}

		public static Color Orange
		{
			get
			{
				return (Color)StyleManager.Resources["OnlineColorOrange"];
			}
		}

		public static Color Black
		{
			get
			{
				return (Color)StyleManager.Resources["OnlineColorBlack"];
			}
		}

		public static Color Gray
		{
			get
			{
				// Gray maps to the strong gray resource, while Gradient.Gray below maps to the
				// light gray one.
				return (Color)StyleManager.Resources["OnlineColorStrongGray"];
			}
		}

		public static class Gradient
		{
			public static Color Green
			{
				get
				{
					return (Color)StyleManager.Resources["OnlineColorGradientGreen"];
				}
			}

			public static Color Blue
			{
				get
				{
					return (Color)StyleManager.Resources["OnlineColorGradientBlue"];
				}
			}
			public static Color Red
			{
				get
				{
					return (Color)StyleManager.Resources["OnlineColorGradientRed"];
				}
			}
			public static Color Orange
			{
				get
				{
					return (Color)StyleManager.Resources["OnlineColorGradientOrange"];
				}
			}
			public static Color Black
			{
				get
				{
					return (Color)StyleManager.Resources["OnlineColorGradientBlack"];
				}
			}
			public static Color Gray
			{
				get
				{
					return (Color)StyleManager.Resources["OnlineColorLightGray"];
				}
			}
		}
	}
}
