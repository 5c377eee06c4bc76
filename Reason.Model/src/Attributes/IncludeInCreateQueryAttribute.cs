/*
 * Marks a property for generated CREATE TABLE text, with its column type and length.
 */
using Reason.Common.Enums;
using System;

namespace Reason.Model.Attributes
{
    public class IncludeInCreateQueryAttribute : Attribute
    {
        public FieldType FieldType { get; set; }
        public string FieldLength { get; set; }
    }
}
