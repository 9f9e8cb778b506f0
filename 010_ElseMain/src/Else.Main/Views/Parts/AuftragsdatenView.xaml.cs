/*
 * Form control for AuftragsdatenView; the constructor only loads its XAML.
 */
using Else.Controls;

namespace Else.Main.Views.Parts
{
    public partial class AuftragsdatenView : ElseFormControl
    {
        public AuftragsdatenView()
        {
            InitializeComponent();
        }
    }
}
