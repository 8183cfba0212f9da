using System;
using Garsaza.AtHome.Importers.PatientDomain.Evrovik;
using Garsaza.AtHome.PatientDomain.IO.Evrovik.a_Patient.Result.V0;
using Garsaza.Common.Helpers;

namespace Garsaza.AtHome.AtHomeClient
{
    /// <summary>
    /// Each call signs in afresh and builds a new patient channel, so no cookie is cached between
    /// calls.
    /// </summary>
    public class Client
    {
        private readonly IAuthentificationServiceClient _authentificationServiceClient;

        private readonly string _urlAtHome;

        /// <summary>
        /// The AtHome address is resolved once here, while Authenticate resolves it again on every
        /// call.
        /// </summary>
        public Client(string apiKey, string apiSecret, string uniqueCode)
        {
            _authentificationServiceClient = new AuthentificationServiceClient(apiKey, apiSecret, uniqueCode);
            _urlAtHome = new UrlAtHomeProvider(uniqueCode).GetUrlAtHome();
        }
        
        /// <summary>
        /// Failed sign-in yields a null entity with status 2004 instead of an exception.
        /// </summary>
        public Result<CreatedPatientResultV0> CreerPatient(PatientDomain.IO.Evrovik.CreatePatientWithDossierCSICommandArgsV0 nouveauPatient)
        {
            var authResult = _authentificationServiceClient.Authenticate();
            if (!authResult.Succeeded)
                return new Result<CreatedPatientResultV0>(null, new[] { EnumHelper.ReadDescription<PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes>(PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.AuthenticationFailed) }, (int)PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.AuthenticationFailed);

            var  service = new PatientService(_urlAtHome, authResult.Entity);
            return service.CreerPatient(nouveauPatient);
        }

        public Result<UpdatedPatientResultV0> MiseAjourPatient(PatientDomain.IO.Evrovik.UpdatePatientWithDossierCSICommandArgsV0 patient)
        {
            var authResult = _authentificationServiceClient.Authenticate();
            if (!authResult.Succeeded)
                return new Result<UpdatedPatientResultV0>(null, new[] { EnumHelper.ReadDescription<PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes>(PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.AuthenticationFailed) }, (int)PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.AuthenticationFailed);

            var service = new PatientService(_urlAtHome, authResult.Entity);
            
            return service.MiseAjourPatient(patient);
        }

        public Result<PatientResultV0> RecupererPatient(Guid dossierId)
        {
            var authResult = _authentificationServiceClient.Authenticate();
            if (!authResult.Succeeded)
                return new Result<PatientResultV0>(null, new[] { EnumHelper.ReadDescription<PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes>(PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.AuthenticationFailed) }, (int)PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.AuthenticationFailed);

            var service = new PatientService(_urlAtHome, authResult.Entity);

            return service.RecupererPatient(dossierId);
        }

        /// <summary>
        /// Signs in under the configured code but looks up the address for codeInstance; 2003 means
        /// no address, 200 success.
        /// </summary>
        public Result<string> ObtenirUrlAtHome(string codeInstance)
        {
            var authentificationResult = _authentificationServiceClient.Authenticate();
            if (!authentificationResult.Succeeded)
                return new Result<string>(null, new[] { EnumHelper.ReadDescription<PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes>(PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.AuthenticationFailed) }, (int)PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.AuthenticationFailed);

            var urlAtHome = new UrlAtHomeProvider(codeInstance).GetUrlAtHome();
            if (string.IsNullOrEmpty(urlAtHome))
                return new Result<string>(urlAtHome, new[] { EnumHelper.ReadDescription<PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes>(PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.UrlCannotBeObtained) }, (int)PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.UrlCannotBeObtained);

            return new Result<string>(urlAtHome, new[] { EnumHelper.ReadDescription<PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes>(PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.Success) }, (int)PatientDomain.IO.Evrovik.a_Patient.Model.ReturnCodes.Success);
        }
    }
}
