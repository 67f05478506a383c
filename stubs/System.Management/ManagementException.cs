// Stand-in for System.Management.ManagementException (WMI): the error a query, a class or a
// property that WMI does not know gives.
namespace System.Management
{
    public class ManagementException : SystemException
    {
        public ManagementException(string message) : base(message)
        {
        }
    }
}
