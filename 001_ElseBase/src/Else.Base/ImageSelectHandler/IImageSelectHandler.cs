/*
 * Asynchronously selects an image, starting from the previously selected image data.
 */
using System.Threading.Tasks;

namespace Else.Base.ImageSelectHandler
{
    public interface IImageSelectHandler
    {
        Task<ImageData> SelectImage(ImageData previousData);
    }
}
