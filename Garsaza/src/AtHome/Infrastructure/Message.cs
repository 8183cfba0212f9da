using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Garsaza.AtHome.Infrastructure
{
    [DataContract]
    public class Message
    {
        public Message()
        {
        }

        [JsonConstructor]
        public Message(MessageType type, string message)
        {
            Content = message;
            Type = type;
        }

        public Message(MessageType type, string format, params object[] args)
        {
            Content = args != null ? string.Format(new PluralFormatProvider(), format, args) : format;
            Type = type;
        }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string Content { get; set; }

        [DataMember]
        [Display(Description = "(Error:1,Warning:2,Information: 4,Success:8)")]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public MessageType Type { get; set; }

        public override string ToString()
        {
            return string.Format("{0} - {1}", Type, Content);
        }

        public class PluralFormatProvider : IFormatProvider, ICustomFormatter
        {
            public string Format(string format, object arg, IFormatProvider formatProvider)
            {
                if ((format == null) || (!format.StartsWith("#")))
                {
                    var formattable = arg as IFormattable;

                    return formattable != null ? formattable.ToString(format, formatProvider) : arg?.ToString();
                }

                // For {0:#jour;jours}, an argument of 1 gives "jour" and any other value, 0
                // included, gives "jours"; the argument must be a boxed int, because the unboxing
                // cast rejects other types.
                string[] parts = format.Remove(0, 1).Split(';');
                int partIndex = ((int)arg == 1) ? 0 : 1;
                return parts[partIndex];
            }

            public object GetFormat(Type formatType)
            {
                return this;
            }
        }
    }
}
