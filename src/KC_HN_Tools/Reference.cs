// The service reference of the third-party service that WebService calls: its contract and
// the WCF client, whose binding and address come from the endpoint of that name in App.config.
using System.ServiceModel;

namespace KC_HN_Tools
{
    [ServiceContract(ConfigurationName = "KC_HN_Tools.CommonEntranceWsPortType")]
    public interface CommonEntranceWsPortType
    {
        [OperationContract(Action = "urn:CallInterface", ReplyAction = "urn:CallInterfaceResponse")]
        string CallInterface(string msgHeader, string msgBody);
    }

    public class CommonEntranceWsPortTypeClient : ClientBase<CommonEntranceWsPortType>, CommonEntranceWsPortType
    {
        public CommonEntranceWsPortTypeClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }

        public string CallInterface(string msgHeader, string msgBody)
        {
            return Channel.CallInterface(msgHeader, msgBody);
        }
    }
}
