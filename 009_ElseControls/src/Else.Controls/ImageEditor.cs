/*
 * Shows a picture kept as bytes and lets the user replace it with a file they pick. Init and the
 * load button both end in ShowImage, which sets the imageBytes field and the image element
 * together. A picked file is first re-encoded to JPEG through WpfUtils. GetImageData hands back
 * whatever ShowImage last kept.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Else.Base.ImageSelectHandler;
using Else.WpfBase.Utils;
using Microsoft.Win32;

namespace Else.Controls
{
    /// <summary>
    /// Shows an image (the photo of a declaration) and lets the user load another one from a file; the image is kept as JPEG.
    /// </summary>
    public class ImageEditor : ContentControl
    {
        /// <summary>
        /// Uniform scales the picture to fit the space below the button while keeping its aspect
        /// ratio.
        /// </summary>
        private readonly Image image = new Image { Stretch = System.Windows.Media.Stretch.Uniform };
        private byte[] imageBytes;

        public ImageEditor()
        {
            var btnLoad = new Button { Content = "Bild laden ...", Margin = new Thickness(0, 0, 0, 10), HorizontalAlignment = HorizontalAlignment.Left };
            btnLoad.Click += BtnLoad_Click;

            // The button is docked on top, and the image, added last, fills the rest because a
            // DockPanel stretches its last child by default.
            var panel = new DockPanel();
            DockPanel.SetDock(btnLoad, Dock.Top);
            panel.Children.Add(btnLoad);
            panel.Children.Add(image);
            Content = panel;
        }

        public void Init(ImageData data)
        {
            ShowImage(data?.Image);
        }

        public ImageData GetImageData()
        {
            // Returns null after an empty or missing image, and otherwise a new ImageData around
            // the kept array.
            return imageBytes == null ? null : new ImageData(imageBytes);
        }

        private void BtnLoad_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "Bilder|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff" };
            if (dialog.ShowDialog(Window.GetWindow(this)) != true)
                return;

            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            // OnLoad decodes the whole file during EndInit, so the file is not left open
            // afterwards.
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.UriSource = new Uri(dialog.FileName);
            bitmap.EndInit();

            using (var jpeg = (MemoryStream)WpfUtils.BitmapSourceToJpegImageStream(bitmap))
            {
                ShowImage(jpeg.ToArray());
            }
        }

        private void ShowImage(byte[] bytes)
        {
            // An empty array counts as no image, so GetImageData then returns null rather than an
            // empty picture.
            imageBytes = bytes == null || bytes.Length == 0 ? null : bytes;
            if (imageBytes == null)
            {
                image.Source = null;
                return;
            }

            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(imageBytes);
            bitmap.EndInit();
            image.Source = bitmap;
        }
    }
}
