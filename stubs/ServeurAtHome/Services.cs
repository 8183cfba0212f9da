// Stand-in for the SOAP services of the vendor's customer portal and AtHome platform (see
// Serveur.cs): the project's own contracts, answered from the start data and from memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Garsaza.AtHome.Business.MedicalDomain.Model;
using Garsaza.AtHome.Common.IO.WebService;
using Garsaza.AtHome.Importers.PatientDomain.Evrovik;
using Garsaza.AtHome.MedicalDomain.IO.Model;
using Garsaza.AtHome.MedicalDomain.IO.WebService;
using Garsaza.AtHome.PatientDomain.IO.Evrovik;
using Garsaza.AtHome.PatientDomain.IO.Evrovik.a_Patient.Result.V0;
using Garsaza.CustomerPortal.Web.Models;
using Garsaza.CustomerPortal.WebServices.Contracts;

namespace ServeurAtHome
{
    /// <summary>
    /// Portail : le client et ses modules (l'application AtHome a l'adresse de ce serveur) ; null
    /// pour un code inconnu.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ServicePortail : ICustomerWebService
    {
        private readonly Serveur _serveur;

        public ServicePortail(Serveur serveur) { _serveur = serveur; }

        public CustomerDTO_V1 GetCustomerByUniqueCode(string uniqueCode)
        {
            lock (_serveur.Verrou)
            {
                var client = _serveur.Client(uniqueCode);
                if (client == null) return null;
                return new CustomerDTO_V1
                {
                    Name = client.Name,
                    UniqueCode = client.UniqueCode,
                    Server = client.Server,
                    ModulesInformation = client.Applications.Select(a => new ModuleInformationDTO_V1
                    {
                        Name = a.Name,
                        Url = a.Name == "AtHome" ? _serveur.UrlAtHome : a.Url,
                        Version = a.GetCurrentVersion().ApplicationVersion
                    }).ToList()
                };
            }
        }
    }

    /// <summary>
    /// Patients et dossiers, par identifiant de dossier. Un patient de même nom, prénom, nom de
    /// naissance et date de naissance qu'un patient connu n'est pas recréé : code 1003 avec son
    /// dossier.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ServicePatient : IPatientService
    {
        public const int Succes = 200, PatientExistant = 1003, DossierIntrouvable = 1004;

        private readonly Serveur _serveur;
        private readonly Dictionary<Guid, PatientResultV0> _dossiers = new Dictionary<Guid, PatientResultV0>();

        public ServicePatient(Serveur serveur) { _serveur = serveur; }

        public Result<CreatedPatientResultV0> CreerPatientEtDossier(CreatePatientWithDossierCSICommandArgsV0 args)
        {
            _serveur.VerifierSession();
            lock (_serveur.Verrou)
            {
                var existant = _dossiers.Values.FirstOrDefault(p => p.Nom == args.Nom && p.Prenom == args.Prenom && p.NomNaissance == args.NomNaissance
                    && p.DateNaissance == args.DateNaissance && p.DateNaissanceLunaire == args.DateNaissanceLunaire);
                if (existant != null)
                    return new Result<CreatedPatientResultV0>(new CreatedPatientResultV0 { DossierId = existant.DossierId }, PatientExistant, "Le patient existe déjà.");

                var patient = new PatientResultV0 { DossierId = Guid.NewGuid() };
                Copier(args, patient);
                _dossiers[patient.DossierId] = patient;
                return new Result<CreatedPatientResultV0>(new CreatedPatientResultV0 { DossierId = patient.DossierId }, Succes);
            }
        }

        public Result<UpdatedPatientResultV0> MettreAJourPatient(UpdatePatientWithDossierCSICommandArgsV0 args)
        {
            _serveur.VerifierSession();
            lock (_serveur.Verrou)
            {
                PatientResultV0 patient;
                if (!_dossiers.TryGetValue(args.DossierId, out patient))
                    return new Result<UpdatedPatientResultV0>(null, DossierIntrouvable, "Dossier introuvable.");
                Copier(args, patient);
                return new Result<UpdatedPatientResultV0>(new UpdatedPatientResultV0 { DossierCSIId = patient.DossierId }, Succes);
            }
        }

        public Result<PatientResultV0> RecupererPatient(Guid dossierId)
        {
            _serveur.VerifierSession();
            lock (_serveur.Verrou)
            {
                PatientResultV0 patient;
                if (!_dossiers.TryGetValue(dossierId, out patient))
                    return new Result<PatientResultV0>(null, DossierIntrouvable, "Dossier introuvable.");
                return new Result<PatientResultV0>(patient, Succes);
            }
        }

        private static void Copier(PatientWithDossierCSICommandArgsBaseV0 args, PatientResultV0 patient)
        {
            patient.CiviliteId = args.CiviliteId;
            patient.Nom = args.Nom;
            patient.NomNaissance = args.NomNaissance;
            patient.Prenom = args.Prenom;
            patient.SexeId = args.SexeId;
            patient.InformationsContact = args.InformationsContact;
            patient.Adresses = args.Adresses;
            patient.OrdreNaissance = args.OrdreNaissance;
            patient.DateNaissance = args.DateNaissance;
            patient.DateNaissanceLunaire = args.DateNaissanceLunaire;
            patient.DateDeces = args.DateDeces;
            patient.NumeroSecu = args.NumeroSecu;
            patient.CleNumeroSecu = args.CleNumeroSecu;
        }
    }

