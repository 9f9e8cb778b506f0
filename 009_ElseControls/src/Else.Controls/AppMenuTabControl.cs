/*
 * A MahApps MetroTabControl with three double properties for header width, header image size and
 * header font size. All three default to NaN. The control looks up a default style keyed by its
 * own type instead of the MetroTabControl style.
 */
using System.Windows;
using MahApps.Metro.Controls;

namespace Else.Controls
{
	public class AppMenuTabControl : MetroTabControl
	{

		public static readonly DependencyProperty HeaderWidthProperty;
		public static readonly DependencyProperty HeaderImageSizeProperty;
		public static readonly DependencyProperty HeaderFontSizeProperty;

		static AppMenuTabControl()
		{
			// The class itself never writes these three values; they are only stored for styles
			// and bindings to read.
			HeaderWidthProperty = DependencyProperty.Register("HeaderWidth", typeof(double),
				typeof(AppMenuTabControl), new UIPropertyMetadata(double.NaN));

			HeaderImageSizeProperty = DependencyProperty.Register("HeaderImageSize", typeof(double),
				typeof(AppMenuTabControl), new UIPropertyMetadata(double.NaN));

			HeaderFontSizeProperty = DependencyProperty.Register("HeaderFontSize", typeof(double),
				typeof(AppMenuTabControl), new UIPropertyMetadata(double.NaN));

			// With this override, WPF resolves the theme style by this type, so the control needs
			// a style keyed to AppMenuTabControl.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AppMenuTabControl),
				new FrameworkPropertyMetadata(typeof(AppMenuTabControl)));
		}

		public double HeaderWidth {
			get { return (double)GetValue(HeaderWidthProperty); }
			set { SetValue(HeaderWidthProperty, value); }
		}

		public double HeaderImageSize {
			get { return (double)GetValue(HeaderImageSizeProperty); }
			set { SetValue(HeaderImageSizeProperty, value); }
		}

		public double HeaderFontSize {
			get { return (double)GetValue(HeaderFontSizeProperty); }
			set { SetValue(HeaderFontSizeProperty, value); }
		}
	}
}
