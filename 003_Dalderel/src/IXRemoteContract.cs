using System.CodeDom.Compiler;
using System.ServiceModel;

[ServiceContract(ConfigurationName = "IXRemoteContract")]
[GeneratedCode("System.ServiceModel", "4.0.0.0")]
public interface IXRemoteContract
{
    [OperationContract(Action = "http://tempuri.org/IXRemoteContract/Add", ReplyAction = "http://tempuri.org/IXRemoteContract/AddResponse")]
    string Add(int x, int y);
}
