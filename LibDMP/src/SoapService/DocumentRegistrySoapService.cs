using System.Web.Services.Protocols;
using System.Security.Cryptography.X509Certificates;

using LibDMP.VIHF;
using LibDMP.DocumentRegistryService;

namespace LibDMP.SoapService
{
    /// <summary>
    /// Wraps the document registry endpoint: stored queries and metadata updates.
    /// </summary>
    public class DocumentRegistrySoapService
        : ISoapService<DocumentRegistry_Service>
    {
        public DocumentRegistrySoapService(X509Certificate2 AuthCer)
            : base(AuthCer, "registry")
        {

        }

        public AdhocQueryResponse RechercheDocument(AdhocQueryRequest request, VIHF.VIHF vihf)
        {
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:ihe:iti:2007:RegistryStoredQuery", vihf);
            m_Service.AjoutVIHF(headerAdd);

            return m_Service.DocumentRegistry_RegistryStoredQuery(request);
        }

        /// <summary>
        /// Sends a metadata update (hide, show, unpublish, archive: the request says which).
        /// </summary>
        public RegistryResponseType MasquerDocument(SubmitObjectsRequest request, VIHF.VIHF vihf)
        {
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:ihe:iti:2010:UpdateDocumentSet", vihf);
            m_Service.AjoutVIHF(headerAdd);

            return m_Service.DocumentRegistry_UpdateDocumentSet(request);
        }
    }
}
