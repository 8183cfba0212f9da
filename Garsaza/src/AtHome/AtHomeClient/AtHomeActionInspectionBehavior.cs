using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Garsaza.AtHome.AtHomeClient
{
    /// <summary>
    /// Adds the auth cookie to each outgoing SOAP request, keeping any cookie header already set on
    /// the message.
    /// </summary>
    internal class AtHomeActionInspectionBehavior : IClientMessageInspector, IEndpointBehavior
    {
        private readonly string _cookie;

        public AtHomeActionInspectionBehavior(string cookie)
        {
            _cookie = cookie;
        }

        #region IEndpointBehavior implementation

        public void Validate(ServiceEndpoint endpoint)
        {
        }

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
        {
        }

        /// <summary>
        /// Registers this instance as its own inspector, so one behaviour object serves one
        /// endpoint's requests.
        /// </summary>
        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(this);
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            HttpRequestMessageProperty httpRequestMessage;
            object httpRequestMessageObject;

            // When the HTTP property exists, a non-empty Cookie header wins and the stored cookie
            // is not added.
            if (request.Properties.TryGetValue(HttpRequestMessageProperty.Name, out httpRequestMessageObject))
            {
                httpRequestMessage = httpRequestMessageObject as HttpRequestMessageProperty;
                if (string.IsNullOrEmpty(httpRequestMessage.Headers[System.Net.HttpRequestHeader.Cookie]))
                {
                    httpRequestMessage.Headers[System.Net.HttpRequestHeader.Cookie] = _cookie;
                }
            }
            else
            {
                // With no HTTP property yet, one is created so the Cookie header reaches the
                // transport.
                httpRequestMessage = new HttpRequestMessageProperty();
                httpRequestMessage.Headers.Add(System.Net.HttpRequestHeader.Cookie, _cookie);
                request.Properties.Add(HttpRequestMessageProperty.Name, httpRequestMessage);
            }
            // No correlation state is needed because replies are not inspected.
            return null;
        }


        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
        }
        #endregion
    }
}
