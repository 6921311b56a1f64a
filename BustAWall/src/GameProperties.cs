/*
 * Fixed screen size of 1280 by 720, with a play area running from (80, 80) to (880, 680) inside
 * it.
 */
namespace BustAWall
{
	public class GameProperties
	{
		public const int SCREEN_TOP = 0;
		public const int SCREEN_LEFT = 0;
		public const int SCREEN_WIDTH = 1280;
		public const int SCREEN_HEIGHT = 720;

		public const int GAME_TOP = 80;
		public const int GAME_LEFT = 80;
		public const int GAME_WIDTH = 800;
		public const int GAME_HEIGHT = 600;
	}
}
