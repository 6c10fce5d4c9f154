/*
 * Carries a meter object's programming settings for one meter type; the constructor rejects any
 * combination in which more than one of Programmable, PreconditionCheck and WriteOnce is true.
 */
using System;

namespace Fenrinor.Business.Connection 
{
    public class UniprogInfo
    {
        public int Priority { get; set; }

        public bool Report { get; set; }
        
        public bool WriteOnce { get; set; }

        public string ParamCode { get; set; }

        public bool Programmable { get; set; }

        public bool PreconditionCheck { get; set; }

        public UniprogInfo(string paramCode, bool programmable, bool preconditionCheck, bool writeOnce, bool report, int priority)
        {
            this.ParamCode = paramCode;
            this.Programmable = programmable;
            this.PreconditionCheck = preconditionCheck;
            this.WriteOnce = writeOnce;
            this.Report = report;
            this.Priority = priority;

            // Properties are assigned before the checks, which run in a fixed order; for example,
            // Programmable and WriteOnce both true passes the first check and throws at the
            // second. Report and Priority are not constrained.
            if (this.PreconditionCheck == true && this.Programmable == true)
            {
                throw new ArgumentException("Programmable and Preconditioncheck cannot both be set to true by design, please check implementation in Designtool or Database.");
            }

            if (this.WriteOnce == true && this.Programmable == true)
            {
                throw new ArgumentException("WriteOnce and Programmable cannot both be set to true by design, please check implementation in Designtool or Database.");
            }

            if (this.WriteOnce == true && this.PreconditionCheck == true)
            {
                throw new ArgumentException("WriteOnce and Preconditioncheck cannot both be set to true by design, please check implementation in Designtool or Database.");
            }
        }
    }
}
