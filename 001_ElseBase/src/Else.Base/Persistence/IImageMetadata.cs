/*
 * Sets and reads the subject metadata of an image held as bytes; SetSubject returns the resulting
 * bytes.
 */
namespace Else.Base.Persistence
{
    public interface IImageMetadata
    {
        byte[] SetSubject(byte[] sourceImage, string value);

        string GetSubject(byte[] image);
    }
}
