/*
 * A MahApps MetroContentControl that adds a TitleText string property, null by default, and takes
 * its default style from a key of its own type.
 */
using System.Windows;
using MahApps.Metro.Controls;

namespace Else.Controls
{
	public class AppMenuContentControl : MetroContentControl
	{

		public static readonly DependencyProperty TitleTextProperty;

		static AppMenuContentControl()
		{
			TitleTextProperty = DependencyProperty.Register("TitleText", typeof(string),
				typeof(AppMenuContentControl), new UIPropertyMetadata(null));

			DefaultStyleKeyProperty.OverrideMetadata(typeof(AppMenuContentControl),
				new FrameworkPropertyMetadata(typeof(AppMenuContentControl)));
		}

		public AppMenuContentControl()
		{
			// Sets on each instance the same style key that the static constructor registers as
			// the type's metadata default.
			DefaultStyleKey = typeof(AppMenuContentControl);
		}

		public string TitleText {
			get { return (string)GetValue(TitleTextProperty); }
			set { SetValue(TitleTextProperty, value); }
		}
	}
}
