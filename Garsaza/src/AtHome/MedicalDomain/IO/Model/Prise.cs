using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Garsaza.AtHome.MedicalDomain.IO.Enum;

namespace Garsaza.AtHome.MedicalDomain.IO.Model
{
    /// <summary>
    /// One dose of a plan; Etat, Commentaire, DateCreation and Donneur are publicly settable so a
    /// caller can record the administration.
    /// </summary>
    [DataContract]
    public class Prise
    {
        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public Guid PlanAdministrationId { get; internal set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public DateTime DateAdministration { get; internal set; }

        /// <summary>
        /// Required cannot detect an unset DateTime, which defaults to MinValue.
        /// </summary>
        [DataMember]
        [Required]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public DateTime DateCreation { get; set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public Moment Moment { get; internal set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public EtatPrise Etat { get; set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string Commentaire { get; set; }

        /// <summary>
        /// The person who gave the dose must be provided when validation runs.
        /// </summary>
        [DataMember]
        [Required]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public Personne Donneur { get; set; }
    }
}
