using System;

namespace MIVOVEX.Core.Service.SystemInfomation
{
    /// <summary>
    /// One row of system information; DetailsChanged tells the row's view when the details arrive
    /// or change.
    /// </summary>
    public class SystemInformationItem
    {
        private string _details;

        public SystemInformationItem(SystemItemId itemId, string details = null)
        {
            ItemId = itemId;
            _details = details;
        }

        public event EventHandler DetailsChanged;

        public SystemItemId ItemId { get; }

        public string Details
        {
            get { return _details; }
            set
            {
                _details = value;
                DetailsChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
