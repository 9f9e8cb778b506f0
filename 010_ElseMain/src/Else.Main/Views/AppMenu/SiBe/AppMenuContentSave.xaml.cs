using Else.Main.ViewModels;
using Else.Main.Views.Dialogs;
using Else.Controls;
using Else.WpfBase.Utils;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Linq.Expressions;
using MahApps.Metro.Controls.Dialogs;

namespace Else.Main.Views.AppMenu.SiBe
{
    /// <summary>
    /// Hookup class for "app-menu-content-save" to the ELSE Shell application.
    /// </summary>
    public partial class AppMenuContentSave : AppMenuContentControl
    {
        #region ctors

        /// <summary>
        /// The constructor for AppMenuContentSave.
        /// </summary>
        public AppMenuContentSave()
            : base()
        {
            // Uses the AppMenuContentControl style; without this, WPF would look for a style keyed
            // to this derived type instead.
            this.DefaultStyleKey = typeof(AppMenuContentControl);
            InitializeComponent();
        }
        #endregion

    }
}
