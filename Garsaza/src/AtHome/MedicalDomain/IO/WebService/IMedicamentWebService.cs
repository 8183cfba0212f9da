using System;
using System.ServiceModel;
using Garsaza.AtHome.Business.MedicalDomain.Model;
using Garsaza.AtHome.MedicalDomain.IO.Model;

namespace Garsaza.AtHome.MedicalDomain.IO.WebService
{
    /// <summary>
    /// AtHome SOAP service of administration plans, their scans and doses (/soap/v0/medicament);
    /// patients and units are named by their AtHome ids.
    /// </summary>
    [ServiceContract]
    public interface IMedicamentWebService
    {
        [OperationContract]
        ServiceResult<PlanAdministration[]> RecherchePlanAdministrationParPatient(decimal idPatient);

        [OperationContract]
        ServiceResult<PlanAdministration[]> RecherchePlanAdministrationParPatients(decimal[] idsPatients);

        [OperationContract]
        ServiceResult<PlanAdministration[]> RecherchePlanAdministrationParUnite(decimal idUniteService);

        [OperationContract]
        ServiceResult<Scan[]> RechercherScansParPlanAdministration(Guid[] idsPlansAdministrations);

        [OperationContract]
        ServiceResult RenseignerPrise(Prise prise);
    }
}
