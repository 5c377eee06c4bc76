/*
 * Message contracts for two SOAP operations, HelloWorld and GetRegistrationStatus, as request and
 * response pairs. Each message is unwrapped and carries one body member named after the operation
 * in its namespace. That body element is therefore the operation wrapper on the wire, and its data
 * contract supplies the children.
 */
namespace Reason.ViewModel.UserRegistrationRefrence
{
    using System.Runtime.Serialization;
    using System.ServiceModel;

    /// <remarks/>
    [MessageContract(IsWrapped = false)]
    public class HelloWorldRequest
    {
        /// <summary>
        /// The body class has no members, so the request sends an empty HelloWorld element.
        /// </summary>
        [MessageBodyMember(Name = "HelloWorld", Namespace = "http://tempuri.org/", Order = 0)]
        public HelloWorldRequestBody Body;
    }

    /// <remarks/>
    [DataContract]
    public class HelloWorldRequestBody
    {
    }

    /// <remarks/>
    [MessageContract(IsWrapped = false)]
    public class HelloWorldResponse
    {
        [MessageBodyMember(Name = "HelloWorldResponse", Namespace = "http://tempuri.org/", Order = 0)]
        public HelloWorldResponseBody Body;
    }

    /// <remarks/>
    [DataContract(Namespace = "http://tempuri.org/")]
    public class HelloWorldResponseBody
    {
        /// <summary>
        /// A null result is left out of the serialized response rather than written as a nil
        /// element.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string HelloWorldResult;
    }

    /// <remarks/>
    [MessageContract(IsWrapped = false)]
    public class GetRegistrationStatusRequest
    {
        [MessageBodyMember(Name = "GetRegistrationStatus", Namespace = "http://tempuri.org/", Order = 0)]
        public GetRegistrationStatusRequestBody Body;
    }

    /// <remarks/>
    [MessageContract(IsWrapped = false)]
    public class GetRegistrationStatusResponse
    {
        [MessageBodyMember(Name = "GetRegistrationStatusResponse", Namespace = "http://tempuri.org/", Order = 0)]
        public GetRegistrationStatusResponseBody Body;
    }

    /// <remarks/>
    [DataContract(Namespace = "http://tempuri.org/")]
    public class GetRegistrationStatusResponseBody
    {
        [DataMember(Order = 0)]
        public bool GetRegistrationStatusResult;
    }
}
