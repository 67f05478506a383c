/*
 * Record of one subscriber. Id, name, type and subtype are fixed at construction, while
 * OperationType is set by SubscriberHandler.Status before the record is stored or broadcast.
 */
namespace MIVOVEX.ML.BackgroundSysTray.Observer
{
    public class SubscriberInfo
    {
        /// <summary>
        /// Holds the enum's default value until it is set.
        /// </summary>
        private OperationType _operationType;

        public SubscriberInfo(int id, string name, SubscriberType type, SubscriberSubType subType)
        {
            Id = id;
            Name = name;
            SubscriberType = type;
            SubscriberSubType = subType;
        }

        public int Id { get; }

        public string Name { get; }

        public SubscriberType SubscriberType { get; }

        public SubscriberSubType SubscriberSubType { get; }

        public OperationType OperationType
        {
            get
            {
                return _operationType;
            }

            set
            {
                if (_operationType != value)
                    _operationType = value;
            }
        }
    }
}
