using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MIVOVEX.Core.Service.SystemInfomation
{
    /// <summary>
    /// The system part of the system information service belongs to the system screen (#22);
    /// until it lands this file only completes the class (its support part is
    /// SystemInformationService.Support.cs). On merge, the system screen's file replaces it.
    /// </summary>
    public partial class SystemInformationService
    {
        public Task<IEnumerable<SystemInformationItem>> GetAvailableSystemItemsAsync(SystemItemCategoryFlags filterCategory, bool forceRefresh = false) => throw new NotSupportedException();
        public Task<List<KeyValuePair<string, List<SystemInformationItem>>>> GetAvailableGraphicsSystemItemsAsync(SystemItemCategoryFlags filterCategory, bool forceRefresh = false) => throw new NotSupportedException();
        public Task RefreshDriverUpdate() => throw new NotSupportedException();
        public Task RefreshAsync() => throw new NotSupportedException();
        public Task<SystemInformationItem> GetSystemItemAsync(SystemItemId itemId, int index = 1, bool waitForData = true) => throw new NotSupportedException();
        public Task<Dictionary<SystemItemId, SystemInformationItem>> GetSystemInformationAsync() => throw new NotSupportedException();
        public bool IsMobile() => throw new NotSupportedException();
        public bool IntelAdapterPresent() => throw new NotSupportedException();
        public Task<int> GetMaxSupportedPipes() => throw new NotSupportedException();
        public void InitializeComponent() => throw new NotSupportedException();
    }
}
