using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Garsaza.AtHome.Importers.PatientDomain.Evrovik;
using Garsaza.Common;

namespace Garsaza.AtHome.PatientDomain.IO.Evrovik
{
    /// <summary>
    /// Common patient fields for create and update requests; contract name is fixed so renaming the
    /// class does not change the wire format.
    /// </summary>
    [DataContract(Name = "PatientEtDossierBaseArgs")]
    public abstract class PatientWithDossierCSICommandArgsBaseV0
    {
        /// <summary>
        /// Built from a numeric id through ParseFromId, where unknown ids become Inconnu.
        /// </summary>
        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public Importers.PatientDomain.Evrovik.Civilite CiviliteId { get; set; }

        /// <summary>
        /// Required only applies where DataAnnotations validation is run on the request.
        /// </summary>
        [DataMember]
        [Required]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string Nom { get; set; }

        [DataMember]
        [Required]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string NomNaissance { get; set; }

        [DataMember]
        [Required]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string Prenom { get; set; }

        /// <summary>
        /// Required on an enum cannot detect absence, since an omitted value deserializes to the
        /// enum default.
        /// </summary>
        [DataMember]
        [Required]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public TVSexeIds SexeId { get; set; }

        [DataMember]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public ContactDTOV0[] InformationsContact { get; set; }

        [DataMember]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public AdresseDTOV0[] Adresses { get; set; }

        /// <summary>
        /// Nullable so that an absent value stays distinct from zero.
        /// </summary>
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

        /// <summary>
        /// Kept as text, separate from DateNaissance, so it need not be a valid calendar date.
        /// </summary>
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
        /// The number and its key travel in separate fields.
        /// </summary>
        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string NumeroSecu { get; set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string CleNumeroSecu { get; set; }

        /// <summary>
        /// Nullable: the branch may be left unset.
        /// </summary>
        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public decimal? AntenneId { get; set; }
    }
}