    /// <summary>
    /// Identifiants liés : ceux des données de départ, pour le logiciel de la clé API donnée.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ServiceLinkedId : ILinkedIdWebService
    {
        private readonly Serveur _serveur;

        public ServiceLinkedId(Serveur serveur) { _serveur = serveur; }

        public ServiceResult<decimal> RecherchePatientId(string idPatient, string idLogiciel)
        {
            _serveur.VerifierSession();
            return Chercher(_serveur.Donnees.Patients, idPatient, idLogiciel);
        }

        public ServiceResult<decimal[]> RecherchePatientIds(string[] idsPatients, string idLogiciel)
        {
            _serveur.VerifierSession();
            var trouves = idsPatients.Select(id => Chercher(_serveur.Donnees.Patients, id, idLogiciel)).ToArray();
            return new ServiceResult<decimal[]>(trouves.All(t => t.Succeeded), trouves.Where(t => t.Succeeded).Select(t => t.Entity).ToArray(),
                trouves.SelectMany(t => t.Messages ?? new string[0]).ToArray());
        }

        public ServiceResult<decimal> RechercheUniteId(string idUniteService, string idLogiciel)
        {
            _serveur.VerifierSession();
            return Chercher(_serveur.Donnees.Unites, idUniteService, idLogiciel);
        }

        private static ServiceResult<decimal> Chercher(IEnumerable<LienId> liens, string idExterne, string idLogiciel)
        {
            var lien = liens.FirstOrDefault(l => l.IdExterne == idExterne && l.IdLogiciel == idLogiciel);
            return lien == null
                ? new ServiceResult<decimal>(false, 0m, "Identifiant " + idExterne + " inconnu.")
                : new ServiceResult<decimal>(true, lien.Id);
        }
    }

    /// <summary>
    /// Plans d'administration des données de départ, par patient ou par unité, leurs scans, et
    /// les prises renseignées, qui remplacent la prise prévue du même plan, jour et moment.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class ServiceMedicament : IMedicamentWebService
    {
        private readonly Serveur _serveur;

        public ServiceMedicament(Serveur serveur) { _serveur = serveur; }

        public ServiceResult<PlanAdministration[]> RecherchePlanAdministrationParPatient(decimal idPatient)
        {
            _serveur.VerifierSession();
            return new ServiceResult<PlanAdministration[]>(true, Plans(new[] { idPatient }));
        }

        public ServiceResult<PlanAdministration[]> RecherchePlanAdministrationParPatients(decimal[] idsPatients)
        {
            _serveur.VerifierSession();
            return new ServiceResult<PlanAdministration[]>(true, Plans(idsPatients ?? new decimal[0]));
        }

        public ServiceResult<PlanAdministration[]> RecherchePlanAdministrationParUnite(decimal idUniteService)
        {
            _serveur.VerifierSession();
            var unite = _serveur.Donnees.Unites.FirstOrDefault(u => u.Id == idUniteService);
            if (unite == null)
                return new ServiceResult<PlanAdministration[]>(false, new PlanAdministration[0], "Unité inconnue.");
            return new ServiceResult<PlanAdministration[]>(true, Plans(unite.Patients));
        }

        private PlanAdministration[] Plans(IEnumerable<decimal> idsPatients)
        {
            var ids = idsPatients.Select(id => id.ToString(System.Globalization.CultureInfo.InvariantCulture)).ToList();
            lock (_serveur.Verrou)
                return _serveur.Donnees.Plans.Where(p => p.Patient != null && ids.Contains(p.Patient.Id)).ToArray();
        }

        public ServiceResult<Scan[]> RechercherScansParPlanAdministration(Guid[] idsPlansAdministrations)
        {
            _serveur.VerifierSession();
            lock (_serveur.Verrou)
                return new ServiceResult<Scan[]>(true, _serveur.Donnees.Plans.Where(p => p.Scan != null && idsPlansAdministrations.Contains(p.Id)).Select(p => p.Scan).ToArray());
        }

        public ServiceResult RenseignerPrise(Prise prise)
        {
            _serveur.VerifierSession();
            lock (_serveur.Verrou)
            {
                var plan = _serveur.Donnees.Plans.FirstOrDefault(p => p.Id == prise.PlanAdministrationId);
                if (plan == null)
                    return new ServiceResult(false, new[] { "Plan d'administration inconnu." });
                var i = Array.FindIndex(plan.Prises ?? new Prise[0], p => p.DateAdministration == prise.DateAdministration && p.Moment == prise.Moment);
                if (i < 0)
                    return new ServiceResult(false, new[] { "Aucune prise prévue à ce moment." });
                plan.Prises[i] = prise;
                return new ServiceResult(true, new string[0]);
            }
        }
    }
}
