using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace Garsaza.AtHome.MedicalDomain.IO.Model
{
    /// <summary>
    /// Product of a plan; both fields are set only inside this assembly.
    /// </summary>
    [DataContract]
    public class Produit
    {
        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string Nom { get; internal set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        // ReSharper disable once MemberCanBePrivate.Global
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        public string CIS { get; internal set; }
    }
}
