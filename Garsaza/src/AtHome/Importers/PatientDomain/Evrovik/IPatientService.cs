/*
 * WCF service contract for patients: create a patient together with a file, update it, or read one
 * back, each reply wrapped in Result.
 */
using System;
using System.ServiceModel;
using Garsaza.AtHome.PatientDomain.IO.Evrovik;
using Garsaza.AtHome.PatientDomain.IO.Evrovik.a_Patient.Result.V0;

namespace Garsaza.AtHome.Importers.PatientDomain.Evrovik
{
    /// <summary>
    /// AtHome SOAP service of patients and their files (/soap/v0/patient).
    /// </summary>
    [ServiceContract]
    public interface IPatientService
    {
        [OperationContract]
        Result<CreatedPatientResultV0> CreerPatientEtDossier(CreatePatientWithDossierCSICommandArgsV0 args);

        [OperationContract]
        Result<UpdatedPatientResultV0> MettreAJourPatient(UpdatePatientWithDossierCSICommandArgsV0 args);

        /// <summary>
        /// Looked up by the file's Guid, not by a patient identifier.
        /// </summary>
        [OperationContract]
        Result<PatientResultV0> RecupererPatient(Guid dossierId);
    }
}
