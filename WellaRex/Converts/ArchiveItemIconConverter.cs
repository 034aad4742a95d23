/*
 * Picks the small icon shown for each archive entry in a bound list. The entry that leads back up
 * gets a bundled image, and all folders share one default folder icon loaded once. Files get the
 * icon for their extension from IconHelper, kept in a static dictionary so each extension is
 * fetched only once per process. Any value that is not an ArchiveItem gives null, and the
 * conversion works one way only.
 */
namespace WellaRex.Converts
{
    using global::System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;
    using WellaRex.Help;
    using WellaRex.SevenZipWarpper;

    /// <summary>
    /// 转换项图标转换器
    /// </summary>
    internal class ArchiveItemIconConverter : IValueConverter
    {
        /// <summary>
        /// 文件后缀类型名称
        /// </summary>
        private static readonly Dictionary<string, BitmapSource> FileExtensionIcons = new Dictionary<string, BitmapSource>();

        /// <summary>
        /// 默认文件夹图标
        /// </summary>
        private static readonly BitmapSource DefaultFolderIcon = IconHelper.GetDefaultIcon(IconHelper.IconSize.Small, false, true);

        /// <summary>
        /// 获取文件扩展名图标并缓存
        /// </summary>
        /// <param name="fileName">文件扩展名</param>
        /// <returns>文件扩展名图标</returns>
        private static BitmapSource GetFileExtensionIcon(string fileName)
        {
            // Lower-casing makes "Report.PDF" and "notes.pdf" share the ".pdf" entry; a name
            // without an extension gives "", which is cached like any other key.
            string fileExtension = Path.GetExtension(fileName).ToLower();
            if (FileExtensionIcons.TryGetValue(fileExtension, out BitmapSource tempValue))
            {
                return tempValue;
            }
            else
            {
                BitmapSource image = IconHelper.GetIcon(fileExtension, IconHelper.IconSize.Small, true);
                // The cache only grows, by one entry per distinct extension seen.
                FileExtensionIcons.Add(fileExtension, image);
                return image;
            }
        }

        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="value">源操作对象</param>
        /// <param name="targetType">转化类型</param>
        /// <param name="parameter">解析类型</param>
        /// <param name="culture">区域编码</param>
        /// <returns>转换后的对象</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ArchiveItem item)
            {
                if (item.IsBackItem)
                {
                    // A new image is created for each back item rather than cached; the relative
                    // URI resolves against the application's resources.
                    return new BitmapImage(new Uri("/Image/back.png", UriKind.Relative));
                }

                return item.IsFolder ? DefaultFolderIcon : GetFileExtensionIcon(item.Name);
            }

            return null;
        }

        /// <summary>
        /// 转换返回
        /// </summary>
        /// <param name="value">源操作对象</param>
        /// <param name="targetType">返回对象</param>
        /// <param name="parameter">解析类型</param>
        /// <param name="culture">区域编码</param>
        /// <returns>转换后的对象</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
