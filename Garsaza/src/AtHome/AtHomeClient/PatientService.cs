using System;
using System.ServiceModel;
using Garsaza.AtHome.Importers.PatientDomain.Evrovik;
using Garsaza.AtHome.PatientDomain.IO.Evrovik.a_Patient.Result.V0;

namespace Garsaza.AtHome.AtHomeClient
{
    /// <summary>
    /// Wraps one SOAP channel to the patient endpoint; the cookie is attached to every request by
    /// the inspector.
    /// </summary>
    internal class PatientService
    {
        private const string UrlSoapPatient = "/soap/v0/patient";

        private readonly IPatientService _channel;

        public PatientService(string urlAtHome, string authCookie)
        {
            // The exception message is the rejected value itself, not the parameter name.
            if (string.IsNullOrWhiteSpace(urlAtHome))
                throw new ArgumentException(urlAtHome);
            if (string.IsNullOrWhiteSpace(authCookie))
                throw new ArgumentException(authCookie);

            var endPointAdress = new EndpointAddress(urlAtHome + UrlSoapPatient);
            // Transport security is chosen only when the address starts with "https", otherwise
            // plain HTTP is used.
            var channelFactory = new ChannelFactory<IPatientService>(new BasicHttpBinding(urlAtHome.StartsWith("https") ? BasicHttpSecurityMode.Transport :
            BasicHttpSecurityMode.None) { OpenTimeout = TimeSpan.FromSeconds(10) }, endPointAdress);
            channelFactory.Endpoint.Behaviors.Add(new AtHomeActionInspectionBehavior(authCookie));
            _channel = channelFactory.CreateChannel();
        }

        public Result<CreatedPatientResultV0> CreerPatient(PatientDomain.IO.Evrovik.CreatePatientWithDossierCSICommandArgsV0 nouveauPatient)
        {
            return _channel.CreerPatientEtDossier(nouveauPatient);
        }

        public Result<UpdatedPatientResultV0> MiseAjourPatient(PatientDomain.IO.Evrovik.UpdatePatientWithDossierCSICommandArgsV0 patient)
        {
            return _channel.MettreAJourPatient(patient);
        }

        public Result<PatientResultV0> RecupererPatient(Guid dossierId)
        {
            return _channel.RecupererPatient(dossierId);
        }
    }
}
