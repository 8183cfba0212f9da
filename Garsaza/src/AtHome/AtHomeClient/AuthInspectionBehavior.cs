using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace Garsaza.AtHome.AtHomeClient
{
    /// <summary>
    /// Captures the auth cookie from replies' Set-Cookie header; requests pass through untouched.
    /// </summary>
    internal class AuthInspectionBehavior : IClientMessageInspector, IEndpointBehavior
    {
        protected string CookieName = "ASP";
        public string cookie;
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

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
        {
            clientRuntime.MessageInspectors.Add(this);
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState)
        {
            object httpResponseMessageObject;
            if (reply.Properties.TryGetValue(HttpResponseMessageProperty.Name, out httpResponseMessageObject))
            {
                var cookies = (httpResponseMessageObject as HttpResponseMessageProperty).Headers["Set-Cookie"];

                // The header must hold both the "ASP" marker and the auth cookie name before it is
                // taken.
                if (!string.IsNullOrEmpty(cookies) && cookies.Contains(CookieName) && cookies.LastIndexOf("GarsazaCookieAuth", StringComparison.Ordinal) != -1)
                {
                    cookie = cookies;
                    // Keeps only the text from the last auth cookie name onward; cookies after it
                    // in the same header are kept too.
                    cookie = cookie.Substring(cookie.LastIndexOf("GarsazaCookieAuth", StringComparison.Ordinal));
                }
            }
        }
        #endregion
    }
}
