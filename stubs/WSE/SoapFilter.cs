// Stand-in for Microsoft.Web.Services3.SoapFilter (WSE 3.0): one step of the pipeline that a
// policy assertion puts on a message going out or coming in.
namespace Microsoft.Web.Services3
{
    public enum SoapFilterResult
    {
        Continue
    }

    public abstract class SoapFilter
    {
        public abstract SoapFilterResult ProcessMessage(SoapEnvelope envelope);
    }
}
