/*
 * Defines the customer shapes exchanged by the portal's web layer: a customer with its modules,
 * each module's name, URL and version, and the arguments for syncing application references. The
 * data contracts set names and an explicit namespace, so on the wire the types are called
 * "Customer" and "ModuleInformation" whatever the C# class names are. The constructors assign new
 * Guids and an empty module list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using Garsaza.Common.Setup;
using Newtonsoft.Json;

namespace Garsaza.CustomerPortal.Web.Models
{
    [DataContract(Name = "Customer", Namespace = "http://schemas.datacontract.org/2004/07/Garsaza.CustomerPortal.Web.Models")]
    public class CustomerDTO_V1
    {
        public CustomerDTO_V1()
        {
            // The data contract serializer does not run constructors, so a deserialized customer
            // whose payload omits the module list keeps it null.
            Id = System.Guid.NewGuid();
            ModulesInformation = new List<ModuleInformationDTO_V1>();
        }

        [DataMember]
        public System.Guid Id { get; set; }

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string UniqueCode { get; set; }

        [DataMember]
        public ICollection<ModuleInformationDTO_V1> ModulesInformation { get; set; }

        [DataMember]
        public string TemporaryFirstFiness { get; set; }

        [DataMember]
        public DeploymentChannel DeploymentChannel { get; set; }

        [DataMember]
        public string Server { get; set; }
    }

    [DataContract(Name = "ModuleInformation", Namespace = "http://schemas.datacontract.org/2004/07/Garsaza.CustomerPortal.Web.Models")]
    public class ModuleInformationDTO_V1
    {
        public ModuleInformationDTO_V1()
        {
            // Every module starts with a fresh Guid, which a mapper must overwrite to keep an
            // existing identity.
            Id = System.Guid.NewGuid();
        }

        [DataMember]
        public System.Guid Id { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Url { get; set; }
        [DataMember]
        public string Version { get; set; }
    }

    /// <summary>
    /// Arguments permettant la synchronisation des références applicatives entre CustomerPortal et Orchestrator
    /// </summary>
    public class SyncAppRepositoryInfoArgs
    {
        public System.Guid CustomerId { get; set; }
        public string ServerName { get; set; }
        /// <summary>
        /// The deployment channel travels here as a plain int, unlike the DeploymentChannel enum in
        /// CustomerDTO_V1.
        /// </summary>
        public int DeploymentChannel { get; set; }
    }
}
