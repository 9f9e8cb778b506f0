/*
 * Code-behind for a WPF form part whose button lets the user replace the photo data on the bound
 * view model.
 */
using Else.Base;
using System.Windows;
using System.Windows.Controls;
using Else.Controls;
using Else.Model;

namespace Else.Main.Views.Parts
{
    public partial class PersonalienLebenspartnerView : ElseFormControl
    {
        public PersonalienLebenspartnerView()
            : base()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Resolves the image selector through IoC and passes in the current photo; a null result
        /// keeps that photo, and a DataContext of another type skips everything.
        /// </summary>
        private async void btnSelectPhoto_Click(object sender, RoutedEventArgs e) { if (DataContext is Else.ViewModel.ViewModels.PersonalienLebenspartnerViewModel vm) vm.LichtbildDaten = await global::Else.Base.Utils.IoC.Get<global::Else.Base.ImageSelectHandler.IImageSelectHandler>().SelectImage(vm.LichtbildDaten) ?? vm.LichtbildDaten; }
    }
}
