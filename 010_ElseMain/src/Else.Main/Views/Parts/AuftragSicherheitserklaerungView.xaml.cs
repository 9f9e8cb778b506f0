/*
 * Code-behind for a form control whose two buttons fetch a photo through the image-select service
 * resolved from IoC and store it on the view model.
 */
using System.Windows.Controls;
using Else.Controls;
using Else.Model;
using System.Windows;

namespace Else.Main.Views.Parts
{
  /// <summary>
  /// Interaktionslogik für AuftragSicherheitserklaerungView.xaml
  /// </summary>
  public partial class AuftragSicherheitserklaerungView : ElseFormControl
  {
    public AuftragSicherheitserklaerungView()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The current image is passed in, a null result keeps it, and the view model captured before
    /// the await still receives the value.
    /// </summary>
    private async void btnSelectPhotoBp_Click(object sender, RoutedEventArgs e) { if (DataContext is global::Else.ViewModel.ViewModels.AuftragSicherheitserklaerungViewModel vm) vm.LichtbildDatenBp = await global::Else.Base.Utils.IoC.Get<global::Else.Base.ImageSelectHandler.IImageSelectHandler>().SelectImage(vm.LichtbildDatenBp) ?? vm.LichtbildDatenBp; }

    /// <summary>
    /// Same flow as the Bp button, for the Mbp photo.
    /// </summary>
    private async void btnSelectPhotoMbp_Click(object sender, RoutedEventArgs e) { if (DataContext is global::Else.ViewModel.ViewModels.AuftragSicherheitserklaerungViewModel vm) vm.LichtbildDatenMbp = await global::Else.Base.Utils.IoC.Get<global::Else.Base.ImageSelectHandler.IImageSelectHandler>().SelectImage(vm.LichtbildDatenMbp) ?? vm.LichtbildDatenMbp; }
  }
}
