/*
 * Creates an entity from a type name held as text, by reflection, and returns it typed as
 * BaseEntity.
 */
using System;
namespace Reason.Model.Extension
{
    public static class ModelFactory
    {
        public static BaseEntity CreateObject(string fullName)
        {
            if (string.IsNullOrEmpty(fullName))
                throw new NotImplementedException(string.Format("Implementation of class : {0} is not found", fullName));


            // A name that Type.GetType cannot resolve makes CreateInstance throw, and a type not
            // deriving from BaseEntity gives null.
            return Activator.CreateInstance(Type.GetType(fullName)) as BaseEntity;
        }
    }
}
