using MIVOVEX.Core.Service.Localization;

namespace MIVOVEX.Core.Model
{
    /// <summary>
    /// Help content for one setting: texts, headings and before/after images.
    /// </summary>
    public class SettingHelp
    {
        public SettingHelp(TranslatedText name, TranslatedText description, TranslatedText what, TranslatedText why, string imagePath, string largeImagePath)
        {
            this.Name = name;
            this.Description = description;
            this.WhatDescription = what;
            this.WhyDescription = why;
            this.ImageSourcePath = imagePath;
            this.LargeImageSourcePath = largeImagePath;
            this.IsBeforeAfterTextVisible = false;
            this.ImageFlipAllowed = true;
        }
        public SettingHelp(TranslatedText name, TranslatedText description, TranslatedText what, TranslatedText why, string imagePath, string largeImagePath, bool isBeforeAfterTextVisible, bool flipAllowed = true)
        {
            this.Name = name;
            this.Description = description;
            this.WhatDescription = what;
            this.WhyDescription = why;
            this.ImageSourcePath = imagePath;
            this.LargeImageSourcePath = largeImagePath;
            this.IsBeforeAfterTextVisible = isBeforeAfterTextVisible;
            this.ImageFlipAllowed = flipAllowed;
        }
        /// <summary>
        /// Short form with no images and empty headings.
        /// </summary>
        public SettingHelp(TranslatedText name, TranslatedText description)
        {
            this.Name = name;
            this.Description = description;
            this.WhatDescription = TranslationId.Empty;
            this.WhyDescription = TranslationId.Empty;
            this.ImageSourcePath = string.Empty;
            this.LargeImageSourcePath = string.Empty;
            this.IsBeforeAfterTextVisible = false;
            this.ImageFlipAllowed = true;
        }

        /// <summary>
        /// Gets or sets whether there is text to describe the before-after images
        /// </summary>
        public bool IsBeforeAfterTextVisible { get; set; }

        /// <summary>
        /// Gets or sets the Setting name
        /// </summary>
        public TranslatedText Name { get; set; }

        /// <summary>
        /// Gets or sets the Setting Description
        /// </summary>
        public TranslatedText Description { get; set; }

        /// <summary>
        /// Gets or sets the WhatDescription HEADING. This is not the actual description
        /// </summary>
        public TranslatedText WhatDescription { get; set; }

        /// <summary>
        /// Gets or sets the WhyDescription HEADING. This is not the actual description
        /// </summary>
        public TranslatedText WhyDescription { get; set; }

        /// <summary>
        /// Gets or sets the source image url with respect to the function
        /// </summary>
        public string ImageSourcePath { get; set; }

        /// <summary>
        /// Gets or sets the source image url with respect to the function
        /// </summary>
        public string LargeImageSourcePath { get; set; }

        /// <summary>
        /// Gets or sets whether the before/after images can be flipped(some images look bad unflipped and vice-verse)
        /// </summary>
        public bool ImageFlipAllowed { get; set; }
    }
}
