/*
 * Works out grid shapes for showing results: a capped row count from a result count, or a
 * rows-by-columns layout from a fixed table, with the limit widened to fill the grid; both helpers
 * are static and keep no state.
 */
using Gdk;
using Gtk;
using SyreTro;
using MiBibGtk;

class NumberControl : VBox {

	public NumberControl() {
	}

	/// <summary>
	/// Indexed by limit from 0 to 80, each entry holds rows then columns; Limit2PartScreen reads it
	/// only after checking that range.
	/// </summary>
	private static uint[][] limit2RowsCols = new uint[][] {
		new uint[] { 1, 2 },
		new uint[] { 1, 2 },
		new uint[] { 1, 2 },
		new uint[] { 1, 3 },
		new uint[] { 2, 3 },
		new uint[] { 2, 3 },
		new uint[] { 2, 3 },
		new uint[] { 2, 4 },
		new uint[] { 2, 4 },
		new uint[] { 3, 4 },
		new uint[] { 3, 4 },
		new uint[] { 3, 4 },
		new uint[] { 3, 4 },
		new uint[] { 3, 5 },
		new uint[] { 3, 5 },
		new uint[] { 3, 5 },
		new uint[] { 4, 5 },
		new uint[] { 4, 5 },
		new uint[] { 4, 5 },
		new uint[] { 4, 5 },
		new uint[] { 4, 5 },
		new uint[] { 4, 6 },
		new uint[] { 4, 6 },
		new uint[] { 4, 6 },
		new uint[] { 4, 6 },
		new uint[] { 5, 6 },
		new uint[] { 5, 6 },
		new uint[] { 5, 6 },
		new uint[] { 5, 6 },
		new uint[] { 5, 6 },
		new uint[] { 5, 6 },
		new uint[] { 5, 7 },
		new uint[] { 5, 7 },
		new uint[] { 5, 7 },
		new uint[] { 5, 7 },
		new uint[] { 5, 7 },
		new uint[] { 6, 7 },
		new uint[] { 6, 8 },
		new uint[] { 6, 8 },
		new uint[] { 6, 8 },
		new uint[] { 6, 8 },
		new uint[] { 6, 8 },
		new uint[] { 6, 8 },
		new uint[] { 6, 8 },
		new uint[] { 6, 8 },
		new uint[] { 6, 8 },
		new uint[] { 6, 8 },
		new uint[] { 6, 8 },
		new uint[] { 6, 8 },
		new uint[] { 7, 8 },
		new uint[] { 7, 8 },
		new uint[] { 7, 8 },
		new uint[] { 7, 8 },
		new uint[] { 7, 8 },
		new uint[] { 7, 8 },
		new uint[] { 7, 8 },
		new uint[] { 7, 8 },
		new uint[] { 7, 9 },
		new uint[] { 7, 9 },
		new uint[] { 7, 9 },
		new uint[] { 7, 9 },
		new uint[] { 7, 9 },
		new uint[] { 7, 9 },
		new uint[] { 7, 9 },
		new uint[] { 8, 9 },
		new uint[] { 8, 9 },
		new uint[] { 8, 9 },
		new uint[] { 8, 9 },
		new uint[] { 8, 9 },
		new uint[] { 8, 9 },
		new uint[] { 8, 9 },
		new uint[] { 8, 9 },
		new uint[] { 8, 9 },
		new uint[] { 8, 10 },
		new uint[] { 8, 10 },
		new uint[] { 8, 10 },
		new uint[] { 8, 10 },
		new uint[] { 8, 10 },
		new uint[] { 8, 10 },
		new uint[] { 8, 10 },
		new uint[] { 8, 10 },
	};

	/// <summary>
	/// Returns the smallest i from 1 to 10 with i*i at least results: for 10 results i climbs 1, 2,
	/// 3 and stops at 4, since 10 &gt; 16 fails. Zero or negative input gives 1, and anything over
	/// 100 is capped at 10.
	/// </summary>
	internal static uint Results2NumberRows(int results) {
		int i;
		for(i = 1; results > i * i && i < 10; i++);
		return (uint) i;
	}

	internal static void Limit2PartScreen(ref int limit, ref uint rows, ref uint cols) {
		// Limits outside 1..80 fall back to a 9 by 10 grid of 90.
		if(0 >= limit || limit > 80) {
			limit = 90;
			rows = 9;
			cols = 10;
		}
		else {
			rows = limit2RowsCols[limit][0];
			cols = limit2RowsCols[limit][1];
			// The limit is rounded up to the grid size, so 10 maps to 3 rows by 4 columns and
			// becomes 12.
			limit = (int) (cols * rows);
		}
	}
}
