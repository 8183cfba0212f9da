using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Garsaza.AtHome.Business.MedicalDomain;
using Garsaza.AtHome.MedicalDomain.IO.Enum;
using Garsaza.AtHome.MedicalDomain.IO.Model;

namespace Garsaza.AtHome.Business.MedicalDomain.Model
{
    /// <summary>
    /// Simple service result with text messages.
    /// </summary>
    [DataContract]
    public class ServiceResult
    {
        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public bool Succeeded { get; set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string[] Messages { get; set; }

        public ServiceResult(){}

        public ServiceResult(bool succeeded, string[] messages)
        {
            Succeeded = succeeded;
            Messages = messages;
        }
    }

    [DataContract]
    public class ServiceResult<T> : ServiceResult
    {
        /// <summary>
        /// Leaves Messages null.
        /// </summary>
        public ServiceResult(bool succeeded, T entity)
        {
            Succeeded = succeeded;
            Entity = entity;
        }

        /// <summary>
        /// Messages given as params; none gives an empty array.
        /// </summary>
        public ServiceResult(bool succeeded, T entity, params string[] messages)
        {
            Succeeded = succeeded;
            Entity = entity;
            Messages = messages;
        }

        /// <summary>
        /// The entity is part of the contract, so T must be serializable.
        /// </summary>
        [DataMember]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public T Entity { get; set; }
    }
}
