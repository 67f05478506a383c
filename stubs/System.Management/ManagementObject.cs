// Stand-in for the WMI instances and result collections of System.Management: one instance holds
// the properties of one object of a Win32_* class, as Win32Classes reads them from this machine.
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementBaseObject
    {
        private readonly IDictionary<string, object> _properties;

        internal ManagementBaseObject(IDictionary<string, object> properties)
        {
            _properties = properties;
        }

        public object this[string propertyName] => GetPropertyValue(propertyName);

        /// <summary>
        /// A property of the class that the machine does not expose is null; a name the class (or
        /// the query's property list) lacks throws, as in WMI.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            if (!_properties.TryGetValue(propertyName, out object value))
                throw new ManagementException("Not found");
            return value;
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(IDictionary<string, object> properties) : base(properties)
        {
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly List<ManagementBaseObject> _objects;

        internal ManagementObjectCollection(List<ManagementBaseObject> objects)
        {
            _objects = objects;
        }

        public IEnumerator<ManagementBaseObject> GetEnumerator() => _objects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Dispose()
        {
        }
    }
}
