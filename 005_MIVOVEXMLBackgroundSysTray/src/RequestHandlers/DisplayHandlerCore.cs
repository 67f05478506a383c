/*
 * Turns a JSON DisplayEDIDRequestPayload into a JSON DisplayEDIDPayloadCollection that holds one
 * GeneralInformation per display. It passes ForceEnumeration to DisplayManager, then walks
 * DisplayManager.DisplayAdaptersList and asks DisplayEDID for each adapter's information by its
 * displayUID. The reply therefore follows the order of the adapter list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MIVOVEX.ML.BackgroundSysTray.Display;
using MIVOVEX.ML.BackgroundSysTray.Display.EDID;
using Newtonsoft.Json;
using static ML.CommonLibrary.Model.Bridge.Display.DisplayEDIDPayload;

namespace MIVOVEX.ML.BackgroundSysTray.RequestHandlers
{
    /// <summary>
    /// Builds the general (EDID) information of every display, JSON in and out.
    /// </summary>
    public class DisplayHandlerCore
    {
        public async Task<string> GetDisplayInformation(string request)
        {
            var requestPayload = JsonConvert.DeserializeObject<DisplayEDIDRequestPayload>(request);
            DisplayManager.EnumDisplayDevicesAsync(requestPayload.ForceEnumeration);
            // With no adapters the list stays empty and the reply is {"DisplayInformation":[]}.
            var collection = new DisplayEDIDPayloadCollection { DisplayInformation = new List<GeneralInformation>() };
            foreach (DisplayAdapter displayAdapter in DisplayManager.DisplayAdaptersList)
            {
                collection.DisplayInformation.Add(DisplayEDID.GetDisplayInformation(displayAdapter.displayUID));
            }
            return await Task.FromResult(JsonConvert.SerializeObject(collection));
        }
    }
}
