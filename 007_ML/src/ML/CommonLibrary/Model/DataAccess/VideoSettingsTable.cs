/*
 * Stores one video settings profile in LiteDB: a name, a type, active and optimized markers, and
 * feature settings. The features are standard and total color correction, input range, sharpness,
 * skin tone, noise reduction, contrast enhancement and film-mode detection. Each property maps to
 * a fixed document key through BsonField. Enable flags and markers are ints, and adjustment values
 * are floats.
 */
using LiteDB;
using System;

namespace ML.CommonLibrary.Model.DataAccess
{
    public class VideoSettingsTable
    {
        [BsonField("Id")]
        public int Id { get; set; }

        [BsonField("Name")]
        public string Name { get; set; }

        [BsonField("Type")]
        public string Type { get; set; }

        [BsonField("IsIntelOptimized")]
        public int IsIntelOptimized { get; set; }

        [BsonField("isActive")]
        public int isActive { get; set; }

        [BsonField("StandardColorCorrectionEnabled")]
        public int StandardColorCorrectionEnabled { get; set; }

        /// <summary>
        /// The stored key is exactly the attribute string as written, so it has to stay unchanged
        /// or saved brightness values no longer load into this property.
        /// </summary>
        [BsonField("StandardColorCorrectionBrighntess")]
        public float StandardColorCorrectionBrighntess { get; set; }

        [BsonField("StandardColorCorrectionContrast")]
        public float StandardColorCorrectionContrast { get; set; }

        [BsonField("StandardColorCorrectionHue")]
        public float StandardColorCorrectionHue { get; set; }

        [BsonField("StandardColorCorrectionSaturation")]
        public float StandardColorCorrectionSaturation { get; set; }

        /// <summary>
        /// A plain int; this class places no limit on its range.
        /// </summary>
        [BsonField("InputRange")]
        public int InputRange { get; set; }

        [BsonField("TotalColorCorrectionEnabled")]
        public int TotalColorCorrectionEnabled { get; set; }

        /// <summary>
        /// The six TotalColorCorrection channels start at 160 on a new instance, while every other
        /// numeric field in this class starts at 0.
        /// </summary>
        [BsonField("TotalColorCorrectionRed")]
        public float TotalColorCorrectionRed { get; set; } = 160;

        [BsonField("TotalColorCorrectionGreen")]
        public float TotalColorCorrectionGreen { get; set; } = 160;

        [BsonField("TotalColorCorrectionBlue")]
        public float TotalColorCorrectionBlue { get; set; } = 160;

        [BsonField("TotalColorCorrectionCyan")]
        public float TotalColorCorrectionCyan { get; set; } = 160;

        [BsonField("TotalColorCorrectionMagenta")]
        public float TotalColorCorrectionMagenta { get; set; } = 160;

        [BsonField("TotalColorCorrectionYellow")]
        public float TotalColorCorrectionYellow { get; set; } = 160;

        /// <summary>
        /// Each feature pairs an int enable field with a float value, and nothing in this class
        /// clears the value when its flag is off.
        /// </summary>
        [BsonField("SharpnessEnabled")]
        public int SharpnessEnabled { get; set; }

        [BsonField("SharpnessValue")]
        public float SharpnessValue { get; set; }

        [BsonField("SkinToneEnhancementEnabled")]
        public int SkinToneEnhancementEnabled { get; set; }

        [BsonField("SkinToneEnhancementValue")]
        public float SkinToneEnhancementValue { get; set; }

        [BsonField("NoiseReductionEnabled")]
        public int NoiseReductionEnabled { get; set; }

        [BsonField("NoiseReductionValue")]
        public float NoiseReductionValue { get; set; }

        [BsonField("ContrastEnhancementEnabled")]
        public int ContrastEnhancementEnabled { get; set; }

        [BsonField("ContrastEnhancementValue")]
        public float ContrastEnhancementValue { get; set; }

        [BsonField("FilmModeDetectionEnabled")]
        public int FilmModeDetectionEnabled { get; set; }

        /// <summary>
        /// Dates are strings, so their format is whatever the writer used, and sorting them
        /// compares text.
        /// </summary>
        [BsonField("CreatedDate")]
        public string CreatedDate { get; set; }

        [BsonField("ModifiedDate")]
        public string ModifiedDate { get; set; }
    }
}
