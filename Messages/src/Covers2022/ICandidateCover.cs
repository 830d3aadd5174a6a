/*
 * Describes a candidate's cover record: whether it is allowed, its stage id, and an optional
 * registry number and date.
 */
using System;

namespace Velvotra.Messages.Covers2022
{
    public interface ICandidateCover
    {
        bool Allowed
        {
            get;
            set;
        }
        int StageId
        {
            get;
            set;
        }
        string RegistryNumber
        {
            get;
            set;
        }
        DateTime? RegistryDate
        {
            get;
            set;
        }
    }
}
