using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace Garsaza.AtHome.Importers.PatientDomain.Evrovik
{
    /// <summary>
    /// Adresse telvitale
    /// </summary>
    [DataContract(Name = "Adresse")]
    public class AdresseDTOV0
    {
        /// <summary>
        /// Adresse (ligne, ligne)
        /// </summary>
        [DataMember]
        [Required]
        public string[] AdresseDetail { get; set; }

        /// <summary>
        /// Ville
        /// </summary>
        [DataMember]
        [Required]
        public string NomVille { get; set; }

        /// <summary>
        /// Code postal
        /// </summary>
        [DataMember]
        [Required]
        public string CodePostal { get; set; }

        /// <summary>
        /// Code pays (ISO 3166-1)
        /// </summary>
        [IgnoreDataMember]
        public string CodePays { get; set; }

        /// <summary>
        /// Périodes de validité
        /// </summary>
        [DataMember]
        [Required]
        public PeriodeDTOV0[] PeriodeValidite { get; set; }
    }


    /// <summary>
    /// Contact telvitale
    /// </summary>
    [DataContract(Name = "Contact")]
    public class ContactDTOV0 : IValidatableObject
    {
        /// <summary>
        /// Type de contact
        /// </summary>
        [DataMember]
        [Required]
        public ContactSystem Systeme { get; set; }

        /// <summary>
        /// Valeur
        /// </summary>
        [DataMember]
        [Required]
        public string Valeur { get; set; }

        /// <summary>
        /// Périodes de validité
        /// </summary>
        [DataMember]
        [Required]
        public PeriodeDTOV0[] PeriodeValidite { get; set; }

        /// <summary>
        /// Also rejects an empty string, which the Required attribute alone allows through when
        /// empty strings are permitted.
        /// </summary>
        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (string.IsNullOrEmpty(Valeur))
            {
                yield return new ValidationResult("La valeur est obligatoire.");
            }
        }
    }
}
