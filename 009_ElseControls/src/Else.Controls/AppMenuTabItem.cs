/*
 * A MahApps MetroTabItem that carries a header BitmapImage, null by default, and a header image
 * size, NaN by default. It uses a default style keyed by its own type.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using MahApps.Metro.Controls;

namespace Else.Controls
{
	public class AppMenuTabItem : MetroTabItem
	{

		public static readonly DependencyProperty HeaderImageProperty;
		public static readonly DependencyProperty HeaderImageSizeProperty;

		static AppMenuTabItem()
		{
			HeaderImageProperty = DependencyProperty.Register("HeaderImage", typeof(BitmapImage),
				typeof(AppMenuTabItem), new UIPropertyMetadata(null));

			// This is a separate registration from AppMenuTabControl.HeaderImageSizeProperty;
			// setting one does not change the other.
			HeaderImageSizeProperty = DependencyProperty.Register("HeaderImageSize", typeof(double),
				typeof(AppMenuTabItem), new UIPropertyMetadata(double.NaN));

			DefaultStyleKeyProperty.OverrideMetadata(typeof(AppMenuTabItem),
				new FrameworkPropertyMetadata(typeof(AppMenuTabItem)));
		}

		public BitmapImage HeaderImage {
			get { return (BitmapImage)GetValue(HeaderImageProperty); }
			set { SetValue(HeaderImageProperty, value); }
		}

		public double HeaderImageSize {
			get { return (double)GetValue(HeaderImageSizeProperty); }
			set { SetValue(HeaderImageSizeProperty, value); }
		}
	}
}
