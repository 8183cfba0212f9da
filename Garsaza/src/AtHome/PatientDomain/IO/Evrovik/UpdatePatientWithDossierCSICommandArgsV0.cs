using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Garsaza.Common;

namespace Garsaza.AtHome.PatientDomain.IO.Evrovik
{
    /// <summary>
    /// Update request; DossierId selects the record to change.
    /// </summary>
    [DataContract(Name = "MettreAJourPatientArgs")]
    public class UpdatePatientWithDossierCSICommandArgsV0 : PatientWithDossierCSICommandArgsBaseV0
    {
        /// <summary>
        /// Required cannot detect an omitted Guid, which arrives as Guid.Empty.
        /// </summary>
        [DataMember]
        [Required]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public Guid DossierId { get; set; }

        [DataMember]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public decimal? EtablissementGeographiqueId { get; set; }

        [DataMember]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string EtablissementGeographiqueIdExterne { get; set; }
    }
}
