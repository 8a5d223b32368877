/*
 * Turns mouse, wheel and menu events from an ICanvas into editing gestures on a Circuit: click and
 * rubberband selection, dragging with a live preview, drawing connections from pins or segments,
 * resizing, Ctrl-drag duplication, panning and placing pending elements. The edits themselves are
 * not made here; they leave as opaque command objects through the ExecuteCommand delegate, while
 * CircuitDrawer, ContextMenuDrawer and ZoomMenuDrawer show the current state. The three mouse
 * handlers share gesture fields: left-down sets them, move reads them to draw previews, and
 * mouse-up or ClearDraggingConnectionRubberband resets them. Assigning Circuit fills the context
 * menu dictionaries and subscribes a delegate that reconciles the selection and redraws whenever
 * the circuit reports an update.
 */
using Renbevia.Data.Model.Utility;
using Renbevia.Drawing;
using Renbevia.Helper;
using System;
using System.Buffers;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;


namespace Renbevia.Data.CircuitControl
{
    public class CircuitControl : BindableBase
    {
        private Circuit _circuit;

        /// <summary>
        /// Elements that follow the cursor until placed. A left-down or a mouse-up with elements
        /// here runs AddPendingElementsToCircuit through AddPendingElements. AddLabel and the
        /// Ctrl-drag duplicate gesture fill it.
        /// </summary>
        private ObservableCollection<IMovable> _pendingElements = new ObservableCollection<IMovable>();
        public ObservableCollection<IMovable> PendingElements
        {
            get { return _pendingElements; }
            set
            {
                // Detaches from the old collection, so changes to a replaced collection no longer
                // reset the preview position.
                if (_pendingElements != null)
                {
                    _pendingElements.CollectionChanged -= OnPendingElementsCollectionChanged;
                }

                // A null assignment becomes an empty collection, so Clear, First and foreach on
                // _pendingElements elsewhere do not meet null.
                _pendingElements = value ?? new ObservableCollection<IMovable>();
                _pendingElements.CollectionChanged += OnPendingElementsCollectionChanged;

                if (CircuitDrawer != null)
                {
                    // Hands the drawer a fresh list rather than the live collection, so later
                    // changes to the collection do not alter what the drawer holds.
                    CircuitDrawer.UpdateTemporaryElements(GetPendingElementsSnapshot());
                }
            }
        }

        private ObservableRangeCollection<IMovable> _selectedElements = new ObservableRangeCollection<IMovable>();

        /// <summary>
        /// A second mouse-up counts as a double click only if it comes within this many
        /// milliseconds of the first. CanvasMouseMove clears _lastClickTime, so any mouse move
        /// between the two clicks also cancels it.
        /// </summary>
        public int DoubleClickTimeoutInMs { get; set; } = 350;
        /// <summary>
        /// The cursor point the pending elements were last shifted to. Each mouse move shifts them
        /// by the difference from this point. While it is null, the next move treats it as (0,0).
        /// </summary>
        private PointI? _pendingElementsPreviousPosition;
        private PointI? PendingElementsPreviousPosition
        {
            get
            {
                return _pendingElementsPreviousPosition;
            }
            set
            {
                // The redraw is tied to an actual change, so repeated moves to the same point do
                // not push the preview to the drawer again.
                if (_pendingElementsPreviousPosition != value)
                {
                    _pendingElementsPreviousPosition = value;
                    if (CircuitDrawer != null)
                    {
                        CircuitDrawer.UpdateTemporaryElements(GetPendingElementsSnapshot());
                    }
                }
            }
        }

        /// <summary>
        /// Time of the last mouse-up that was not consumed as a double click; it is null after any
        /// mouse move.
        /// </summary>
        private DateTime? _lastClickTime = null;


        public CircuitDrawer CircuitDrawer { get; }
        public Circuit Circuit
        {
            get { return _circuit; }
            set
            {
                // The old circuit is always unsubscribed, even when the same circuit is assigned
                // again. CircuitChanged subscribes unconditionally, so without this a reassigned
                // circuit would call the update delegate twice per update.
                if (_circuit != null)
                {
                    _circuit.CircuitUpdated -= _circuitUpdatedDelegate;
                }

                // Only a different reference raises the notification. CircuitChanged still runs on
                // every assignment, so assigning the same circuit again refits the view and
                // rebuilds the menu dictionaries.
                if (!EqualityComparer<Circuit>.Default.Equals(_circuit, value))
                {
                    _circuit = value;
                    OnPropertyChanged(nameof(Circuit));
                }

                CircuitChanged();
            }
        }

        /// <summary>
        /// Starts as false because the constructor closes its BeginUpdate/EndUpdate pair, leaving
        /// drawing running. Only a change of value calls the drawer, so setting the same value twice never
        /// nests update calls.
        /// </summary>
        private bool _canvasDrawingUpdatePaused = false;
        public bool CanvasDrawingUpdatePaused
        {
            get
            {
                return this._canvasDrawingUpdatePaused;
            }
            set
            {
                if (value != this._canvasDrawingUpdatePaused)
                {
                    this._canvasDrawingUpdatePaused = value;
                    if (this._canvasDrawingUpdatePaused)
                    {
                        CircuitDrawer.BeginUpdate();
                    }
                    else
                    {
                        CircuitDrawer.EndUpdate();
                    }
                }
            }
        }

