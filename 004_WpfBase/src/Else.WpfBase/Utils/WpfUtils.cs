/*
 * Static WPF helpers grouped around a few tasks. They look up dependency properties by name and
 * search the logical or visual tree for a named child. They harvest TextBlock texts and schedule
 * work on the application dispatcher. They measure text and render it to bitmaps and JPEG streams,
 * and they save and restore window placement. The dispatcher helpers share the invocationsRunning
 * counter, raising AllInvocationsFinished when it returns to zero. Only the Delegate overload of
 * InvokeDelayed and the helpers routed through it update that counter. RestoreWindow reads the
 * placement that SaveWindow writes into User.Default and then calls MoveWindowIntoView to clamp it
 * to the virtual screen. MeasureText uses glyph metrics and falls back to MeasureTextSize.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Else.Base.Settings;
using Else.Base.Utils;

namespace Else.WpfBase.Utils
{
    /// <summary>
    /// Various WPF related utilities
    /// </summary>
    public static class WpfUtils
    {
        #region --------------------------------------Public----------------------------------------------
        /// <summary>
        /// Needs the exact field name, such as "WidthProperty" rather than "Width". Returns null
        /// when no such public static field exists or its value is not a DependencyProperty.
        /// </summary>
        public static DependencyProperty GetDependencyPropertyByName(Type dependencyObjectType, string dpName)
        {
            DependencyProperty result = null;

            // FlattenHierarchy lets properties declared on a base class, such as those of
            // FrameworkElement, be found through a derived type.
            FieldInfo info = dependencyObjectType.GetField(dpName, BindingFlags.FlattenHierarchy | BindingFlags.Static | BindingFlags.Public);
            if (info != null)
            {
                result = info.GetValue(null) as DependencyProperty;
            }

            return result;
        }

        /// <summary>
        /// Depth-first search of the logical tree for the first T whose Name equals name. Each
        /// child is checked before its own subtree, and null is returned when nothing matches.
        /// </summary>
        public static T GetLogicalChild<T>(DependencyObject parent, string name) where T : Visual
        {
            T child = default(T);

            foreach (object obj in LogicalTreeHelper.GetChildren(parent))
            {
                DependencyObject depObj = obj as DependencyObject;
                if (depObj == null)
                {
                    continue;
                }
                // child is overwritten by the recursive result on the next step, so after a full
                // loop with no match it ends as null.
                child = obj as T;
                string currentName = (obj as FrameworkElement)?.Name;
                // The comparison is ordinal and case-sensitive. Because FrameworkElement names
                // default to empty, a null name matches only a T that is not a FrameworkElement.
                if (child != null && string.Equals(currentName, name))
                {
                    break;
                }
                child = GetLogicalChild<T>(depObj, name);
                if (child != null)
                {
                    break;
                }
            }

            return child;
        }

        /// <summary>
        /// Same search as GetLogicalChild but over the visual tree. The loop condition stops as
        /// soon as a recursive call returns a match.
        /// </summary>
        public static T GetVisualChild<T>(DependencyObject parent, string name) where T : Visual
        {
            T child = default(T);

            int numChildren = VisualTreeHelper.GetChildrenCount(parent);
            // The child == null test ends the loop after a match found deeper in the tree, which
            // replaces an explicit break.
            for (int i = 0; i < numChildren && child == null; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                string currentName = (v as FrameworkElement)?.Name;
                if (child != null && string.Equals(currentName, name))
                {
                    break;
                }
                child = GetVisualChild<T>(v, name);
            }

            return child;
        }

        /// <summary>
        /// Get the texts for TextBlock/Run elements of WPF window in VisualTree.
        /// </summary>
        /// <param name="texts"></param>
        public static void GetTexts(DependencyObject parent, List<string> texts)
        {
            // A null parent adds nothing. Otherwise texts are appended in pre-order, parent before
            // its descendants, and empty texts are skipped.
            if (parent != null)
            {
                var count = VisualTreeHelper.GetChildrenCount(parent);
                for (int i = 0; i < count; i++)
                {
                    var child = VisualTreeHelper.GetChild(parent, i);
                    var tb = child as TextBlock;
                    if (tb != null && !String.IsNullOrEmpty(tb.Text))
                    {
                        texts.Add(tb.Text);
                    }
                    var run = child as Run;
                    if (run != null && !String.IsNullOrEmpty(run.Text))
                    {
                        texts.Add(run.Text);
                    }
                    GetTexts(child, texts);
                }
            } 
        }

        /// <summary>
        /// Raised from the InvocationsRunning setter whenever the value becomes zero, with a null
        /// sender.
        /// </summary>
        public static event EventHandler AllInvocationsFinished;

        private static Dispatcher CurrentDispatcher => Application.Current?.Dispatcher;

        /// <summary>
        /// Any assignment of zero raises AllInvocationsFinished, including a direct assignment from
        /// outside this class.
        /// </summary>
        public static int InvocationsRunning
        {
            get
            {
                return invocationsRunning;
            }
            set
            {
                invocationsRunning = value;
                if (invocationsRunning == 0 && AllInvocationsFinished != null)
                {
                    AllInvocationsFinished(null, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Queues method on the application dispatcher and counts it in InvocationsRunning until
        /// its task completes. Returns null, without counting, when no Application exists.
        /// </summary>
        public static DispatcherOperation InvokeDelayed(Delegate method, DispatcherPriority priority = DispatcherPriority.ApplicationIdle, params object[] args)
        {
            if (method == null) throw new ArgumentNullException(nameof(method));

            if (CurrentDispatcher == null) return null;

            // The counter rises on the calling thread before queuing, so the continuation's
            // decrement cannot run first.
            InvocationsRunning++;
            var res = CurrentDispatcher.BeginInvoke(method, priority, args);
            // The continuation runs on any completion of the operation's task and may run off the
            // dispatcher thread. The event raised at zero can therefore arrive on that thread.
            res.Task.ContinueWith(t => InvocationsRunning--);

            return res;
        }

        /// <summary>
        /// Unlike the Delegate overload, this one does not touch InvocationsRunning, so work queued
        /// through it never delays AllInvocationsFinished.
        /// </summary>
        public static DispatcherOperation InvokeDelayed(Action action, DispatcherPriority priority = DispatcherPriority.ApplicationIdle, params object[] args)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));

            if (CurrentDispatcher == null) return null;

            return CurrentDispatcher.BeginInvoke(action, priority, args);
        }

        /// <summary>
        /// The explicit cast to Delegate selects the counting overload. Passing the Action directly
        /// would bind to the uncounted one.
        /// </summary>
        public static DispatcherOperation InvokeDelayedAsync(
            Action action,
            DispatcherPriority priority = DispatcherPriority.ApplicationIdle)
        {
            if (action == null)
                throw new ArgumentNullException(nameof(action));

            return InvokeDelayed((Delegate)action, priority, new object[] { });
        }

        /// <summary>
        /// Action&lt;T&gt; does not convert to Action, so this and the following generic overloads
        /// resolve to the counting Delegate overload, with the parameters packed into args.
        /// </summary>
        public static DispatcherOperation InvokeDelayed<T>(
            Action<T> action,
            T p1,
            DispatcherPriority priority = DispatcherPriority.ApplicationIdle)
        {
            return InvokeDelayed(action, priority, new object[] { p1 });
        }

        public static DispatcherOperation InvokeDelayed<T1, T2>(
            Action<T1, T2> action,
            T1 p1,
            T2 p2,
            DispatcherPriority priority = DispatcherPriority.ApplicationIdle)
        {
            return InvokeDelayed(action, priority, new object[] { p1, p2 });
        }

        public static DispatcherOperation InvokeDelayed<T1, T2, T3>(
            Action<T1, T2, T3> action,
            T1 p1,
            T2 p2,
            T3 p3,
            DispatcherPriority priority = DispatcherPriority.ApplicationIdle)
        {
            return InvokeDelayed(action, priority, new object[] { p1, p2, p3 });
        }

        public static DispatcherOperation InvokeDelayed<T1, T2, T3, T4>(
            Action<T1, T2, T3, T4> action,
            T1 p1,
            T2 p2,
            T3 p3,
            T4 p4, 
            DispatcherPriority priority = DispatcherPriority.ApplicationIdle)
        {
            return InvokeDelayed(action, priority, new object[] { p1, p2, p3, p4 });
        }

        public static DispatcherOperation InvokeDelayed<T1, T2, T3, T4, T5>(
            Action<T1, T2, T3, T4, T5> action,
            T1 p1,
            T2 p2,
            T3 p3,
            T4 p4,
            T5 p5,
            DispatcherPriority priority = DispatcherPriority.ApplicationIdle)
        {
            return InvokeDelayed(action, priority, new object[] { p1, p2, p3, p4, p5 });
        }

        /// <summary>
        /// Measures text in the Times New Roman family supplied by DefaultFontFamily, with normal
        /// style and weight and the DefaultFontStretch value.
        /// </summary>
        public static Size MeasureDefaultText(string text, double fontSize)
        {
            return MeasureText(text, DefaultFontFamily.Value, FontStyles.Normal, FontWeights.Normal,
                DefaultFontStretch.Value, fontSize);
        }

        /// <summary>
        /// Sums each character's advance width and takes the tallest advance height, both in em
        /// units scaled by fontSize. No kerning is applied. With fontSize 12 and glyph widths 0.5
        /// and 0.6 the width is 6 + 7.2 = 13.2. Empty text gives a zero size when a glyph typeface
        /// exists.
        /// </summary>
        public static Size MeasureText(
            string text,
            FontFamily fontFamily,
            FontStyle fontStyle,
            FontWeight fontWeight,
            FontStretch fontStretch,
            double fontSize)
        {
            Typeface typeface = new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);
            GlyphTypeface glyph;
            // Falls back to MeasureTextSize when the typeface has no glyph typeface.
            if (!typeface.TryGetGlyphTypeface(out glyph))
            {
                // GlyphTypeface cannot be retrieved - use approximation
                return MeasureTextSize(text, fontFamily, fontStyle, fontWeight, fontStretch, fontSize);
            }
            double totalWidth = 0.0;
            double height = 0.0;
            for (int n = 0; n < text.Length; n++)
            {
                ushort glyphIndex;
                // A single unmapped character makes the whole string fall back to MeasureTextSize,
                // discarding the widths summed so far.
                if (!glyph.CharacterToGlyphMap.TryGetValue(text[n], out glyphIndex))
                {
                    // Character has no glyph in this font - use approximation
                    return MeasureTextSize(text, fontFamily, fontStyle, fontWeight, fontStretch, fontSize);
                }
                double width = glyph.AdvanceWidths[glyphIndex] * fontSize;
                double gheight = glyph.AdvanceHeights[glyphIndex] * fontSize;
                if (gheight > height) // NOTE: take the tallest glyph in the string
                    height = gheight;
                totalWidth += width;
            }
            return new Size(totalWidth, height);
        }

        /// <summary>
        /// Measures with FormattedText in the current culture, left to right, using a pixelsPerDip
        /// of 1.25. The brush affects only drawing, not the size.
        /// </summary>
        public static Size MeasureTextSize(string text, FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, FontStretch fontStretch, double fontSize)
        {
            // Measure the text size with various system tools.
            // Used if the real GlyphTypeface has not been captured because
            // it is not present - or a design time.
            Typeface typeface = new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);

            FormattedText fmt =
                new FormattedText(
                    text,
                    CultureInfo.CurrentCulture,
                    System.Windows.FlowDirection.LeftToRight,
                    typeface,
                    fontSize,
                    Brushes.Black,
                    1.25);

            return new Size(fmt.Width, fmt.Height);
        }

        /// <summary>
        /// Lays out text with FormattedText and computes a padded size from the text, the pen
        /// thickness and the margin. It converts that size from 96-DPI units to pixels and draws a
        /// background rectangle and the text onto a RenderTargetBitmap.
        /// </summary>
        public static RenderTargetBitmap RenderTextOntoBitmap(string text, double dpiX, double dpiY, string font_name, double em_size, TextAlignment text_align, Brush bg_brush, Pen rect_pen, Brush text_brush, Thickness margin)
        {
            // Looks for a font file named after font_name among this assembly's Fonts resources.
            // If no family is found, the system font of that name is used.
            var families = Fonts.GetFontFamilies(new Uri($@"pack://application:,,,/Else.WpfBase;component/Fonts/{font_name}.ttf"));
            Typeface typeface = (families != null && families.Count > 0) ? new Typeface(families.First(), FontStyles.Normal, FontWeights.Normal, FontStretches.Normal) : new Typeface(font_name);
            FormattedText formattedText = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeface, em_size, text_brush, 1.25);
            formattedText.TextAlignment = text_align;

            // Subtracting OverhangLeading accounts for ink that extends before the text origin.
            double renderWidth = formattedText.Width - formattedText.OverhangLeading;
            double renderHeight = formattedText.Height;
            Point point = new Point(0d, 0d);
            // Without a maximum width, FormattedText places centered or right-aligned text around
            // or to the left of the origin. The origin therefore moves right by half or all of the
            // width to keep the text inside.
            if (text_align == TextAlignment.Center)
            {
                point.X = renderWidth / 2.0;
            }
            else if (text_align == TextAlignment.Right)
            {
                point.X = renderWidth;
            }
            // The pen stroke straddles the rectangle edge, so the size grows by one thickness and
            // the text shifts by half a thickness.
            if (rect_pen != null)
            {
                renderWidth += rect_pen.Thickness;
                renderHeight += rect_pen.Thickness;
                point.X += rect_pen.Thickness / 2.0;
                point.Y += rect_pen.Thickness / 2.0;
            }
            renderWidth += margin.Left + margin.Right;
            renderHeight += margin.Top + margin.Bottom;
            point.X += margin.Left;
            point.Y += margin.Top;

            // Converts 96-DPI units to pixels with one unit of slack, truncating. A renderWidth of
            // 100 at 600 DPI gives (101 × 600 / 96) = 631.25, which becomes 631 pixels.
            int bitmapWidth = (int)((renderWidth + 1.0) * dpiX / 96.0);
            int bitmapHeight = (int)((renderHeight + 1.0) * dpiY / 96.0);

            DrawingVisual drawingVisual = new DrawingVisual();
            var drawingContext = drawingVisual.RenderOpen();
            // The rectangle uses the pixel counts as its size, so at any DPI above 96 it covers at
            // least the whole bitmap.
            drawingContext.DrawRectangle(bg_brush, rect_pen, new Rect(0, 0, bitmapWidth, bitmapHeight));

            drawingContext.DrawText(formattedText, point);
            drawingContext.Close();

            RenderTargetBitmap resultBitmap = new RenderTargetBitmap(bitmapWidth, bitmapHeight, dpiX, dpiY, PixelFormats.Pbgra32);
            resultBitmap.Render(drawingVisual);

            return resultBitmap;
        }

        /// <summary>
        /// Renders text left-aligned in a fixed barcode font on white, with no border or margin, at
        /// the same DPI on both axes, and returns it as a JPEG stream.
        /// </summary>
        public static Stream TextToJpegBarcodeImageStream(string text, double fontSize = 12.0, double dpi = 600.0)
        {
            // Render IDAutomationHC39M barcode font onto bitmap.
            var bitmap = WpfUtils.RenderTextOntoBitmap(text, dpi, dpi, "IDAutomationHC39M", fontSize, TextAlignment.Left, System.Windows.Media.Brushes.White, null, Brushes.Black, new Thickness(0.0));

            // Convert bitmap to JPEG stream.
            return BitmapSourceToJpegImageStream(bitmap);
        }

        /// <summary>
        /// Encodes a single frame at quality 100 into a new MemoryStream. The caller owns the
        /// stream and should dispose it.
        /// </summary>
        public static Stream BitmapSourceToJpegImageStream(BitmapSource source)
        {
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            var bitmapFrame = BitmapFrame.Create(source);
            encoder.QualityLevel = 100;
            encoder.Frames.Add(bitmapFrame);
            MemoryStream memoryStream = new MemoryStream();
            encoder.Save(memoryStream);
            // Rewinds to the start so the caller can read the image immediately.
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }

        /// <summary>
        /// isSibe selects which of the two setting groups in User.Default is read. The remaining
        /// logic is the same for both.
        /// </summary>
        public static void RestoreWindow(Window window, bool isSibe)
        {
            if (window != null)
            {
                if (isSibe)
                {
                    // The position and size are applied only when all four values are present.
                    // Otherwise the window keeps its current bounds.
                    if (User.Default.UiWindowTopSiBe != null &&
                    User.Default.UiWindowLeftSiBe != null &&
                    User.Default.UiWindowWidthSiBe != null &&
                    User.Default.UiWindowHeightSiBe != null)
                    {
                        window.Top = (double)User.Default.UiWindowTopSiBe;
                        window.Left = (double)User.Default.UiWindowLeftSiBe;
                        window.Width = (double)User.Default.UiWindowWidthSiBe;
                        window.Height = (double)User.Default.UiWindowHeightSiBe;
                    }
                    // A saved state of "True", in any case, maximizes the window. An empty saved
                    // state defers to the application default, while any other value, such as
                    // "false", leaves the window normal even if the default says maximized.
                    if ((AppDefault.Default.UiStartupMaximizedSiBe && String.IsNullOrEmpty(User.Default.UiMaximizedStateSiBe)) || Boolean.TrueString.Equals(User.Default.UiMaximizedStateSiBe, StringComparison.OrdinalIgnoreCase))
                    {
                        window.WindowState = WindowState.Maximized;
                    }
                    MoveWindowIntoView(window);
                }
                else
                {
                    if (User.Default.UiWindowTop != null &&
                        User.Default.UiWindowLeft != null &&
                        User.Default.UiWindowWidth != null &&
                        User.Default.UiWindowHeight != null)
                    {
                        window.Top = (double)User.Default.UiWindowTop;
                        window.Left = (double)User.Default.UiWindowLeft;
                        window.Width = (double)User.Default.UiWindowWidth;
                        window.Height = (double)User.Default.UiWindowHeight;
                    }
                    if ((AppDefault.Default.UiStartupMaximized && String.IsNullOrEmpty(User.Default.UiMaximizedState)) || Boolean.TrueString.Equals(User.Default.UiMaximizedState, StringComparison.OrdinalIgnoreCase))
                    {
                        window.WindowState = WindowState.Maximized;
                    }
                    MoveWindowIntoView(window);
                }
            }
        }

        /// <summary>
        /// Writes the window's bounds into the isSibe-selected settings group of User.Default.
        /// Nothing here persists the settings or records the maximized state.
        /// </summary>
        public static void SaveWindow(Window window, bool isSibe)
        {
            if (window != null)
            {
                if (isSibe)
                {
                    // A maximized window stores its RestoreBounds, so a later restore returns to
                    // the normal-state placement.
                    if (window.WindowState == WindowState.Maximized)
                    {
                        // Use the RestoreBounds as the current values will be 0, 0 and the size of the screen.
                        User.Default.UiWindowTopSiBe = window.RestoreBounds.Top;
                        User.Default.UiWindowLeftSiBe = window.RestoreBounds.Left;
                        User.Default.UiWindowWidthSiBe = window.RestoreBounds.Width;
                        User.Default.UiWindowHeightSiBe = window.RestoreBounds.Height;
                    }
                    else
                    {
                        User.Default.UiWindowTopSiBe = window.Top;
                        User.Default.UiWindowLeftSiBe = window.Left;
                        User.Default.UiWindowWidthSiBe = window.Width;
                        User.Default.UiWindowHeightSiBe = window.Height;
                    }
                }
                else
                {
                    if (window.WindowState == WindowState.Maximized)
                    {
                        // Use the RestoreBounds as the current values will be 0, 0 and the size of the screen.
                        User.Default.UiWindowTop = window.RestoreBounds.Top;
                        User.Default.UiWindowLeft = window.RestoreBounds.Left;
                        User.Default.UiWindowWidth = window.RestoreBounds.Width;
                        User.Default.UiWindowHeight = window.RestoreBounds.Height;
                    }
                    else
                    {
                        User.Default.UiWindowTop = window.Top;
                        User.Default.UiWindowLeft = window.Left;
                        User.Default.UiWindowWidth = window.Width;
                        User.Default.UiWindowHeight = window.Height;
                    }
                }
            }
        }

        /// <summary>
        /// Shifts the window so it lies within the virtual screen and keeps its size. The bottom
        /// and right edges are corrected before the top and left, so a window larger than the
        /// screen ends with its top-left corner in view.
        /// </summary>
        public static void MoveWindowIntoView(Window window)
        {
            if (window != null)
            {
                var top = window.Top;
                var height = window.Height;
                var left = window.Left;
                var width = window.Width;
                var requiresCorrection = false;

                // Check whether the window is visible. Move it into view if required.
                if (top + height > SystemParameters.VirtualScreenHeight)
                {
                    // With VirtualScreenHeight 1080, top 900 and height 400, the bottom is 1300,
                    // so top becomes 680.
                    top = SystemParameters.VirtualScreenHeight - height;
                    requiresCorrection = true;
                }
                if (left + width > SystemParameters.VirtualScreenWidth)
                {
                    left = SystemParameters.VirtualScreenWidth - width;
                    requiresCorrection = true;
                }
                if (top < SystemParameters.VirtualScreenTop)
                {
                    // Applied after the bottom correction, so this wins when the window is taller
                    // than the screen.
                    top = SystemParameters.VirtualScreenTop;
                    requiresCorrection = true;
                }
                if (left < SystemParameters.VirtualScreenLeft)
                {
                    left = SystemParameters.VirtualScreenLeft;
                    requiresCorrection = true;
                }
                // Assigns back only when a bound was corrected. Height and Width are written
                // unchanged.
                if (requiresCorrection)
                {
                    window.Top = top;
                    window.Height = height;
                    window.Left = left;
                    window.Width = width;
                }
            }
        }

        #endregion --------------------------------------Public----------------------------------------------

        #region ------------------------------------Protected---------------------------------------------
        /// <summary>
        /// Converts to a 1-bit indexed format with a black-and-white palette and an alpha threshold
        /// of 0.
        /// </summary>
        private static FormatConvertedBitmap ConvertToBlackWhiteImage(BitmapSource source)
        {
            var monoImage = new FormatConvertedBitmap(
                source,
                PixelFormats.Indexed1,
                // You can specify your custom two color palette here:
                new BitmapPalette(new List<Color> { Colors.Black, Colors.White }),
                0);
            return monoImage;
        }

        #endregion ------------------------------------Protected---------------------------------------------

        #region -------------------------------------Private----------------------------------------------
        private static int invocationsRunning = 0;

        private static void TraceLog(Func<string> getMsgAction)
        {
        }

        // Font utils stuff
        private static DelayedInitValue<FontFamily> DefaultFontFamily = new DelayedInitValue<FontFamily>(() =>
        {
            // Supplies the family used by MeasureDefaultText.
            return new FontFamily("Times New Roman");
        });
        private static DelayedInitValue<FontStretch> DefaultFontStretch = new DelayedInitValue<FontStretch>(() =>
        {
            return new FontStretch();
        });
        #endregion -------------------------------------Private----------------------------------------------
    }
}
