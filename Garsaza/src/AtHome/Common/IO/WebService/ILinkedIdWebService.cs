using System.ServiceModel;
using Garsaza.AtHome.Business.MedicalDomain.Model;

namespace Garsaza.AtHome.Common.IO.WebService
{
    /// <summary>
    /// AtHome SOAP service turning a software's own ids into AtHome ids (/soap/v0/linkedId).
    /// </summary>
    [ServiceContract]
    public interface ILinkedIdWebService
    {
        [OperationContract]
        ServiceResult<decimal> RecherchePatientId(string idPatient, string idLogiciel);

        [OperationContract]
        ServiceResult<decimal[]> RecherchePatientIds(string[] idsPatients, string idLogiciel);

        [OperationContract]
        ServiceResult<decimal> RechercheUniteId(string idUniteService, string idLogiciel);
    }
}
