using System.Runtime.Serialization;
using Garsaza.AtHome.Importers.PatientDomain.Evrovik;
using Garsaza.Common;

namespace Garsaza.AtHome.PatientDomain.IO.Evrovik
{
    /// <summary>
    /// Creation request; the establishment can be given by internal id or by external id.
    /// </summary>
    [DataContract(Name = "CreerPatientEtDossierArgs")]
    public class CreatePatientWithDossierCSICommandArgsV0 : PatientWithDossierCSICommandArgsBaseV0
    {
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
