/*
 * Entry point: creates the Game, runs its loop, then disposes it.
 */
using System;

namespace Game
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			using (Game game = new Game())
			{
				game.Run();
				game.Dispose();
			}
		}
	}
}
