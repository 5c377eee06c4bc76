/*
 * Opts a property into generated INSERT, UPDATE and schema text when IsInclude is true.
 */
using System;

namespace Reason.Model.Attributes
{
    public class IncludeInQueryAttribute : Attribute
    {
        public bool IsInclude { get; set; }
    }
}
