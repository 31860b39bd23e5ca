/// <summary>
/// Binary size units in bytes as doubles (1024, 1024², 1024³), plus spacing.
/// </summary>
class Mvar
	{
	internal static double kb = 1024;
	internal static double mb = kb * kb;
	internal static double gb = kb * mb;
	internal static int abstand = 10;
	}
