/*
 * Picks a tree item's icon from its header string: a value containing a backslash gets the disk
 * drive image, and any other value gets the file image; both images are loaded from application
 * resources by pack URI.
 */
using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace AntivirusProject
{
    [ValueConversion(typeof(String), typeof(Boolean))]
    public class HeaderToImageConverter : IValueConverter
    {
        /// <summary>
        /// One shared instance that bindings can reference statically.
        /// </summary>
        public static HeaderToImageConverter Instance = new HeaderToImageConverter();

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // For example, C:\ yields diskdrive.png and report.txt yields file.png.
            if ((value as string).Contains("\\"))
            {
                Uri uriSource = new Uri(@"pack://application:,,,/Images/diskdrive.png");
                return new BitmapImage(uriSource);
            }
            else
            {
                Uri uriSource = new Uri(@"pack://application:,,,/Images/file.png");
                return new BitmapImage(uriSource);
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
