namespace Reason.ViewModel.UserRegistrationRefrence
{
    using System.Runtime.Serialization;
    
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [DataContractAttribute(Namespace="http://tempuri.org/")]
    public class GetRegistrationStatusRequestBody
    {
        
        [DataMemberAttribute(Order=0)]
        public bool IsOrganization;
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string RegisteredName;
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string RegisteredEmail;
        
        [DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string RegisteredUserName;

        [DataMemberAttribute(EmitDefaultValue=false, Order = 4)]
        public string RegisteredKey;

        /// <remarks/>
        public GetRegistrationStatusRequestBody()
        {
        }
        
        /// <remarks/>
        public GetRegistrationStatusRequestBody(bool IsOrganization, string RegisteredName, string RegisteredEmail, string RegisteredUserName, string RegisteredKey)
        {
            this.IsOrganization = IsOrganization;
            this.RegisteredName = RegisteredName;
            this.RegisteredEmail = RegisteredEmail;
            this.RegisteredUserName = RegisteredUserName;
            this.RegisteredKey = RegisteredKey;
        }
    }
}
