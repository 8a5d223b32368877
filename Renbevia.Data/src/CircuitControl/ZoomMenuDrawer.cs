/*
 * Draws a compact row of equal-width buttons on the canvas HUD, centered on a point, and runs the
 * command under the pointer when the mouse is released. UpdateZoomMenu removes the old shapes,
 * rebuilds the background, hover highlight, labels and separators, and records the footprint used
 * for hit testing. Mouse handlers convert canvas positions to window coordinates, map them to a
 * button index by dividing the offset by the fixed width, and redraw at the footprint's center.
 * Commands come from SetCommands, and their enumeration order fixes the button order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Renbevia.Drawing;
using Renbevia.Data.Drawing;

namespace Renbevia.Data.CircuitControl
{
	public class ZoomMenuDrawer
	{
		#region Fields
		/// <summary>
		/// Fixed button width shared by drawing and GetMenuCommand; both use this value, so they
		/// change together.
		/// </summary>
		private readonly float _CommandIconWidth = 30;
		private readonly float _CommandIconHeight = 20;
		private readonly float _cornerRadius = 5;

		private int _mouseOverCommand = -1;
		private int _mouseClickCommand = -1;

		/// <summary>
		/// SetCommands replaces this with the caller's dictionary object itself, so later changes
		/// the caller makes to it appear at the next redraw.
		/// </summary>
		private Dictionary<string, object> _commands;
		/// <summary>
		/// A zero-size rectangle until the first UpdateZoomMenu, so Contains fails and the mouse
		/// handlers hit nothing before the menu is drawn.
		/// </summary>
		private RectangleF _Footprint;

		private ExecuteCommandDelegate ExecuteCommand;

		#endregion

		#region Properties

		private List<Renbevia.Drawing.Shape> ZoomtMenuShapes { get; set; }

		private Renbevia.Drawing.ICanvas Canvas { get; set; }
		#endregion

		#region Constructor

		public ZoomMenuDrawer(Renbevia.Drawing.ICanvas canvas, ExecuteCommandDelegate executeCommand)
		{
			Canvas = canvas;
			ZoomtMenuShapes = new List<Renbevia.Drawing.Shape>();
			_commands = new Dictionary<string, object>();
			ExecuteCommand = executeCommand;
		}
		#endregion

		#region Public functions
		public void SetCommands(ref Dictionary<string, object> commands)
		{
			_commands = commands;
		}

		/// <summary>
		/// location is the menu center, e.g. 3 commands at x 100 give a width of 90 spanning x 55
		/// to 145, and y spans location.Y ± 10.
		/// </summary>
		public void UpdateZoomMenu(PointF location)
		{
			foreach (var item in ZoomtMenuShapes)
			{
				Canvas.RemoveShapefromHUD(item);
			}
			ZoomtMenuShapes.Clear();

			// Create a row based zoom menu with one button per command.
			var totalWidth = _commands.Count * _CommandIconWidth;
			var left = location.X - totalWidth / 2f;
			var top = location.Y - _CommandIconHeight / 2f;
			_Footprint = new RectangleF(left, top, totalWidth, _CommandIconHeight);
			var footprint = _Footprint;
			var Background = new Renbevia.Drawing.RoundedRectangleShape(
				footprint.Left,
				footprint.Top,
				footprint.Right,
				footprint.Bottom,
				_cornerRadius, _cornerRadius,
				strokeColor: DefaultColors.ZoomMenuStroke,
				strokeWidth: 1,
				alpha: 0.9f,
				fillColor: DefaultColors.ZoomMenuFill);
			ZoomtMenuShapes.Add(Background);

			Canvas.AddShapeToHUD(Background, false);

			int i = 0;
			var commandLocation = _Footprint.Location;

			// Draw background & command icons.
			foreach (var commandKv in _commands)
			{
				var commandName = commandKv.Key;
				var fontSize = commandName.Length == 1 ? 13 : 10;
				// Button i covers [left + 30i, left + 30(i + 1)), the same cells GetMenuCommand
				// computes.
				var buttonLocation = new PointF(commandLocation.X + i * _CommandIconWidth, commandLocation.Y);
				var sizef = new SizeF(_CommandIconWidth, _CommandIconHeight);

				// Draw key cap for this command.
				var cap = new RectangleF(commandLocation.X + i * _CommandIconWidth, commandLocation.Y, _CommandIconWidth, _CommandIconHeight);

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
					ZoomtMenuShapes.Add(mouseHoverBackground);
					Canvas.AddShapeToHUD(mouseHoverBackground, false);
				}

				var fontWeigth = i == _mouseClickCommand ? Renbevia.Drawing.TextShape.FontWeight.Bold : Renbevia.Drawing.TextShape.FontWeight.Normal;
				var alphabetAndSymbols = new TextShape(commandName, new RectangleF(buttonLocation, sizef),
						"Arial",
						fontSize,
						DefaultColors.ZoomMenuStroke,
						1,
						fontWeigth,
						TextShape.HorizontalTextAlignment.Center,
						TextShape.VerticalTextAlignment.Center
					);
				ZoomtMenuShapes.Add(alphabetAndSymbols);
				Canvas.AddShapeToHUD(alphabetAndSymbols, false);

				i++;
			}

			// Draw separators between adjacent key caps.
			i = 0;
			// A separator goes after every button except the last, at multiples of the button
			// width from the left edge.
			foreach (var commandKv in _commands)
			{
				if (i < _commands.Count - 1)
				{
					var start = new PointF(commandLocation.X + (i + 1) * _CommandIconWidth, commandLocation.Y);
					var end = new PointF(commandLocation.X + (i + 1) * _CommandIconWidth, commandLocation.Y + _CommandIconHeight);
					var separator = new LineShape(start.X, start.Y, end.X, end.Y, DefaultColors.ZoomMenuStroke, 1, 1);
					ZoomtMenuShapes.Add(separator);
					Canvas.AddShapeToHUD(separator, false);
					i++;
				}
			}
		}

		/// <summary>
		/// Gets the commands available for the current state.
		/// </summary>
		/// <param name="Items"></param>
		/// <returns></returns>
		private Dictionary<string, object> GetCommands(IList<IMovable> Items)
		{
			return _commands;
		}

		/// <summary>
		/// Redraws only when the hovered index changes; the center is recomputed from _Footprint,
		/// so the menu stays in place.
		/// </summary>
		public void UpdateMousePosition(PointF mousePosition)
		{
			var WindowMousePoint = Canvas.CanvasToWindowCoordinatesConverter(mousePosition.X, mousePosition.Y);
			mousePosition.X = WindowMousePoint.Item1;
			mousePosition.Y = WindowMousePoint.Item2;

			var computedMouseOverCommand = -1;
			if (_Footprint.Contains(mousePosition))
			{
				computedMouseOverCommand = GetMenuCommand(mousePosition, _Footprint);
			}

			if (computedMouseOverCommand != _mouseOverCommand)
			{
				_mouseOverCommand = computedMouseOverCommand;
				// Rebuild visuals only when hover changes.
				UpdateZoomMenu(new PointF(_Footprint.Location.X + _Footprint.Size.Width * 0.5f, _Footprint.Location.Y + _Footprint.Size.Height * 0.5f));
			}
		}

		/// <summary>
		/// Clears the press first, then marks the button under the pointer so its label is drawn
		/// bold.
		/// </summary>
		public bool OnMouseLeftButtonDown(PointF mousePosition)
		{
			_mouseClickCommand = -1;
			var WindowMousePoint = Canvas.CanvasToWindowCoordinatesConverter(mousePosition.X, mousePosition.Y);
			mousePosition.X = WindowMousePoint.Item1;
			mousePosition.Y = WindowMousePoint.Item2;

			if (!_Footprint.Contains(mousePosition))
				return false;
			_mouseClickCommand = GetMenuCommand(mousePosition, _Footprint);
			UpdateZoomMenu(new PointF(_Footprint.Location.X + _Footprint.Size.Width * 0.5f, _Footprint.Location.Y + _Footprint.Size.Height * 0.5f));
			return true;
		}

		/// <summary>
		/// Whenever a mouse button is up. Which button does not matter.
		/// </summary>
		/// <param name="mousePosition">Mouse coordinates inside the menu.</param>
		/// <returns></returns>
		public bool OnMouseUp(PointF mousePosition)
		{
			var WindowMousePoint = Canvas.CanvasToWindowCoordinatesConverter(mousePosition.X, mousePosition.Y);
			mousePosition.X = WindowMousePoint.Item1;
			mousePosition.Y = WindowMousePoint.Item2;

			// Any release inside the footprint executes a command, whatever the hover or press
			// state.
			if (!_Footprint.Contains(mousePosition))
				return false;
			var command = GetMenuCommand(mousePosition, _Footprint);
			// Execute command by index using Commands dictionary values order
			var commandObject = _commands.Values.ElementAt(command);
			// The dictionary value at the computed index is executed; the key serves only as the
			// label.
			ExecuteCommand(commandObject, null);

			_mouseClickCommand = -1;
			UpdateZoomMenu(new PointF(_Footprint.Location.X + _Footprint.Size.Width * 0.5f, _Footprint.Location.Y + _Footprint.Size.Height * 0.5f));
			return true;
		}

		/// <summary>
		/// Returns index of command button clicked by mouse inside the menu.
		/// </summary>
		/// <param name="Position">Mouse coordinates inside the menu.</param>
		/// <param name="footprint">Rectangle representing the menu footprint.</param>
		/// <returns></returns>
		private int GetMenuCommand(PointF Position, RectangleF footprint)
		{
			// Simple 1D mapping: which cell did the point fall into?
			var relativeX = (Position.X - footprint.Left);
			// Floor maps, e.g., relativeX 65 to 65 / 30 = 2.17, which gives index 2.
			return (int)Math.Floor(relativeX / _CommandIconWidth);
		}


		#endregion
	}
}
