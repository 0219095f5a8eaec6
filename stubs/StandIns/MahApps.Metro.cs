/*
 * Stand-in for the MahApps.Metro package, which no registry here serves: only the members the
 * program uses. MetroWindow is a plain WPF Window; TextBoxHelper.Watermark is an attached
 * property that stores the hint text. The XAML namespace the views use is mapped to this one.
 */
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }

    public static class TextBoxHelper
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.RegisterAttached(
            "Watermark", typeof(string), typeof(TextBoxHelper), new PropertyMetadata(null));

        public static string GetWatermark(DependencyObject element) => (string)element.GetValue(WatermarkProperty);

        public static void SetWatermark(DependencyObject element, string value) => element.SetValue(WatermarkProperty, value);
    }
}
