// Stand-in for Microsoft.Web.Services3.Design.PolicyAssertion and FilterCreationContext (WSE 3.0):
// an assertion gives the filters for the request a client sends and for the answer it reads.
namespace Microsoft.Web.Services3.Design
{
    public class FilterCreationContext
    {
        internal FilterCreationContext()
        {
        }
    }

    public abstract class PolicyAssertion
    {
        /// <summary>Filter over the answer the client reads, or null.</summary>
        public abstract SoapFilter CreateClientInputFilter(FilterCreationContext context);

        /// <summary>Filter over the request the client sends, or null.</summary>
        public abstract SoapFilter CreateClientOutputFilter(FilterCreationContext context);
    }
}
