/*
 * Runs a WQL query built from the class, the property and an optional where-clause. It returns the
 * first non-null value of that property cast to T, or default(T) when no instance has one. Nothing
 * is caught, so a ManagementException, or an InvalidCastException when T differs from the
 * property's stored type, reaches the caller.
 */
using System.Management;

namespace ZenveTor.Utils
{
    public class WMIReader
    {
        /// <summary>
    /// 通过WMI查询信息
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="wmiScope">查询域</param>
    /// <param name="wmiObjName">查询对象名</param>
    /// <param name="wmiObjProperty">对象属性</param>
    /// <param name="condition">附加条件</param>
    /// <returns>返回属性值，不存在则返回泛型的默认值</returns>
        public T ReadByWMI<T>(string wmiScope, string wmiObjName, string wmiObjProperty, string condition = null)
        {
            string wmiQuery;
            if (string.IsNullOrWhiteSpace(condition))
            {
                wmiQuery = "Select " + wmiObjProperty + " FROM " + wmiObjName;
            }
            else
            {
                wmiQuery = "Select " + wmiObjProperty + " FROM " + wmiObjName + " where " + condition;
            }

            // The searcher and the collection are both disposed when the method returns, including
            // on the early return.
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(wmiScope, wmiQuery))
            using (ManagementObjectCollection collection = searcher.Get())
            {
                T result = default(T);

                foreach (ManagementBaseObject obj in collection)
                {
                    using (obj)
                    {
                        object o = obj[wmiObjProperty];

                        if (o != null)
                        {//.存在才转换
                            // Direct unboxing: T must equal the stored type, such as uint for a
                            // uint32 property; int would throw.
                            result = (T)o;

                            return result;
                        }
                    }
                }

                return result;
            }
        }
    }
}
