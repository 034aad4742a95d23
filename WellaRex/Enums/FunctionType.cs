/*
 * Lists the tool's feature kinds: image, archive, extraction, video, PDF, Word, PowerPoint and a
 * combined document kind.
 */
namespace WellaRex.Enums
{
    /// <summary>
    /// The values are numbered 0 to 7 implicitly in declaration order. Inserting a member shifts
    /// every value after it.
    /// </summary>
    public enum FunctionType
    {
        /// <summary>
        /// 图片压缩
        /// </summary>
        ImageCompression,
        /// <summary>
        /// 文件压缩
        /// </summary>
        FileCompression,
        /// <summary>
        /// 文件解压
        /// </summary>
        FileUnzip,
        /// <summary>
        /// 视频压缩
        /// </summary>
        VideoCompression,
        /// <summary>
        /// PDF压缩
        /// </summary>
        PdfCompress,
        /// <summary>
        /// DOC压缩
        /// </summary>
        WordCompress,
        /// <summary>
        /// PPT压缩
        /// </summary>
        PptCompress,
        /// <summary>
        /// FileWordPptCompress压缩
        /// </summary>
        FileWordPptCompress,
    }
}
