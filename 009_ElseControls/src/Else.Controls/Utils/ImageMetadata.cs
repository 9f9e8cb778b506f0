/*
 * Writes and reads a text in the subject field of JPEG metadata, working entirely on byte arrays
 * in memory.
 */
using System.IO;
using System.Windows.Media.Imaging;
using Else.Base.Persistence;

namespace Else.Controls.Utils
{
    /// <summary>
    /// Reads and writes the "subject" of a JPEG image (the order files keep the barcode of the declaration there).
    /// </summary>
    public class ImageMetadata : IImageMetadata
    {
        public byte[] SetSubject(byte[] sourceImage, string value)
        {
            using (var source = new MemoryStream(sourceImage))
            using (var target = new MemoryStream())
            {
                // Only the first frame is kept. OnLoad decodes it fully before the source stream
                // is disposed.
                var frame = BitmapDecoder.Create(source, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad).Frames[0];
                // The frame gets this new metadata in place of its own, so the subject is the only
                // metadata written.
                var metadata = new BitmapMetadata("jpg") { Subject = value };
                // The image is re-encoded at quality 100, so the output bytes differ from the
                // source even when the subject is unchanged.
                var encoder = new JpegBitmapEncoder { QualityLevel = 100 };
                encoder.Frames.Add(BitmapFrame.Create(frame, null, metadata, null));
                encoder.Save(target);
                return target.ToArray();
            }
        }

        public string GetSubject(byte[] image)
        {
            using (var source = new MemoryStream(image))
            {
                var frame = BitmapDecoder.Create(source, BitmapCreateOptions.None, BitmapCacheOption.OnLoad).Frames[0];
                // Returns null when the image has no readable metadata or no subject.
                return (frame.Metadata as BitmapMetadata)?.Subject;
            }
        }
    }
}
