/*
 * Base class for services that notify bindings; when OnPropertyChanged is called with no argument,
 * for example from a setter, the compiler supplies the calling property's name.
 */
namespace WellaRex.Help
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// 基础服务
    /// </summary>
    public abstract class BaseService : INotifyPropertyChanged
    {
        /// <summary>
        /// 绑定源属性变更事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性值变更回调方法
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        public void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
