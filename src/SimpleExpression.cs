/*
 * Base for single-property comparisons. It stores a dotted property path and one comparison value,
 * validates the path and serializes both, while subclasses such as EqExpression, GeExpression and
 * GtExpression build the LINQ node.
 */
using System;
using System.Runtime.Serialization;
using System.Text;

namespace Bravaria.Linq.Criterion
{
    /// <summary>
    /// シンプルな式 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public abstract class SimpleExpression<T> : AbstractExpression<T>
        where T : class
    {
        /// <summary>
        /// 値
        /// </summary>
        public object Value { get; private set; }
        
        /// <summary>
        /// プロパティ名
        /// </summary>
        public string PropertyName { get; private set; }

        
        /// <summary>
        /// Creates new instance of <see cref="SimpleExpression{T}"/>
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public SimpleExpression(string propertyName, object value)
        {
            // Only the name is checked. A null value is kept and is accepted later only if the
            // property's type can hold null.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
           
            this.PropertyName = propertyName;
            this.Value = value;
        }

        /// <summary>
        /// デシリアライズ用
        /// </summary>
        protected SimpleExpression(SerializationInfo info, StreamingContext context)
        {
            // The value is read back as object, so its runtime type must be one the
            // deserialization binder allows.
            this.Value = info.GetValue("Value", typeof(object));
            this.PropertyName = info.GetString("PropertyName");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Value", this.Value);
            info.AddValue("PropertyName", this.PropertyName);
        }
    }
}
