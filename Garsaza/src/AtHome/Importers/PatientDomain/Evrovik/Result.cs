/*
 * Carries an entity, a set of messages and an integer return code together as a data contract. The
 * two constructors differ only in argument order; the second takes the messages as params so
 * callers can list them inline. T must be a reference type.
 */
using System.Runtime.Serialization;

namespace Garsaza.AtHome.Importers.PatientDomain.Evrovik
{
    [DataContract]
    public class Result<T>
        where T : class
    {
        public Result(T entity, string[] messages, int returnCode)
        {
            Entity = entity;
            Messages = messages;
            ReturnCode = returnCode;
        }

        /// <summary>
        /// Called with no messages, Messages becomes an empty array rather than null.
        /// </summary>
        public Result(T entity, int returnCode, params string[] messages)
        {
            Entity = entity;
            Messages = messages;
            ReturnCode = returnCode;
        }


        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public T Entity { get; set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string[] Messages { get; set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public int ReturnCode { get; set; }
    }
}
