using System.Threading.Tasks;
using Else.Base.ImageSelectHandler;
using Else.Main.Views.Dialogs;

namespace Else.Main.Utils
{
    /// <summary>Lets the user choose and edit an image (a photo) in the image dialog.</summary>
    public class ImageSelectHandler : IImageSelectHandler
    {
        public Task<ImageData> SelectImage(ImageData previousData)
        {
            return ImageDialog.ShowDialog(previousData);
        }
    }
}
