using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Garsaza.AtHome.MedicalDomain.IO.Model
{
    /// <summary>
    /// Administration plan; setters are internal so only this assembly fills it, while the
    /// serializer can still set the members.
    /// </summary>
    [DataContract]
    public class PlanAdministration
    {
        /// <summary>
        /// Also carried by each Prise and the Scan to tie them back to this plan.
        /// </summary>
        [DataMember]
        public Guid Id { get; internal set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public Produit Produit { get; internal set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string Modalite { get; internal set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string Posologie { get; internal set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public Prise[] Prises { get; internal set; }

        /// <summary>
        /// Debut and Fin are not nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public DateTime Debut { get; internal set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public DateTime Fin { get; internal set; }

        [DataMember]
        public Personne Patient { get; internal set; }

        [DataMember]
        public Personne Prescripteur { get; internal set; }

        [DataMember]
        public string AnalysePharmaceutique { get; internal set; }
        /// <summary>
        /// Optional scanned document of the prescription.
        /// </summary>
        [DataMember]
        public Scan Scan { get; internal set; }
    }
}
