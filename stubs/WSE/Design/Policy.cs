// Stand-in for Microsoft.Web.Services3.Design.Policy (WSE 3.0): the ordered assertions that a
// client protocol applies to each exchange.
using System.Collections.ObjectModel;

namespace Microsoft.Web.Services3.Design
{
    public class Policy
    {
        private readonly Collection<PolicyAssertion> assertions = new Collection<PolicyAssertion>();

        public Policy()
        {
        }

        public Policy(PolicyAssertion[] assertions)
        {
            foreach (PolicyAssertion assertion in assertions)
                this.assertions.Add(assertion);
        }

        public Collection<PolicyAssertion> Assertions
        {
            get { return assertions; }
        }
    }
}
