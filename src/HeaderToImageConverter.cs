using System;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace AntivirusProject
{
    [ValueConversion(typeof(String), typeof(Boolean))]
    public class HeaderToImageConverter : IValueConverter
    {
        public static HeaderToImageConverter Instance = new HeaderToImageConverter();

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if ((value as string).Contains("\\"))
            {
                Uri uriSource = new Uri(@"pack://application:,,,/Images/diskdrive.png");
                BitmapImage Img = new BitmapImage(uriSource);
                return Img;
            }
            else
            {
                Uri uriSource = new Uri(@"pack://application:,,,/Images/file.png");
                BitmapImage Img = new BitmapImage(uriSource);
                return Img;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException("Cannot convert back");
        }
    }
}
