/*
 * LiteDB document for one saved custom theme: a name, font family and image path, plus four
 * colours. Background, game list view, list text and overlay each store alpha, red, green and blue
 * as separate byte fields. The BsonField attributes fix the stored key names, so renaming a
 * property leaves existing documents readable.
 */
using LiteDB;

namespace MIVOVEX.DataAccessLibrary.Model
{
    public class CustomThemeSettingsTable
    {
        [BsonField("Id")]
        public int Id { get; set; }

        [BsonField("Name")]
        public string Name { get; set; }

        /// <summary>
        /// Each channel ranges from 0 to 255; for example, opaque white is A=255, R=255, G=255,
        /// B=255.
        /// </summary>
        [BsonField("BackgroundColorA")]
        public byte BackgroundColorA
        {
            get; set;
        }

        [BsonField("BackgroundColorR")]
        public byte BackgroundColorR
        {
            get; set;
        }
        [BsonField("BackgroundColorG")]
        public byte BackgroundColorG
        {
            get; set;
        }

        [BsonField("BackgroundColorB")]
        public byte BackgroundColorB
        {
            get; set;
        }

        [BsonField("GameListViewColorA")]
        public byte GameListViewColorA
        {
            get; set;
        }

        [BsonField("GameListViewColorR")]
        public byte GameListViewColorR
        {
            get; set;
        }
        [BsonField("GameListViewColorG")]
        public byte GameListViewColorG
        {
            get; set;
        }

        [BsonField("GameListViewColorB")]
        public byte GameListViewColorB
        {
            get; set;
        }

        [BsonField("ListTextColorA")]
        public byte ListTextColorA
        {
            get; set;
        }

        [BsonField("ListTextColorR")]
        public byte ListTextColorR
        {
            get; set;
        }
        [BsonField("ListTextColorG")]
        public byte ListTextColorG
        {
            get; set;
        }

        [BsonField("ListTextColorB")]
        public byte ListTextColorB
        {
            get; set;
        }

        [BsonField("FontFamily")]
        public string FontFamily
        { get; set; }

        [BsonField("ImagePath")]
        public string ImagePath
        { get; set; }

        /// <summary>
        /// The overlay properties are stored under "CustomOverlay..." keys; changing these strings
        /// would leave values in existing documents unread.
        /// </summary>
        [BsonField("CustomOverlayColorA")]
        public byte OverlayColorA
        {
            get; set;
        }

        [BsonField("CustomOverlayColorR")]
        public byte OverlayColorR
        {
            get; set;
        }
        [BsonField("CustomOverlayColorG")]
        public byte OverlayColorG
        {
            get; set;
        }

        [BsonField("CustomOverlayColorB")]
        public byte OverlayColorB
        {
            get; set;
        }
    }
}
