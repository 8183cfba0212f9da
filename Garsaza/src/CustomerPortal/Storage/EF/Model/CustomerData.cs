/*
 * Holds the customer portal's stored entities: customers, their applications, and invoices with
 * per-activity lines. ApplicationData keeps its ping status and version history as JSON text in
 * string columns. Its typed accessors deserialize that text on every call and reserialize it on
 * every change, so edits must go through SetPingHistory or AddVersionToHistory to be kept.
 * CustomerData and FactureData derive summary values from their child collections by matching on
 * names and expect at most one match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garsaza.Common.Setup;
using Newtonsoft.Json;

namespace Garsaza.CustomerPortal.Storage.EF.Model
{
    public class PingHistory
    {
        public DateTime? Date { get; set; }
        public PingState PingState { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            // When Date is null, the date part of the interpolated text is empty.
            return $"{Date:dd/MM/yyyy HH:mm} le site est {PingState}";
        }
    }

    public class ApplicationData
    {
        public ApplicationData()
        {
            // Every new instance gets a fresh Guid; a loader that assigns Id afterwards overwrites
            // it.
            Id = System.Guid.NewGuid();
        }
        public System.Guid Customer_Id { get; set; }

        public System.Guid Id { get; set; }

        public string Name { get; set; }
        public string Url { get; set; }

        public string AllVersions { get; set; }

        public CustomerData Customer { get; set; }

        public string PingHistory { get; set; }        

        public PingHistory GetPingHistory()
        {
            // An empty or whitespace column gives a PingHistory with state None and no date,
            // instead of null.
            if (string.IsNullOrWhiteSpace(PingHistory))
            {
                return new Storage.EF.Model.PingHistory { PingState = PingState.None };
            }

            // Each call returns a new object, so changing it leaves the stored JSON untouched.
            return JsonConvert.DeserializeObject<Storage.EF.Model.PingHistory>(PingHistory);
        }

        public void SetPingHistory(PingState pingState, DateTime date, string message)
        {
            // Replaces the whole stored value, so only the latest ping is kept, not a list of
            // pings.
            PingHistory = JsonConvert.SerializeObject(new Storage.EF.Model.PingHistory() { PingState = pingState, Date = date, Message = message });
        }

        [System.ComponentModel.DisplayName("Contract End Date")]
        [System.ComponentModel.DataAnnotations.DataType(System.ComponentModel.DataAnnotations.DataType.Date)]
        [System.ComponentModel.DataAnnotations.DisplayFormat(DataFormatString = "{0:dd/MM/yyyy}", ApplyFormatInEditMode = true)]
        public DateTime? DateEndContract { get; set; }

        public bool IsActive
        {
            get
            {
                // With no end date, the contract is open-ended and the application counts as
                // active.
                if (!DateEndContract.HasValue)
                {
                    return true;
                }

                // Time of day is ignored and the end date itself is included: an application whose
                // contract ends on the 31st stays active for all of that day, by local time.
                return DateTime.Now.Date <= DateEndContract.Value.Date;
            }
        }

        public HistoricVersionOfApplication GetCurrentVersion()
        {
            // The entry with the latest Date wins; with no history at all, a placeholder version
            // "0.0.0" is returned rather than null.
            var current = GetHistory().OrderByDescending(a => a.Date).FirstOrDefault();
            if (current == null)
                return new HistoricVersionOfApplication { ApplicationVersion = "0.0.0" };
            return current;
        }

        public HistoricVersionOfApplication[] GetHistory()
        {
            // An empty column gives an empty array, never null.
            if (!string.IsNullOrWhiteSpace(AllVersions))
            {
                return JsonConvert.DeserializeObject<HistoricVersionOfApplication[]>(AllVersions);
            }

            return new HistoricVersionOfApplication[] { };
        }

        public void AddVersionToHistory(HistoricVersionOfApplication version)
        {
            var allVersions = GetHistory().ToList();
            // Versions match on their exact string. An existing entry is kept as it is, so adding
            // a version again never updates its date, and SingleOrDefault throws if the stored
            // history already holds the same version twice.
            var alreadyExistCheck = allVersions.SingleOrDefault(a => a.ApplicationVersion == version.ApplicationVersion);
            if (alreadyExistCheck == null)
            {
                allVersions.Add(version);
            }

            UpdateAllVersions(allVersions);
        }

        private void UpdateAllVersions(List<HistoricVersionOfApplication> history)
        {
            // Serializing reads each Date getter, so a version added without a date is stored with
            // the time of this call.
            AllVersions = JsonConvert.SerializeObject(history.ToArray());
        }
    }

    public class CustomerData
    {
        public CustomerData()
        {
            // The collections start empty so children can be added at once; Apis is not
            // initialised and stays null until it is set.
            Id = System.Guid.NewGuid();
            Applications = new List<ApplicationData>();
            Users = new List<UserData>();
            Factures = new List<FactureData>();
        }
        public System.Guid Id { get; set; }

        public long FreshdeskId { get; set; }

        public string Name { get; set; }
        
        public string UniqueCode { get; set; }

        public string AlternativeUniqueCode { get; set; }

        public ICollection<ApplicationData> Applications { get; set; }

        public DateTime? EndDateOfMainApplication
        {
            get
            {
                // The main application is the one named "AtHome" or "D3i+"; when there is no such
                // application, the result is null.
                if (Applications == null || !Applications.Any(x => x.Name == "AtHome" || x.Name == "D3i+"))
                {
                    return null;
                }

                // Single throws if more than one application matches, for example when both names
                // are present.
                return Applications.Single(x => x.Name == "AtHome" || x.Name == "D3i+").DateEndContract;
            }
        }

        public string Server { get; set; }

        public string TemporaryFirstFiness { get; set; }

        public Common.Setup.DeploymentChannel DeploymentChannel { get; set; }

        public ICollection<UserData> Users { get; set; }

        public ICollection<UserApiData> Apis { get; set; }

        public ICollection<FactureData> Factures { get; set; }

        public PasswordStrategyData PasswordStrategy { get; set; }

        /// <summary>
        /// Gives a label such as "C01 - Clinic" for UniqueCode "C01" and Name "Clinic".
        /// </summary>
        public string DisplayName => $"{UniqueCode} - {Name}";
    }

    public class FactureData
    {
        public FactureData()
        {
            Lignes = new List<LigneFactureData> ();
        }
        public System.Guid Id { get; set; }

        public System.Guid CustomerId { get; set; }

        public int Mois { get; set; }

        public int Annee { get; set; }

        public DateTime DateCreation { get; set; }

        public ICollection<LigneFactureData> Lignes { get; set; }

        /// <summary>
        /// Retourne le nombre de jour facturé HAD sur le mois en paramètre de la facture
        /// </summary>
        public int GetNbJourHAD()
        {
            // Lines match on the exact Metier string; a second HAD line makes Single throw.
            if (Lignes == null || !Lignes.Any(x => x.Metier == "HAD"))
            {
                return 0;
            }

            return Lignes.Single(x => x.Metier == "HAD").NombreJour;
        }

        /// <summary>
        /// Retourne le nombre de jour facturé SSIAD sur le mois en paramètre de la facture
        /// </summary>
        public int GetNbJourSSIAD()
        {
            // Same rule as for HAD: no SSIAD line gives 0, and duplicates throw.
            if (Lignes == null || !Lignes.Any(x => x.Metier == "SSIAD"))
            {
                return 0;
            }
            return Lignes.Single(x => x.Metier == "SSIAD").NombreJour;
        }

        public CustomerData Customer { get; set; }
    }

    public class LigneFactureData
    {
        public System.Guid FactureId { get; set; }
        public string Metier { get; set; }
        public int NombreJour { get; set; }
    }
}
