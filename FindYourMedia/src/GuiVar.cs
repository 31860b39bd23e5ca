/// <summary>
/// Approximate pixel widths of parts that the window manager and Gtk draw around the content.
/// </summary>
class GuiVar
{
	internal static int approxBorderWindow = 5;
	internal static int approxScrollbar = 20;
}
