using System.CodeDom.Compiler;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace DSACommunicationServiceProxy
{
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name="AutoCheckScanFrequency", Namespace="http://schemas.datacontract.org/2004/07/DSACore")]
    public enum AutoCheckScanFrequency : int {
        
        [EnumMemberAttribute()]
        Never = 0,
        
        [EnumMemberAttribute()]
        Daily = 1,
        
        [EnumMemberAttribute()]
        Weekly = 2,
        
        [EnumMemberAttribute()]
        Monthly = 3,
    }
}
