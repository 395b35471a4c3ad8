using ElviRel.Helper;
using System.Collections.Generic;

namespace ElviRel.Models
{
    /// <summary>
    /// The settings kept in DATA/sp.nshc: the log level flags and the services to check. A fresh
    /// instance logs every level and has no services.
    /// </summary>
    public class ServiceParams
    {
        public bool LogErrors { get; set; } = true;

        public bool LogInfo { get; set; } = true;

        public bool LogTrace { get; set; } = true;

        public List<ServiceParamService> Services { get; set; } = new List<ServiceParamService>();

        public string Serialize()
        {
            return JSonSerializer<ServiceParams>.Serialize(this);
        }

        /// <summary>
        /// Fills this instance from the JSON text. Invalid JSON throws and leaves it unchanged.
        /// </summary>
        public void DeSerialize(string text)
        {
            JSonSerializer<ServiceParams>.DeSerialize(text).MapTo(this);
        }
    }
}
