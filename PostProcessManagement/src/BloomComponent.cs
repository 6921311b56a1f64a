using Microsoft.Xna.Framework;

namespace PostProcessManagement
{
    /// <summary>
    /// Bloom post-process component. It draws nothing: no effect files can be built here (the
    /// shader compiler needs Windows), and the game keeps it hidden.
    /// </summary>
    public class BloomComponent : DrawableGameComponent
    {
        /// <summary>
        /// Creates the component for <paramref name="game"/>.
        /// </summary>
        public BloomComponent(Game game)
            : base(game)
        {
        }

        /// <summary>
        /// The bloom preset in use.
        /// </summary>
        public BloomSettings Settings { get; set; }
    }
}
