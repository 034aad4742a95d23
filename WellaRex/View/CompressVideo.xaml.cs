/*
 * Code-behind for the video-compression settings panel; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace WellaRex.View
{
    /// <summary>
    /// 压缩视频设置
    /// </summary>
    public partial class CompressVideo : Border
    {
        /// <summary>
        /// 压缩视频设置
        /// </summary>
        public CompressVideo()
        {
            InitializeComponent();
        }
    }
}
