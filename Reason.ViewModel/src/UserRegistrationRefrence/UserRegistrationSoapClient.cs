namespace Reason.ViewModel.UserRegistrationRefrence
{
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class UserRegistrationSoapClient : System.ServiceModel.ClientBase<UserRegistrationSoap>, UserRegistrationSoap
    {
        /// <remarks/>
        public UserRegistrationSoapClient()
        {
        }
        
        /// <remarks/>
        public UserRegistrationSoapClient(string endpointConfigurationName) : 
                base(endpointConfigurationName)
        {
        }
        
        /// <remarks/>
        public UserRegistrationSoapClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        /// <remarks/>
        public UserRegistrationSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress)
        {
        }
        
        /// <remarks/>
        public UserRegistrationSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        HelloWorldResponse UserRegistrationSoap.HelloWorld(HelloWorldRequest request)
        {
            return base.Channel.HelloWorld(request);
        }
        
        /// <remarks/>
        public string HelloWorld()
        {
            HelloWorldRequest inValue = new HelloWorldRequest();
            inValue.Body = new HelloWorldRequestBody();
            return ((UserRegistrationSoap)(this)).HelloWorld(inValue).Body.HelloWorldResult;
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetRegistrationStatusResponse UserRegistrationSoap.GetRegistrationStatus(GetRegistrationStatusRequest request)
        {
            return base.Channel.GetRegistrationStatus(request);
        }
        
        /// <remarks/>
        public bool GetRegistrationStatus(bool IsOrganization, string RegisteredName, string RegisteredEmail, string RegisteredUserName, string RegisteredKey)
        {
            GetRegistrationStatusRequest inValue = new GetRegistrationStatusRequest();
            inValue.Body = new GetRegistrationStatusRequestBody();
            inValue.Body.IsOrganization = IsOrganization;
            inValue.Body.RegisteredName = RegisteredName;
            inValue.Body.RegisteredEmail = RegisteredEmail;
            inValue.Body.RegisteredUserName = RegisteredUserName;
            inValue.Body.RegisteredKey = RegisteredKey;
            return ((UserRegistrationSoap)(this)).GetRegistrationStatus(inValue).Body.GetRegistrationStatusResult;
        }
    }
}
