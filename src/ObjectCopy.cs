/*
 * Makes a shallow copy by reflection: a value type is returned as is, and any other type is built
 * with its parameterless constructor and given every public writable, non-indexed property value
 * of the source.
 */
using System;
using System.Reflection;

namespace IL.Common
{
    /// <summary>
    /// 对象拷贝
    /// </summary>
    public static class ObjectCopy
    {
        /// <summary> 
        ///说明：复制对象浅表副本，使原有对象与Copy出的对象无联系，相互独立
        ///使用：实体类必须有默认构造函数，即Class A{public A(){}}That=this.Copy(),That不会引用this对象
        ///支持复制类型：值类型，引用类型 
        ///存在bug：string类型返回的是null，需要自己添加对string的支持，或者将string转换为字符数组进行处理
        /// </summary> 
        ///  <returns>参数类型的Copy</returns>
        public static object Copy(this object obj)
        {
            try
            {
                Type type = obj.GetType();
                if (type.IsValueType)//是否值类型，如果是则自动复制
                {
                    return obj;
                }
                // Throws for types with no public parameterless constructor, string included, so
                // those end in the catch.
                object copyObject = Activator.CreateInstance(type);
                PropertyInfo[] properties = type.GetProperties();
                // Values are assigned as they are, so reference-typed properties share objects
                // with the source, and fields are not copied.
                foreach (PropertyInfo item in properties)
                {
                    // Read-only and indexed properties are skipped.
                    if (item.CanWrite && item.GetIndexParameters().Length == 0)
                        item.SetValue(copyObject, item.GetValue(obj, null), null);
                }
                return copyObject;
            }
            catch (Exception ex)
            {
                // A null obj also ends here, since GetType throws; the error is logged and null
                // returned.
                LogHelper.LogError(ex);
                return null;
            }
        }
    }
}
