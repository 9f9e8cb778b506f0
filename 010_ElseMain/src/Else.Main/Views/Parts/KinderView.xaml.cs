/*
 * Code-behind for a WPF form part derived from ElseFormControl that only loads its XAML layout.
 */
using Else.Base;
using System.Windows;
using System.Windows.Controls;
using Else.Controls;
using Else.Model;

namespace Else.Main.Views.Parts
{
    public partial class KinderView : ElseFormControl
    {
        public KinderView()
            : base()
        {
            this.InitializeComponent();
        }
    }
}
