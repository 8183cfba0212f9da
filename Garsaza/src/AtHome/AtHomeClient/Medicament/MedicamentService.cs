using System;
using System.ServiceModel;
using Garsaza.AtHome.AtHomeClient;
using Garsaza.AtHome.Business.MedicalDomain.Model;
using Garsaza.AtHome.Common.IO.WebService;
using Garsaza.AtHome.MedicalDomain.IO.Model;
using Garsaza.AtHome.MedicalDomain.IO.WebService;

namespace Garsaza.AtHome.AtHomeClient.Medicament
{
    /// <summary>
    /// Holds two channels sharing one cookie: one translates external ids to AtHome ids, the other
    /// serves plans, scans and doses.
    /// </summary>
    internal class MedicamentService
    {
        private const string UrlSoapMedicament = "/soap/v0/medicament";
        private const string UrlSoapLinkedId = "/soap/v0/linkedId";

        private IMedicamentWebService _channelMedicament;

        private ILinkedIdWebService _channelLinkedId;

        public MedicamentService(string atHomeUrl, string cookie)
        {
            // Each channel gets its own inspector instance since a behaviour is added to one
            // endpoint.
            MedicamentChannel(atHomeUrl, new AtHomeActionInspectionBehavior(cookie));
            LinkedIdChannel(atHomeUrl, new AtHomeActionInspectionBehavior(cookie));
        }

        private void MedicamentChannel(string atHomeUrl, AtHomeActionInspectionBehavior atHomeActionInspectionBehavior)
        {
            var endPointAdress = new EndpointAddress(atHomeUrl + UrlSoapMedicament);
            // Replies up to 20 MB are accepted on this channel, e.g. 20*1024*1024 = 20,971,520
            // bytes; larger ones fail.
            var channelFactory = new ChannelFactory<IMedicamentWebService>(new BasicHttpBinding(atHomeUrl.StartsWith("https")
                    ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None) {OpenTimeout = TimeSpan.FromSeconds(10), MaxReceivedMessageSize = 20*1024*1024},
                endPointAdress);
            channelFactory.Endpoint.Behaviors.Add(atHomeActionInspectionBehavior);
            _channelMedicament = channelFactory.CreateChannel();
        }

        private void LinkedIdChannel(string atHomeUrl, AtHomeActionInspectionBehavior atHomeActionInspectionBehavior)
        {
            var endPointAdress = new EndpointAddress(atHomeUrl + UrlSoapLinkedId);
            // Left at binding defaults for timeout and message size.
            var channelFactory = new ChannelFactory<ILinkedIdWebService>(new BasicHttpBinding(atHomeUrl.StartsWith("https") ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None), endPointAdress);
            channelFactory.Endpoint.Behaviors.Add(atHomeActionInspectionBehavior);
            _channelLinkedId = channelFactory.CreateChannel();
        }

        /// <summary>
        /// The external patient id is mapped through the linked-id service first; a failed mapping
        /// is returned with its messages.
        /// </summary>
        public ServiceResult<PlanAdministration[]> RecherchePlanAdministrationParPatient(string idPatient, string idLogiciel)
        {
            var idPatientResultLinkedId = _channelLinkedId.RecherchePatientId(idPatient, idLogiciel);
            if (!idPatientResultLinkedId.Succeeded)
                return new ServiceResult<PlanAdministration[]>(false, new PlanAdministration[0], idPatientResultLinkedId.Messages);
            return _channelMedicament.RecherchePlanAdministrationParPatient(idPatientResultLinkedId.Entity);
        }

        public ServiceResult<PlanAdministration[]> RecherchePlanAdministrationParPatients(string[] idsPatients, string idLogiciel)
        {
            var idsPatientsResultLinkedId = _channelLinkedId.RecherchePatientIds(idsPatients, idLogiciel);

            return _channelMedicament.RecherchePlanAdministrationParPatients(idsPatientsResultLinkedId.Entity);
        }
        public ServiceResult<Scan[]> RechercherScansParPlanAdministration(Guid[] idsPlansAdministrations)
        {
            return _channelMedicament.RechercherScansParPlanAdministration(idsPlansAdministrations);
        }
        /// <summary>
        /// Same two-step lookup as for patients, keyed on the service unit.
        /// </summary>
        public ServiceResult<PlanAdministration[]> RecherchePlanAdministrationParUnite(string idUniteService, string idLogiciel)
        {
            var idUniteResultLinkedId = _channelLinkedId.RechercheUniteId(idUniteService, idLogiciel);
            if (!idUniteResultLinkedId.Succeeded)
                return new ServiceResult<PlanAdministration[]>(false, new PlanAdministration[0], idUniteResultLinkedId.Messages);
            return _channelMedicament.RecherchePlanAdministrationParUnite(idUniteResultLinkedId.Entity);
        }

        public ServiceResult RenseignerPrise(Prise prise)
        {
            return _channelMedicament.RenseignerPrise(prise);
        }
    }
}
