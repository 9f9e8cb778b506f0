namespace Else.Base.ImageSelectHandler
{
    /// <summary>An image the user selected.</summary>
    public class ImageData
    {
        public ImageData(byte[] image)
        {
            Image = image;
        }

        public byte[] Image { get; set; }
    }
}
