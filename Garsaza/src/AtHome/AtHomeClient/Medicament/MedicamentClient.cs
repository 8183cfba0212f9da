using System;
using System.Linq;
using Garsaza.AtHome.AtHomeClient;
using Garsaza.AtHome.Business.MedicalDomain.Model;
using Garsaza.AtHome.Infrastructure;
using Garsaza.AtHome.MedicalDomain.IO.Model;
using Garsaza.Common.Helpers;

namespace Garsaza.AtHome.AtHomeClient.Medicament
{
    /// <summary>
    /// Each call signs in afresh and opens new channels; failures return an empty array with
    /// succeeded set to false.
    /// </summary>
    public class MedicamentClient
    {
        private readonly AuthentificationServiceClient _authentificationService;

        private readonly string _atHomeUrl;
        private readonly string _apiKey;

        /// <summary>
        /// The API key doubles as the software identifier passed to the id lookups.
        /// </summary>
        public MedicamentClient(string apiKey, string apiSecret, string uniqueCode)
        {
            _authentificationService = new AuthentificationServiceClient(apiKey, apiSecret, uniqueCode);
            _atHomeUrl = new UrlAtHomeProvider(uniqueCode).GetUrlAtHome();
            _apiKey = apiKey;
        }

        public ServiceResult<PlanAdministration[]> RecherchePlanAdministrationParPatient(string idPatient)
        {
            var authResult = _authentificationService.Authenticate();
            // Only this method passes through the sign-in messages; the others report the generic
            // authentication code.
            if (!authResult.Succeeded)
                return new ServiceResult<PlanAdministration[]>(false, new PlanAdministration[0],
                    new[] { string.Join(Environment.NewLine, authResult.Messages.Select(m => m.Content)) });

            var service = new MedicamentService(_atHomeUrl, authResult.Entity);

            return service.RecherchePlanAdministrationParPatient(idPatient, _apiKey);
        }

        public ServiceResult<PlanAdministration[]> RecherchePlanAdministrationParPatients(string[] idsPatients)
        {
            var authResult = _authentificationService.Authenticate();
            if (!authResult.Succeeded)
                return new ServiceResult<PlanAdministration[]>(false, new PlanAdministration[0],
                    new[] { EnumHelper.ReadDescription<PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes>(PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.AuthenticationFailed) });

            var service = new MedicamentService(_atHomeUrl, authResult.Entity);

            return service.RecherchePlanAdministrationParPatients(idsPatients, _apiKey);
        }

        public ServiceResult<PlanAdministration[]> RecherchePlanAdministrationParUnite(string idUniteService)
        {
            var authResult = _authentificationService.Authenticate();
            if (!authResult.Succeeded)
                return new ServiceResult<PlanAdministration[]>(false, new PlanAdministration[0],
                       new[] { EnumHelper.ReadDescription<PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes>(PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.AuthenticationFailed) });

            var service = new MedicamentService(_atHomeUrl, authResult.Entity);

            return service.RecherchePlanAdministrationParUnite(idUniteService, _apiKey);
        }

        /// <summary>
        /// Plan ids are sent as they stand, with no id translation.
        /// </summary>
        public ServiceResult<Scan[]> RechercherScansParPlanAdministration(Guid[] idsPlansAdministrations)
        {
            var authResult = _authentificationService.Authenticate();
            if (!authResult.Succeeded)
                return new ServiceResult<Scan[]>(false, new Scan[0],
                    new[] { EnumHelper.ReadDescription<PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes>(PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.AuthenticationFailed) });

            var service = new MedicamentService(_atHomeUrl, authResult.Entity);

            return service.RechercherScansParPlanAdministration(idsPlansAdministrations);
        }
        /// <summary>
        /// The dose record goes to the service unchanged; only sign-in failure is handled here.
        /// </summary>
        public ServiceResult RenseignerPrise(Prise prise)
        {
            var authResult = _authentificationService.Authenticate();
            if (!authResult.Succeeded)
                return new ServiceResult(false,
                    new[] { EnumHelper.ReadDescription<PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes>(PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.AuthenticationFailed) });

            var service = new MedicamentService(_atHomeUrl, authResult.Entity);

            return service.RenseignerPrise(prise);
        }
    }

}
