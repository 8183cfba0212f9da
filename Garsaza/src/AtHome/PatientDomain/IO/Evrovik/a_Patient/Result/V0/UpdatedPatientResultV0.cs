using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Garsaza.AtHome.PatientDomain.IO.Evrovik.a_Patient.Result.V0
{
    /// <summary>
    /// The property is exposed on the wire as "Id", not under its C# name.
    /// </summary>
    [DataContract(Name = "UpdatedPatient")]
    public class UpdatedPatientResultV0
    {
        [Key]
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        [DataMember(Name = "Id")]
        public Guid DossierCSIId { get; set; }
    }
}
