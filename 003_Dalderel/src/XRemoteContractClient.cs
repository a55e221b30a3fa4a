/*
 * Answers a two-integer Add without contacting a service. Add forwards to ClientBase's Channel,
 * which the overridden CreateChannel supplies as a nested local object that returns one fixed
 * string for any inputs. The constructors only hand the binding and address to ClientBase.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

[DebuggerStepThrough, GeneratedCode("System.ServiceModel", "4.0.0.0")]
public class XRemoteContractClient : ClientBase<IXRemoteContract>, IXRemoteContract {
	public XRemoteContractClient() {
	}

	public XRemoteContractClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) {
	}

	public string Add(int x, int y) {
		return base.Channel.Add(x, y);
	}

	/// <summary>
	/// Supplies the object behind Channel in place of a proxy built from the configured endpoint.
	/// </summary>
	protected override IXRemoteContract CreateChannel() {
		return new AuthenticationChannel();
	}
	
	private class AuthenticationChannel : IXRemoteContract {
		public string Add(int x, int y) {
			return "afasdfasdf";
		}
	}	
}
