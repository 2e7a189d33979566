using System;

namespace Sydavan.Console
{
	/// <summary>Win32 window styles (CreateWindow dwStyle) used by the splash screen.</summary>
	[Flags]
	public enum WindowStyles : uint
	{
		WS_POPUP = 0x80000000
	}

	/// <summary>Win32 extended window styles (CreateWindowEx dwExStyle).</summary>
	[Flags]
	public enum WindowStylesEx : uint
	{
		WS_EX_TOPMOST = 0x00000008
	}

	/// <summary>ShowWindow nCmdShow values.</summary>
	public enum ShowWindowCommands
	{
		Show = 5
	}

	/// <summary>Win32 window messages.</summary>
	public enum Windows
	{
		WM_PAINT = 0x000F
	}
}
