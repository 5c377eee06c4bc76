namespace Reason.ViewModel.UserRegistrationRefrence {
    using System;

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="UserRegistrationRefrence.UserRegistrationSoap")]
public interface UserRegistrationSoap {

	[System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/HelloWorld", ReplyAction="*")]
	HelloWorldResponse HelloWorld(HelloWorldRequest request);

	[System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/GetRegistrationStatus", ReplyAction="*")]
	GetRegistrationStatusResponse GetRegistrationStatus(GetRegistrationStatusRequest request);
}
}
