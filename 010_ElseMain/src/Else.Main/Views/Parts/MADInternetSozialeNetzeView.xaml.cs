using Else.Controls;
using System.Windows.Controls;
using System.Windows;
using Else.ViewModel.ViewModels;

namespace Else.Main.Views.Parts
{
  /// <summary>
  /// Interaktionslogik für MADInternetSozialeNetzeView.xaml
  /// </summary>
  public partial class MADInternetSozialeNetzeView : ElseFormControl
  {
    public MADInternetSozialeNetzeView()
    {
      InitializeComponent();
    }

    // The check boxes and radio buttons are not named after the model's methods, so the binder does not call them on click.
    private void radInternetpraesenzenNein_Click(object sender, RoutedEventArgs e) => (DataContext as MADInternetSozialeNetzeViewModel)?.NoInternetpraesenzen();

    /// <summary>
    /// Click is raised only by user interaction, so a radio button set through binding never calls
    /// NoSozialeNetze or NoInternetpraesenzen.
    /// </summary>
    private void radMitgliedschaftSozialeNetzeNein_Click(object sender, RoutedEventArgs e) => (DataContext as MADInternetSozialeNetzeViewModel)?.NoSozialeNetze();
  }
}
