using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Garsaza.AtHome.MedicalDomain.IO.Model
{
    /// <summary>
    /// Person reference used for patient, prescriber and dose giver.
    /// </summary>
    [DataContract]
    public class Personne
    {
        /// <summary>
        /// Only the id is required; names and RPPS may be absent.
        /// </summary>
        [DataMember]
        [Required]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string Id { get; set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string Nom { get; set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string Prenom { get; set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string RPPS { get; set; }
    }
}
