namespace MIVOVEX.Service.Display
{
    /// <summary>
    /// A display resolution as a setting value; options are matched by Id.
    /// </summary>
    public class ResolutionSetting : IBaseDisplaySetting
    {
        public int Id { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }

    /// <summary>
    /// A display refresh rate as a setting value; options are matched by Id.
    /// </summary>
    public class RefreshRateSetting : IBaseDisplaySetting
    {
        public int Id { get; set; }
    }
}
