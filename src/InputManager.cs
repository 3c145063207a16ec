/*
 * Decides when the screensaver closes. Screensaver hooks its window's KeyDown and MouseMove events
 * to CheckExit, which reads the static game stored by the constructor and calls Exit on it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace DXScreensaver
{
	public class InputManager : GameComponent
	{
		#region Constructors

		public InputManager(Game game) : base(game)
		{
			InputManager.game = game;
		}

		#endregion					
		#region Input Detection Methods

		public static void CheckExit()
		{
			if(((Screensaver)game)._previewMode)
			{
				// In preview mode ExitMouseMove counts the calls made with no key pressed: eleven
				// calls pass, and the twelfth, or any pressed key, exits. Fullscreen mode exits
				// only when a key is pressed.
				if(ExitMouseMove > 10 || Keyboard.GetState().GetPressedKeys().Length > 0)
				{
					game.Exit();
				}
				else
				{
					ExitMouseMove ++;
				}
			}
			else
			{
				if(Keyboard.GetState().GetPressedKeys().Length > 0)
				{
					game.Exit();
				}
			}
		}

		#endregion

		#region Fields

		public static Game game;
		public static int ExitMouseMove = 0;

		#endregion

	}
}
