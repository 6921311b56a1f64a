namespace PostProcessManagement
{
    /// <summary>
    /// A named bloom preset.
    /// </summary>
    public class BloomSettings
    {
        /// <summary>
        /// Name of the preset.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Creates a preset named <paramref name="name"/>.
        /// </summary>
        public BloomSettings(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The presets, looked up by <see cref="Name"/>.
        /// </summary>
        public static readonly BloomSettings[] PresetSettings =
        {
            new BloomSettings("Custom"),
        };
    }
}
