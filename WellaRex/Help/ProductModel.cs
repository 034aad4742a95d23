/*
 * One product entry deserialized from Products.json. The JSON supplies the field name, the link, a
 * base64 thumbnail and a dictionary of per-culture names and descriptions. ProductService copies
 * the matching pair into DisplayName and Description, whose setters raise PropertyChanged so bound
 * views follow a language change. The thumbnail is decoded from the base64 text on every read.
 */
namespace WellaRex.Help
{
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// 产品对象
    /// </summary>
    public class ProductModel : INotifyPropertyChanged
    {
        /// <summary>
        /// 字段
        /// </summary>
        private string _displayName;

        /// <summary>
        /// 字段
        /// </summary>
        private string _description;

        /// <summary>
        /// 产品字段名
        /// </summary>
        [JsonProperty("FieldName")]
        public string FieldName { get; set; }

        /// <summary>
        /// 产品官网链接
        /// </summary>
        [JsonProperty("ProductHyperLink")]
        public string ProductHyperLink { get; set; }

        /// <summary>
        /// 多语言字典
        /// 键，语言字段名
        /// 值，产品信息对象
        /// </summary>
        [JsonProperty("MultiLanguageDictionary")]
        public Dictionary<string, ProductInformationModel> MultiLanguageDictionary { get; set; }

        /// <summary>
        /// 产品缩略图Base64编码
        /// </summary>
        [JsonProperty("ThumbBase64")]
        public string ThumbBase64 { get; set; }

        /// <summary>
        /// 绑定源属性改变接口
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 产品名称
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this._displayName;
            }

            set
            {
                this._displayName = value;
                // Raised on every assignment, even when the value is unchanged.
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.DisplayName)));
            }
        }

        /// <summary>
        /// 产品描述
        /// </summary>
        public string Description
        {
            get
            {
                return this._description;
            }

            set
            {
                this._description = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.Description)));
            }
        }

        /// <summary>
        /// 产品图片
        /// </summary>
        public BitmapSource ThumbBitmapSource
        {
            get
            {
                // A null, empty or whitespace-only string gives no image instead of a decode
                // error.
                if (string.IsNullOrWhiteSpace(this.ThumbBase64))
                {
                    return null;
                }

                // Text that is not valid base64 throws FormatException out of this getter.
                byte[] binaryData = System.Convert.FromBase64String(this.ThumbBase64);
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                // EndInit decodes from this stream, so bytes that are not a supported image format
                // throw there.
                bitmapImage.StreamSource = new MemoryStream(binaryData);
                bitmapImage.EndInit();
                return bitmapImage;
            }
        }
    }
}
