/*
 * Reports which request field failed validation, keeping the field name and a description that
 * also serves as the exception message. Given only a field, the description reads "Invalid field:
 * " plus the name. The message-and-inner form records Field as "Unknown", and the serialization
 * constructor sets neither property.
 */
namespace TeldeLor.Api.ServiceModel.Exceptions
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    internal class ValidationException : ApplicationException
    {
        public string Field { get; private set; }

        public string Description { get; private set; }

        public ValidationException(string field) : base("Invalid field: " + field)
        {
            Field = field;
            Description = "Invalid field: " + field;
        } 
 
        public ValidationException(string field, string description)
            : base(description)
        {
            Field = field;
            Description = description;
        }

        public ValidationException(string message, Exception inner)
            : base(message, inner)
        {
            Field = "Unknown";
            Description = message;
        }

        protected ValidationException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
