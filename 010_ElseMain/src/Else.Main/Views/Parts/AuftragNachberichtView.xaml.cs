/*
 * Form control for AuftragNachberichtView; the constructor only loads its XAML.
 */
using Else.Controls;

namespace Else.Main.Views.Parts
{
    public partial class AuftragNachberichtView : ElseFormControl
    {
        public AuftragNachberichtView()
        {
            InitializeComponent();
        }
    }
}
