/*
 * Sends documents to the repository endpoint and fetches them back through the m_Service proxy
 * held by ISoapService. Both operations run the same three steps in order. First a SOAP header is
 * built from the VIHF and the operation's IHE action URN. It is then handed to the proxy with
 * AjoutVIHF. Finally the operation is called and its response is returned unchanged.
 */
using System.Web.Services.Protocols;
using System.Security.Cryptography.X509Certificates;

using LibDMP.VIHF;
using LibDMP.DocumentRepositoryService;

namespace LibDMP.SoapService
{
    /// <summary>
    /// Wraps the document repository endpoint: sending a signed batch and retrieving documents.
    /// </summary>
    public class DocumentRepositorySoapService
        : ISoapService<DocumentRepository_Service>
    {
        public DocumentRepositorySoapService(X509Certificate2 AuthCer)
            : base(AuthCer, "repository")
        {

        }

        public RegistryResponseType EnvoyerDocument(ProvideAndRegisterDocumentSetRequestType request, VIHF.VIHF vihf)
        {
            // Each operation has its own action URN, so the header is rebuilt on every call
            // instead of being reused from the previous one.
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:ihe:iti:2007:ProvideAndRegisterDocumentSet-b", vihf);
            m_Service.AjoutVIHF(headerAdd);

            return m_Service.DocumentRepository_ProvideAndRegisterDocumentSetb(request);
        }

        public RetrieveDocumentSetResponseType ConsulterDocument(RetrieveDocumentSetRequestTypeDocumentRequest[] request, VIHF.VIHF vihf)
        {
            SoapUnknownHeader[] headerAdd = SoapHeaderBuilder.CreateHeader("urn:ihe:iti:2007:RetrieveDocumentSet", vihf);
            m_Service.AjoutVIHF(headerAdd);

            return m_Service.DocumentRepository_RetrieveDocumentSet(request);
        }
    }
}
