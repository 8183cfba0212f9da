/*
 * Extends ActionResult with an entity that can be given directly or produced lazily by the
 * GetEntity factory. The Entity getter returns the stored value when it differs from default(T);
 * otherwise it calls the factory, if one is set, and caches the result. GetEntity has a private
 * getter and is excluded from JSON, so it never appears in serialized output.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garsaza.AtHome.Infrastructure;
using Newtonsoft.Json;

namespace Garsaza.AtHome.Infrastructure.Business
{
    public class ActionResult<T> : ActionResult
    {
        private T _entity;

        public ActionResult() 
        {}

        public ActionResult(bool succeeded, T entity) 
        {
            Succeeded = succeeded;
            Entity = entity;
        }

        public ActionResult(bool succeeded, T entity, IEnumerable<Message> messages)
        {
            Succeeded = succeeded;
            Entity = entity;
            Messages = messages?.ToArray() ?? new Message[0];
        }

        public ActionResult(bool succeeded, T entity, params Message[] messages)
        {
            Succeeded = succeeded;
            Entity = entity;
            Messages = messages;
        }

        public virtual T Entity
        {
            get
            {
                // A value equal to default, such as 0 or null, counts as absent, so the factory
                // runs again on every read until it yields a non-default value.
                if (!EqualityComparer<T>.Default.Equals(_entity, default(T)))
                    return _entity;

                if (GetEntity != null)
                    _entity = GetEntity();

                return _entity;
            }

            set { _entity = value; }
        }
        [JsonIgnore]
        public Func<T> GetEntity { private get; set; }
    }
}