        public ObservableRangeCollection<IMovable> SelectedElements
        {
            get
            {
                return _selectedElements;
            }
            set
            {
                // Moves the change handler from the old collection to the new one. When null is
                // assigned, no handler is attached and the drawer is not told about it.
                if (_selectedElements != null)
                {
                    _selectedElements.CollectionChanged -= OnSelectedElementsCollectionChanged;
                }

                SetProperty(ref _selectedElements, value);

                if (_selectedElements != null)
                {
                    SelectedElements.CollectionChanged += OnSelectedElementsCollectionChanged;
                    if (CircuitDrawer != null)
                    {
                        CircuitDrawer.UpdateSelectedElements(SelectedElements);

                        // Drops any elements that Circuit.FilterMovablesInCurrentCircuit filters
                        // out, so a selection supplied from outside cannot hold elements the
                        // current circuit rejects.
                        if (this.Circuit != null)
                        {
                            this.ReconcileSelectedElementsWithCircuit();
                        }

                        if (SelectedElements.Count == 0)
                        {
                            this.ContextMenuDrawer.Hide();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A no-op placeholder that the constructor replaces. The Circuit setter removes the
        /// delegate by this same reference, so reassigning the field while a circuit is subscribed
        /// would leave the old delegate attached.
        /// </summary>
        private Circuit.CircuitUpdatedHandler _circuitUpdatedDelegate = () => { };


        /// <summary>
        /// These stay empty until SetContextMenuCommands fills them. NoCommands also serves as a
        /// marker: CanvasMouseLeftDown compares the menu's Commands with it by reference to decide
        /// whether the menu may take a click.
        /// </summary>
        private Dictionary<string, object> MovableCommands = new Dictionary<string, object> { };
        private Dictionary<string, object> MovablesCommands = new Dictionary<string, object> { };
        private Dictionary<string, object> SubcircuitCommands = new Dictionary<string, object> { };
        private Dictionary<string, object> CodeCommands = new Dictionary<string, object> { };
        private Dictionary<string, object> SegmentConnectCommands = new Dictionary<string, object> { };
        private Dictionary<string, object> SegmentConnectLabelCommands = new Dictionary<string, object> { };
        private Dictionary<string, object> ResizableCommands = new Dictionary<string, object> { };
        private Dictionary<string, object> MovablesWithResizableCommands = new Dictionary<string, object> { };
        private Dictionary<string, object> DeviceParameterCommands = new Dictionary<string, object> { };
        private Dictionary<string, object> EmptyLocationCommands = new Dictionary<string, object> { };
        private Dictionary<string, object> NoCommands = new Dictionary<string, object> { };
        
        /// <summary>
        /// Each dictionary stores the command properties' values at the moment of the call, so
        /// commands assigned later reach the menu only after another call. CircuitChanged calls
        /// this method on every circuit assignment.
        /// </summary>
        public void SetContextMenuCommands()
        {
            MovableCommands = new Dictionary<string, object>
            {
                { "Cut", CutCommand },
                { "Copy", CopyCommand },
                { "↺", RotateLeftCommand }, // Unicode for ↺
                { "↻", RotateRightCommand }, // Unicode for ↻
                { "⇆", HorizontalFlipCommand }, // ⇆ (horizontal flip)
                { "⇅", VerticalFlipCommand }, // ⇅ (vertical flip)
                { "Delete", DeleteCommand }
            };

            MovablesCommands = new Dictionary<string, object>
            {
                { "Cut", CutCommand },
                { "Copy", CopyCommand },
                { "Subcircuit", CreateSubsystemCommand },
                { "Delete", DeleteCommand }
            };

            SubcircuitCommands = new Dictionary<string, object>
            {
                { "Cut", CutCommand },
                { "Copy", CopyCommand },
                { "↺", RotateLeftCommand }, // Unicode for ↺
                { "↻", RotateRightCommand }, // Unicode for ↻
                { "⇆", HorizontalFlipCommand }, // ⇆ (horizontal flip)
                { "⇅", VerticalFlipCommand }, // ⇅ (vertical flip)
                { "Delete", DeleteCommand },
                { "Open", OpenCommand }
            };

            CodeCommands = new Dictionary<string, object>
            {
                { "Cut", CutCommand },
                { "Copy", CopyCommand },
                { "↺", RotateLeftCommand }, // Unicode for ↺
                { "↻", RotateRightCommand }, // Unicode for ↻
                { "⇆", HorizontalFlipCommand }, // ⇆ (horizontal flip)
                { "⇅", VerticalFlipCommand }, // ⇅ (vertical flip)
                { "Delete", DeleteCommand },
                { "Edit", OpenCommand }
            };

            EmptyLocationCommands = new Dictionary<string, object>
            {
                { "Paste", PasteCommand},
                { "✕", ClearClipboardCommand } // Unicode for ✕
            };

            SegmentConnectCommands = new Dictionary<string, object>
            {
                { "Cut", CutCommand },
                { "Copy", CopyCommand },
                { "+", ConnectCommand },
                { "Delete", DeleteCommand }
            };

            SegmentConnectLabelCommands = new Dictionary<string, object>
            {
                { "Cut", CutCommand },
                { "Copy", CopyCommand },
                { "+", ConnectCommand },
                { "Label", AddLabelCommand },
                { "Delete", DeleteCommand }
            };

            ResizableCommands = new Dictionary<string, object>
            {
                { "Cut", CutCommand },
                { "Copy", CopyCommand },
                { "Delete", DeleteCommand }
            };

            MovablesWithResizableCommands = new Dictionary<string, object>
            {
                { "Cut", CutCommand },
                { "Copy", CopyCommand },
                { "Subcircuit", CreateSubsystemCommand },
                { "Delete", DeleteCommand }
            };

            DeviceParameterCommands = new Dictionary<string, object> {
                { "Hide", HideParameterCommand }
            };

        }
        /// <summary>
        /// Picks one shared dictionary by testing the selection in a fixed order, and the first
        /// test that matches wins. For example, a single element that is both IResizable and a
        /// Subcircuit gets ResizableCommands. With an empty selection, EmptyLocationCommands is
        /// used only when PasteCommand is set and CanExecuteCommand reports that it can run;
        /// otherwise the menu gets NoCommands.
        /// </summary>
        public void UpdateContextMenuCommands()
        {
            if(SelectedElements.Count == 0 && PasteCommand == null)
            {
                ContextMenuDrawer.Commands = NoCommands;
            }
            else if (SelectedElements.Count == 0 && PasteCommand != null)
            {
                ContextMenuDrawer.Commands = CanExecuteCommand(PasteCommand) ? EmptyLocationCommands : NoCommands;
            } 
            else
            {
                // A selection made only of parameters, of any size, takes precedence over every
                // single-element case.
                if (SelectedElements.Count > 0 && SelectedElements.All(e => e is ParameterBase))
                {
                    ContextMenuDrawer.Commands = DeviceParameterCommands;
                }
                else if (SelectedElements.Count == 1 && SelectedElements.First() is IResizable)
                {
                    ContextMenuDrawer.Commands = ResizableCommands;
                }
                else if (SelectedElements.Count == 1 && SelectedElements.First() is Subcircuit)
                {
                    ContextMenuDrawer.Commands = SubcircuitCommands;
                }
                else if (Support_Code
                   && SelectedElements.Count == 1 && SelectedElements.First() is IDeviceWithCodeEditor)
                {
                    ContextMenuDrawer.Commands = CodeCommands;
                }
                else if (SelectedElements.Count == 1 && SelectedElements.First() is ConnectorSegment)
                {
                    ConnectorSegment connectorSegment = SelectedElements.First() as ConnectorSegment;

                    // The Label entry is offered only for the five signal types that AddLabel
                    // creates a label for. Any other type, or a segment with no connector, gets
                    // the plain segment menu.
                    if (connectorSegment?.Connector != null)
                    {
                        SignalType circuitItemSignalType = connectorSegment.Connector.Type();
                        switch (circuitItemSignalType)
                        {
                            case SignalType.Electrical:
                            case SignalType.ControlOut:
                            case SignalType.ControlIn:
                            case SignalType.RotationalMechanical:
                            case SignalType.Thermal:
                                ContextMenuDrawer.Commands = SegmentConnectLabelCommands;
                                break;
                            default:
                                ContextMenuDrawer.Commands = SegmentConnectCommands;
                                break;
                        }
                    }
                    else
                    {
                        ContextMenuDrawer.Commands = SegmentConnectCommands;
                    }
                }
                else if(SelectedElements.Count == 1)
                {
                    ContextMenuDrawer.Commands = MovableCommands;
                }
                else if (SelectedElements.Count > 1)
                {
                    if (SelectedElements.Any(e => e is IResizable))
                    {
                        ContextMenuDrawer.Commands = MovablesWithResizableCommands;
                    }
                    else
                    {
                        ContextMenuDrawer.Commands = MovablesCommands;
                    }
                }
                else
                {
                    ContextMenuDrawer.Commands = MovablesCommands;
                }
            }


            // add enable/disable commands
            ContextMenuDrawer.Commands.Remove("Disable");
            // The chosen dictionary is a shared field and is edited in place, so entries added by
            // an earlier call are removed first. Otherwise Dictionary.Add would throw on the
            // duplicate key the next time the same dictionary is picked, and a stale Enable or
            // Disable entry would leak into later menus.
            ContextMenuDrawer.Commands.Remove("Enable");
            // Enable is offered only when every selected device is disabled. A mix of disabled and
            // enabled devices, or only enabled ones, gets Disable, and a selection with no devices
            // gets neither entry.
            IEnumerable<Device> devices = SelectedElements.OfType<Device>();
            if (devices.Count() > 0)
            {
                if (devices.All(s => s.Disabled))
                {
                    ContextMenuDrawer.Commands.Add("Enable", EnableCommand);
                }
                else
                {
                    ContextMenuDrawer.Commands.Add("Disable", DisableCommand);
                }
            }
        }

        /// <summary>
        /// These are opaque command objects set by the host; this class only passes them to
        /// ExecuteCommand, CanExecuteCommand and the menu dictionaries. MoveCommand receives a
        /// Tuple of the moved items and the delta, AddConnectionCommand a Tuple of start and end
        /// points, and the others that this class executes receive null.
        /// </summary>
        public object AddPendingElementsToCircuit { get; set; }
        public object MoveCommand { get; set; }
        public object AddConnectionCommand { get; set; }
        public object CutCommand { get; set; }
        public object PasteCommand { get; set; }
        public object DuplicateCommand { get; set; }
        public object SelectAllCommand { get; set; }
        public object ClearClipboardCommand { get; set; }
        public object CopyCommand { get; set; }
        public object RotateLeftCommand { get; set; }
        public object RotateRightCommand { get; set; }
        public object HorizontalFlipCommand { get; set; }
        public object VerticalFlipCommand { get; set; }
        public object DeleteCommand { get; set; }
        public object OpenCommand { get; set; }
        public object MakeUniqueCommand { get; set; }
        public object ZoomToFitCommand { get; set; }
        public object ZoomInCommand { get; set; }
        public object ConnectCommand { get; set; }
        public object CancelActionCommand { get; set; }
        public object AddLabelCommand { get; set; }
        public object ZoomOutCommand { get; set; }
        public object HideParameterCommand { get; set; }
        public object EnableCommand { get; set; }
        public object DisableCommand { get; set; }
        public object CreateSubsystemCommand { get; set; }



        /// <summary>
        /// The property values are read at call time. The constructor reaches this method through
        /// PlaceZoomMenu before any command property can be assigned, so it must be called again
        /// for the zoom menu to carry the commands.
        /// </summary>
        public void SetZoomMenuCommands()
        {
            Dictionary<string, object> zoomMenuCommands = new Dictionary<string, object>
            {
                { "-", ZoomOutCommand },
                { "+", ZoomInCommand },
                { "Fit", ZoomToFitCommand },
            };
            ZoomMenuDrawer.SetCommands(ref zoomMenuCommands);
        }


        /// <summary>
        /// Simulates one wheel step of 120 anchored at the centre of the circuit area.
        /// CanvasMouseWheel turns that into a scale factor of 1 + 120 × 0.001 = 1.12. The context
        /// menu is then re-placed so it follows the selection at the new zoom.
        /// </summary>
        public void ZoomIn()
        {
            if (Circuit == null) return;

            RectangleI rectangle = Circuit.CircuitArea();
            CanvasMouseWheel(120f, rectangle.Center.X, rectangle.Center.Y);
            if (SelectedElements != null && SelectedElements.Count > 0)
            {
                ContextMenuDrawer.Show(ContextMenuDrawer.Location(SelectedElements));
            }
        }

        /// <summary>
        /// The step of -120 gives a factor of 1 - 0.12 = 0.88, again anchored at the centre of the
        /// circuit area.
        /// </summary>
        public void ZoomOut()
        {
            if (Circuit == null) return;

            RectangleI rectangle = Circuit.CircuitArea();
            CanvasMouseWheel(-120f, rectangle.Center.X, rectangle.Center.Y);
            if (SelectedElements != null && SelectedElements.Count > 0)
            {
                ContextMenuDrawer.Show(ContextMenuDrawer.Location(SelectedElements));
            }
        }

        /// <summary>
        /// Fits the view to the circuit's bounding area, then re-places an open context menu beside
        /// the selection.
        /// </summary>
        public void ZoomToFit()
        {
            if (Circuit == null) return;

            RectangleI circuitArea = Circuit.CircuitArea();
            this.Canvas.Fit(circuitArea.Left, circuitArea.Top, circuitArea.Right, circuitArea.Bottom);
            if (SelectedElements != null && SelectedElements.Count > 0)
            {
                ContextMenuDrawer.Show(ContextMenuDrawer.Location(SelectedElements));
            }
        }

        /// <summary>
        /// Turns the point recorded by the last left-down on a segment into a connection start.
        /// Following mouse moves then draw a rubberband from it, and the next mouse-up adds the
        /// connection. Clearing the end point discards any endpoint left from an earlier attempt.
        /// </summary>
        public void Connect()
        {
            this.connectionStartPoint = this.segmentConnectionStartPoint;
            this.segmentConnectionStartPoint = null;
            this.connectionEndPoint = null;
        }

        /// <summary>
        /// Replaces any pending elements with one new label chosen by the selected segment's signal
        /// type; the label then follows the cursor until it is placed. Afterwards the menu is
        /// switched to the segment set without Label.
        /// </summary>
        public void AddLabel()
        {
            if (SelectedElements.Count == 1 && SelectedElements.First() is ConnectorSegment)
            {
                ConnectorSegment connectorSegment = SelectedElements.First() as ConnectorSegment;

                if (connectorSegment?.Connector != null)
                {
                    SignalType circuitItemSignalType = connectorSegment.Connector.Type();
                    // The clear comes before the switch, so a signal type with no matching label
                    // still leaves nothing pending.
                    _pendingElements.Clear();
                    switch (circuitItemSignalType)
                    {
                        case SignalType.Electrical:
                            _pendingElements.Add(new ElectricalConnectorLabel());
                            break;
                        case SignalType.ControlIn:
                            _pendingElements.Add(new ControlOutConnectorLabel());
                            break;
                        case SignalType.ControlOut:
                            _pendingElements.Add(new ControlInConnectorLabel());
                            break;
                        case SignalType.RotationalMechanical:
                            _pendingElements.Add(new RotationalMechanicalConnectorLabel());
                            break;
                        case SignalType.Thermal:
                            _pendingElements.Add(new ThermalConnectorLabel());
                            break;
                        default:
                            break;
                    }
                }

                ContextMenuDrawer.Commands = SegmentConnectCommands;
            }
        }

        /// <summary>
        /// Drops pending elements, the connection rubberband and the drag preview cache.
        /// CircuitUpdated is raised only when something was pending, which runs the constructor's
        /// delegate and redraws.
        /// </summary>
        public void CancelAction()
        {
            if (HasPendingElements())
            {
                _pendingElements.Clear();
                if (Circuit != null)
                {
                    Circuit.CircuitUpdated?.Invoke();
                }
            }

            ClearDraggingConnectionRubberband();
            CircuitDrawer.UpdateTemporaryElements(null);
            // With the history gone, the next drag preview rebuilds its duplicates instead of
            // reusing the old ones.
            TemporaryItemsHistory = null;
            TemporaryItemsHistoryDelta = null;
        }

        /// <summary>
        /// Places the zoom menu 55 units in from the canvas's right edge and 20 down, and repeats
        /// this on every resize through the subscribed lambda. Each call adds another Resized
        /// handler; the constructor calls it once.
        /// </summary>
        private void PlaceZoomMenu()
        {

            PointF location = new System.Drawing.PointF(Canvas.GetSize().Width - 55, 20);
            ZoomMenuDrawer.UpdateZoomMenu(location);
            Canvas.Resized += () =>
            {
                PointF location = new System.Drawing.PointF(Canvas.GetSize().Width - 55, 20);
                ZoomMenuDrawer.UpdateZoomMenu(location);
            };

            SetZoomMenuCommands();
        }

        /// <summary>
        /// Resets the drag, connection and segment-start state. It leaves the panning flags, the
        /// resize state and the pending elements untouched. Clearing TemporaryItemsHistoryDelta
        /// makes the next TemporaryItems call build fresh duplicates.
        /// </summary>
        void ClearDraggingConnectionRubberband()
        {
            this.movingStartPoint = null;
            this.TemporaryItemsHistoryDelta = null;
            this.connectionStartPoint = null;
            this.segmentConnectionStartPoint = null;
            this.connectionEndPoint = null;
        }

        /// <summary>
        /// For a null circuit it returns at once. The setter has already detached the delegate from
        /// the old circuit, and the drawer keeps whatever circuit it had.
        /// </summary>
        private void CircuitChanged()
        {
            if (Circuit == null)
            {
                return;
            }

            // Notes whether drawing was already paused before this BeginUpdate. EndUpdate runs
            // only when it was not, so a pause set through CanvasDrawingUpdatePaused stays in
            // effect.
            bool updatePaused = CircuitDrawer.IsDrawingPaused();
            CircuitDrawer.BeginUpdate();

            this.CircuitDrawer.Circuit = this.Circuit;

            RectangleI circuitArea = Circuit.CircuitArea();
            this.Canvas.Fit(circuitArea.Left, circuitArea.Top, circuitArea.Right, circuitArea.Bottom);

            // The setter removed this same delegate beforehand, so each circuit holds it at most
            // once.
            this.Circuit.CircuitUpdated += _circuitUpdatedDelegate;
            this.ReconcileSelectedElementsWithCircuit();
            SetContextMenuCommands();
            // A fresh circuit starts with the NoCommands marker, so CanvasMouseLeftDown does not
            // route the first click to the menu.
            ContextMenuDrawer.Commands = NoCommands;

            if (!updatePaused)
            {
                CircuitDrawer.EndUpdate();
            }
        }

        /// <summary>
        /// Runs on every add, remove, clear or replace in the current selection collection. It
        /// keeps the drawer's highlight in step and hides the menu once nothing is selected.
        /// </summary>
        private void OnSelectedElementsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            CircuitDrawer.UpdateSelectedElements(SelectedElements);

            if (SelectedElements == null || SelectedElements.Count == 0)
            {
                ContextMenuDrawer.Hide();
            }
        }

        /// <summary>
        /// Any change to the pending set forgets the last cursor point. The next mouse move then
        /// shifts the new elements by the full cursor position measured from (0,0), and the setter
        /// redraws the preview if the value changed.
        /// </summary>
        private void OnPendingElementsCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            PendingElementsPreviousPosition = null;
        }

        private readonly bool Support_Code;
        private readonly bool Support_Subcircuit;

        private List<IMovable> GetPendingElementsSnapshot()
        {
            return _pendingElements?.ToList() ?? new List<IMovable>();
        }

        private bool HasPendingElements()
        {
            // If the collection were null, the comparison would be null > 0, which is false.
            return _pendingElements?.Count > 0;
        }

        /// <summary>
        /// The commands are picked before the visibility test, so a menu that is hidden and shown
        /// later already holds the dictionary matching the current selection.
        /// </summary>
        private void RefreshContextMenuForSelection(System.Drawing.PointF mousePosition)
        {
            UpdateContextMenuCommands();

            if (SelectedElements == null || SelectedElements.Count == 0)
            {
                ContextMenuDrawer.Hide();
                return;
            }

            ContextMenuDrawer.Show(ContextMenuDrawer.Location(SelectedElements));
            ContextMenuDrawer.UpdateMousePosition(mousePosition);
        }

        /// <summary>
        /// Set only while ReplaceRange runs inside ReconcileSelectedElementsWithCircuit. A call
        /// that arrives during that window returns at once instead of starting a second
        /// replacement.
        /// </summary>
        private bool _isReconcilingSelection;

        /// <summary>
        /// Replaces the selection with the circuit's filtered version, but only if something
        /// differs. For example, with [A, B, C] selected and B no longer accepted by the filter,
        /// the result [A, C] has a different count, so the selection is replaced.
        /// </summary>
        private void ReconcileSelectedElementsWithCircuit()
        {
            if (_isReconcilingSelection || Circuit == null || SelectedElements == null || SelectedElements.Count == 0)
            {
                return;
            }

            List<IMovable> reconciledSelection = Circuit.FilterMovablesInCurrentCircuit(SelectedElements);
            bool requiresReconciliation = reconciledSelection.Count != SelectedElements.Count;

            if (!requiresReconciliation)
            {
                // The counts match, so the elements are compared by position and reference. The
                // same elements in a different order also count as a change.
                for (int index = 0; index < reconciledSelection.Count; index++)
                {
                    if (!ReferenceEquals(reconciledSelection[index], SelectedElements[index]))
                    {
                        requiresReconciliation = true;
                        break;
                    }
                }
            }

            if (!requiresReconciliation)
            {
                return;
            }

            try
            {
                _isReconcilingSelection = true;
                // The try/finally resets the guard even if ReplaceRange throws, so later
                // reconciliations are not blocked for good.
                SelectedElements.ReplaceRange(reconciledSelection, ReferenceEqualityComparer<IMovable>.Instance);
            }
            finally
            {
                _isReconcilingSelection = false;
            }
        }

        /// <summary>
        /// Compares by object identity, ignoring any Equals or GetHashCode overrides on circuit
        /// elements, so two distinct but equal-looking elements are never merged.
        /// </summary>
        private sealed class ReferenceEqualityComparer<T> : IEqualityComparer<T> where T : class
        {
            public static ReferenceEqualityComparer<T> Instance { get; } = new ReferenceEqualityComparer<T>();

            public bool Equals(T x, T y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(T obj)
            {
                // RuntimeHelpers.GetHashCode returns the identity hash even when a type overrides
                // GetHashCode, which keeps it consistent with ReferenceEquals.
                return RuntimeHelpers.GetHashCode(obj);
            }
        }

        /// <summary>
        /// Drag and connection state. movingStartPoint is set by a left-down on an element.
        /// connectionStartPoint is set by a left-down on a pin or by Connect.
        /// segmentConnectionStartPoint is the point where a segment was clicked. connectionEndPoint
        /// follows the mouse and must be non-null on mouse-up for a connection to be added.
        /// </summary>
        PointF? movingStartPoint = null;
        PointI? connectionStartPoint = null;
        PointI? segmentConnectionStartPoint = null;
        PointI? connectionEndPoint = null;

        /// <summary>
        /// Preview cache for dragging. TemporaryItemsHistory holds copies of the dragged items,
        /// already shifted by TemporaryItemsHistoryDelta. TemporarySegmentsHistory holds the
        /// rerouted connector segments for that same shift.
        /// </summary>
        List<IMovable> TemporaryItemsHistory = null;
        List<IMovable> TemporarySegmentsHistory = null;
        PointI? TemporaryItemsHistoryDelta = null;

        /// <summary>
        /// Panning flags. While either is set, CanvasMouseMove only pans. The middle button clears
        /// its own flag on release, and the Ctrl flag clears once the button or the key is
        /// released.
        /// </summary>
        bool MiddleMousePanning = false;
        bool CtrlLeftClickPanning = false;
        /// <summary>
        /// Ctrl-drag duplicate state. The triggered flag limits duplication to once per drag. The
        /// reference point is the mouse-down point, and the anchor is the position the first
        /// selected element had when the duplicate was made.
        /// </summary>
        bool _ctrlDragDuplicateTriggered = false;
        private PointI? _ctrlDragDuplicateReferencePoint;
        private PointI? _ctrlDragDuplicateAnchorPosition;
        /// <summary>
        /// Builds the drag preview: copies of MovedItems shifted by Delta, plus rerouted segments
        /// for the connections they drag along. It returns null when a copy cannot be made or any
        /// item cannot move by Delta. The original items are never moved here, only their copies.
        /// </summary>
        List<IMovable> TemporaryItems(List<IMovable> MovedItems, PointI Delta)
        {
            // If the offset is unchanged since the last call, the cached preview is returned
            // without any rerouting or move checks.
            if (TemporaryItemsHistoryDelta != null && Delta == TemporaryItemsHistoryDelta.Value)
            {
                return TemporaryItemsHistory.Concat(TemporarySegmentsHistory).ToList();
            }

            

            // Reuses the existing copies and shifts them by the difference between the new and the
            // cached offset. For example, a cached (3,0) and a new (5,2) move every copy by (2,2).
            if (TemporaryItemsHistoryDelta != null)
            {
                foreach (IMovable item in TemporaryItemsHistory)
                {
                    PointI modifiedDelta = Delta - TemporaryItemsHistoryDelta.Value;

                    item.Move(modifiedDelta);
                }
                TemporaryItemsHistoryDelta = Delta;
            }
            else
            {
                TemporaryItemsHistoryDelta = Delta;

               List<IMovable> duplicates = new List<IMovable>();

                List<Device> dups = new List<Device>();
                List<ConnectorSegment> segDups = new List<ConnectorSegment>();

                foreach (IMovable MovedItem in MovedItems)
                {
                    if (MovedItem is Device)
                    {
                        Device device = MovedItem as Device;
                        Device dup = null;

                        // A subcircuit copy is built from its definition; other devices are built
                        // through their parameterless constructor. If that constructor is missing
                        // or throws, the method returns null and clears the cached offset, so the
                        // next mouse move tries again from scratch.
                        if (device is Subcircuit subcircuitDevice)
                        {
                            dup = new Subcircuit(subcircuitDevice.Definition);
                        }
                        else
                        {
                            try
                            {
                                dup = Activator.CreateInstance(device.GetType()) as Device;
                            }
                            catch
                            {
                                dup = null;
                            }
                        }

                        if (dup == null)
                        {
                            TemporaryItemsHistoryDelta = null;
                            return null;
                        }

                        // The pin count and the annotation symbol are copied before the Move
                        // below, so the copy matches the original's shape when it is placed.
                        if (dup is IDeviceWithVariablePinNumbers dupWithVariablePinNumbers &&
                            device is IDeviceWithVariablePinNumbers deviceWithVariablePinNumbers)
                        {
                            dupWithVariablePinNumbers.SetSameNumberOfPins(deviceWithVariablePinNumbers);

                        }
                        if (dup is Annotation dupSymbol && device is Annotation deviceSymbol)
                        {
                            dupSymbol.DuplicateSymbol(deviceSymbol);
                        }
                        // Shifts the fresh copy from its own position to the original's unrotated
                        // position plus Delta, and applies the original's rotation and flips. For
                        // example, with the original at (10,4), Delta (2,0) and a copy starting at
                        // (0,0), the copy moves by (12,4).
                        dup.Move(device.PositionUnrotated + Delta - dup.Position, device.RotationAngle, device.HorizontallyFlipped, device.VerticallyFlipped);

                        dups.Add(dup);
                        duplicates.Add(dup);
                    }
                    else if (MovedItem is ConnectorSegment)
                    {
                        ConnectorSegment segment = MovedItem as ConnectorSegment;
                        ConnectorSegment segmentDuplicate = new ConnectorSegment(segment.Start + Delta, segment.End + Delta);
                        segDups.Add(segmentDuplicate);
                        duplicates.Add(segmentDuplicate);
                    }
                    else if (MovedItem is ParameterBase)
                    {
                        // Every parameter is copied as a StringParameter carrying the original's
                        // user value, footprint size and display attributes, placed at the
                        // original's position plus Delta.
                        ParameterBase parameter = MovedItem as ParameterBase;
                        ParameterBase newParameter = new StringParameter ();
                        newParameter.UserValue = parameter.UserValue;
                        newParameter.DisplayAttributes.UnrotatedWidth = parameter.Footprint.Width;
                        newParameter.DisplayAttributes.UnrotatedHeight = parameter.Footprint.Height;
                        newParameter.DisplayAttributes.Suffix = parameter.DisplayAttributes.Suffix;
                        newParameter.DisplayAttributes.RelativeLocation = parameter.Position + Delta;
                        newParameter.DisplayAttributes.Color = parameter.DisplayAttributes.Color;
                        newParameter.DisplayAttributes.FontSize = parameter.DisplayAttributes.FontSize;
                        newParameter.DisplayAttributes.HorizontalTextAlignment = parameter.DisplayAttributes.HorizontalTextAlignment;
                        newParameter.DisplayAttributes.VerticalTextAlignment = parameter.DisplayAttributes.VerticalTextAlignment;
                        duplicates.Add(newParameter);
                    }
                }
                TemporaryItemsHistory = duplicates;
            }

            // The rerouted segments are rebuilt on every call that gets past the cache check, even
            // when the copies themselves were reused.
            TemporarySegmentsHistory = new List<IMovable>();

            List<Device> devicesToMove = TemporaryItemsHistory.OfType<Device>().ToList();

            List<IMovable> movedElementsList = MovedItems.OfType<IMovable>().ToList();

            // This is true only for a single horizontal or vertical segment moving across its own
            // direction. Because UpdateDeltaForSingleSegment zeroes the along-segment component,
            // that holds for any single such segment dragged from CanvasMouseMove.
            bool neighborsMovedWithItems = movedElementsList.Count == 1 && movedElementsList.First() is ConnectorSegment segment1 && segment1 != null &&((segment1.GetOrientation() == SegmentOrientation.Horizontal && Delta.X == 0) || (segment1.GetOrientation() == SegmentOrientation.Vertical && Delta.Y == 0));
            var modifiedPaths = this.Circuit.GetModifiedPathsAfterItemMove(movedElementsList, neighborsMovedWithItems);

            List<IMovable> MovedElementsSegments = MovedItems.OfType<IMovable>().ToList();
            List<Connector> temporaryConnections = new List<Connector>();

            foreach (var modifiedPath in modifiedPaths)
            {
                List<ConnectorSegment> segs = modifiedPath.path; 
                PointI modStart = modifiedPath.start; 
                PointI modEnd = modifiedPath.end; 

                MovedElementsSegments.AddRange(segs);

                // Each modified path gets a temporary connector from its start to its end shifted
                // by Delta, built with both the copies and the original devices.
                temporaryConnections.Add(this.Circuit.TemporaryConnector(modStart, modEnd + Delta, devicesToMove, MovedItems.OfType<Device>().ToList()));
                
            }

            // The move check ignores the selection and every segment on a modified path, because
            // those are the things being moved or rerouted and must not block themselves.
            List<IMovable> itemsToIgore = SelectedElements.ToList();
            modifiedPaths.ForEach(path => itemsToIgore.AddRange(path.path));

            foreach (IMovable item in MovedItems)
            {
                // If any item is null or cannot move by Delta, the whole preview is rejected; the
                // cached offset is cleared so it is recomputed on the next move.
                if (item == null || !item.CanMove(Delta, 0, false, false, itemsToIgore))
                {
                    TemporaryItemsHistoryDelta = null;
                    return null;
                }
            }
            foreach (Connector connection in temporaryConnections)
            {
                // A null temporary connector is skipped, so that path adds no preview segments but
                // does not reject the drag.
                if (connection is not null)
                {
                    foreach (ConnectorSegment modifiedSegment in connection.Segments)
                    {
                        TemporarySegmentsHistory.Add((IMovable)modifiedSegment);
                    }
                }
            }
            



            return TemporaryItemsHistory.Concat(TemporarySegmentsHistory).ToList();
        }

        /// <summary>
        /// Limits a single horizontal or vertical segment to moving across its own direction. For
        /// example, a horizontal segment with delta (7,4) moves by (0,4), and a vertical one by
        /// (7,0). Any other selection keeps the delta unchanged.
        /// </summary>
        private PointI UpdateDeltaForSingleSegment(PointI delta, IEnumerable<IMovable> selected_elements)
        {
            if (selected_elements.Count() == 1)
            {
                ConnectorSegment segment = selected_elements.First() as ConnectorSegment;
                if (segment != null)
                {
                    if (segment.GetOrientation() == SegmentOrientation.Horizontal)
                    {
                        delta = new PointI(0, delta.Y);
                    }
                    if (segment.GetOrientation() == SegmentOrientation.Vertical)
                    {
                        delta = new PointI(delta.X, 0);
                    }
                }
            }
            return delta;
        }

        /// <summary>
        /// Without an explicit position it asks the canvas for one and gives up if there is none.
        /// Among the items near the point, a connector segment is preferred over any other element.
        /// Pins use a wider radius, 0.4, than elements, 0.1.
        /// </summary>
        private void UpdateMouseOver(System.Drawing.PointF? mousePosition = null)
        {
            if (mousePosition == null)
            {
                mousePosition = Canvas.GetMousePositionInCanvasCoordinate();
                if (mousePosition == null) return;
            }
            Circuit circuit = Circuit;
            if (circuit == null) return;

            const double mouseOverRangeFootprint = 0.1;
            List<IMovable> items = circuit.GetSelectableItemAt(mousePosition.Value, mouseOverRangeFootprint) ?? new List<IMovable>();
            IMovable element = items.OfType<ConnectorSegment>().FirstOrDefault();
            element ??= items.FirstOrDefault();
            const float mouseOverRangePin = 0.4f;
            CircuitDrawer.MouseOverElement = element; // usually a ConnectorSegment. more specific (Resistor), otherwise
            CircuitDrawer.MouseOverPin = circuit.GetPinAt(mousePosition.Value, mouseOverRangePin);
        }

        /// <summary>
        /// The drawer is paused for the whole setup and resumed at the end, so wiring the handlers
        /// and placing the zoom menu does not redraw piece by piece. No circuit is set yet; the
        /// host assigns one afterwards.
        /// </summary>
        public CircuitControl(ICanvas canvas, ExecuteCommandDelegate executeCommandDelegate, CanExecuteCommandDelegate canExecuteCommandDelegate, GetFocusDelegate getFocus, SetCursorDelegate setCursor, bool support_code, bool support_subcircuit)
        {
            this.Canvas = canvas;
            this.ExecuteCommand = executeCommandDelegate;
            this.CanExecuteCommand = canExecuteCommandDelegate;
            this.GetFocus = getFocus;
            this.SetCursor = setCursor;
            this.CircuitDrawer = new CircuitDrawer(canvas);
            this.CircuitDrawer.BeginUpdate();
            this.ContextMenuDrawer = new ContextMenuDrawer(canvas, this.ExecuteCommand);
            this.ZoomMenuDrawer = new ZoomMenuDrawer(canvas, this.ExecuteCommand);

            this.Support_Code = support_code;
            this.Support_Subcircuit = support_subcircuit;

            this.Canvas.MouseLeftDown += CanvasMouseLeftDown;
            this.Canvas.MouseWheel += CanvasMouseWheel;
            this.Canvas.MouseMiddleDown += CanvasMouseMiddleDown;
            this.Canvas.MouseMiddleUp += CanvasMouseMiddleUp;
            this.Canvas.MouseMove += CanvasMouseMove;
            this.Canvas.MouseLeftUp += CanvasMouseUp;
            // Runs after every circuit update. The selection is reconciled before the drawer sees
            // it, so removed elements are not highlighted. The mouse-over is recomputed because
            // the element under the cursor may be a different one after the update, and then the
            // canvas is redrawn.
            this._circuitUpdatedDelegate = () =>
            {
                this.ReconcileSelectedElementsWithCircuit();
                this.CircuitDrawer.UpdateSelectedElements(SelectedElements);
                UpdateMouseOver();
                this.CircuitDrawer.Redraw();
            };
            
            PlaceZoomMenu();

            this.CircuitDrawer.EndUpdate();
        }

        /// <summary>
        /// Maps wheel delta to a zoom factor of 1 + delta × 0.001. For example, 120 gives 1.12,
        /// while -1200 would give -0.2, which the clamp raises to 0.0001 so the factor never
        /// reaches zero or below.
        /// </summary>
        public void CanvasMouseWheel(float delta, float x, float y)
        {
            float scale = 0.001f;
            float factor = 1f + (delta * scale);
            factor = Math.Max(0.0001f, factor);
            this.Canvas.ZoomTo(factor, x, y);
            if (SelectedElements != null && SelectedElements.Count > 0)
            {
                ContextMenuDrawer.Show(ContextMenuDrawer.Location(SelectedElements));
            }
        }

        /// <summary>
        /// Starts a middle-button pan and drops any drag or connection in progress. CanvasMouseMove
        /// then pans as long as the flag stays set.
        /// </summary>
        private void CanvasMouseMiddleDown(float x, float y)
        {
            GetFocus();
            this.Canvas.StartPan(x, y);

            ClearDraggingConnectionRubberband();

            this.SetCursor(Cursors.ScrollAll);

            this.MiddleMousePanning = true;
        }

        /// <summary>
        /// Clearing the flag is enough to stop the pan, since CanvasMouseMove calls PanTo only
        /// while a panning flag is set.
        /// </summary>
        private void CanvasMouseMiddleUp(float x, float y)
        {        
            this.SetCursor(Cursors.Arrow);

            this.MiddleMousePanning = false;
        }

        /// <summary>
        /// Offers the click to handlers in a fixed order, and the first one that applies ends the
        /// method: context menu, zoom menu, Ctrl panning, a resize handle, placing pending
        /// elements, a connection in progress, a pin, a selectable item, and finally a rubberband
        /// selection on empty space.
        /// </summary>
        private void CanvasMouseLeftDown(float x, float y)
        {

            if (Circuit == null)
            {
                ClearDraggingConnectionRubberband();
                this.SetCursor(Cursors.Arrow);
                return;
            }

            GetFocus();

            PointF mousePosition = new PointF(x, y);
            // Recorded on every left-down, so a Ctrl-drag that begins here measures its offset
            // from the press point rather than from the first move.
            _ctrlDragDuplicateReferencePoint = mousePosition;

            UpdateMouseOver(mousePosition);

            if (ContextMenuDrawer.Commands != NoCommands && ContextMenuDrawer.OnMouseLeftButtonDown(mousePosition))
            {
                // Context menu intercepted the mouse click, so do nothing else.
                return;
            }

            if (ZoomMenuDrawer.OnMouseLeftButtonDown(mousePosition))
            {
                // Zoom menu intercepted the mouse click, so do nothing else.
                return;
            }

            ContextMenuDrawer.Hide();
            

            // With Ctrl held over an element, nothing happens here; the Ctrl-drag branch of
            // CanvasMouseMove duplicates it once the mouse moves. Over empty space, Ctrl starts
            // panning.
            if (this.Canvas.IsCtrlKeyDown())
            {
                if (this.CircuitDrawer.MouseOverElement == null)
                {
                    this.CtrlLeftClickPanning = true;
                    this.Canvas.StartPan(x, y);

                    ClearDraggingConnectionRubberband();

                    this.SetCursor(Cursors.ScrollAll);
                }
                return;
            }

            

            // A press on a resize handle of the single selected resizable element enters resize
            // mode. LastResizingPosition is reset so the first move always applies a resize.
            if (SelectedElements.Count == 1 && SelectedElements[0] is IResizable)
            {
                IResizable resizable = SelectedElements[0] as IResizable;
                AdornerDirection? adorner_directon = this.CircuitDrawer.AdornerAt(x, y, resizable);
                if (adorner_directon != null)
                {
                    ResizingDirection = adorner_directon;
                    this.LastResizingPosition = null;
                    this.SetCursor(ResizingCursor((AdornerDirection)ResizingDirection));
                    return;
                }
            }

            if (HasPendingElements())
            {
                AddPendingElements();
                return;
            }

            // While a connection is being drawn, left-down is ignored; the connection is finished
            // on mouse-up.
            if (connectionStartPoint != null)
            {
                return;
            }
            Pin pin = this.Circuit.GetPinAt(mousePosition);
            if (pin != null)
            {
                ClearDraggingConnectionRubberband();
                this.connectionStartPoint = pin.Position;
                this.connectionEndPoint = null;

                return;
            }

            // Clicks use a hit radius of 0.3, wider than the 0.1 used for mouse-over and narrower
            // than the 1.0 used on mouse-up to find empty space.
            const double hitFootprint = 0.3;

            List<IMovable> items = this.Circuit.GetSelectableItemAt(new PointF(x, y), hitFootprint);
            if (items != null && items.Count > 0)
            {
                IMovable clickedElement = items.First();

                // A click on an unselected parameter selects its owning device instead, if that
                // device is also under the cursor and not yet selected.
                if (clickedElement is ParameterBase clickedParameter && !SelectedElements.Contains(clickedParameter))
                {
                    Device? matchingDevice = items.OfType<Device>().FirstOrDefault(device => ReferenceEquals(device, clickedParameter.Device) && !SelectedElements.Contains(device));

                    if (matchingDevice != null)
                    {
                        clickedElement = matchingDevice;
                    }
                }

                // A plain click on an unselected element replaces the selection. A plain click on
                // an element that is already selected keeps the whole selection so it can be
                // dragged as a group. Shift adds the element if it is new and removes it if it is
                // already selected.
                if (!Canvas.IsShiftKeyDown() && !SelectedElements.Contains(clickedElement))
                {
                    SelectedElements.Clear();
                }

                if (!SelectedElements.Contains(clickedElement))
                {
                    SelectedElements.Add(clickedElement);
                }
                else if (Canvas.IsShiftKeyDown())
                {
                    SelectedElements.RemoveAll(i => i == clickedElement);
                }
                
                ClearDraggingConnectionRubberband();
                movingStartPoint = mousePosition;
                this.TemporaryItemsHistoryDelta = null;
                // The segment click point is kept so that Connect can later start a connection
                // from exactly this spot.
                segmentConnectionStartPoint = clickedElement is ConnectorSegment ? (PointI)mousePosition : null;

                return;
            }

            // No element selected, start the selection rectangle
            if (!this.Canvas.IsShiftKeyDown())
            {
                SelectedElements.Clear();
            }

            // A segment start point left by an earlier segment click survives this empty click;
            // otherwise all drag and connection state is reset before the rubberband starts.
            if (segmentConnectionStartPoint == null)
            {
                ClearDraggingConnectionRubberband();
            }

            this.CircuitDrawer.StartSelection(x, y);
        }

        /// <summary>
        /// Each move first refreshes the mouse-over, then serves at most one mode, in order:
        /// panning, Ctrl-drag duplicate, resizing, moving pending elements, connection rubberband,
        /// rubberband selection, drag preview, and finally hover cursor feedback.
        /// </summary>
        private void CanvasMouseMove(float x, float y)
        {
            if (Circuit == null)
            {
                return;
            }

            PointF mousePosition = new PointF(x, y);
            // Releasing Ctrl or the left button resets the duplicate gesture, so the next
            // Ctrl-drag can duplicate again.
            bool ctrlDragGestureActive = Canvas.IsLeftButtonPressed() && Canvas.IsCtrlKeyDown();
            if (!ctrlDragGestureActive)
            {
                _ctrlDragDuplicateTriggered = false;
                _ctrlDragDuplicateReferencePoint = null;
                _ctrlDragDuplicateAnchorPosition = null;
            }
            else if (!_ctrlDragDuplicateReferencePoint.HasValue)
            {
                _ctrlDragDuplicateReferencePoint = mousePosition;
            }

            // Any move between two clicks cancels double-click detection.
            if (_lastClickTime != null)
            {
                _lastClickTime = null;
            }

            UpdateMouseOver(mousePosition); // -> MouseOverElement

            if (CtrlLeftClickPanning)
            {
                if (!this.Canvas.IsLeftButtonPressed() || !Canvas.IsCtrlKeyDown())
                {
                    CtrlLeftClickPanning = false;
                }
            }

            if (CtrlLeftClickPanning || MiddleMousePanning)
            {
                this.Canvas.PanTo(x, y);
                SetCursor(Cursors.ScrollAll);
                this.ContextMenuDrawer.Hide();


                return;
            }

            // Fires once per Ctrl-drag when the cursor is over an element. An unselected element
            // becomes the sole selection; an already selected one keeps the group.
            // DuplicateCommand then fills the pending elements, and the method returns early.
            if (ctrlDragGestureActive && !HasPendingElements() && !_ctrlDragDuplicateTriggered)
            {
                bool mouseOverElementAlreadySelected = SelectedElements.Count > 0 && this.CircuitDrawer.MouseOverElement != null && SelectedElements.Contains(this.CircuitDrawer.MouseOverElement);

                bool elementCandidateAvailable = !mouseOverElementAlreadySelected && this.CircuitDrawer.MouseOverElement != null;
                if (elementCandidateAvailable)
                {
                    SelectedElements.Clear();
                    SelectedElements.Add(this.CircuitDrawer.MouseOverElement!);
                }

                if (elementCandidateAvailable || mouseOverElementAlreadySelected)
                {
                    if (mouseOverElementAlreadySelected)
                    {
                        IMovable? hoveredElement = this.CircuitDrawer.MouseOverElement;
                        // Moves the hovered element to the front of the selection, so the anchor
                        // below is taken from the element under the cursor.
                        if (hoveredElement != null && SelectedElements.Count > 1 && !ReferenceEquals(SelectedElements[0], hoveredElement))
                        {
                            SelectedElements.Remove(hoveredElement);
                            SelectedElements.Insert(0, hoveredElement);
                        }
                    }

                    _ctrlDragDuplicateAnchorPosition = SelectedElements.FirstOrDefault()?.Position;
                    _ctrlDragDuplicateTriggered = true;
                    ExecuteCommand(DuplicateCommand, null);

                    if (HasPendingElements())
                    {
                        // Places the copies so the first one sits at the anchor plus the mouse
                        // travel since the press. For example, with anchor (10,10), press at
                        // (100,100), mouse at (105,103) and the first pending element at (40,40),
                        // the travel is (5,3), the target is (15,13), and every copy moves by
                        // (-25,-27).
                        PointI anchorPosition = _ctrlDragDuplicateAnchorPosition ?? new PointI(0, 0);
                        PointI referencePoint = _ctrlDragDuplicateReferencePoint ?? (PointI)mousePosition;
                        PointI mouseDelta = (PointI)mousePosition - referencePoint;
                        PointI desiredPosition = anchorPosition + mouseDelta;
                        PointI delta = desiredPosition - _pendingElements.First().Position;

                        if (delta != new PointI(0, 0))
                        {
                            foreach (IMovable item in _pendingElements)
                            {
                                item.Move(delta);
                            }
                        }

                        PendingElementsPreviousPosition = mousePosition;
                    }

                    // Clearing the selection keeps the originals from being dragged. From here the
                    // copies follow the cursor as pending elements and are placed on mouse-up.
                    SelectedElements.Clear();
                    return;
                }
            }

            // Check if we are hovering over an adorner
            if (SelectedElements.Count == 1 && SelectedElements[0] is IResizable && Canvas.IsLeftButtonPressed())
            {
                IResizable resizable = SelectedElements[0] as IResizable;
                if (this.ResizingDirection != null) // resizing mode active
                {
                    SetCursor(ResizingCursor((AdornerDirection)this.ResizingDirection));
                    // A resize is applied only when the pointer has actually moved. The direction
                    // returned by Resize replaces the stored one, so later moves use whatever
                    // Resize reports.
                    if (LastResizingPosition != mousePosition)
                    {
                        this.ResizingDirection = resizable.Resize((AdornerDirection)this.ResizingDirection, mousePosition);
                        CircuitDrawer.UpdateSelectedElements(SelectedElements);
                        LastResizingPosition = mousePosition;
                        CircuitDrawer.Redraw();
                    }
                    return;
                }
            }

            

            if (HasPendingElements() == false && !Canvas.IsLeftButtonPressed()) // no item placed --> set standard cursor
            {
                SetCursor(Cursors.Arrow);
            }

            // Check if we need to move the item to add (connection start or segment end)
            if (HasPendingElements())
            {
                // The first move after the pending set changes starts from (0,0), so the elements
                // shift by the whole cursor position. For example, with the cursor at (30,20),
                // coordinates that were relative to the origin become relative to the cursor.
                if (!PendingElementsPreviousPosition.HasValue)
                {
                    PendingElementsPreviousPosition = new PointI(0, 0);
                }

                PointI delta = (PointI)mousePosition - PendingElementsPreviousPosition.Value;
                if (delta != new PointI(0, 0))
                {
                    foreach (IMovable item in _pendingElements)
                    {
                        item.Move(delta);
                    }
                }

                PendingElementsPreviousPosition = mousePosition;
                ContextMenuDrawer.Hide();
            }
            else
            {
                PendingElementsPreviousPosition = null;
            }

            if (HasPendingElements())
            {
                GetFocus();
                SetCursor(Cursors.None);

                // Annotations are not checked for placement. The first other element that cannot
                // be placed shows the No cursor and ends the method before the connection and
                // selection code runs.
                foreach(IMovable item in _pendingElements)
                {
                    if(!(item is Annotation))
                    {
                        List<Pin> pins = item is Device ? ((Device)item).Pins.ToList<Pin>() : null;
                        if (!Circuit.CanPlaceItemAt(item.Footprint, SelectedElements, pins))
                        {
                            SetCursor(Cursors.No);
                            return;
                        }
                    }
                }
            }

            // Check if we need to update the connection endpoint
            if (connectionStartPoint != null)
            {
                connectionEndPoint = mousePosition;
                if (!Circuit.CanAddConnection(connectionStartPoint.Value, connectionEndPoint.Value))
                {
                    this.CircuitDrawer.UpdateTemporaryElements(null);

                    return;
                }
                SetCursor(Cursors.Arrow);

                Connector temporaryConnection = this.Circuit.TemporaryConnector(connectionStartPoint.Value, connectionEndPoint.Value);

                List<IMovable>? tempConnectionItems = temporaryConnection?.Segments.ToList<IMovable>();

                this.CircuitDrawer.UpdateTemporaryElements(tempConnectionItems ?? new List<IMovable>());
                this.ContextMenuDrawer.Hide();

                return;
            }

            this.CircuitDrawer.SelectionInProgress(x, y); // also needed for right click menu and pending elements update

            if (CircuitDrawer.RubberbandSelectionExists() && !Canvas.IsLeftButtonPressed()) // selection was dragged until mouse button was released outside of control
            {
                this.EndSelection(mousePosition);
                return;
            }

            // Drags the selection as a preview only. The circuit is changed on mouse-up through
            // MoveCommand, and a null preview shows the No cursor.
            if (SelectedElements.Count > 0 && Canvas.IsLeftButtonPressed() && movingStartPoint != null)
            {
                PointI delta = (PointI)mousePosition - (PointI)movingStartPoint.Value;
                delta = UpdateDeltaForSingleSegment(delta, SelectedElements);
                List<IMovable> temporary = TemporaryItems(SelectedElements.ToList(), delta);
                this.SetCursor(temporary == null ? Cursors.No : Cursors.Arrow);

                this.ContextMenuDrawer.Hide();

                this.CircuitDrawer.UpdateTemporaryElements(temporary ?? new List<IMovable>());
                return;
            }
            // When not dragging, the cached offset is cleared, so the next drag builds fresh
            // copies.
            this.TemporaryItemsHistoryDelta = null;

            AdornerDirection? adorner_directon = null;
            if (this.CircuitDrawer.MouseOverElement is IResizable mouseOverResizableElement)
            {
                adorner_directon = this.CircuitDrawer.AdornerAt(x, y, mouseOverResizableElement);
            }

            if (adorner_directon != null)
            {
                SetCursor(ResizingCursor((AdornerDirection)adorner_directon));
            }
            else
            {
                SetCursor(Cursors.Arrow);
            }

            // Update mouse position for context menu drawer (who needs it)
            this.ContextMenuDrawer.UpdateMousePosition(mousePosition);
            this.ZoomMenuDrawer.UpdateMousePosition(mousePosition);
        }

        /// <summary>
        /// Maps each handle to its matching cursor: corners to diagonal, side centres to horizontal
        /// or vertical, and the two segment-end handles to the move cursor. Any other direction
        /// gives No.
        /// </summary>
        private Cursors ResizingCursor(AdornerDirection d)
        {
            if (d == AdornerDirection.TopLeft || d == AdornerDirection.BottomRight)
            {
                return Cursors.SizeNWSE;
            }

            if (d == AdornerDirection.TopRight || d == AdornerDirection.BottomLeft)
            {
                return Cursors.SizeNESW;
            }

            if (d == AdornerDirection.CenterLeft || d == AdornerDirection.CenterRight)
            {
                return Cursors.SizeWE;
            }

            if (d == AdornerDirection.TopCenter || d == AdornerDirection.BottomCenter)
            {
                return Cursors.SizeNS;
            }


            if(d == AdornerDirection.TwoAddornersStart || d == AdornerDirection.TwoAddornersEnd)
            {
                return Cursors.SizeAll;
            }

            return Cursors.No;
        }

        /// <summary>
        /// Resize state. ResizingDirection is set on a left-down on a handle and cleared on
        /// mouse-up. LastResizingPosition blocks repeated resizes at the same point.
        /// </summary>
        PointI? LastResizingPosition = null;
        AdornerDirection? ResizingDirection = null;


        /// <summary>
        /// Drawing is paused for the whole handler, and most paths end at the label that resets all
        /// gesture state and resumes it. A double click on a single selected element runs
        /// OpenCommand and skips everything else.
        /// </summary>
        private void CanvasMouseUp(float x, float y)
        {
            if (Circuit == null)
            {
                ClearDraggingConnectionRubberband();
                this.SetCursor(Cursors.Arrow);
                return;
            }

            PointF mousePosition = new PointF(x, y);

            this.CircuitDrawer.BeginUpdate();

            // double click
            if (_lastClickTime != null && (DateTime.Now - _lastClickTime.Value).TotalMilliseconds <= DoubleClickTimeoutInMs)
            {
                // A double click with no element, or more than one, selected continues as a normal
                // click and starts a new double-click window.
                if(SelectedElements.Count() == 1)
                {
                    ExecuteCommand(OpenCommand, null);
                    goto endCircuitActionMouseUp;
                }
            }

            _lastClickTime = DateTime.Now;

            // Handle mouse up on context menu
            if (ContextMenuDrawer.OnMouseUp(mousePosition))
            {
                // After a menu command runs, the menu is refreshed, because a command may have
                // changed the selection and with it the matching dictionary.
                RefreshContextMenuForSelection(mousePosition);
            }
            else if (!ZoomMenuDrawer.OnMouseUp(mousePosition))
            {
                if (this.CircuitDrawer.IsSelectionStarted())
                {
                    this.EndSelection(mousePosition); // drawing will be updated withing EndSelection
                }

                // A connection is added only if the mouse moved after it started, since
                // connectionEndPoint is set only by CanvasMouseMove.
                if (connectionStartPoint != null && connectionEndPoint != null)
                {
                    this.CircuitDrawer.BeginUpdate();
                    ExecuteCommand(AddConnectionCommand, new Tuple<PointI, PointI>(connectionStartPoint.Value, connectionEndPoint.Value));
                    connectionStartPoint = null;
                    segmentConnectionStartPoint = null;
                    connectionEndPoint = null;
                    this.CircuitDrawer.EndUpdate();
                }
                else
                {
                    // A press and release without travel gives a zero delta and falls through to
                    // placement and menu handling instead of running MoveCommand.
                    if (SelectedElements?.Count > 0 && movingStartPoint != null)
                    {
                        PointI delta = (PointI)mousePosition - (PointI)movingStartPoint.Value;
                        delta = UpdateDeltaForSingleSegment(delta, SelectedElements);
                        if (delta != new PointI(0, 0))
                        {
                            this.CircuitDrawer.BeginUpdate();
                            List<IMovable> items = SelectedElements.OfType<IMovable>().ToList();
                            ExecuteCommand(MoveCommand, new Tuple<IList<IMovable>, PointI>(items, delta));

                            // Selected elements that are not segments are put back into the
                            // selection if they dropped out after the move command.
                            foreach (IMovable movedItem in items.Where(m => !(m is ConnectorSegment)))
                            {
                                if (!SelectedElements.Contains(movedItem))
                                {
                                    SelectedElements.Add(movedItem);
                                }
                            }

                            // Moved segments are not put back by reference. Instead, whatever
                            // selectable items lie in each segment's footprint shifted by delta
                            // are selected, so the selection follows the segments to their new
                            // place.
                            foreach (ConnectorSegment movedSegment in items.OfType<ConnectorSegment>())
                            {
                                RectangleI movedFootprint = movedSegment.Footprint + delta;
                                foreach (IMovable itemInFootprint in this.Circuit.GetSelectableItemsIn(movedFootprint, false, true))
                                {
                                    if (!SelectedElements.Contains(itemInFootprint))
                                    {
                                        SelectedElements.Add(itemInFootprint);
                                    }
                                }
                            }

                            TemporaryItemsHistoryDelta = null;
                            RefreshContextMenuForSelection(mousePosition);
                            goto endCircuitActionMouseUp;
                        }
                    }

                    // Pending elements are placed on release unless the release ends a pan.
                    if (!CtrlLeftClickPanning && !MiddleMousePanning && HasPendingElements())
                    {
                        AddPendingElements();
                        return;
                    }

                    if (SelectedElements != null && SelectedElements.Count > 0)
                    {
                        RefreshContextMenuForSelection(mousePosition);
                    }
                    else
                    {
                        // With nothing selected and nothing within 1.0 of the click, the menu
                        // opens at the click point with whatever dictionary it currently holds,
                        // such as the paste set.
                        const double hitFootprint = 1.0;
                        List<IMovable> itemsNearClick = this.Circuit.GetSelectableItemAt(mousePosition, hitFootprint);
                        if (itemsNearClick.FirstOrDefault() == null)
                        {
                            this.ContextMenuDrawer.Show(ContextMenuDrawer.Location(mousePosition));
                        }
                    }
                }
            }

        // Shared cleanup reached by fall-through or goto. It resets the drag, resize and duplicate
        // state, restores the arrow cursor, and pushes the pending and selected elements to the
        // drawer before resuming drawing.
        endCircuitActionMouseUp:
            movingStartPoint = null;
            SetCursor(Cursors.Arrow);
            ResizingDirection = null;
            LastResizingPosition = null;
            this.CtrlLeftClickPanning = false;
            _ctrlDragDuplicateTriggered = false;
            _ctrlDragDuplicateReferencePoint = null;
            _ctrlDragDuplicateAnchorPosition = null;

            CircuitDrawer.UpdateTemporaryElements(GetPendingElementsSnapshot());
            CircuitDrawer.UpdateSelectedElements(_selectedElements);

            this.CircuitDrawer.EndUpdate();
        }

        /// <summary>
        /// Without Shift, the rubberband result replaces the selection, with changes found by
        /// reference. With Shift, only items not already selected are added, so an earlier
        /// selection is never reduced.
        /// </summary>
        private void EndSelection(System.Drawing.PointF mousePosition)
        {
            if (Circuit == null)
            {
                return;
            }

            RectangleI rectInCanvas = (RectangleI)CircuitDrawer.EndSelection();
            List<IMovable> newlySelectedItems = Circuit.GetSelectableItemsIn(rectInCanvas, true);
            if (Canvas.IsShiftKeyDown() == false)
            {
                SelectedElements.ReplaceRange(newlySelectedItems, ReferenceEqualityComparer<IMovable>.Instance);
            }
            else
            {
                List<IMovable> newlySelectedNotPreviouslySelectedItems = newlySelectedItems.Where(item => !SelectedElements.Contains(item)).ToList();
                if (newlySelectedNotPreviouslySelectedItems.Count > 0)
                {
                    SelectedElements.AddRange(newlySelectedNotPreviouslySelectedItems);
                }
            }

            ClearDraggingConnectionRubberband();
            
            this.ContextMenuDrawer.UpdateMousePosition(mousePosition);
            UpdateContextMenuCommands();
            if (SelectedElements != null && SelectedElements.Count > 0)
            {
                this.ContextMenuDrawer.Show(this.ContextMenuDrawer.Location(SelectedElements));
            }
        }

        /// <summary>
        /// The command runs while the pending collection still holds the elements; the clear
        /// follows, and the empty snapshot then removes the preview. Resetting the previous
        /// position first makes the next pending set start again from (0,0).
        /// </summary>
        private void AddPendingElements()
        {
            CircuitDrawer.BeginUpdate();
            ExecuteCommand(AddPendingElementsToCircuit, null);
            PendingElementsPreviousPosition = null;
            _pendingElements.Clear();
            CircuitDrawer.UpdateTemporaryElements(GetPendingElementsSnapshot());
            CircuitDrawer.EndUpdate();

            this.SetCursor(Cursors.Arrow);
        }

        /// <summary>
        /// Host callbacks supplied to the constructor. ExecuteCommand also goes to both menu
        /// drawers, so menu clicks run commands without passing through this class.
        /// </summary>
        ExecuteCommandDelegate ExecuteCommand { get; }
        CanExecuteCommandDelegate CanExecuteCommand { get; }
        GetFocusDelegate GetFocus { get; }
        SetCursorDelegate SetCursor { get; }
        ICanvas Canvas { get; }
        ContextMenuDrawer ContextMenuDrawer { get; }
        ZoomMenuDrawer ZoomMenuDrawer { get; }
    }
}
