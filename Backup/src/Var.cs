/// <summary>
/// Static defaults for window width and height, the icon file name and padding.
/// </summary>
class Var
	{
	internal static int height = 640;
	internal static string icon = @"fym.ico";
	internal static uint padding = 5;
	internal static int width = 800;
	}
