/*
 * Code-behind for a WPF form part based on ElseFormControl, whose constructor just builds the
 * XAML-defined visual tree via InitializeComponent.
 */
using Else.Base;
using System.Windows;
using System.Windows.Controls;
using Else.Controls;
using Else.Model;
using Else.Main.ViewModels;

namespace Else.Main.Views.Parts
{
    public partial class AuskunftspersonView : ElseFormControl
    {
        public AuskunftspersonView()
            : base()
        {
            this.InitializeComponent();
        }
    }
}
