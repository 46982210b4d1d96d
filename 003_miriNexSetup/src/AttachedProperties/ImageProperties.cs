/*
 * Lets an Image show a vector Drawing with an optional brush. Both are set as attached values, and
 * a change to either one runs SetSource. SetSource wraps the drawing in a DrawingImage, reusing
 * the current Source when it already is one. When a brush is set, SetSource first recolors the
 * solid-colored geometry in the drawing tree. Whichever value is set last triggers the full
 * rebuild, so the two can be set in either order.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace miriNex.Setup.AttachedProperties
{
    public static class ImageProperties
    {
        /// <summary>
        /// The change callback casts d to Image, so setting this on any other element type throws
        /// InvalidCastException.
        /// </summary>
        public static readonly DependencyProperty DrawingProperty = DependencyProperty.RegisterAttached(
            "Drawing",
            typeof(Drawing),
            typeof(Image),
            new PropertyMetadata(null, (d, e) => SetSource((Image)d)));

        /// <summary>
        /// Changing only the brush reruns SetSource, which does nothing until a Drawing is also
        /// present.
        /// </summary>
        public static readonly DependencyProperty ForegroundBrushProperty = DependencyProperty.RegisterAttached(
            "ForegroundBrush",
            typeof(Brush),
            typeof(Image),
            new PropertyMetadata(null, (d, e) => SetSource((Image)d)));

        private static void SetSource(Image image)
        {
            Drawing drawing = GetDrawing(image);

            if (drawing == null)
            {
                return;
            }

            // Reusing an existing DrawingImage keeps the same Source object instead of creating a
            // new one on every property change.
            var drawingImage = image.Source as DrawingImage ?? new DrawingImage();

            Brush foregroundBrush = GetForegroundBrush(image);

            if (foregroundBrush != null)
            {
                // SetBrush changes the Drawing object itself in place, not a copy of it.
                SetBrush(drawing, foregroundBrush);
            }

            drawingImage.Drawing = drawing;

            image.Source = drawingImage;
        }

        /// <summary>
        /// Walks the drawing tree depth-first. Groups recurse into their children. A
        /// GeometryDrawing whose current Brush is a SolidColorBrush gets the new brush. Other
        /// GeometryDrawings, such as those with a null or gradient brush, are left alone. Any other
        /// Drawing subtype throws ArgumentOutOfRangeException. Because the test looks at the
        /// current brush, a geometry once given a non-solid foreground brush is skipped on later
        /// calls.
        /// </summary>
        private static void SetBrush(Drawing drawing, Brush foregroundBrush)
        {
            switch (drawing)
            {
                case DrawingGroup drawingGroup:
                    foreach (Drawing child in drawingGroup.Children)
                    {
                        SetBrush(child, foregroundBrush);
                    }

                    break;
                case GeometryDrawing geometryDrawing when geometryDrawing.Brush is SolidColorBrush:
                    geometryDrawing.SetValue(GeometryDrawing.BrushProperty, foregroundBrush);

                    break;
                case GeometryDrawing _:
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(drawing));
            }
        }

        public static Drawing GetDrawing(UIElement element)
        {
            return (Drawing)element.GetValue(DrawingProperty);
        }

        public static void SetDrawing(UIElement element, Drawing value)
        {
            element.SetValue(DrawingProperty, value);
        }

        public static Brush GetForegroundBrush(UIElement element)
        {
            return (Brush)element.GetValue(ForegroundBrushProperty);
        }

        public static void SetForegroundBrush(UIElement element, Brush value)
        {
            element.SetValue(ForegroundBrushProperty, value);
        }
    }
}
