// Stand-in for an Xbox 360 controller: an SDL virtual game controller, read by MonoGame's GamePad.GetState.
// Tests call Attach() and Set(...) directly. As a .NET startup hook (DOTNET_STARTUP_HOOKS=VirtualGamePad.dll)
// it plays a script from standard input, one step a line: "A+DPadLeft 500" holds those Buttons for 500 ms,
// "wait 500" waits; blank lines and lines starting with # are skipped.

using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

public static unsafe class VirtualGamePad
{
	// SDL game controller button order of SDL's virtual joystick mapping.
	private static readonly Buttons[] buttons =
	{
		Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
		Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
		Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight
	};

	private static IntPtr sdl;
	private static IntPtr joystick;

	public static void Attach()
	{
		if (joystick != IntPtr.Zero)
			return;
		// Bind to the SDL that MonoGame loaded: a second copy would not share its joysticks.
		sdl = (IntPtr)typeof(Game).Assembly.GetType("Sdl").GetField("NativeLibrary").GetValue(null);
		int index = ((delegate* unmanaged<int, int, int, int, int>)Export("SDL_JoystickAttachVirtual"))(1, 6, 15, 0);
		joystick = ((delegate* unmanaged<int, IntPtr>)Export("SDL_JoystickOpen"))(index);
		Set();
	}

	public static void Set(params Buttons[] held)
	{
		for (int i = 0; i < buttons.Length; i++)
			((delegate* unmanaged<IntPtr, int, byte, int>)Export("SDL_JoystickSetVirtualButton"))(joystick, i, held.Contains(buttons[i]) ? (byte)1 : (byte)0);
		// SDL's Y axes point down; triggers rest at -32768.
		SetAxis(0, held, Buttons.LeftThumbstickLeft, Buttons.LeftThumbstickRight);
		SetAxis(1, held, Buttons.LeftThumbstickUp, Buttons.LeftThumbstickDown);
		SetAxis(2, held, Buttons.RightThumbstickLeft, Buttons.RightThumbstickRight);
		SetAxis(3, held, Buttons.RightThumbstickUp, Buttons.RightThumbstickDown);
		SetAxis(4, held, Buttons.LeftTrigger, Buttons.LeftTrigger);
		SetAxis(5, held, Buttons.RightTrigger, Buttons.RightTrigger);
	}

	private static void SetAxis(int axis, Buttons[] held, Buttons low, Buttons high)
	{
		short value = held.Contains(high) ? short.MaxValue : held.Contains(low) || axis >= 4 ? short.MinValue : (short)0;
		((delegate* unmanaged<IntPtr, int, short, int>)Export("SDL_JoystickSetVirtualAxis"))(joystick, axis, value);
	}

	private static IntPtr Export(string name)
	{
		return NativeLibrary.GetExport(sdl, name);
	}
}

internal class StartupHook
{
	public static void Initialize()
	{
		new Thread(Play) { IsBackground = true }.Start();
	}

	private static void Play()
	{
		// Game.Instance is set before the game creates its SDL platform; wait for both, then for Run.
		PropertyInfo instance = typeof(Game).GetProperty("Instance", BindingFlags.Static | BindingFlags.NonPublic);
		FieldInfo platform = typeof(Game).GetField("Platform", BindingFlags.Instance | BindingFlags.NonPublic);
		object game;
		while ((game = instance.GetValue(null)) == null || platform.GetValue(game) == null)
			Thread.Sleep(50);
		Thread.Sleep(1000);
		VirtualGamePad.Attach();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] step = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (step.Length == 0 || step[0].StartsWith("#"))
				continue;
			if (step[0] != "wait")
				VirtualGamePad.Set(step[0].Split('+').Select(Enum.Parse<Buttons>).ToArray());
			Thread.Sleep(int.Parse(step[1]));
			VirtualGamePad.Set();
		}
	}
}
