/*
 * Checks that colour and accuracy settings for one display merge into a single DisplayColorTable
 * row, keyed by name, display and sub-type. The row is read straight from the LiteDB store.
 */
using System.Linq;
using System.Threading.Tasks;
using ML.CommonLibrary.Model.DataAccess;
using Xunit;

namespace MIVOVEX.DataAccessLibrary.Tests
{
    public class DisplayColorTests : StoreFolder
    {
        [Fact]
        public async Task ColourAndAccuracyOfOneDisplayShareOneRow()
        {
            var database = new DataAccess();
            int id = await database.SaveDisplayColorSettingsAsync(new DisplayColorTable { Name = "Color", Display = @"\\.\DISPLAY1", SubType = "All", ColorBrightness = 10, ColorHue = 5 });
            // Same name, display and sub-type as the first save, so the row is updated (brightness
            // 10 becomes 30) and the same id comes back.
            int again = await database.SaveDisplayColorSettingsAsync(new DisplayColorTable { Name = "Color", Display = @"\\.\DISPLAY1", SubType = "All", ColorBrightness = 30, ColorHue = 5 });
            // The accuracy save fills its own field in that row without clearing brightness or
            // hue.
            int accuracy = await database.SaveDisplayColorAccuracySettingsAsync(new DisplayColorTable { Name = "Color", Display = @"\\.\DISPLAY1", SubType = "All", ColorAccuracy_Value = 0.5f });
            // Only the display differs, so a second row is created.
            int other = await database.SaveDisplayColorSettingsAsync(new DisplayColorTable { Name = "Color", Display = @"\\.\DISPLAY2", SubType = "All" });

            Assert.Equal(id, again);
            Assert.Equal(id, accuracy);
            Assert.NotEqual(id, other);
            using (var store = OpenStore())
            {
                var row = store.GetCollection<DisplayColorTable>("DisplayColorTable").FindById(id);
                Assert.Equal((30f, 5f, 0.5f), (row.ColorBrightness, row.ColorHue, row.ColorAccuracy_Value));
            }
        }
    }
}
