/*
 * Starts a single Game1 on a background thread the first time Game is read, with a Runner
 * component that drains a queue of test work in each Update and counts frames. Run blocks until
 * the game thread has executed the work and hands back its result or exception. Frames waits on
 * that shared counter, and Press drives the virtual pad through Run.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GrappleBoy.Tests
{
	/// <summary>
	/// One game for the whole test run, run on a thread of its own. Tests hand it work, which runs in
	/// the game's Update, and wait for frames to pass.
	/// </summary>
	public static class GameHost
	{
		private static readonly ConcurrentQueue<Action> work = new ConcurrentQueue<Action>();
		private static readonly object startLock = new object();
		private static long frames;
		private static Game1 game;

		public static Game1 Game
		{
			get
			{
				lock (startLock)
				{
					if (game == null) { start(); }
				}
				return game;
			}
		}

		private static void start()
		{
			// saves go to a folder of this run's own
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
			Directory.CreateDirectory(Path.GetDirectoryName(SaveGame.FilePath));

			ManualResetEventSlim created = new ManualResetEventSlim();
			Thread thread = new Thread(() =>
			{
				game = new Game1();
				game.Components.Add(new Runner(game));
				created.Set();
				game.Run();
			});
			thread.IsBackground = true;
			thread.Start();
			// Without this wait, the Game getter could return null before the thread assigns it.
			created.Wait();

			Run(() => VirtualGamePad.Attach());
			Frames(10);
		}

		public static T Run<T>(Func<T> action)
		{
			// Reading Game starts the game if needed, so queued work always has an Update to drain
			// it.
			Game1 started = Game;
			TaskCompletionSource<T> done = new TaskCompletionSource<T>();
			work.Enqueue(() =>
			{
				try { done.SetResult(action()); }
				catch (Exception e) { done.SetException(e); }
			});
			if (!done.Task.Wait(TimeSpan.FromSeconds(30))) { throw new TimeoutException("the game stopped updating"); }
			// A failure inside the action surfaces here wrapped in an AggregateException.
			return done.Task.Result;
		}

		public static void Run(Action action)
		{
			Run(() => { action(); return 0; });
		}

		public static void Frames(int count)
		{
			long target = Interlocked.Read(ref frames) + count;
			DateTime limit = DateTime.Now.AddSeconds(30);
			while (Interlocked.Read(ref frames) < target)
			{
				if (DateTime.Now > limit) { throw new TimeoutException("the game stopped updating"); }
				Thread.Sleep(5);
			}
		}

		// holds the buttons on the virtual pad for some frames, then lets go
		public static void Press(int count, params Buttons[] buttons)
		{
			Run(() => VirtualGamePad.Set(buttons));
			Frames(count);
			Run(() => VirtualGamePad.Set());
			// The release must last a frame so that the next Press counts as a new press in
			// Player.pressed.
			Frames(2);
		}

		public static GameState State
		{
			get { return Run(() => (GameState)typeof(Game1).GetField("gameState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game)); }
		}

		private class Runner : GameComponent
		{
			public Runner(Game game) : base(game) { }

			public override void Update(GameTime gameTime)
			{
				Action action;
				while (work.TryDequeue(out action)) { action(); }
				Interlocked.Increment(ref frames);
			}
		}
	}
}
