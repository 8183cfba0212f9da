/*
 * Describes a date period for data-contract serialization and validates it through
 * IValidatableObject: at least one bound must be set, and when both are set the start may not come
 * after the end. Range wraps the two bounds in a new Range<DateTime?> on each read and is left out
 * of serialization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Garsaza.Common;

namespace Garsaza.AtHome.Importers.PatientDomain.Evrovik
{
    [DataContract(Name = "Periode")]
    public class PeriodeDTOV0 : IValidatableObject
    {
        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public DateTime? Debut { get; set; }

        [DataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public DateTime? Fin { get; set; }

        [IgnoreDataMember]
        public Range<DateTime?> Range => new Range<DateTime?>(Debut, Fin);

        public IEnumerable<ValidationResult> Validate(ValidationContext validationContext)
        {
            if (!Debut.HasValue && !Fin.HasValue) 
                yield return new ValidationResult("La date de début ET de fin ne doivent pas être nul.");

            // A period with a single bound passes, and equal dates pass too, since only a strictly
            // later start fails.
            if(Debut.HasValue && Fin.HasValue)
                if (Debut.Value > Fin.Value) 
                    yield return new ValidationResult("La date de début doit être supérieur  à la date de fin.");
        }
    }
}
