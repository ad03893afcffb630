/*
 * Turns a Color into a radial gradient brush for a background. The color fills the inner three
 * quarters of the radius and then fades to semi-transparent white at the edge.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Data;

namespace CALNOREN.Xaml.UI.Data
{
    public sealed class BackgroundColorToRadialGradient : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TransformGroup transforms = new TransformGroup();
            // The transforms work in the brush's relative 0-1 box. They scale by 1.75 about the
            // center, skew and rotate at zero angle, and then move the gradient down by 0.175 of
            // the height.
            transforms.Children.Add(new ScaleTransform { CenterY = 0.5, CenterX = 0.5, ScaleY = 1.75, ScaleX = 1.75 });
            transforms.Children.Add(new SkewTransform { CenterY = 0.5, CenterX = 0.5 });
            transforms.Children.Add(new RotateTransform { CenterY = 0.5, CenterX = 0.5 });
            transforms.Children.Add(new TranslateTransform { Y = 0.175 });

            RadialGradientBrush radialGradientBrush = new RadialGradientBrush();
            radialGradientBrush.GradientOrigin = new Point(0.5, 0.5);
            radialGradientBrush.GradientStops.Add(
                new GradientStop { Color = (Color)value, Offset = 0.75 });
            radialGradientBrush.GradientStops.Add(
                new GradientStop { Color = Color.FromArgb(159, 255, 255, 255), Offset = 1.00 });
            radialGradientBrush.RelativeTransform = transforms;
            return radialGradientBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
