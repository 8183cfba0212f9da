/*
 * Records one application version and when it was recorded; a date that was never set reads as the
 * current time, so Date always has a value.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Garsaza.CustomerPortal.Storage.EF.Model
{
    public class HistoricVersionOfApplication
    {
        private DateTime? _dateCreated;

        [Required(ErrorMessage = "la version est obligatoire")]
        public string ApplicationVersion { get; set; }

        [Required(ErrorMessage = "la date est obligatoire")]
        [DataType(DataType.Date)]
        public DateTime Date
        {
            get { return _dateCreated ?? DateTime.Now; }
            set { _dateCreated = value; }
        }
    }
}
