using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Garsaza.AtHome.PatientDomain.IO.Evrovik.a_Patient.Result.V0
{
    /// <summary>
    /// Returned after creation; the member name is pinned so the wire name stays stable.
    /// </summary>
    [DataContract(Name = "CreatedPatientEtDossier")]
    public class CreatedPatientResultV0
    {
        [Key]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        [DataMember(Name = "DossierId")]
        public Guid DossierId { get; set; }
    }
}
