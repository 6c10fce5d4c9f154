/*
 * Holds the Uniprog parameter settings taken from one meter object row for a meter type, and
 * refuses any combination where more than one of Programmable, PreconditionCheck and WriteOnce is
 * true.
 */
using System;

namespace Shared.Business.Connection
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
            ParamCode = paramCode;
            Programmable = programmable;
            PreconditionCheck = preconditionCheck;
            WriteOnce = writeOnce;
            Report = report;
            Priority = priority;
            // The checks run after assignment and in this order, and the first conflict throws
            // ArgumentException. For example, Programmable and WriteOnce true with
            // PreconditionCheck false fails the second check. Report and Priority are not
            // constrained.
            if (PreconditionCheck && Programmable)
            {
                throw new ArgumentException("Programmable and Preconditioncheck cannot both be set to true by design, please check implementation in Designtool or Database.");
            }
            if (WriteOnce && Programmable)
            {
                throw new ArgumentException("WriteOnce and Programmable cannot both be set to true by design, please check implementation in Designtool or Database.");
            }
            if (WriteOnce && PreconditionCheck)
            {
                throw new ArgumentException("WriteOnce and Preconditioncheck cannot both be set to true by design, please check implementation in Designtool or Database.");
            }
        }
    }
}
