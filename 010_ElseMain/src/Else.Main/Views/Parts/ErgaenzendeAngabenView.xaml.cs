/*
 * Code-behind for a WPF form part that loads its XAML layout and can reach the application's
 * ShellView window and its view model, finding the window on first access and caching it.
 */
using System.Linq;
using Else.Main.ViewModels;
using Else.Base;
using Else.ViewModel;
using System.Windows;
using System.Windows.Controls;
using Else.Controls;
using Else.Model;

namespace Else.Main.Views.Parts
{
    public partial class ErgaenzendeAngabenView : ElseFormControl
    {
        private ShellView shellWin = null;
        private ShellView ShellViewWindow
        {
            get
            {
                if (shellWin == null)
                {
                    // First throws if no ShellView window is open; once found, later reads skip
                    // the search.
                    shellWin = Application.Current.Windows.OfType<ShellView>().First();
                }
                return shellWin;
            }
        }
        private ShellViewModel ShellViewModel
        {
            get
            {
                // Yields null when the DataContext is not a ShellViewModel.
                return this.ShellViewWindow?.DataContext as ShellViewModel;
            }
        }
        public ErgaenzendeAngabenView()
            : base()
        {
            this.InitializeComponent();
        }

    }
}
