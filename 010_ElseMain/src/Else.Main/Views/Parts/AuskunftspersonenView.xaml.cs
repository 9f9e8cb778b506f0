using System.Windows.Controls;
using Else.Controls;
using System.Windows;
using Else.ViewModel.ViewModels;

namespace Else.Main.Views.Parts
{
  /// <summary>
  /// Interaktionslogik für AuskunftspersonenView.xaml
  /// </summary>
  public partial class AuskunftspersonenView : ElseFormControl
  {
    /// <summary>
    /// The check box handler below does nothing unless DataContext is an
    /// AuskunftspersonenViewModel.
    /// </summary>
    public AuskunftspersonenView()
    {
      InitializeComponent();
    }

    // The check boxes and radio buttons are not named after the model's methods, so the binder does not call them on click.
    private void chkObsoleteRefPersons_Click(object sender, RoutedEventArgs e) => (DataContext as AuskunftspersonenViewModel)?.ObsoleteRefPersons();
  }
}
