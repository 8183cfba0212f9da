using System;

namespace Garsaza.CustomerPortal.Storage.EF.Model
{
    /// <summary>
    /// Lockout settings per customer, keyed by customer id.
    /// </summary>
    public class PasswordStrategyData
    {
        public System.Guid CustomerId { get; set; }
        /// <summary>
        /// Activation ou desactivation du blocage de compte qui a atteint la limite
        /// </summary>
        public bool Active { get; set; }
        /// <summary>
        /// Limite de connexion avant le blocage du compte
        /// </summary>
        public int MaxConnexionAttempt { get; set; }
        /// <summary>
        /// Temps d'attente en milliseconde avant la remise à zero du compteur de tentatives
        /// </summary>
        public int TimeUntilAttemptReset { get; set; }

        public CustomerData Customer { get; set; }
    }
}
