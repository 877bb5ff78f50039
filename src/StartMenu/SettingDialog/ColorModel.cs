/*
 * Holds a sixteen-entry theme palette and turns the current selection into WPF brushes. Three
 * parallel tables share one row index: a main color, a selected color and a foreground color of
 * white or black. SelectedIndex picks the row, and CurrentBackground, CurrentSelected and
 * CurrentForeground each build a new SolidColorBrush from that row on every read. The constructor
 * takes its starting index from the ColorTheme setting. Instance creates a shared model on first
 * access unless a caller assigns one.
 */
using System.Windows.Media;

namespace StartMenu.SettingDialog
{
	public class ColorModel
	{
		#region private data…

		private static ColorModel _instance = null;

		private int _selectedIndex;

		/// <summary>
		/// Each row holds red, green and blue bytes in that order, as passed to Color.FromRgb. The
		/// row order must stay aligned with the other two tables.
		/// </summary>
		private readonly byte[,] _mainColor = new byte[,]
	    {
		    { 0x54, 0x87, 0xc2 }, // cobalt
		    { 0xaa, 0xaa, 0xaa }, // gray
		    { 0x89, 0xcf, 0xfe }, // sky blue
		    { 0xf4, 0x97, 0xd6 }, // rose pink
		    { 0xf3, 0xd1, 0x40 }, // yellow
		    { 0xac, 0xd7, 0x5e }, // lime
		    { 0x78, 0xd9, 0xd9 }, // turguoise
		    { 0xfe, 0xaf, 0x50 }, // orange
		    { 0xfe, 0x6f, 0x6f }, // red
		    { 0xf3, 0x58, 0xa8 }, // crimson
		    { 0x46, 0xce, 0x73 }, // green
		    { 0xc4, 0x8a, 0xfe }, // violet
		    { 0x58, 0xb1, 0xfb }, // azure
		    { 0x98, 0x98, 0xfe }, // Blue
		    { 0xc3, 0xb5, 0xa7 }, // brown
		    { 0xfb, 0xfb, 0xfb }  // white
	    };

		private readonly byte[,] _selectedColor = new byte[,]
	    {
		    { 0x5B, 0x39, 0xB4 }, // Cobalt
		    { 0xd4, 0xd4, 0xd4 }, // Gray
		    { 0x13, 0x9F, 0xfd }, // Sky blue
		    { 0xed, 0x50, 0xba }, // Rose pink
		    { 0xcc, 0x9e, 0x00 }, // Yellow
		    { 0x22, 0xb1, 0x4c }, // Lime
		    { 0x00, 0x82, 0xb9 }, // Turquoise
		    { 0xeb, 0x82, 0x01 }, // Orange
		    { 0xfe, 0x1b, 0x1b }, // Red
		    { 0xc7, 0x0e, 0x6f }, // Crimson
		    { 0x22, 0x82, 0x41 }, // Green
		    { 0xa3, 0x49, 0xa4 }, // Violet
		    { 0x05, 0x88, 0xf3 }, // Azure
		    { 0x57, 0x57, 0xfd }, // Blue
		    { 0xa0, 0x8a, 0x74 }, // Brown
		    { 0xc3, 0xc3, 0xc3 }  // white
	    };

		private readonly Color[] _foregroundColor = new Color[]
	    {
		    Colors.White, // cobalt
		    Colors.Black, // gray
		    Colors.White, // sky blue
		    Colors.White, // rose pink
		    Colors.Black, // yellow
		    Colors.White, // lime
		    Colors.White, // turguoise
		    Colors.White, // orange
		    Colors.White, // red
		    Colors.White, // crimson
		    Colors.White, // green
		    Colors.White, // violet
		    Colors.White, // azure
		    Colors.White, // blue
		    Colors.Black, // brown
		    Colors.Black, // white
	    };

		#endregion
		#region public data

		/// <summary>
		/// The setter can replace the shared model. Assigning null makes the next read construct a
		/// fresh one.
		/// </summary>
		public static ColorModel Instance
		{
			get
			{
				if (_instance == null)
					_instance = new ColorModel();
				return _instance;
			}
			set { _instance = value; }
		}

		/// <summary>
		/// Out-of-range values fall back to 0 instead of throwing, so 16 and -1 both store 0. This
		/// keeps every table lookup within the sixteen rows.
		/// </summary>
		public int SelectedIndex
		{
			get { return _selectedIndex; }
			set
			{
				if (value < 0 || value > 15)
					_selectedIndex = 0; // default
				else
					_selectedIndex = value;
			}
		}

		#endregion
		#region public members

		/// <summary>
		/// Uses the same clamping as SelectedIndex, so this[20] returns the brush for row 0.
		/// </summary>
		public Brush this[int index]
		{
			get
			{
				if (index < 0 || index > 15)
					index = 0; // default
				byte r = _mainColor[index, 0];
				byte g = _mainColor[index, 1];
				byte b = _mainColor[index, 2];

				Color color = Color.FromRgb(r, g, b);
				SolidColorBrush result = new SolidColorBrush(color);
				return result;
			}
		}

		public Brush CurrentForeground
		{
			get
			{
				Color rgb = _foregroundColor[SelectedIndex];
				SolidColorBrush result = new SolidColorBrush(rgb);
				return result;
			}
		}

		public Brush CurrentBackground
		{
			get { return this[SelectedIndex]; }
		}

		public Brush CurrentSelected
		{
			get
			{
				byte r = _selectedColor[SelectedIndex, 0];
				byte g = _selectedColor[SelectedIndex, 1];
				byte b = _selectedColor[SelectedIndex, 2];

				Color color = Color.FromRgb(r, g, b);
				SolidColorBrush result = new SolidColorBrush(color);
				return result;
			}
		}

		#endregion
		#region creator

		public ColorModel()
		{
			SelectedIndex = MainWindow.SettingManager.Setting.ColorTheme.CurrentValue;
		}

		#endregion
	}
}
