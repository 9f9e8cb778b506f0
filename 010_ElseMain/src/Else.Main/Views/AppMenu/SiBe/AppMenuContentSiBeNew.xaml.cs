using Else.Base.Persistence;
using Else.Controls;
using Else.Main.Utils;
using Else.Main.ViewModels;
using Else.Main.Views.Dialogs;
using Else.WpfBase.Utils;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace Else.Main.Views.AppMenu.SiBe
{
    /// <summary>
    /// Hookup class for von "app-menu-content-sibe-new" to the ELSE Shell application.
    /// </summary>
    public partial class AppMenuContentSiBeNew : AppMenuContentControl
    {
        /// <summary>
        /// The constructor for AppMenuContentNewSiBe.
        /// </summary>
        public AppMenuContentSiBeNew()
            : base()
        {
            // Resolves the theme style keyed on AppMenuContentControl, so this view reuses the
            // base control's look rather than requiring a style of its own.
            this.DefaultStyleKey = typeof(AppMenuContentControl);
            InitializeComponent();
        }
    }
}
