/*
 * Stores a customer's API account: a numeric AtHome identifier, its credentials, and the owning
 * customer's key and navigation property.
 */
using System;

namespace Garsaza.CustomerPortal.Storage.EF.Model
{
    public class UserApiData
    {
        public System.Guid Id { get; set; }
        public decimal AtHomeId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        public System.Guid CustomerId { get; set; }

        public CustomerData Customer { get; set; }
    }
}
