/*
 * Maps each PosType to the MIME content type string that goes with that body format.
 */
using System;

namespace PelleVik.Core.Enums
{
    public static class PosTypeExtensions
    {
        public static string ToValueString(this PosType posType)
        {
            switch (posType)
            {
                case PosType.Json:
                    return "application/json";
                case PosType.Xml:
                    return "application/xml";
                case PosType.FormData:
                    return "application/x-www-form-urlencoded";
                default:
                    // Any value outside the three named members, such as an integer cast to
                    // PosType, ends up here.
                    throw new ArgumentException("Not valid currency");
            }
        }
    }
}
