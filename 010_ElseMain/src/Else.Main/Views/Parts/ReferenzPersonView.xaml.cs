/*
 * Form control for ReferenzPersonView; the constructor only loads its XAML.
 */
using Else.Controls;

namespace Else.Main.Views.Parts
{
    public partial class ReferenzPersonView : ElseFormControl
    {
        public ReferenzPersonView()
        {
            InitializeComponent();
        }
    }
}
