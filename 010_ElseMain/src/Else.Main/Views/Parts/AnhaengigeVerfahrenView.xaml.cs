/*
 * Code-behind for a WPF form part derived from ElseFormControl; the constructor only loads the
 * layout defined in XAML.
 */
using Else.Base;
using System.Windows;
using System.Windows.Controls;
using Else.Controls;
using Else.Model;
using Microsoft.Win32;

namespace Else.Main.Views.Parts
{
    public partial class AnhaengigeVerfahrenView : ElseFormControl
    {
        public AnhaengigeVerfahrenView()
            : base()
        {
            this.InitializeComponent();
        }

    }
}
