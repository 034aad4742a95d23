/*
 * Names the commands the interface can issue for preview, extraction, compression and compression
 * of each file format.
 */
namespace WellaRex.Enums
{
    public enum OperationCommand
    {
        /// <summary>
        /// None is 0, so an unset field of this type reads as None.
        /// </summary>
        None,
        /// <summary>
        /// 预览文件
        /// </summary>
        FilePreview,
        /// <summary>
        /// 解压缩
        /// </summary>
        DesktopDeCompress,
        /// <summary>
        /// 解压至
        /// </summary>
        DeCompressTo,
        /// <summary>
        /// 解压到此
        /// </summary>
        DeCompressHere,
        /// <summary>
        /// 指定文件夹解压
        /// </summary>
        DeCompressToCustom,
        /// <summary>
        /// 压缩文件
        /// </summary>
        Compress,
        /// <summary>
        /// 立即压缩
        /// </summary>
        CompressNow,
        /// <summary>
        /// 立即解压
        /// </summary>
        UnzipNow,
        /// <summary>
        /// These members carry no comments. They take their implicit numbers from here, continuing
        /// after UnzipNow, so reordering them changes those numbers.
        /// </summary>
        ModuleDeCompressTo,
        ModuleCompress,
        PreviewUnzipNow,

        ImageCompress,

        VideoCompress,

        PdfCompress,

        WordCompress,

        PptCompress,
        FileWordPptCompress,
    }
}
