using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Garsaza.AtHome.PatientDomain.IO.Evrovik.a_Patient.Result.V0
{
    /// <summary>
    /// Patient as sent back to the import service, mirroring the request fields plus DossierId.
    /// </summary>
    [DataContract(Name = "Patient")]
    public class PatientResultV0
    {
        /// <summary>
        /// Required does not reject Guid.Empty.
        /// </summary>
        [DataMember]
        [Required]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public Guid DossierId { get; set; }

        [DataMember]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public Importers.PatientDomain.Evrovik.Civilite CiviliteId { get; set; }

        [DataMember]
        [Required]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string Nom { get; set; }

        [DataMember]
        [Required]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string NomNaissance { get; set; }

        [DataMember]
        [Required]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string Prenom { get; set; }

        /// <summary>
        /// Uses the import service's sex codes, not the referential ones.
        /// </summary>
        [DataMember]
        [Required]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public Importers.PatientDomain.Evrovik.TVSexeIds SexeId { get; set; }

        [DataMember]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public Importers.PatientDomain.Evrovik.ContactDTOV0[] InformationsContact { get; set; }

        [DataMember]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public Importers.PatientDomain.Evrovik.AdresseDTOV0[] Adresses { get; set; }

        [DataMember]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public int? OrdreNaissance { get; set; }

        [DataMember]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public DateTime? DateNaissance { get; set; }

        [DataMember]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string DateNaissanceLunaire { get; set; }

        [DataMember]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public DateTime? DateDeces { get; set; }

        /// <summary>
        /// The number and its key are returned as separate fields.
        /// </summary>
        [DataMember]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string NumeroSecu { get; set; }

        [DataMember]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string CleNumeroSecu { get; set; }
    }
}
