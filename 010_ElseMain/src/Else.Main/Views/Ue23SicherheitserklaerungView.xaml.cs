/*
 * Code-behind for a user control that sets a grouping depth of 0 on its children once loaded and
 * opens the states dialog from two mouse handlers. It also lets clickable text runs navigate the
 * shell to a residence page. For that, it finds the shell's view model through the application's
 * open windows and asks it to select a navigator item.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Else.Controls.Utils;
using Else.Main.Commands;
using Else.Main.ViewModels;

namespace Else.Main.Views {
    /// <summary>
    /// Interaction logic for Ue23SicherheitserklaerungView.xaml
    /// </summary>
    public partial class Ue23SicherheitserklaerungView : UserControl
    {
        public Ue23SicherheitserklaerungView()
        {
            InitializeComponent();

            Loaded += Ue23SicherheitserklaerungView_Loaded;
        }

        private void Ue23SicherheitserklaerungView_Loaded(object sender, RoutedEventArgs e)
        {
            GroupingHelper.SetGroupingDepthForChildren(this, 0);
        }

        private void ShowStates(object sender, MouseEventArgs e)
        {
            RibbonCommands.OpenStatesP13Dialog.Execute(null, this);
            e.Handled = true;
        }

        private void ShowStatesOnClick(object sender, MouseButtonEventArgs e)
        {
            RibbonCommands.OpenStatesP13Dialog.Execute(null, this);
            e.Handled = true;
        }

        /// <summary>
        /// Looked up anew on every read: it takes the first open ShellView window and casts its
        /// DataContext, giving null when that is not a ShellViewModel.
        /// </summary>
        private ShellViewModel ShellViewModel
        {
            get
            {
                ShellViewModel vm = null;

                ShellView shell = Application.Current.Windows.OfType<ShellView>().First();
                if (shell != null)
                {
                    vm = shell.DataContext as ShellViewModel;
                }

                return vm;
            }
        }

        /// <summary>
        /// The handler reads ShellViewModel twice (null check, then call), so each read repeats the
        /// window lookup.
        /// </summary>
        private async void GotoWohnsitze(object sender, MouseButtonEventArgs e)
        {
            Run rl = sender as Run;

            if (rl != null && ShellViewModel != null)
            {
                // The clicked Run's Name picks the target, for example a Run named "wa" selects
                // WohnsitzeAus_bP; any other name does nothing.
                switch (rl.Name)
                {
                    case "wd": await ShellViewModel.SelectItemAsync(Else.ViewModel.Navigator.NavigatorItemId.WohnsitzeD_bP); break;
                    case "wa": await ShellViewModel.SelectItemAsync(Else.ViewModel.Navigator.NavigatorItemId.WohnsitzeAus_bP); break;
                    case "ws": await ShellViewModel.SelectItemAsync(Else.ViewModel.Navigator.NavigatorItemId.P13WohnsitzeBP); break;
                    default: break;
                }
            }
        }
    }
}
