using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Garsaza.AtHome.MedicalDomain.IO.Model
{
    /// <summary>
    /// Scan image; these are public fields, still serialized through DataMember.
    /// </summary>
    [DataContract]
    public class Scan
    {
        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public Guid PlanAdministrationId;

        /// <summary>
        /// Raw image bytes, sent whole inside the message.
        /// </summary>
        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public byte[] Image;
    }
}
