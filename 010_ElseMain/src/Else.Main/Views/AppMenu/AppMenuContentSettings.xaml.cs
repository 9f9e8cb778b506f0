/*
 * Lets the user switch between three named icon sets and shows which one is active through
 * bindable flags. Each button passes its set name to ChangeIcons, which applies the set through
 * the theme manager, stores the name in the user settings, and then recomputes the flags from that
 * stored name. When no name is stored, the application default is used. Choosing an entry in the
 * palette list also selects the Metro tab item that contains the list.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Else.Base.MasterData;
using Else.Base.Settings;
using Else.Base.Utils;
using Else.Controls;
using Else.Controls.Utils;
using Else.Base.Persistence;
using Else.Main.Utils;

namespace Else.Main.Views.AppMenu
{
	/// <summary>
	/// Interaction logic for AppMenuContentSettings.xaml
	/// </summary>
	public partial class AppMenuContentSettings : AppMenuContentControl
	{
		/// <summary>
		/// These three flags default to false. After UpdateCurrentIconsFlags runs, at most one of
		/// them is true, and none are true if the active name matches none of the three.
		/// </summary>
		public static readonly DependencyProperty IsCurrentIconsColorProperty = DependencyProperty.Register("IsCurrentIconsColor", typeof(bool), typeof(AppMenuContentSettings), new UIPropertyMetadata(false));
		public static readonly DependencyProperty IsCurrentIconsWin8Property = DependencyProperty.Register("IsCurrentIconsWin8", typeof(bool), typeof(AppMenuContentSettings), new UIPropertyMetadata(false));
		public static readonly DependencyProperty IsCurrentIconsWin10Property = DependencyProperty.Register("IsCurrentIconsWin10", typeof(bool), typeof(AppMenuContentSettings), new UIPropertyMetadata(false));

		public AppMenuContentSettings()
		{
			DefaultStyleKey = typeof(AppMenuContentControl);

			InitializeComponent();

			// Runs after InitializeComponent so the flags show the saved or default icon set from
			// the first display.
			UpdateCurrentIconsFlags();
		}

		public bool IsCurrentIconsColor
		{
			set { SetValue(IsCurrentIconsColorProperty, value); }
			get { return (bool)GetValue(IsCurrentIconsColorProperty); }
		}

		public bool IsCurrentIconsWin8
		{
			set { SetValue(IsCurrentIconsWin8Property, value); }
			get { return (bool)GetValue(IsCurrentIconsWin8Property); }
		}

		public bool IsCurrentIconsWin10
		{
			set { SetValue(IsCurrentIconsWin10Property, value); }
			get { return (bool)GetValue(IsCurrentIconsWin10Property); }
		}

		private void btnChangeIconsColor_Click(object sender, RoutedEventArgs e)
		{
			ChangeIcons("Color");
		}

		private void btnChangeIconsWin8_Click(object sender, RoutedEventArgs e)
		{
			ChangeIcons("Win8");
		}

		private void btnChangeIconsWin10_Click(object sender, RoutedEventArgs e)
		{
			ChangeIcons("Win10");
		}

		private void ColorPaletteListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Only a newly added selection switches tabs; a change that only removes items does
			// nothing.
			if (e.AddedItems != null && e.AddedItems.Count > 0)
			{
				var listBox = sender as ListBox;
				if (listBox != null)
				{
					// Walks up the logical tree to the hosting MetroTabItem; if none is found,
					// nothing happens.
					var tabItem = listBox.FindLogicalParent<MahApps.Metro.Controls.MetroTabItem>();
					if (tabItem != null)
					{
						tabItem.IsSelected = true;
					}
				}
			}
		}

		private void ChangeIcons(string icons)
		{
			// The user setting must be written before UpdateCurrentIconsFlags, because that method
			// reads User.Default.UiIconsCustom to decide which flag to set.
			ElseThemeManager.ChangeIcons(icons);
			User.Default.UiIconsCustom = icons;

			UpdateCurrentIconsFlags();
		}

		private void UpdateCurrentIconsFlags()
		{
			// A null or empty custom value means the default set applies. string.Equals compares
			// ordinally and case-sensitively, so a stored "win8" leaves all three flags false.
			string currIcons = string.IsNullOrEmpty(User.Default.UiIconsCustom) ? AppDefault.Default.UiIconsDefault : User.Default.UiIconsCustom;
			IsCurrentIconsColor = string.Equals(currIcons, "Color");
			IsCurrentIconsWin8 = string.Equals(currIcons, "Win8");
			IsCurrentIconsWin10 = string.Equals(currIcons, "Win10");
		}
	}

}
