/*
 * Reports whether an operation succeeded, together with its Message list; Succeeded serializes as
 * an XML attribute. The constructors without messages and the IEnumerable overload default
 * Messages to an empty array, while the params overload stores the given array as is. ToString
 * joins the messages one per line, using each Message's own ToString.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Garsaza.AtHome.Infrastructure;

namespace Garsaza.AtHome.Infrastructure.Business
{
    public class ActionResult
    {
        public ActionResult()
        {
            Messages = new Message[0];
        }

        public ActionResult(bool succeeded)
        {
            Succeeded = succeeded;
            Messages = new Message[0];
        }

        public ActionResult(bool succeeded, IEnumerable<Message> messages)
        {
            Succeeded = succeeded;
            // A null sequence becomes an empty array; otherwise the sequence is copied into a new
            // array.
            Messages = messages?.ToArray() ?? new Message[0];
        }

        public ActionResult(bool succeeded, params Message[] messages)
        {
            Succeeded = succeeded;
            Messages = messages;
        }

        [XmlAttribute]
        public bool Succeeded { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public Message[] Messages { get; set; }

        public override string ToString()
        {
            return string.Join(System.Environment.NewLine, (IEnumerable<Message>)Messages);
        }
    }
}
