/*
 * Wraps a customer DTO with a message for responses, named "CustomerResult" in the same contract
 * namespace as CustomerDTO_V1.
 */
using System.Runtime.Serialization;

namespace Garsaza.CustomerPortal.Web.Models.DTO_V1
{
    [DataContract(Name = "CustomerResult", Namespace = "http://schemas.datacontract.org/2004/07/Garsaza.CustomerPortal.Web.Models")]
    public class CustomerResultDTO_V1
    {
        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public CustomerDTO_V1 Customer { get; set; }
    }
}
