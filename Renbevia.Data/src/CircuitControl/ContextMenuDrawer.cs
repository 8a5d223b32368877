/*
 * Draws a horizontal row of command buttons on the canvas HUD as a context menu and turns mouse
 * events into command execution. Show rebuilds every shape from scratch: it removes the previous
 * shapes, sizes each button from its command name, then draws the background, hover highlight,
 * labels and separators. Hover and press states are stored as button indices in the enumeration
 * order of Commands, which drawing, GetMenuCommand and OnMouseUp share. Mouse positions go through
 * CanvasToWindowCoordinatesConverter before being tested against the footprint, the same
 * conversion Location applies. A change in hover or press triggers a full redraw through Show at
 * the remembered position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Renbevia.Data.Drawing;
using Renbevia.Drawing;
using System.Linq;

namespace Renbevia.Data.CircuitControl
{
	public class ContextMenuDrawer
	{
		#region Internal classes
		#endregion

		#region Fields
		private readonly float _CommandIconHeight = 20;
		private readonly float _DistanceMenuElement = 10;
		private readonly float _cornerRadius = 5;
		/// <summary>
		/// _visible and _position let the mouse handlers redraw the menu at the same place; Hide
		/// and Show update both.
		/// </summary>
		private bool _visible;

		/// <summary>
		/// Index of the hovered button, or -1 for none; that button gets a highlight when drawn.
		/// </summary>
		private int _mouseOverCommand = -1;
		/// <summary>
		/// Index of the pressed button, or -1 for none; its label is drawn bold until release.
		/// </summary>
		private int _mouseClickCommand = -1;

		private PointF? _position;
		/// <summary>
		/// Menu rectangle. It is null when hidden or when there are no commands, and in that case
		/// the mouse handlers ignore input.
		/// </summary>
		private RectangleF? _footprint;

		private ExecuteCommandDelegate ExecuteCommand;

		/// <summary>
		/// Calculated button widths per command, cached to avoid allocations during drawing.
		/// </summary>
		private readonly float _buttonPaddingX = 5f;
		private readonly float _minButtonWidth = 35f;
		private readonly float _maxButtonWidth = 80f;
		/// <summary>
		/// Keyed by command name and cleared at each Show, so every command is measured again when
		/// the menu is shown.
		/// </summary>
		private Dictionary<string, float> _buttonWidths = new Dictionary<string, float>();

		/// <summary>
		/// Gets or creates the button width for a command, using cached values.
		/// </summary>
		private float GetOrCreateButtonWidth(string commandName)
		{
			// Each width is measured on first use and then reused by drawing and hit testing, so
			// the two always agree.
			if (!_buttonWidths.TryGetValue(commandName, out var width))
			{
				width = CalculateButtonWidth(commandName);
				_buttonWidths[commandName] = width;
			}
			return width;
		}

		/// <summary>
		/// Ensures all button widths for current commands are cached and returns total width.
		/// </summary>
		private float EnsureButtonWidths()
		{
			float total = 0;
			// The sum of button widths is the menu width, e.g. "X" (35) plus "Move front" (65)
			// gives 100.
			foreach (var commandName in Commands.Keys)
			{
				total += GetOrCreateButtonWidth(commandName);
			}
			return total;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Enumeration order sets the button order and the indices used for hover, press and
		/// execution.
		/// </summary>
		public Dictionary<string, object> Commands { get; set; } = new Dictionary<string, object>();

		private List<Renbevia.Drawing.Shape> ContextMenuShapes { get; set; } = new List<Renbevia.Drawing.Shape>();

		private ICanvas Canvas { get; set; }

		#endregion

		#region Constructor

		public ContextMenuDrawer(ICanvas canvas, ExecuteCommandDelegate executeCommand)
		{
			Canvas = canvas;
			ExecuteCommand = executeCommand;
		}


		#endregion

		#region Public functions

		/// <summary>
		/// Clearing the footprint makes the mouse handlers ignore input until the next Show.
		/// </summary>
		public void Hide()
		{
			foreach (var item in ContextMenuShapes)
			{
				Canvas.RemoveShapefromHUD(item);
			}
			ContextMenuShapes.Clear();
			_visible = false;
			_footprint = null;
			_position = null;
		}

		/// <summary>
		/// Also called to redraw after hover or press changes; the previous shapes are removed
		/// first so nothing is drawn twice.
		/// </summary>
		public void Show(PointF location)
		{
			foreach (var item in ContextMenuShapes)
			{
				Canvas.RemoveShapefromHUD(item);
			}
			ContextMenuShapes.Clear();
			_visible = true;
			_position = location;
			_footprint = null;

			// With no commands the menu counts as visible but has no footprint, so nothing is
			// drawn and input is ignored.
			if (Commands.Count == 0) return;

			// Clear cached widths and recalculate for this frame
			_buttonWidths.Clear();
			var totalWidth = EnsureButtonWidths();

			// The footprint's top is location.Y, and it is centered horizontally on location.X.
			_footprint = Footprint(location, totalWidth);

			var footprint = _footprint.Value;
			var Background = new Renbevia.Drawing.RoundedRectangleShape(
				footprint.X,
				footprint.Y,
				footprint.X + footprint.Width,
				footprint.Y + footprint.Height,
				_cornerRadius, _cornerRadius,
				strokeColor: DefaultColors.ContextMenuStroke,
				strokeWidth: 1,
				alpha: 0.9f,
				fillColor: DefaultColors.ContextMenuFill);
			ContextMenuShapes.Add(Background);

			Canvas.AddShapeToHUD(Background, false);

			int i = 0;
			var commandLocation = location;
			// Buttons start at the footprint's left edge, the same offset Footprint applies.
			commandLocation.X -= totalWidth / 2;

			// Draw background & command icons with per-button widths
			var currentX = commandLocation.X;
			foreach (var commandKv in Commands)
			{
				var commandName = commandKv.Key;
				var buttonWidth = GetOrCreateButtonWidth(commandName);
				// A single-character name gets a larger font, matching the estimate in
				// CalculateButtonWidth.
				var fontSize = commandName.Length == 1 ? 13 : 10;
				var buttonLocation = new PointF(currentX, commandLocation.Y);
				var sizef = new SizeF(buttonWidth, _CommandIconHeight);

				// Draw key cap for this command
				var cap = new RectangleF(currentX, commandLocation.Y, buttonWidth, _CommandIconHeight);

				if (_mouseOverCommand == i)
				{
					var backgroundbutton = cap;
					var mouseHoverBackground = new Renbevia.Drawing.RoundedRectangleShape(
							backgroundbutton.X,
							backgroundbutton.Y,
							backgroundbutton.X + backgroundbutton.Width,
							backgroundbutton.Y + backgroundbutton.Height,
							_cornerRadius, _cornerRadius,
							strokeColor:null,
							strokeWidth: 1,
							alpha: 1,
							fillColor: DefaultColors.MouseOverBackgroundFill
						);
					ContextMenuShapes.Add(mouseHoverBackground);
					Canvas.AddShapeToHUD(mouseHoverBackground, false);
				}

				var fontWeigth = i == _mouseClickCommand ? Renbevia.Drawing.TextShape.FontWeight.Bold : Renbevia.Drawing.TextShape.FontWeight.Normal;
				var alphabetAndSymbols = new TextShape(commandName, new RectangleF(buttonLocation, sizef),
						"Arial",
						fontSize,
						DefaultColors.ContextMenuStroke,
						1,
						fontWeigth,
						TextShape.HorizontalTextAlignment.Center,
						TextShape.VerticalTextAlignment.Center
					);
				ContextMenuShapes.Add(alphabetAndSymbols);
				Canvas.AddShapeToHUD(alphabetAndSymbols, false);

				// Advancing by each button's own width keeps the labels aligned with the hit
				// ranges in GetMenuCommand.
				currentX += buttonWidth;
				i++;
			}

			// Draw separators between adjacent key caps
			i = 0;
			var separatorX = commandLocation.X;
			foreach (var commandKv in Commands)
			{
				if (i < Commands.Count - 1)
				{
					separatorX += GetOrCreateButtonWidth(commandKv.Key);
					var start = new PointF(separatorX, commandLocation.Y);
					var end = new PointF(separatorX, commandLocation.Y + _CommandIconHeight);
					var separator = new LineShape(start.X, start.Y, end.X, end.Y, DefaultColors.ContextMenuStroke, 1, 1);
					ContextMenuShapes.Add(separator);
					Canvas.AddShapeToHUD(separator, false);
					i++;
				}
			}
		}

		/// <summary>
		/// Places the menu centered below the union of the selected items' footprints, converted to
		/// window coordinates and moved down by _DistanceMenuElement. E.g. items spanning x 10..30
		/// with bottom 50 give the canvas point (20, 50). A null or empty list returns (0, 0)
		/// without conversion.
		/// </summary>
		public PointF Location(IList<IMovable> selectedItems)
		{
			if (selectedItems == null || selectedItems.Count == 0)
				return new PointF();

			var left = float.MaxValue;
			var top = float.MaxValue;
			var right = float.MinValue;
			var bottom = float.MinValue;

			foreach (var item in selectedItems)
			{
				left = Math.Min((float)item.Footprint.Left, left);
				right = Math.Max((float)item.Footprint.Right, right);
				top = Math.Min((float)item.Footprint.Top, top);
				bottom = Math.Max((float)item.Footprint.Bottom, bottom);
			}

			var itemLocation = new PointF
			{
				X = (left + right) / 2,
				Y = bottom
			};

			var Location = Canvas.CanvasToWindowCoordinatesConverter(itemLocation.X, itemLocation.Y);
			Location.Item2 += _DistanceMenuElement;
			return new PointF(Location.Item1, Location.Item2);
		}

		/// <summary>
		/// Applies the same conversion and downward offset to a single canvas point.
		/// </summary>
		public PointF Location(PointF itemLocation)
		{
			var Location = Canvas.CanvasToWindowCoordinatesConverter(itemLocation.X, itemLocation.Y);
			Location.Item2 += _DistanceMenuElement;
			return new PointF(Location.Item1, Location.Item2);
		}

		private RectangleF Footprint(PointF location, float totalWidth)
		{
			// Position menu horizontally centered below the item.
			location.X -= totalWidth / 2f;
			var totalHeight = _CommandIconHeight;
			return new RectangleF(location.X, location.Y, totalWidth, totalHeight);
		}

		/// <summary>
		/// A pointer outside the menu clears the hover. The menu is redrawn only when the hovered
		/// index changes, so ordinary mouse movement does not rebuild shapes.
		/// </summary>
		public void UpdateMousePosition(PointF mousePosition)
		{
			if (!_footprint.HasValue)
			{
				_mouseOverCommand = -1;
				return;
			}

			var WindowMousePoint = Canvas.CanvasToWindowCoordinatesConverter(mousePosition.X, mousePosition.Y);
			mousePosition.X = WindowMousePoint.Item1;
			mousePosition.Y = WindowMousePoint.Item2;

			var computedMouseOverCommand = _footprint.Value.Contains(mousePosition) ? GetMenuCommand(mousePosition, _footprint.Value) : -1;
			if (computedMouseOverCommand != _mouseOverCommand)
			{
				_mouseOverCommand = computedMouseOverCommand;
				// Rebuild visuals only when hover changes.
				if (_visible && _position.HasValue)
				{
					Show(_position.Value);
				}
			}
		}

		/// <summary>
		/// Clears the press first, so a click outside leaves no bold button; returns true only when
		/// the click lands inside the menu.
		/// </summary>
		public bool OnMouseLeftButtonDown(PointF mousePosition)
		{
			_mouseClickCommand = -1;

			if (!_visible)
				return false;

			var WindowMousePoint = Canvas.CanvasToWindowCoordinatesConverter(mousePosition.X, mousePosition.Y);
			mousePosition.X = WindowMousePoint.Item1;
			mousePosition.Y = WindowMousePoint.Item2;

			if (!_footprint.HasValue || !_footprint.Value.Contains(mousePosition))
				return false;
			_mouseClickCommand = GetMenuCommand(mousePosition, _footprint.Value);
			if (_position.HasValue)
			{
				Show(_position.Value);
			}
			return true;
		}

		public bool OnMouseUp(PointF mousePosition)
		{
			if (!_footprint.HasValue || !_visible)
			{
				_mouseClickCommand = -1;
				return false;
			}

			// A hover index set by UpdateMousePosition is needed in addition to a hit at release.
			if (_mouseOverCommand == -1)
				return false;

			var WindowMousePoint = Canvas.CanvasToWindowCoordinatesConverter(mousePosition.X, mousePosition.Y);
			mousePosition.X = WindowMousePoint.Item1;
			mousePosition.Y = WindowMousePoint.Item2;

			if (!_footprint.Value.Contains(mousePosition))
				return false;
			var command = GetMenuCommand(mousePosition, _footprint.Value);
			// Rejects a release past the last button, where GetMenuCommand returns -1.
			if (command < 0 || command >= Commands.Count)
				return false;

			var commandObject = Commands.Values.ElementAt(command);
			// The dictionary value at the button's index is executed; the key serves only as the
			// label.
			ExecuteCommand(commandObject, null);

			_mouseClickCommand = -1;
			// _visible is read again after execution, so the redraw is skipped if the command hid
			// the menu.
			if (_position.HasValue && _visible)
			{
				Show(_position.Value);
			}
			return true;
		}

		/// <summary>
		/// Calculates a suitable width for a button based on the command name.
		/// Returns width between MinButtonWidth and MaxButtonWidth.
		/// </summary>
		private float CalculateButtonWidth(string commandName)
		{
			// Estimate based on character count, with min/max constraints.
			// This ensures a short "X" button is narrow while a long "Move front" button is wider.
			var fontSize = commandName.Length == 1 ? 13 : 10;
			// Character width ~80% of font size for Arial.
			var charWidth = commandName.Length == 1 ? fontSize * 0.8f : fontSize * 0.55f;
			// E.g. "Delete" (6 characters) gives 6 × 5.5 = 33, plus 10 padding = 43, which lies
			// within [35, 80]. Any single character gives 10.4 + 10 = 20.4, raised to 35. Names of
			// 13 or more characters reach the 80 cap.
			var estimatedWidth = commandName.Length * charWidth;

			// Add padding and clamp between min and max.
			return Math.Min(Math.Max(estimatedWidth + 2 * _buttonPaddingX, _minButtonWidth), _maxButtonWidth);
		}

		/// <summary>
		/// Returns index of command button clicked by mouse inside the menu.
		/// </summary>
		/// <param name="Position">Mouse coordinates inside the menu.</param>
		/// <param name="footprint">Rectangle representing the menu footprint.</param>
		/// <returns></returns>
		private int GetMenuCommand(PointF Position, RectangleF footprint)
		{
			// Walks the buttons left to right with the cached widths Show uses and returns the
			// first button whose right edge lies past the point, or -1 beyond the total width.
			// E.g. widths 35 and 65 map relativeX 40 to index 1.
			var relativeX = (Position.X - footprint.Left);
			var runningWidth = 0.0f;
			var index = 0;

			foreach (var commandName in Commands.Keys)
			{
				var width = GetOrCreateButtonWidth(commandName);
				if (relativeX < runningWidth + width)
				{
					return index;
				}
				runningWidth += width;
				index++;
			}
			return -1;
		}

		#endregion
	}
}
